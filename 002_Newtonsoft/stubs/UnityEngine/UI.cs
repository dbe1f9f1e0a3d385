// Stand-in for UnityEngine.UI (uGUI): plain components that hold what the scripts set and draw nothing; the host's input invokes their events.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        /// <summary>
        /// Null when the object carries a plain Transform rather than a RectTransform.
        /// </summary>
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        /// <summary>
        /// A new image starts fully filled.
        /// </summary>
        float fill = 1f;

        public enum Type
        {
            Simple
        }

        public Sprite sprite { get; set; }

        public Type type { get; set; }

        public float fillAmount
        {
            get { return fill; }
            // Out-of-range values are clamped: 1.5 is stored as 1 and -0.2 as 0.
            set { fill = System.Math.Clamp(value, 0f, 1f); }
        }

        public void SetNativeSize()
        {
            // Only a sprite with a positive width resizes the rect; otherwise the size is left as
            // it is.
            if (sprite != null && sprite.rect.width > 0f)
            {
                rectTransform.sizeDelta = sprite.rect.size;
            }
        }
    }

    /// <summary>
    /// Width is estimated from text length alone: "Hello" at fontSize 14 measures 5 × 14 × 0.5 =
    /// 35.
    /// </summary>
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";

        public Font font { get; set; }

        public int fontSize { get; set; } = 14;

        public TextAnchor alignment { get; set; }

        // Half a font size per character.
        public virtual float preferredWidth { get { return (text ?? "").Length * fontSize * 0.5f; } }
    }

    public struct SpriteState
    {
        public Sprite pressedSprite { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        Image targetImage;

        public Image image
        {
            // Falls back to the Image on the same object and caches it until a value is set or the
            // cached one reads false.
            get { return targetImage ? targetImage : (targetImage = GetComponent<Image>()); }
            set { targetImage = value; }
        }

        public SpriteState spriteState { get; set; }
    }

    public class Button : Selectable
    {
        // Listeners belong to this instance: a clone starts with none, as runtime listeners are not copied in Unity.
        static readonly ConditionalWeakTable<Button, ButtonClickedEvent> events = new ConditionalWeakTable<Button, ButtonClickedEvent>();

        public class ButtonClickedEvent : UnityEvent
        {
        }

        /// <summary>
        /// GetValue makes the event on the first read and returns that same instance afterwards, so
        /// listeners added earlier stay attached.
        /// </summary>
        public ButtonClickedEvent onClick { get { return events.GetValue(this, b => new ButtonClickedEvent()); } }
    }

    public class InputField : Selectable
    {
        /// <summary>
        /// Same per-instance table as Button's, holding each field's end-of-edit event.
        /// </summary>
        static readonly ConditionalWeakTable<InputField, SubmitEvent> events = new ConditionalWeakTable<InputField, SubmitEvent>();
        string value = "";

        public class SubmitEvent : UnityEvent<string>
        {
        }

        public SubmitEvent onEndEdit { get { return events.GetValue(this, f => new SubmitEvent()); } }

        // Shown in the child Text, as the field's text component.
        public string text
        {
            get { return value; }
            set
            {
                // Null is stored as an empty string, so the getter never returns null.
                this.value = value ?? "";
                // Transform.Find may create the "Text" child when this object's implied flag is
                // set; a child without a Text component shows nothing.
                Text shown = transform.Find("Text")?.GetComponent<Text>();
                if (shown != null)
                {
                    shown.text = this.value;
                }
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        static readonly ConditionalWeakTable<ScrollRect, ScrollRectEvent> events = new ConditionalWeakTable<ScrollRect, ScrollRectEvent>();

        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        public ScrollRectEvent onValueChanged { get { return events.GetValue(this, s => new ScrollRectEvent()); } }
    }

    /// <summary>
    /// Raycast adds no results, so pointer lookups through this raycaster always come back empty.
    /// </summary>
    public class GraphicRaycaster : UIBehaviour
    {
        // Nothing is drawn, so nothing is hit.
        public void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
        }
    }
}
