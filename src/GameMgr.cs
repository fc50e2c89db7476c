using UnityEngine;

/// <summary>
/// Runs a game: switches the panels, sets up the gun, lays the level items up its path and reuses
/// them as it climbs, and ends the run once the gun falls a screen below its highest point.
/// </summary>
public class GameMgr : MonoBehaviour
{
    public GameObject panelMain;
    public GameObject panelGaming;
    public GameObject panelGameOver;

    public GunControl gun;
    public SpriteItem[] items;
    public SpriteItemLine bestLine;
    public GameObject speedEffect;

    public AudioSource coinAudio;
    public AudioSource bulletAudio;
    public AudioSource speedAudio;
    public AudioSource bestAudio;

    // Gap between two level items.
    public float itemSpace = 400;

    static GameMgr instance;
    bool gaming;
    // Top of the highest level item.
    float itemTop;

    void Awake()
    {
        instance = this;
        SpriteItem.gameMgr = this;
    }

    public static bool isGaming()
    {
        return instance != null && instance.gaming;
    }

    public static void PlayCoinAudio()
    {
        instance.coinAudio.Play();
    }

    public static void PlayBulletAudio()
    {
        instance.bulletAudio.Play();
    }

    public static void PlaySpeedAudio()
    {
        instance.speedAudio.Play();
    }

    public static void PlayBestAudio()
    {
        instance.bestAudio.Play();
    }

    public void StartGame(int gunId)
    {
        GunCfg cfg = DataModel.Instance.GetGunCfg(gunId);
        DataModel.Instance.curScore = 0;
        DataModel.Instance.bullet = cfg.ammo;
        DataModel.Instance.bulletMax = cfg.ammo;
        gun.SetUp(cfg);

        itemTop = 0;
        foreach (var item in items)
        {
            PlaceItem(item);
            item.gun = gun;
        }

        // The best line stands at the height that gives the best score, once there is one.
        int best = DataModel.Instance.maxScore;
        bestLine.gameObject.SetActive(false);
        bestLine.transform.localPosition = new Vector3(0, best * 100, 0);
        bestLine.SetText(best.ToString());
        bestLine.gameObject.SetActive(best > 0);

        gaming = true;
        panelMain.SetActive(false);
        panelGaming.SetActive(true);
    }

    void PlaceItem(SpriteItem item)
    {
        itemTop += itemSpace;
        item.transform.localPosition = new Vector3(0, itemTop, 0);
        itemTop += item.size.y;

        // Off and on again, so that OnEnable shows a collected item afresh.
        item.gameObject.SetActive(false);
        item.gameObject.SetActive(true);
    }

    void Update()
    {
        if (!gaming) return;

        float y = gun.transform.localPosition.y;
        foreach (var item in items)
        {
            if (item.transform.localPosition.y + item.size.y < y - Screen.height)
            {
                PlaceItem(item);
            }
        }

        if (y < gun.highest - Screen.height)
        {
            GameOver();
        }
    }

    void GameOver()
    {
        gaming = false;
        if (DataModel.Instance.curScore > DataModel.Instance.maxScore)
        {
            DataModel.Instance.maxScore = DataModel.Instance.curScore;
        }
        panelGaming.SetActive(false);
        panelGameOver.SetActive(true);
    }

    public void ShowSpeedEffect()
    {
        speedEffect.SetActive(true);
        CancelInvoke("HideSpeedEffect");
        Invoke("HideSpeedEffect", 1);
    }

    void HideSpeedEffect()
    {
        speedEffect.SetActive(false);
    }

    /// <summary>
    /// The game-over panel's button.
    /// </summary>
    public void BackToMain()
    {
        panelGameOver.SetActive(false);
        panelMain.SetActive(true);
    }
}
