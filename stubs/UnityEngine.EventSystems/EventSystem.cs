// Stand-in for the engine's event system: the pointer events the project's scripts handle, and a
// raycast that hit-tests the rectangles (RectTransform position and sizeDelta) of the active
// graphics that take raycasts, topmost first: a Canvas with overrideSorting by its sortingOrder,
// then the later drawn (later in the hierarchy) before the earlier.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle,
        }

        public Vector2 position;
        public InputButton button = InputButton.Left;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler => (h, e) => h.OnPointerDown((PointerEventData)e);

        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            var handlers = target.components.OfType<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
            foreach (T handler in handlers) functor(handler, eventData);
            return handlers.Count > 0;
        }
    }

    public class EventSystem
    {
        /// <summary>
        /// Unity leaves current null when the scene has no EventSystem. This stub always returns an
        /// instance.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();

        private static int SortingOrder(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                Canvas canvas = t.GetComponent<Canvas>();
                if (canvas != null && canvas.enabled && canvas.overrideSorting) return canvas.sortingOrder;
            }
            return 0;
        }

        private static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && !group.blocksRaycasts) return false;
            }
            return true;
        }

        private static IEnumerable<GameObject> Drawn(Transform t)
        {
            yield return t.gameObject;
            foreach (Transform child in t.children)
                foreach (GameObject g in Drawn(child)) yield return g;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            var drawn = EngineLoop.SceneObjects.Where(g => g.transform.parent == null).SelectMany(g => Drawn(g.transform)).ToList();
            raycastResults.AddRange(drawn
                .Select((g, order) => (g, order))
                .Where(x => x.g.activeInHierarchy && Hit(x.g, eventData.position))
                .OrderByDescending(x => SortingOrder(x.g.transform)).ThenByDescending(x => x.order)
                .Select(x => new RaycastResult { gameObject = x.g }));
        }

        private static bool Hit(GameObject g, Vector2 point)
        {
            var graphic = g.GetComponent<UI.Graphic>();
            if (graphic == null || !graphic.enabled || !graphic.raycastTarget || !BlocksRaycasts(g.transform)) return false;
            var rect = (RectTransform)g.transform;
            Vector3 p = rect.position;
            // Unlike Unity's GraphicRaycaster, this ignores pivot, anchors, rotation and scale. It
            // takes position as the centre and sizeDelta as the whole size.
            return Math.Abs(point.x - p.x) <= rect.sizeDelta.x / 2 && Math.Abs(point.y - p.y) <= rect.sizeDelta.y / 2;
        }
    }
}
