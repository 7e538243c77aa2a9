// Stand-in for the Unity engine: pointer events, and a host-only dispatcher (PointerInput) that
// clicks buttons and drags objects as Unity's EventSystem would deliver it.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public Camera pressEventCamera { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    /// <summary>Host-only: what a player's finger does through the EventSystem.</summary>
    public static class PointerInput
    {
        static GameObject _dragged;
        static PointerEventData _data;

        /// <summary>Clicks the button if it is active, enabled, interactable and on screen and its
        /// image takes raycasts, then runs a frame. Returns whether the click went through.</summary>
        public static bool Click(Button button)
        {
            Vector3 p = Camera.main != null ? Camera.main.WorldToScreenPoint(button.transform.position) : Vector3.zero;
            bool onScreen = p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
            bool ok = button.isActiveAndEnabled && button.interactable && onScreen && Hit(button.gameObject);
            if (ok) button.onClick.Invoke();
            Engine.Step(1f / 60f);
            return ok;
        }

        /// <summary>Starts a drag on the object at a screen point; only active objects whose image
        /// takes raycasts receive it.</summary>
        public static void BeginDrag(GameObject go, Vector2 screenPoint)
        {
            _dragged = Hit(go) ? go : null;
            _data = new PointerEventData { position = screenPoint, pressPosition = screenPoint, pressEventCamera = Camera.main };
            Input.mousePosition = screenPoint;
            Deliver<IBeginDragHandler>(h => h.OnBeginDrag(_data));
            Engine.Step(1f / 60f);
        }

        /// <summary>Moves the pointer to a screen point, then runs a frame.</summary>
        public static void MoveDrag(Vector2 screenPoint)
        {
            _data.delta = screenPoint - _data.position;
            _data.position = screenPoint;
            Input.mousePosition = screenPoint;
            Deliver<IDragHandler>(h => h.OnDrag(_data));
            Engine.Step(1f / 60f);
        }

        public static void EndDrag()
        {
            Deliver<IEndDragHandler>(h => h.OnEndDrag(_data));
            _dragged = null;
            Engine.Step(1f / 60f);
        }

        /// <summary>A whole drag from one screen point to another in even moves.</summary>
        public static void Drag(GameObject go, Vector2 from, Vector2 to, int moves = 10)
        {
            BeginDrag(go, from);
            for (int i = 1; i <= moves; i++) MoveDrag(Vector2.Lerp(from, to, (float)i / moves));
            EndDrag();
        }

        static bool Hit(GameObject go)
        {
            if (!go || !go.activeInHierarchy) return false;
            Graphic g = go.GetComponent<Graphic>();
            return g != null && g.raycastTarget;
        }

        static void Deliver<T>(System.Action<T> send)
        {
            if (!_dragged || !_dragged.activeInHierarchy) return;
            foreach (Component c in _dragged.GetComponents<Component>())
            {
                if (!(c is T handler) || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
                try { send(handler); }
                catch (System.Exception e) { Engine.Report(e); }
            }
        }
    }
}
