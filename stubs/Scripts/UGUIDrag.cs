// Small replacement for the third-party UGUIDrag script, written from its callers: while enabled
// (and its image takes raycasts) a drag moves the object with the pointer; on release it goes back
// to where the drag began unless releaseAutoBack is off.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class UGUIDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public event Action<UGUIDrag, PointerEventData> OnBeginDragAction, OnDragAction, OnEndDragAction;

    public bool releaseAutoBack = true;
    /// <summary>How much larger the object is while dragged (0.1 = 10 %).</summary>
    public float dragChangeScale = 0.1f;

    Vector3 _startPos;
    Vector3 _startScale;

    public void OnBeginDrag(PointerEventData eventData)
    {
        _startPos = transform.localPosition;
        _startScale = transform.localScale;
        transform.localScale = _startScale * (1 + dragChangeScale);
        Follow(eventData);
        if (OnBeginDragAction != null) OnBeginDragAction(this, eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Follow(eventData);
        if (OnDragAction != null) OnDragAction(this, eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        transform.localScale = _startScale;
        if (releaseAutoBack) transform.localPosition = _startPos;
        if (OnEndDragAction != null) OnEndDragAction(this, eventData);
    }

    void Follow(PointerEventData eventData)
    {
        Vector3 world;
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(transform as RectTransform, eventData.position, eventData.pressEventCamera, out world))
            transform.position = world;
    }
}
