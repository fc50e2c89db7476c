using UnityEngine;

/// <summary>
/// The gun in a run: a shot pushes it up by its fire stat, its weight pulls it down, and the highest
/// point it reaches, over 100, is the score.
/// </summary>
public class GunControl : MonoBehaviour
{
    public PanelGaming panelGaming;

    // Upward speed a shot gives per fire pip, and the pull per weight pip.
    const float FIRE_SPEED = 1000;
    const float GRAVITY = 1000;

    float weight;
    float fire;
    float speed;
    // Coins taken since the last shot.
    int coinCount;

    public float highest { get; private set; }

    public void SetUp(GunCfg cfg)
    {
        weight = cfg.weight;
        fire = cfg.fire;
        speed = 0;
        coinCount = 0;
        highest = 0;
        transform.localPosition = Vector3.zero;
    }

    public void Fire()
    {
        if (DataModel.Instance.bullet <= 0) return;

        DataModel.Instance.bullet--;
        speed = fire * FIRE_SPEED;
        coinCount = 0;
    }

    void Update()
    {
        if (!GameMgr.isGaming()) return;

        speed -= weight * GRAVITY * Time.deltaTime;
        Vector3 pos = transform.localPosition;
        pos.y += speed * Time.deltaTime;
        transform.localPosition = pos;

        if (pos.y > highest)
        {
            highest = pos.y;
            DataModel.Instance.curScore = (int)(highest / 100);
        }
    }

    public void OnBullet(int num)
    {
        DataModel.Instance.bullet += num;
        if (DataModel.Instance.bullet > DataModel.Instance.bulletMax)
        {
            DataModel.Instance.bullet = DataModel.Instance.bulletMax;
        }
    }

    public void OnSpeed(float val)
    {
        speed += val;
    }

    public void OnCoin()
    {
        coinCount++;
        if (coinCount == 3)
        {
            panelGaming.ShowNice();
        }
        else if (coinCount == 5)
        {
            panelGaming.ShowPerfect();
        }
        else if (coinCount == 7)
        {
            panelGaming.ShowAmazing();
        }
    }
}
