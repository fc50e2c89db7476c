/*
 * Keeps a single, lazily made instance. It holds the fixed gun table, the run's score and bullet
 * counts in plain fields, and the lasting values, which are read from PlayerPrefs on every get and
 * written to disk on every set. Its constructor subscribes to ad completions, so each finished
 * reward video adds one to the watched count.
 */
using UnityEngine;

/// <summary>
/// The gun table, what the player keeps in PlayerPrefs (unlocked guns, coins, reward videos watched,
/// best score) and the values of the current run.
/// </summary>
public class DataModel
{
    static DataModel instance;

    public static DataModel Instance
    {
        get
        {
            if (instance == null)
            {
                // Made on first use, which is also when the ad handler gets attached, so a reward
                // video that finishes before then is not counted.
                instance = new DataModel();
            }
            return instance;
        }
    }

    // In carousel order; gun 0 is free.
    GunCfg[] guns =
    {
        new GunCfg { coin = 0, ads = 0, weight = 1, fire = 1, ammo = 20 },
        new GunCfg { coin = 10, ads = 2, weight = 2, fire = 2, ammo = 15 },
        new GunCfg { coin = 30, ads = 3, weight = 2, fire = 3, ammo = 12 },
        new GunCfg { coin = 60, ads = 5, weight = 3, fire = 3, ammo = 30 },
    };

    public int curScore;
    public int bullet;
    public int bulletMax;

    DataModel()
    {
        Ads.OnAdsFinished += OnAdsFinished;
    }

    private void OnAdsFinished(Ads.AdsType _type, string argType = null, double argAmount = 0)
    {
        if (_type == Ads.AdsType.rewardVideo)
        {
            WatchVideoCount++;
        }
    }

    public GunCfg GetGunCfg(int index)
    {
        // An out-of-range index gives null, and Scene relies on that to find where the table ends.
        if (index < 0 || index >= guns.Length) return null;
        return guns[index];
    }

    public bool isGunUnlock(int index)
    {
        return index == 0 || PlayerPrefs.GetInt("gun" + index) == 1;
    }

    public void SetUnlockGun(int index)
    {
        Save("gun" + index, 1);
    }

    public int coin
    {
        get { return PlayerPrefs.GetInt("coin"); }
        set { Save("coin", value); }
    }

    public int WatchVideoCount
    {
        get { return PlayerPrefs.GetInt("WatchVideoCount"); }
        set { Save("WatchVideoCount", value); }
    }

    public int maxScore
    {
        get { return PlayerPrefs.GetInt("maxScore"); }
        set { Save("maxScore", value); }
    }

    private static void Save(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }
}
