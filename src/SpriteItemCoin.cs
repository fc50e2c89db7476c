/*
 * Coin pickup that cycles m_AnimatedSprites on a timer and, while a game runs, adds one coin to
 * DataModel on a trigger hit. It then shows its effect and notifies the gun.
 */
using UnityEngine;

public class SpriteItemCoin : SpriteItem
{
    public Sprite[] m_AnimatedSprites = null;
    public float m_speed = 10;

    float frameTime;
    float lastTime;
    int curIdx;

    GameObject effect;
    SpriteRenderer spriteRenderer;
    Collider2D collider2D;
    private void Awake()
    {
        effect = transform.Find("effects").gameObject;
        spriteRenderer = GetComponent<SpriteRenderer>();
        collider2D = GetComponent<Collider2D>();

        if(m_AnimatedSprites.Length > 0)
        {
            curIdx = 0;
            spriteRenderer.sprite = m_AnimatedSprites[curIdx];
        }

        // Seconds per animation frame; the default m_speed of 10 gives 0.1 s. An m_speed of 0
        // makes this infinite, so the animation stays on its first sprite.
        frameTime = 1 / m_speed;
        lastTime = Time.time;
    }

    private void Update()
    {
        if (m_AnimatedSprites.Length == 0) return;

        // lastTime jumps to the current time instead of adding frameTime, so each Update advances
        // at most one sprite. Slow frames therefore slow the animation rather than skipping
        // sprites. With three sprites the index goes 0, 1, 2, 0.
        if (Time.time - lastTime >= frameTime)
        {
            lastTime = Time.time;
            curIdx++;
            if(curIdx >= m_AnimatedSprites.Length)
            {
                curIdx = 0;
            }
            spriteRenderer.sprite = m_AnimatedSprites[curIdx];
        }
    }

    private void OnEnable()
    {
        spriteRenderer.enabled = true;
        effect.gameObject.SetActive(false);
        collider2D.enabled = true;
    }

    /// <summary>
    /// Hits outside a game are ignored. Otherwise the collider turns off, so the coin counts once
    /// until re-enabled.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (GameMgr.isGaming() == false) return;

        DataModel.Instance.coin += 1;
        GameMgr.PlayCoinAudio();

        spriteRenderer.enabled = false;
        collider2D.enabled = false;
        effect.gameObject.SetActive(true);

        gun.OnCoin();
    }
}
