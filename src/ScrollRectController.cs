/*
 * Stores the centred index it receives from the proxy through IScrollRect.OnCenter, exposes it as
 * centerIdx for polling and rebroadcasts it on SelectIndex; Start links the proxy.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ScrollRectCenter))]
[RequireComponent(typeof(ScrollRectCenterProxy))]
public class ScrollRectController : MonoBehaviour, IScrollRect {

    private int index;

    public System.Action<int> SelectIndex;

    public int centerIdx
    {
        get
        {
            return index;
        }
    }

    public void OnCenter(int index)
    {
        this.index = index;
        SelectIndex(index);
    }

    void Start ()
    {
        GetComponent<ScrollRectCenterProxy>().InitComponent();
    }
}
