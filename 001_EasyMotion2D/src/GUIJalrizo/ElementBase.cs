using UnityEngine;

namespace GUIJalrizo
{
    /// <summary>
    /// Base of the immediate-mode interface elements: a rectangle in per cent of the base window,
    /// with its colour, visibility, draw order and click handler. A derived element names its kind
    /// and knows how to copy and free itself.
    /// </summary>
    public abstract class ElementBase
    {
        /// <summary>
        /// Click handler of an element; also used across the game for plain callbacks that carry
        /// an EventData.
        /// </summary>
        public delegate void ClickEventDelegate(object sender, EventData e);

        /// <summary>
        /// Draw order of an element among the others: a lower depth is drawn in front.
        /// </summary>
        public class DrawOrder
        {
            public int depth;
        }

        /// <summary>
        /// Set while elements are laid out in the editor, where clips and fonts are taken as they
        /// are instead of being loaded.
        /// </summary>
        public static bool EditorMode;

        public ClickEventDelegate ClickEvent;

        /// <summary>
        /// Whether a click on the element is taken at all; an element that only shows something
        /// turns it off.
        /// </summary>
        public bool HandleClick = true;

        public bool IsVisible = true;

        /// <summary>
        /// Position and size in per cent of the base window: (0, 0, 100, 100) covers all of it.
        /// </summary>
        public Rect Rect;

        public Color Color = Color.white;

        /// <summary>
        /// Shift of the drawn content inside Rect.
        /// </summary>
        public Vector2 offset;

        public DrawOrder dot = new DrawOrder();

        protected ElementBase()
        {
        }

        /// <summary>
        /// Takes over the other element's place, look and click handling.
        /// </summary>
        protected ElementBase(ElementBase original)
        {
            ClickEvent = original.ClickEvent;
            HandleClick = original.HandleClick;
            IsVisible = original.IsVisible;
            Rect = original.Rect;
            Color = original.Color;
            offset = original.offset;
            dot.depth = original.dot.depth;
        }

        public abstract string ElementName { get; set; }

        public abstract string ElementType { get; }

        /// <summary>
        /// Frees what the element holds in the scene.
        /// </summary>
        public abstract void Delete();

        /// <summary>
        /// A new element of the same kind with its default settings.
        /// </summary>
        public abstract ElementBase GetNewInstance();

        public abstract ElementBase Copy();
    }
}
