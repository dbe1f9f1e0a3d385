// Stand-in for UnityEngine.EventSystems: the event system, pointer data and EventTrigger; the host's input calls the handlers.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem system;

        public static EventSystem current
        {
            // The bool test treats a destroyed system as absent and replaces it. The replacement
            // is built with new rather than AddComponent, so its gameObject is null and name, tag
            // or transform would throw.
            get { return system ? system : (system = new EventSystem()); }
            set { system = value; }
        }

        public GameObject currentSelectedGameObject { get; set; }

        /// <summary>
        /// Squared distances are not used here; this is the pixel distance Unity uses before a
        /// press becomes a drag.
        /// </summary>
        public int pixelDragThreshold { get; set; } = 10;

        // Nothing is drawn, so no UI is ever under the pointer.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
        }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is accepted only for signature compatibility and is not
        /// stored.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    /// <summary>
    /// Every handler is empty, so a subclass override that calls base adds nothing; only overrides
    /// run code.
    /// </summary>
    public class EventTrigger : MonoBehaviour
    {
        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
