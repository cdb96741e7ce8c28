// Plain stand-in for Unity UI (UnityEngine.UI), not the real library: components that only hold
// the values the game sets and reads; nothing is drawn.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        // Starts full, as in Unity; UIAD's countdown begins from it.
        private float _fillAmount = 1f;

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Button : MonoBehaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : MonoBehaviour
    {
        public string text = string.Empty;
        public Graphic placeholder;
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public struct ColorBlock
    {
        public Color normalColor;
    }

    public class Scrollbar : MonoBehaviour
    {
        private float _size = 0.2f;

        public ColorBlock colors = new ColorBlock { normalColor = Color.white };

        public float size
        {
            get { return _size; }
            set { _size = Mathf.Clamp01(value); }
        }
    }

    public class GraphicRaycaster : MonoBehaviour
    {
    }
}
