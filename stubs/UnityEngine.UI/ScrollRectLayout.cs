// Stand-in for UnityEngine.UI (the engine's UI): ScrollRect and layout groups keep their settings; no layout is computed.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        Vector2 _normalizedPosition = new Vector2(0, 1);

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        public Vector2 normalizedPosition
        {
            get => _normalizedPosition;
            set
            {
                if (value == _normalizedPosition) return;
                _normalizedPosition = value;
                // Listeners run at once from the setter and content never moves; Unity moves the
                // content and reports the change from its late update.
                onValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition
        {
            get => _normalizedPosition.x;
            set => normalizedPosition = new Vector2(value, _normalizedPosition.y);
        }

        public float verticalNormalizedPosition
        {
            get => _normalizedPosition.y;
            set => normalizedPosition = new Vector2(_normalizedPosition.x, value);
        }

        /// <summary>
        /// The drag callbacks do nothing here, while Unity's drag the content.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour { }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
}
