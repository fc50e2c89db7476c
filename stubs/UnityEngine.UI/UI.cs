// Stand-in for Unity's UI and event system: graphics, buttons, layout, and a ScrollRect that a drag moves.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }

    public class PointerEventData
    {
        public Vector2 delta;
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text;
    }

    public class Outline : UIBehaviour
    {
        public Color effectColor;
    }

    public class Button : UIBehaviour
    {
        public bool interactable = true;
    }

    public class RectOffset
    {
        public int top;
    }

    public class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
    }

    public class ScrollRect : UIBehaviour, IDragHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType;

        protected virtual void Awake() { }
        protected virtual void LateUpdate() { }

        /// <summary>Moves the content by the drag along the axes it scrolls on.</summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            // Unity's ScrollRect follows the pointer position and applies elastic or clamped
            // limits; this stub adds the raw delta and ignores movementType.
            Vector3 position = content.localPosition;
            if (horizontal) position.x += eventData.delta.x;
            if (vertical) position.y += eventData.delta.y;
            content.localPosition = position;
        }
    }
}
