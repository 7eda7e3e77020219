// Stand-in for Unity's UI components (UnityEngine.UI, UnityEngine's CanvasGroup and TextAnchor): they keep
// their values; nothing is drawn. Text measures itself from its characters and font size, and ScrollRect
// keeps its scroll position as its content's position inside its viewport.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true, interactable = true;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public class Text : Graphic
    {
        public string text = "";
        public int fontSize = 14;
        public Font font;
        public TextAnchor alignment;
        public float lineSpacing = 1;

        string[] Lines => (text ?? "").Split('\n');
        /// <summary>Half the font size per character of the longest line.</summary>
        public float preferredWidth => Lines.Max(l => l.Length) * fontSize * 0.5f;
        public float preferredHeight => Lines.Length * fontSize * lineSpacing;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        float _fillAmount = 1;
        public float fillAmount { get => _fillAmount; set => _fillAmount = Mathf.Clamp(value, 0, 1); }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable { }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
    }

    public class GridLayoutGroup : Behaviour
    {
        public Vector2 cellSize = new Vector2(100, 100), spacing;
    }

    public class ScrollRect : Behaviour
    {
        public RectTransform content, viewport;
        public bool horizontal = true, vertical = true;

        /// <summary>A ScrollRect comes with its Viewport and the Viewport's Content, as Unity's menu makes it.</summary>
        internal override void OnAdded()
        {
            viewport = (RectTransform)new GameObject("Viewport").transform;
            viewport.SetParent(transform, false);
            content = (RectTransform)new GameObject("Content").transform;
            content.SetParent(viewport, false);
        }

        // 0 is the left or bottom end, 1 the right or top end; the content moves by what the viewport hides.
        float Hidden(int axis) => axis == 0 ? content.rect.width - viewport.rect.width : content.rect.height - viewport.rect.height;
        float Get(int axis)
        {
            float hidden = Hidden(axis), pos = axis == 0 ? -content.anchoredPosition.x : content.anchoredPosition.y;
            return hidden <= 0 ? 0 : axis == 0 ? pos / hidden : 1 - pos / hidden;
        }
        void Set(int axis, float value)
        {
            float hidden = Math.Max(0, Hidden(axis));
            var p = content.anchoredPosition;
            content.anchoredPosition = axis == 0 ? new Vector2(-value * hidden, p.y) : new Vector2(p.x, (1 - value) * hidden);
        }

        public float horizontalNormalizedPosition { get => Get(0); set => Set(0, value); }
        public float verticalNormalizedPosition { get => Get(1); set => Set(1, value); }
    }
}

namespace UnityEngine.Events
{
    /// <summary>The callback type of Unity's UI events; the game's files import the namespace.</summary>
    public delegate void UnityAction();
}
