/*
 * Drives the in-game HUD by polling DataModel every frame and redrawing only when the score or
 * bullet count differs from the cached value. ShowNice, ShowPerfect and ShowAmazing show one
 * banner and set a 1, 2 or 3 second window in which score changes flash the outline in a random
 * colour. The bullet strip maps the remaining bullets onto twelve icons. OnEnable resets the
 * caches so the HUD redraws after being shown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PanelGaming : MonoBehaviour {

    public Text score;
    public Text bulletLeftNum;
    int bulletLeftVal;
    
    public Outline scoreOutLine;
    /// <summary>
    /// UI_BULLET_NUM is a constant, so it can size this array although it is declared below.
    /// </summary>
    Image[] bullets = new Image[UI_BULLET_NUM];
    const int UI_BULLET_NUM = 12;
    public GameObject nice;
    public GameObject perfect;
    public GameObject amazing;

    public Color nomarl;
    public Color warning;
    public Color empty;

    bool pausing;

    /// <summary>
    /// Seconds left in the outline-flash window; Update decrements it with scaled time, and any
    /// value at or below zero means no flash.
    /// </summary>
    float scoreColorVal;
    int scoreVal;
    public Color scoreBegin;
    public Color scoreEnd;

    void Start () {
        // Replaces any inspector-assigned outline with the one on the score text.
        scoreOutLine = score.GetComponent<Outline>();
        scoreOutLine.enabled = false;

        // Requires a child named "bulletLeft" with at least twelve children carrying an Image.
        var bulletLeft = transform.Find("bulletLeft");
        for (int i=0; i<UI_BULLET_NUM; ++i)
        {
            bullets[i] = bulletLeft.GetChild(i).GetComponent<Image>();
        }
	}

    void OnEnable()
    {
        HideEffect();
        // -1 forces a score redraw unless curScore is -1; 0 forces a bullet redraw unless the
        // bullet count is also 0.
        scoreVal = -1;
        bulletLeftVal = 0;
        scoreColorVal = 0;
        Ads.ShowAds(Ads.AdsType.banner);
    }
	
	// Update is called once per frame
	void Update () {
        scoreColorVal -= Time.deltaTime;
        UpdateUI();
	}

    public void UpdateUI()
    {
        if (scoreVal != DataModel.Instance.curScore)
        {
            scoreVal = DataModel.Instance.curScore;
            score.text = scoreVal.ToString();
            // The flash colour is picked only when the score changes, so a steady score keeps its
            // last outline until the next change.
            if (scoreColorVal > 0)
            {
                scoreOutLine.enabled = true;
                scoreOutLine.effectColor = Color.Lerp(scoreBegin, scoreEnd, Random.Range(0.0f, 1.0f));
            }
            else
            {
                scoreOutLine.enabled = false;
            }
        }

        if (bulletLeftVal != DataModel.Instance.bullet)
        {
            bulletLeftVal = DataModel.Instance.bullet;

            // Scales bullets onto twelve icons and truncates: bulletMax 30 and bullet 7 give
            // 12/30*7 = 2.8, so 2 icons lit in the warning colour because num is not above 2.
            int num = (int)(1.0f * UI_BULLET_NUM / DataModel.Instance.bulletMax * DataModel.Instance.bullet);

            bulletLeftNum.text = bulletLeftVal.ToString();
            
            for (int i = 0; i < num; ++i)
            {
                if (num > 2)
                {
                    bullets[i].color = nomarl;
                    bulletLeftNum.color = nomarl;
                }
                else
                {
                    bullets[i].color = warning;
                    bulletLeftNum.color = warning;
                }
            }
            // Icons from num onward are drawn empty.
            for (int i = num; i < bullets.Length; ++i)
            {
                bullets[i].color = empty;
            }
            // DOKill stops a running pop tween, so rapid changes restart the scale from 2 back to
            // 1 over 0.35 s.
            bulletLeftNum.transform.DOKill();
            bulletLeftNum.transform.localScale = Vector3.one * 2;
            bulletLeftNum.transform.DOScale(Vector3.one, 0.35f);
        }
    }

    public void Pause()
    {
        // Freezes scaled time for the whole game; the flash timer also stops because it uses
        // Time.deltaTime.
        Time.timeScale = 0;
        pausing = true;
    }

    public void RePlay()
    {
        Time.timeScale = 1;
        pausing = false;
    }

    private Vector3 GetRandPos()
    {
        int width = Screen.width;
        int height = Screen.height;
        // Integer Random.Range excludes its maximum; for width 900 x falls in -300..299, and y
        // lies between one fifth and two fifths of the height.
        return new Vector3(Random.Range(-width / 3, width / 3), Random.Range(height / 5, height * 2 / 5), 0);
    }

    public void ShowNice()
    {
        // Hiding all banners first leaves only the newest visible.
        HideEffect();
        nice.gameObject.SetActive(true);
        scoreColorVal = 1.0f;
    }

    public void ShowPerfect()
    {
        HideEffect();
        perfect.gameObject.SetActive(true);
        scoreColorVal = 2.0f;
    }

    public void ShowAmazing()
    {
        HideEffect();
        amazing.gameObject.SetActive(true);
        scoreColorVal = 3.0f;
    }

    private void HideEffect()
    {
        nice.gameObject.SetActive(false);
        perfect.gameObject.SetActive(false);
        amazing.gameObject.SetActive(false);
    }
}
