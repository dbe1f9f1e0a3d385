/*
 * Turns Unity EventSystem callbacks on a GameObject into plain delegate fields that other scripts
 * can set. Get returns the component already on the object or adds one, so each object has one
 * listener that all callers share. Each override checks its own delegate and calls it with the
 * owning GameObject. Pointer down, pointer up and the drag events also pass eventData.position,
 * the pointer's screen position, although those delegates name the value delta. Setting a field
 * with = replaces any earlier handler, while += chains handlers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventTriggerListener : EventTrigger {
    /// <summary>
    /// BoolDelegate, FloatDelegate, KeyCodeDelegate and ObjectDelegate are declared, but none of
    /// the fields below uses them.
    /// </summary>
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;
    public VectorDelegate onDown;
    public VoidDelegate onEnter;
    public VoidDelegate onExit;
    public VectorDelegate onUp;
    public VoidDelegate onSelect;
    public VoidDelegate onUpdateSelect;
    public VectorDelegate onDrag;
    public VectorDelegate onBeginDrag;
    public VectorDelegate onEndDrag;

    /// <summary>
    /// Get is safe to call repeatedly: a second call returns the same component and does not add a
    /// duplicate.
    /// </summary>
    public static EventTriggerListener Get (GameObject go) {
        EventTriggerListener listener = go.GetComponent<EventTriggerListener>();
        if (listener == null) listener = go.AddComponent<EventTriggerListener>();
        return listener;
    }

    /// <summary>
    /// The Transform overload works the same way and adds the component to transform.gameObject.
    /// </summary>
    public static EventTriggerListener Get (Transform transform) {
        EventTriggerListener listener = transform.GetComponent<EventTriggerListener>();
        if (listener == null) listener = transform.gameObject.AddComponent<EventTriggerListener>();
        return listener;
    }

    /// <summary>
    /// An unset delegate means the event is ignored, because each override does nothing when its
    /// field is null.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData) {
        if (onClick != null) onClick(gameObject);
    }

    public override void OnPointerDown(PointerEventData eventData) {
        if (onDown != null) onDown(gameObject, eventData.position);
    }

    public override void OnPointerEnter(PointerEventData eventData) {
        if (onEnter != null) onEnter(gameObject);
    }

    public override void OnPointerExit(PointerEventData eventData) {
        if (onExit != null) onExit(gameObject);
    }

    public override void OnPointerUp(PointerEventData eventData) {
        if (onUp != null) onUp(gameObject, eventData.position);
    }

    public override void OnSelect(BaseEventData eventData) {
        if (onSelect != null) onSelect(gameObject);
    }

    public override void OnUpdateSelected(BaseEventData eventData) {
        if (onUpdateSelect != null) onUpdateSelect(gameObject);
    }

    /// <summary>
    /// OnDrag fires each frame the pointer moves during a drag, so onDrag receives a stream of
    /// absolute positions rather than offsets.
    /// </summary>
    public override void OnDrag(PointerEventData eventData) {
        if (onDrag != null) onDrag(gameObject, eventData.position);
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        if (onBeginDrag != null) onBeginDrag(gameObject, eventData.position);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (onEndDrag != null) onEndDrag(gameObject, eventData.position);
    }
}
