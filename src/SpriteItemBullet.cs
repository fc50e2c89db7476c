/*
 * Bullet pickup: while a game is running, a trigger hit gives the gun 5 bullets, plays audio and
 * swaps the sprite for its effect.
 */
using UnityEngine;

public class SpriteItemBullet : SpriteItem
{
    GameObject effect;
    SpriteRenderer spriteRenderer;
    Collider2D collider2D;
    private void Awake()
    {
        effect = transform.Find("effects").gameObject;
        spriteRenderer = GetComponent<SpriteRenderer>();
        collider2D = GetComponent<Collider2D>();
    }

    /// <summary>
    /// Re-arms the pickup each time it is enabled, undoing the state left by a hit.
    /// </summary>
    private void OnEnable()
    {
        spriteRenderer.enabled = true;
        effect.gameObject.SetActive(false);
        collider2D.enabled = true;

        this.CancelInvoke();
    }

    /// <summary>
    /// Disabling the collider makes each pickup count once until OnEnable runs again; hits outside
    /// a game are ignored and leave it active.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (GameMgr.isGaming() == false) return;

        gun.OnBullet(5);
        GameMgr.PlayBulletAudio();

        spriteRenderer.enabled = false;
        effect.gameObject.SetActive(true);
        collider2D.enabled = false;
    }
}
