/*
 * Moves a UI element with the pointer while it is dragged, optionally clamped to a rectangle, and
 * can put it back at a saved position and rotation on release. Each drag event turns the pointer
 * position into a world point on the element's RectTransform plane and places the element there.
 * SetOldPos must be called before dragging to record where autoBack returns it; without it the
 * element goes back to zero position and rotation. OnBeginDragAction and OnEndDragAction are
 * raised after the element moves, and the end event fires before any return.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class MyDrag : MonoBehaviour,
    IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate bool DragValidCheck(PointerEventData eventData);
    /// <summary>
    /// The bounds are compared with world coordinates, because the clamped point is assigned to
    /// rt.position.
    /// </summary>
    public bool checkZone;//是否设置拖拽边界检测
    //拖拽边界
    public float left;
    public float right;
    public float top;
    public float bottom;

    public event Action<MyDrag, PointerEventData>
        OnPrevBeginDragAction, OnBeginDragAction, OnDragAction;

    //触发拖拽调整自身位置事件
    public event Action<MyDrag>
        OnDragTargetMoveAction;

    public event Action<MyDrag, PointerEventData>
        OnEndDragAction, OnPrevEndDragAction;

    public event Action<MyDrag>
       OnTweenStartAction, OnTweenOverAction;

    public event DragValidCheck
        DragValidCheckEvent;

    public bool autoBack;//松开自动回去

    #region 记录初始位置
    //记录初始位置
    private Vector2 _oldPos;//记录初始位置
    private Vector3 _oldRotation;//记录初始角度
    #endregion



    #region 记录旋转
    private void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// _oldPos is a Vector2, so the recorded z is dropped.
    /// </summary>
    public void SetOldPos()
    {
        _oldPos = transform.localPosition;
        _oldRotation = transform.localEulerAngles;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);

        if (OnBeginDragAction != null) OnBeginDragAction(this, eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        SetDraggedPosition(eventData);

    }

    public void OnEndDrag(PointerEventData eventData)
    {

        SetDraggedPosition(eventData);

        if (OnEndDragAction != null) OnEndDragAction(this, eventData);

        if (autoBack)
        {
            BackPostion();
        }
    }



    void SetDraggedPosition(PointerEventData eventData)
    {
        var rt = gameObject.GetComponent<RectTransform>();//RectTransform : Transform
        Vector3 globalMousePos;
        // If the pointer ray does not meet the element's plane, the element keeps its place for
        // this event.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(rt, eventData.position, eventData.pressEventCamera, out globalMousePos))
        {

            float x = globalMousePos.x;
            float y = globalMousePos.y;


            GameMgr.Log("x:" + x + "y:" + y);
            // Assigning a Vector2 to position sets z to 0.
            rt.position = checkZone ? CheckPos(x, y) : new Vector2(x, y);
        }
    }

    /// <summary>
    /// 检查位置
    /// </summary>
    Vector2 CheckPos(float x, float y)
    {
        // Clamps each axis on its own; top is the upper y limit and bottom the lower. Example:
        // with left -3 and right 3, x 5 becomes 3 and x -4 becomes -3.
        if (x < left)
        {
            x = left;
        }

        else if (x > right)
        {
            x = right;
        }

        if (y > top)
        {
            y = top;
        }

        else if (y < bottom)
        {
            y = bottom;
        }
        return new Vector2(x, y);
    }
    //回位置
    void BackPostion()
    {

        // Both values are local, matching what SetOldPos recorded.
        transform.localPosition = _oldPos;
        transform.localEulerAngles = _oldRotation;

    }
    #endregion

}
