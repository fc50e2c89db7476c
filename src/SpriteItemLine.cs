/*
 * Marker line whose trigger shows an effect and plays the best-score sound; a label can be set
 * through SetText.
 */
using UnityEngine;

public class SpriteItemLine : SpriteItem
{
    TextMesh textMesh;
    GameObject effect;
    Collider2D collider2D;

    private void Awake()
    {
        effect = transform.Find("effects").gameObject;
        collider2D = GetComponent<Collider2D>();
    }

    private void OnEnable()
    {
        effect.gameObject.SetActive(false);
        collider2D.enabled = true;
    }

    /// <summary>
    /// The Text child's TextMesh is looked up on first use, so SetText can be called before Awake.
    /// </summary>
    public void SetText(string text)
    {
        if(textMesh == null)
        {
            textMesh = transform.Find("Text").GetComponent<TextMesh>();
        }

        textMesh.text = text;
    }

    /// <summary>
    /// Unlike the pickups, it does not check whether a game is running. The collider stays off
    /// until OnEnable, and the effect is hidden after one second.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        effect.gameObject.SetActive(true);
        collider2D.enabled = false;

        GameMgr.PlayBestAudio();
        Invoke("Hide", 1);
    }

    void Hide()
    {
        effect.gameObject.SetActive(false);
    }
}
