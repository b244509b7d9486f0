// Stand-in for the Unity engine (UnityEngine.UI), written for this project: UI components with
// state only; Button invokes onClick on a pointer click when it can be interacted with.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// UI components that hold state only, with no drawing or layout; Button alone reacts to input.
    /// </summary>
    public abstract class Graphic : MonoBehaviour
    {
        public RectTransform rectTransform { get { return (RectTransform)transform; } }
    }

    public class Text : Graphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        Sprite over;

        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get { return over != null ? over : sprite; } set { over = value; } }
        /// <summary>
        /// The body is empty, so the rect keeps its size. Unity sets it to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Selectable : MonoBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;

        // Like Unity: a CanvasGroup above with interactable off disables it too.
        public bool IsInteractable()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && !g.interactable) return false;
            }
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && IsInteractable()) onClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        float val;

        public float minValue { get; set; } = 0f;
        public float maxValue { get; set; } = 1f;
        public virtual float value { get { return val; } set { val = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class Scrollbar : Selectable
    {
        float val;

        public float value { get { return val; } set { val = Mathf.Clamp01(value); } }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content { get; set; }
        public float verticalNormalizedPosition { get; set; } = 1f;
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
        public TextAnchor childAlignment { get; set; }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Corner startCorner { get; set; }
        public Axis startAxis { get; set; }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
    }
}
