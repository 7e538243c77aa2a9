/*
 * Relays Unity's 2D trigger callbacks on this object to subscribers as C# events that carry the
 * other Collider2D. Handlers get enter, stay and exit in the order Unity raises them. The
 * IsOnTriggerEnter flag is only stored here; none of these callbacks sets it.
 */
using System;
using UnityEngine;

public class CheckTrigger : MonoBehaviour
{
    bool _isOnTriggerEnter;
    public bool IsOnTriggerEnter
    {
        get
        {
            return _isOnTriggerEnter;
        }

        set
        {
            _isOnTriggerEnter = value;
        }
    }


    public event Action<Collider2D> OnTriggerEnterAction;
    public event Action<Collider2D> OnTriggerExitAction;
    public event Action<Collider2D> OnTriggerStayAction;


    void OnTriggerEnter2D(Collider2D collider)
    {
        // The null check skips raising when nothing is subscribed, since invoking an event with no
        // handlers would throw.
        if (OnTriggerEnterAction != null)
            OnTriggerEnterAction(collider);
    }
    void OnTriggerExit2D(Collider2D collider)
    {
        if (OnTriggerExitAction != null)
            OnTriggerExitAction(collider);
    }
    void OnTriggerStay2D(Collider2D collider)
    {
        if (OnTriggerStayAction != null)
            OnTriggerStayAction(collider);
    }
}
