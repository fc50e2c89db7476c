/*
 * Snaps the scroll content to the proxy's targetPosition, extending ScrollRect. Each LateUpdate
 * checks whether the content sits more than 1 unit from the target on the active axis. If it does,
 * the proxy restyles the items, and when no drag is active the content is eased toward the target.
 * The ease uses SmoothDamp on unscaled time, so snapping still works while Time.timeScale is 0.
 * base.LateUpdate is not called.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(ScrollRectCenterProxy))]
public class ScrollRectCenter : ScrollRect
{
    protected override void Awake()
    {
        // Overrides ScrollRect.Awake without calling base and starts the content at the origin.
        content.localPosition = Vector3.zero;
    }

    public ScrollRectCenterProxy scrollRectCenterProxy
    {
        get { return GetComponent<ScrollRectCenterProxy>(); }
    }

    Vector3 currentVelocity = Vector3.zero;

    void Update()
    {
        // Draws Scene-view debug lines from the centre marker to each item.
        for (int i = 0; i < content.transform.childCount; i++) Debug.DrawLine(scrollRectCenterProxy.centerTransform.position, content.transform.GetChild(i).position, Color.green);

    }
    protected override void LateUpdate()
    {
        if (!content) return;
        if (vertical)
        {
            // Within 1 unit of the target, the frame returns early, so no restyle or easing
            // happens.
            if (Mathf.Abs(content.localPosition.y - scrollRectCenterProxy.targetPosition) > 1) OnUpdatePositionVer();
            else return;
        }
        else if (horizontal)
        {
            if (Mathf.Abs(content.localPosition.x - scrollRectCenterProxy.targetPosition) > 1) OnUpdatePositionHor();
            else return;
        }
            

        if (!scrollRectCenterProxy.isDrag)
        {
            if (vertical)
            {
                Vector3 posY = new Vector3(content.localPosition.x, scrollRectCenterProxy.targetPosition, content.localPosition.z);
                // SmoothDamp with 0.05 s smooth time; currentVelocity carries the easing speed
                // between frames.
                content.localPosition = Vector3.SmoothDamp(content.localPosition, posY, ref currentVelocity, 0.05f, Mathf.Infinity, Time.unscaledDeltaTime);
            }
            else if(horizontal)
            {
                Vector3 posX = new Vector3(scrollRectCenterProxy.targetPosition, content.localPosition.y, content.localPosition.z);
                content.localPosition = Vector3.SmoothDamp(content.localPosition, posX, ref currentVelocity, 0.05f, Mathf.Infinity, Time.unscaledDeltaTime);
            }
        }
    }

    void OnUpdatePositionHor()
    {
        scrollRectCenterProxy.OnUpdatePositionHor();
    }

    void OnUpdatePositionVer()
    {
        scrollRectCenterProxy.OnUpdatePositionVer();
    }

}
