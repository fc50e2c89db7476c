/*
 * Represents one gun entry in the selection scroll list. Its index is its sibling position. It
 * listens to the controller's SelectIndex to learn whether it is centred, then redraws its lock
 * icon, tint and background. Fire plays the particle and fire sound and schedules the reload
 * sound, which StopFire cancels. A touch fires the centred item, or asks the shared proxy to
 * centre this item.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScrollGunItem : MonoBehaviour
{

    public ScrollRectController scrollRectController;

    /// <summary>
    /// Taken from the sibling order, so the children's order must match DataModel's gun indices.
    /// </summary>
    private int _idx;

    public bool selected;

    GameObject bgImg;
    GameObject lockImg;
    AudioSource fireAudio;

    //delay time for playing reload sound
    public float reloadDelayTime;
    AudioSource reloadAudio;
    Image gunImage;
    /// <summary>
    /// Dark tint for locked guns that are not centred.
    /// </summary>
    static Color UnselectedColor = new Color(0.3f, 0.3f, 0.3f, 1.0f);

    DynamicParticle dynamicParticle;


    // Use this for initialization
    void Start()
    {

        _idx = transform.GetSiblingIndex();
        bgImg = transform.Find("bg").gameObject;
        lockImg = transform.Find("lock").gameObject;

        gunImage = transform.Find("gun").GetComponent<Image>();
        dynamicParticle = gunImage.transform.Find("firepos").GetComponent<DynamicParticle>();

        // The first AudioSource is the fire sound and the second the reload sound; either may be
        // absent, leaving its field null.
        var sources = GetComponents<AudioSource>();
        if (sources.Length > 0)
        {
            fireAudio = sources[0];
        }
        if (sources.Length > 1)
        {
            reloadAudio = sources[1];
        }

        scrollRectController.SelectIndex += OnCenter;

        _UpdateView();

    }

    private void OnDestroy()
    {
        scrollRectController.SelectIndex -= OnCenter;
    }

    private void _UpdateView()
    {
        if (DataModel.Instance.isGunUnlock(_idx))
        {
            lockImg.SetActive(false);
            gunImage.color = Color.white;
        }
        else
        {
            lockImg.SetActive(true);

            if (selected)
            {
                gunImage.color = Color.white;
            }
            else
            {
                gunImage.color = UnselectedColor;
            }
        }

        // The background shows only on items that are not centred.
        bgImg.SetActive(!selected);
    }

    public void OnCenter(int idx)
    {
        selected = (idx == _idx);

        _UpdateView();
    }

    public void Fire()
    {
        dynamicParticle.Play();
        if (fireAudio != null)
        {
            fireAudio.Play();
        }
        if (reloadAudio != null)
        {
            // Stopping the reload sound and cancelling the pending call restarts the delay on each
            // shot instead of stacking reloads; a delay of zero or less plays it at once.
            reloadAudio.Stop();

            CancelInvoke("_playReload");
            if (reloadDelayTime > 0)
            {
                Invoke("_playReload", reloadDelayTime);
            } else
            {
                _playReload();
            }
            
        }
    }

    private void _playReload()
    {
        reloadAudio.Play();
    }

    public void StopFire()
    {
        dynamicParticle.Clear();
        if (fireAudio != null)
        {
            fireAudio.Stop();
        }
        if (reloadAudio != null)
        {
            reloadAudio.Stop();
            CancelInvoke("_playReload");
        }
    }

    /// <summary>
    /// Set by ScrollRectCenterProxy.Start and shared by all items, so the last proxy to start
    /// receives every touch.
    /// </summary>
    public static ScrollRectCenterProxy scrollRectCenterProxy;
    public void OnTouch()
    {
        if (selected)
        {
            Fire();
        } else
        {
            scrollRectCenterProxy.SetUpdateItemCenter(_idx);
        }
    }
}
