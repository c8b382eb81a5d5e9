// Stand-in for UnityEngine.EventSystems: the selection, pointer events and their handler interfaces.
using System.Linq;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system is dropped here; Unity keeps it on the event data.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public Vector2 position;
        public InputButton button;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        private void OnEnable()
        {
            if (current == null) current = this;
        }

        private void OnDisable()
        {
            if (current == this) current = null;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (currentSelectedGameObject == selected) return;
            var data = new BaseEventData(this);
            var previous = currentSelectedGameObject;
            // Unity deselects the old object before it makes the new one current, and refuses a
            // call made from inside these handlers.
            currentSelectedGameObject = selected;
            ExecuteEvents.Execute<IDeselectHandler>(previous, h => h.OnDeselect(data));
            ExecuteEvents.Execute<ISelectHandler>(selected, h => h.OnSelect(data));
        }
    }

    public static class ExecuteEvents
    {
        /// <summary>Sends the event to every enabled handler on the object; true when one took it.</summary>
        public static bool Execute<T>(GameObject target, System.Action<T> handle) where T : IEventSystemHandler
        {
            if (!target || !target.activeInHierarchy) return false;
            var handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.enabled).ToList();
            // A handler that throws stops the rest here; Unity logs it and goes on.
            foreach (var h in handlers) handle(h);
            return handlers.Count > 0;
        }

        /// <summary>The object itself or the nearest parent that handles the event, as a pointer event bubbles.</summary>
        public static GameObject GetEventHandler<T>(GameObject target) where T : IEventSystemHandler
        {
            // Disabled handlers count here, unlike Unity, which skips them.
            for (var t = target ? target.transform : null; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Length > 0) return t.gameObject;
            return null;
        }
    }
}
