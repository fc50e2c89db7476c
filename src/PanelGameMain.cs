/*
 * Runs the gun-selection screen. Each frame it polls the scroll controller's centred index, and
 * when that index changes it stops the old gun's fire preview, starts the new one's, and redraws
 * buttons, lights and stat bars from DataModel's gun config. Unlocking by coin spends coins and
 * records the unlock. Unlocking by ads records it once enough videos were watched, or else
 * requests a reward video whose finish event refreshes the panel. Play stops the preview and
 * passes selectedId to gameMgr.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class PanelGameMain : MonoBehaviour {

    public GameMgr gameMgr;

    public ScrollRectController scrollRectController;

    public GameObject lightOn;

    public GameObject lightOff;

    public Button btn_play;

    public Button btn_unlock_coin;

    public Button btn_unlock_ads;

    public Image[] weight;

    public Image[] fire;

    public Text ammo;

    public ScrollGunItem[] guns;

    /// <summary>
    /// Index into guns and into DataModel's gun configs; -1 until the first Update, which lets
    /// Update skip stopping a preview that never started.
    /// </summary>
    private int selectedId;

    private AudioSource unlockAudio;

    public GameObject unlockLight;

	// Use this for initialization
	void Start () {
        selectedId = -1;
        // The handler is added here and removed in OnDestroy, so a destroyed panel is not kept.
        Ads.OnAdsFinished += OnAdsFinished;

        // The first AudioSource on this object is the unlock sound, so the object needs at least
        // one or this indexing throws.
        var sources = GetComponents<AudioSource>();
        unlockAudio = sources[0];
        unlockLight.SetActive(false);
    }

    void OnDestroy()
    {
        Ads.OnAdsFinished -= OnAdsFinished;
    }

    void OnEnable()
    {
        // OnEnable runs each time the panel becomes active, so the banner is requested on every
        // return to this screen.
        Ads.ShowAds(Ads.AdsType.banner);
    }

    // Update is called once per frame
    void Update () {
        int index = scrollRectController.centerIdx;
        // Returning early while the centred index is unchanged keeps the UI refresh and fire
        // effects to frames where the selection actually moved.
        if (index == selectedId) return;

        //index changed
        if (selectedId == -1)
        {
            selectedId = index;
        }
        else
        {
            StopFire();
            selectedId = index;
            PlayFire();
        }

        UpdateUI();
        unlockLight.SetActive(false);
    }

    private void UpdateUI()
    {
        int index = scrollRectController.centerIdx;
        GunCfg cfg = DataModel.Instance.GetGunCfg(index);
        // Unlocked guns show Play and the on-light; locked guns show both unlock buttons and have
        // their coin price and ad progress written.
        if (DataModel.Instance.isGunUnlock(index))
        {
            btn_play.gameObject.SetActive(true);
            btn_unlock_coin.gameObject.SetActive(false);
            btn_unlock_ads.gameObject.SetActive(false);
            lightOn.SetActive(true);
            lightOff.SetActive(false);
            
        } else
        {
            btn_play.gameObject.SetActive(false);
            btn_unlock_coin.gameObject.SetActive(true);
            btn_unlock_ads.gameObject.SetActive(true);
            lightOn.SetActive(false);
            lightOff.SetActive(true);

            UpdateCoin(cfg.coin);
            UpdateAds(cfg.ads);
        }

        if (cfg != null)
        {
            UpdateWeight(cfg.weight);
            UpdateFire(cfg.fire);
            UpdateAmmo(cfg.ammo);
        }
        
    }

    private void UpdateWeight(float val)
    {
        // Lights three bars, bar i white when i+1 <= val; e.g. val 2.5 gives bars 0 and 1 white,
        // bar 2 black. Needs at least three images in weight.
        for (int i=0; i < 3; i++)
        {
            if (i + 1 <= val)
            {
                weight[i].color = Color.white;
            } else
            {
                weight[i].color = Color.black;
            }
        }
    }

    private void UpdateFire(float val)
    {
        for (int i = 0; i < 3; i++)
        {
            if (i + 1 <= val)
            {
                fire[i].color = Color.white;
            }
            else
            {
                fire[i].color = Color.black;
            }
        }
    }

    private void UpdateAmmo(int val)
    {
        ammo.text = val.ToString();
    }

    private void UpdateCoin(int val)
    {
        btn_unlock_coin.transform.GetChild(0).GetComponent<Text>().text = val.ToString();
        GunCfg cfg = DataModel.Instance.GetGunCfg(selectedId);
        // The coin button is clickable with white text only when the balance covers the price,
        // otherwise disabled and grey.
        if (DataModel.Instance.coin >= cfg.coin)
        {
            btn_unlock_coin.interactable = true;
            btn_unlock_coin.transform.GetChild(0).GetComponent<Text>().color = Color.white;
        }
        else
        {
            btn_unlock_coin.interactable = false;
            btn_unlock_coin.transform.GetChild(0).GetComponent<Text>().color = Color.gray;
        }
    }

    private void UpdateAds(int val)
    {
        var text = btn_unlock_ads.transform.GetChild(0).GetComponent<Text>();
        // Shows watched count against the requirement, e.g. "1 / 3".
        text.text = DataModel.Instance.WatchVideoCount + " / " + val;
    }

    public void PlayGame()
    {
        StopFire();
        gameMgr.StartGame(selectedId);
    }

    public void UnLockByCoin()
    {
        GunCfg cfg = DataModel.Instance.GetGunCfg(selectedId);
        // Coins are deducted before the unlock is stored; OnCenter then re-raises SelectIndex so
        // every ScrollGunItem redraws its lock icon.
        if (DataModel.Instance.coin >= cfg.coin)
        {
            DataModel.Instance.coin -= cfg.coin;
            DataModel.Instance.SetUnlockGun(selectedId);
            UpdateUI();
            scrollRectController.OnCenter(selectedId);

            PlayUnlock();
        }
        
    }

    public void UnLockByAds()
    {
        GunCfg cfg = DataModel.Instance.GetGunCfg(selectedId);
        // Nothing is spent here: enough watched videos unlock directly, otherwise a reward video
        // is requested and the player presses again after it finishes.
        if (DataModel.Instance.WatchVideoCount >= cfg.ads)
        {
            DataModel.Instance.SetUnlockGun(selectedId);
            UpdateUI();
            scrollRectController.OnCenter(selectedId);

            PlayUnlock();
        } else
        {
            Ads.ShowAds(Ads.AdsType.rewardVideo);
        }
    }

    private void PlayUnlock()
    {
        unlockLight.SetActive(true);
        unlockAudio.Play();
    }

    private void OnAdsFinished(Ads.AdsType _type, string argType = null, double argAmount = 0)
    {
        if (_type == Ads.AdsType.rewardVideo)
        {
            // Invoke looks the method up by name, so renaming UpdateUI breaks this refresh without
            // a compile error; only reward videos trigger it.
            Invoke("UpdateUI", 0.1f);
        }
    }

    public void PlayFire()
    {
        // guns must be ordered to match the scroll indices, since selectedId indexes it directly.
        guns[selectedId].Fire();
    }

    public void StopFire()
    {
        guns[selectedId].StopFire();
    }
}
