// Stand-in for UnityEngine.UI (graphics, buttons, input fields, sliders, shadows), Canvas and RectTransformUtility.
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public float scaleFactor = 1f;

        public bool isRootCanvas
        {
            get
            {
                for (Transform t = transform.parent; t != null; t = t.parent)
                    if (t.GetComponent<Canvas>() != null)
                        return false;
                return true;
            }
        }

        void Awake()
        {
            FitScreen();
        }

        // An overlay root canvas follows the screen size, as Unity's does.
        protected internal override void OnEngineTick()
        {
            FitScreen();
        }

        // A root overlay canvas covers the screen with its centre at the screen centre, so world position == screen pixels.
        void FitScreen()
        {
            if (renderMode != RenderMode.ScreenSpaceOverlay || !isRootCanvas || !(transform is RectTransform rt))
                return;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / scaleFactor, Screen.height / scaleFactor);
            rt.localScale = new Vector3(scaleFactor, scaleFactor, scaleFactor);
            rt.rotation = Quaternion.identity;
            rt.position = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
        }
    }

    public static class RectTransformUtility
    {
        // cam null means a Screen Space Overlay canvas, where world position equals screen pixels.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world = screenPoint;
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                Vector3 normal = rect.rotation * Vector3.forward;
                float denom = Vector3.Dot(ray.direction, normal);
                if (Mathf.Abs(denom) < 1e-6f)
                    return false;
                // A plane behind the camera gives a negative t and still returns true here, while
                // Unity's plane raycast returns false for it.
                float t = Vector3.Dot(rect.position - ray.origin, normal) / denom;
                world = ray.GetPoint(t);
            }
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // Each graphic gets its own material on first read, so property changes stay on this graphic.
        public virtual Material material
        {
            get
            {
                // When no material is set, Unity's Graphic returns the shared default material and
                // creates nothing, but here each unset graphic makes its own.
                if (m_Material == null)
                    m_Material = new Material(Shader.Find("UI/Default"));
                return m_Material;
            }
            set { m_Material = value; }
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public Font font;
        public int fontSize = 14;
        public FontStyle fontStyle = FontStyle.Normal;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public float lineSpacing = 1f;
        public bool supportRichText = true;
        public HorizontalWrapMode horizontalOverflow = HorizontalWrapMode.Wrap;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        public Sprite sprite;
        public Type type = Type.Simple;
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    /// <summary>
    /// Nothing in this stub raises onClick, while Unity's Button invokes it on a pointer click or
    /// submit when it is active and interactable.
    /// </summary>
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        public Text textComponent;
        public int characterLimit;

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // A changed text is cut to characterLimit, shown on textComponent and reported through onValueChanged.
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit)
                    v = v.Substring(0, characterLimit);
                if (v == m_Text)
                    return;
                m_Text = v;
                if (textComponent != null)
                    textComponent.text = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    public class Slider : Selectable
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();
        public Direction direction = Direction.LeftToRight;

        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        // Changing the range re-applies the value (and reports it if that changes it), as Unity does.
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value); } }

        public float value { get { return m_Value; } set { Set(value); } }

        void Set(float input)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (v == m_Value)
                return;
            m_Value = v;
            m_OnValueChanged.Invoke(v);
        }
    }

    /// <summary>
    /// Only the settings are kept here, while Unity's Shadow and Outline also add offset copies of
    /// the graphic's mesh when it is drawn.
    /// </summary>
    public class Shadow : Behaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance = new Vector2(1f, -1f);
    }

    public class Outline : Shadow { }
}
