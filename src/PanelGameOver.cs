using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game-over panel showing the current score and the best score.
/// </summary>
public class PanelGameOver : MonoBehaviour {

    public Text score;
    public Text scoreBest;

	// Use this for initialization
	void Start () {
		
	}

    void OnEnable()
    {
        Ads.ShowAds(Ads.AdsType.banner);
    }

    // Update is called once per frame
    void Update () {
        // Reads both values every frame, so they show the final values even if those are written
        // after the panel opens.
        score.text = DataModel.Instance.curScore.ToString();
        scoreBest.text = DataModel.Instance.maxScore.ToString();
    }
}
