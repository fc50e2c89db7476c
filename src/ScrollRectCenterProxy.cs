/*
 * Tracks which content child is nearest a centre marker and drives snapping and styling. Dragging
 * recomputes the nearest index and raises onCenterItem only on change. Ending a drag also sets
 * targetPosition, which ScrollRectCenter eases toward. Items are scaled 1.5 when centred and faded
 * by distance. InitComponent must run first, as ScrollRectController.Start does, to hook
 * onCenterItem to the IScrollRect and style once after layout.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(ScrollRectCenter))]
public class ScrollRectCenterProxy : MonoBehaviour, IDragHandler, IEndDragHandler
{

    public enum ImpactTYpe
    {
        Scale,
        Alpha,
        Both
    }

    public delegate void OnCenterItem(int index);
    public RectTransform centerTransform;
    public OnCenterItem onCenterItem;
    public ImpactTYpe impactTYpe = ImpactTYpe.Both;
    public float impactScaleRang = 2.0f;
    /// <summary>
    /// Multiplier on each item's share of content size, giving the distance at which an item fades
    /// fully out.
    /// </summary>
    public float impactAlphaRang = 2.0f;

    private int indexCenter;

    public bool isDrag;
    /// <summary>
    /// Content local coordinate on the scrolling axis that ScrollRectCenter eases toward.
    /// </summary>
    public float targetPosition;

    void Start()
    {
        // Clamped movement keeps the content from overscrolling past its ends.
        scrollRect.movementType = ScrollRect.MovementType.Clamped;

        ScrollGunItem.scrollRectCenterProxy = this;
    }

    ScrollRect scrollRect
    {
        get { return GetComponent<ScrollRect>(); }
    }

    LayoutGroup layoutGroup
    {
        get { return scrollRect.content.GetComponent<LayoutGroup>(); }
    }

    IScrollRect scrollRects
    {
        get { return scrollRect.GetComponent<IScrollRect>(); }
    }

    public void InitComponent()
    {
        onCenterItem += scrollRects.OnCenter;
        StartCoroutine(RefreshScrollview());
    }

    protected IEnumerator RefreshScrollview()
    {
        // Waiting for end of frame lets the layout place the children before distances are
        // measured.
        yield return new WaitForEndOfFrame();
        if (scrollRect.horizontal)
        {
            OnUpdatePositionHor();
        }
        else if (scrollRect.vertical)
        {
            OnUpdatePositionVer();
        }
    }

    public void OnUpdatePositionVer()
    {
        OnUpdateItem();
    }

    public void OnUpdatePositionHor()
    {
        OnUpdateItem();
    }

    void OnUpdateItem()
    {
        for (int i = 0; i < scrollRect.content.childCount; i++)
        {
            UpdateItem(scrollRect.content.GetChild(i), indexCenter == i);
        }
    }

    void UpdateItem(Transform item, bool _isCenter)
    {
        float distance = 0;
        if (scrollRect.horizontal)
        {
            distance = Mathf.Abs(item.position.x - centerTransform.position.x);
        }
        else if (scrollRect.vertical)
        {
            distance = Mathf.Abs(item.position.y - centerTransform.position.y);
        }
        // Example: content width 1100, 5 children and impactAlphaRang 2 give a range of 440; an
        // item 220 away gets alpha 0.5, and one 440 or more away gets 0.
        float ratioAlpha = Mathf.Clamp(distance, 0, RatioAlphaRange);

        if(ImpactTYpe.Alpha == impactTYpe)
        {
            GetCanvasGroup(item).alpha = 1 - (ratioAlpha / RatioAlphaRange);
        }
        else if(ImpactTYpe.Scale == impactTYpe)
        {
            if (_isCenter)
            {
                // Scale ignores distance: the centred item is 1.5 and the others are 1.
                item.localScale = Vector3.one * 1.5f;
            }
            else
            {
                item.localScale = Vector3.one;
            }
        }
        else
        {
            if (_isCenter)
            {
                item.localScale = Vector3.one * 1.5f;
            }
            else
            {
                item.localScale = Vector3.one;
            }
            GetCanvasGroup(item).alpha = 1 - (ratioAlpha / RatioAlphaRange);
        }
    }

    CanvasGroup GetCanvasGroup(Transform trans)
    {
        // A CanvasGroup is added on first use, so fading works on items without one.
        CanvasGroup canvasGroup = trans.GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = trans.gameObject.AddComponent<CanvasGroup>();
        }
        return canvasGroup;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // The centre index is settled before the target is computed, so the target follows the
        // final index.
        OnUpdateItemCenter();
        OnUpdateContentPosition();
        isDrag = false;
    }

    public void OnDrag(PointerEventData eventData)
    {
        OnUpdateItemCenter();
        isDrag = true;
    }

    void OnUpdateContentPosition()
    {
        Vector3 itemPosition = scrollRect.content.GetChild(indexCenter).position;
        RectTransform rt = scrollRect.content.GetChild(indexCenter).GetComponent<RectTransform>();

        if(scrollRect.horizontal)
        {
            // Uses a fixed 220-unit pitch per item (200 + 20); index 3 gives a target of -660.
            targetPosition = indexCenter * -200 - indexCenter * 20;
        }
        else if (scrollRect.vertical)
        {
            targetPosition = scrollRect.content.position.y - itemPosition.y - rt.sizeDelta.y * rt.pivot.y - layoutGroup.padding.top;
        }
    }

    int NearestItemIndex()
    {
        // Defaults to 0, and only strictly smaller distances replace it, so a tie keeps the lower
        // index.
        int id = 0;

        if (centerTransform == null)
        {
            Debug.LogError("centerTransform Can not NUll");
        }


        if (scrollRect.horizontal)
        {

            float minDistance = Mathf.Abs(this.centerTransform.transform.position.x - scrollRect.content.GetChild(0).transform.position.x);
            for (int i = 0; i < scrollRect.content.childCount; i++)
            {
                float otherMin = Mathf.Abs(this.centerTransform.transform.position.x - scrollRect.content.GetChild(i).transform.position.x);
                if (otherMin < minDistance)
                {
                    id = i;
                    minDistance = otherMin;
                }
            }
            
        }

        if (scrollRect.vertical)
        {
            float minDistance = Mathf.Abs(this.centerTransform.transform.position.y - scrollRect.content.GetChild(0).transform.position.y);
            for (int i = 0; i < scrollRect.content.childCount; i++)
            {
                float otherMin = Mathf.Abs(this.centerTransform.transform.position.y - scrollRect.content.GetChild(i).transform.position.y);
                if (otherMin < minDistance)
                {
                    id = i;
                    minDistance = otherMin;
                }
            }
        }

        return id;
    }

    float RatioAlphaRange
    {
        get
        {
            if (scrollRect.vertical)
            {
                // Content size divided evenly among children, times impactAlphaRang.
                return (scrollRect.content.GetComponent<RectTransform>().sizeDelta.y / scrollRect.content.childCount) * impactAlphaRang;
            }
            else
            {
                return (scrollRect.content.GetComponent<RectTransform>().sizeDelta.x / scrollRect.content.childCount) * impactAlphaRang;
            }
        }
    }

    void OnUpdateItemCenter()
    {
        // The event fires only when the nearest index differs from the stored one.
        if (indexCenter != NearestItemIndex())
        {
            indexCenter = NearestItemIndex();
            if (onCenterItem != null)
            {
                onCenterItem(indexCenter);
            }
        }
    }

    public void SetUpdateItemCenter(int index)
    {
        StartCoroutine(OnSetItemCenter(index));
    }

    IEnumerator OnSetItemCenter(int index)
    {
        // Waits a frame before changing the index; targetPosition is recomputed even when the
        // index is unchanged.
        yield return new WaitForEndOfFrame();
        if (indexCenter != index)
        {
            indexCenter = index;
            if (onCenterItem != null)
            {
                onCenterItem(indexCenter);
            }
        }
        OnUpdateContentPosition();
    }
}
