/*
 * Speed pickup: while a game runs, a trigger hit calls gun.OnSpeed and plays audio. It hides the
 * sprite, arrows, animator and collider, and asks the shared GameMgr for the speed effect.
 */
using UnityEngine;

public class SpriteItemSpeed : SpriteItem
{
    GameObject effect;
    SpriteRenderer spriteRenderer;
    Animator animator;
    GameObject sp1;
    GameObject sp2;
    GameObject sp3;
    Collider2D collider2D;

    void Awake()
    {
        effect = transform.Find("effects").gameObject;
        sp1 = transform.Find("arr (1)").gameObject;
        sp2 = transform.Find("arr (2)").gameObject;
        sp3 = transform.Find("arr (3)").gameObject;

        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        collider2D = GetComponent<Collider2D>();
    }

    /// <summary>
    /// Restores everything a hit turned off, so a reused object starts visible and collidable.
    /// </summary>
    private void OnEnable()
    {
        spriteRenderer.enabled = true;
        sp1.SetActive(true);
        sp2.SetActive(true);
        sp3.SetActive(true);

        effect.gameObject.SetActive(false);
        animator.enabled = true;
        collider2D.enabled = true;
    }

    /// <summary>
    /// Static, so all speed pickups pass the same value of 1000 to the gun.
    /// </summary>
    static float speed_val = 1000;
    /// <summary>
    /// Hits outside a game are ignored. gameMgr is the static field from SpriteItem and must be
    /// assigned before any hit.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (GameMgr.isGaming() == false) return;

        gun.OnSpeed(speed_val);
        GameMgr.PlaySpeedAudio();

        spriteRenderer.enabled = false;
        effect.gameObject.SetActive(true);

        sp1.SetActive(false);
        sp2.SetActive(false);
        sp3.SetActive(false);

        animator.enabled = false;
        collider2D.enabled = false;

        gameMgr.ShowSpeedEffect();
    }
}
