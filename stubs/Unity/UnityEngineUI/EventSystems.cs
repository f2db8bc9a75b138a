// Stand-in for Unity's UnityEngine.EventSystems (no touch input here): pointer data, handler interfaces, and PointerInput,
// which the start program calls in place of a drag and which sends the handlers in the order Unity's input module does.
using System;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public class PointerEventData
    {
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public Vector2 position { get; set; }
        // A screen-space overlay canvas has no camera.
        public Camera pressEventCamera => null;
    }

    public static class PointerInput
    {
        /// <summary>A drag from source onto target: press on source; the pointer moves onto target (exit, enter), begin drag
        /// and one drag on the drag handler found from source upward; release: drop on target (or its first handler upward),
        /// end drag on the dragged object, exit. True if there was something to drag.</summary>
        public static bool DragAndDrop(GameObject source, GameObject target)
        {
            var e = new PointerEventData();
            Press(e, source);
            e.pointerDrag = Handler<IDragHandler>(source);
            bool dragging = e.pointerDrag != null;
            e.position = target.transform.position;
            Hover(e, target);
            if (dragging)
            {
                Execute<IBeginDragHandler>(e.pointerDrag, h => h.OnBeginDrag(e));
                if (e.pointerPress != e.pointerDrag) { Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e)); e.pointerPress = null; }
                Execute<IDragHandler>(e.pointerDrag, h => h.OnDrag(e));
            }
            Release(e, target, dragging);
            return dragging;
        }

        static void Press(PointerEventData e, GameObject over)
        {
            e.position = over.transform.position;
            Hover(e, over);
            e.pointerPress = Hierarchy<IPointerDownHandler>(over, h => h.OnPointerDown(e)) ?? Handler<IPointerClickHandler>(over);
        }

        static bool Release(PointerEventData e, GameObject over, bool dragging)
        {
            Execute<IPointerUpHandler>(e.pointerPress, h => h.OnPointerUp(e));
            bool clicked = e.pointerPress != null && e.pointerPress == Handler<IPointerClickHandler>(over)
                && Execute<IPointerClickHandler>(e.pointerPress, h => h.OnPointerClick(e));
            if (!clicked && dragging) Hierarchy<IDropHandler>(over, h => h.OnDrop(e));
            e.pointerPress = null;
            if (dragging) Execute<IEndDragHandler>(e.pointerDrag, h => h.OnEndDrag(e));
            e.pointerDrag = null;
            Hover(e, null);
            return clicked;
        }

        // Exit from the old object up to the common parent, then enter from the new one up to it.
        static void Hover(PointerEventData e, GameObject to)
        {
            GameObject from = e.pointerEnter;
            if (from == to) return;
            Transform common = null;
            for (var a = from ? from.transform : null; a != null && common == null; a = a.parent)
                for (var b = to ? to.transform : null; b != null; b = b.parent)
                    if (a == b) { common = a; break; }
            for (var t = from ? from.transform : null; t != null && t != common; t = t.parent)
                Execute<IPointerExitHandler>(t.gameObject, h => h.OnPointerExit(e));
            e.pointerEnter = to;
            for (var t = to ? to.transform : null; t != null && t != common; t = t.parent)
                Execute<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(e));
        }

        // The first object from go upward with an active, enabled T handler.
        static GameObject Handler<T>(GameObject go) where T : class
        {
            for (var t = go ? go.transform : null; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Length > 0) return t.gameObject;
            return null;
        }

        static GameObject Hierarchy<T>(GameObject go, Action<T> call) where T : class
        {
            for (var t = go ? go.transform : null; t != null; t = t.parent)
                if (Execute(t.gameObject, call)) return t.gameObject;
            return null;
        }

        // Calls every active, enabled T handler on go; an exception is logged, as Unity does.
        static bool Execute<T>(GameObject go, Action<T> call) where T : class
        {
            var hs = Handlers<T>(go);
            foreach (var h in hs)
                try { call(h); } catch (Exception ex) { Debug.LogException(ex); }
            return hs.Length > 0;
        }

        static T[] Handlers<T>(GameObject go) where T : class
        {
            if (!go || !go.activeInHierarchy) return new T[0];
            return Array.FindAll(go.GetComponents<T>(), h => !(h is Behaviour b) || b.isActiveAndEnabled);
        }
    }
}
