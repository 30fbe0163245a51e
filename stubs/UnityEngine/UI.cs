// Part of a plain stand-in for the Unity engine: the UI (canvas, graphics, text, images, buttons...) and event system.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>How a canvas is rendered.</summary>
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2,
    }

    /// <summary>Extra shader channels of a canvas (stored only).</summary>
    [Flags]
    public enum AdditionalCanvasShaderChannels
    {
        None = 0,
        TexCoord1 = 1,
        TexCoord2 = 2,
        TexCoord3 = 4,
        Normal = 8,
        Tangent = 16,
    }

    /// <summary>The root of a UI hierarchy (plain holder). A screen-space canvas covers the screen.</summary>
    [DisallowMultipleComponent]
    public sealed class Canvas : Behaviour
    {
        private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        private Camera m_WorldCamera;
        private float m_PlaneDistance = 100f;

        public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; PlaceBeforeCamera(); } }
        public Camera worldCamera { get { return m_WorldCamera; } set { m_WorldCamera = value; PlaceBeforeCamera(); } }
        public float planeDistance { get { return m_PlaneDistance; } set { m_PlaneDistance = value; PlaceBeforeCamera(); } }

        /// <summary>
        /// A root canvas drawn by a camera faces it at its plane distance, scaled so that the
        /// canvas fills the camera's view (the engine keeps it there each frame).
        /// </summary>
        internal void PlaceBeforeCamera()
        {
            if (m_RenderMode != RenderMode.ScreenSpaceCamera || m_WorldCamera == null || !isRootCanvas) return;
            Transform cam = m_WorldCamera.transform;
            float height = m_WorldCamera.orthographic ? 2f * m_WorldCamera.orthographicSize
                : 2f * m_PlaneDistance * (float)Math.Tan(m_WorldCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            float scale = height / (transform is RectTransform rect ? rect.rect.height : Screen.height);
            Vector3 parent = transform.parent != null ? transform.parent.lossyScale : Vector3.one;
            transform.position = cam.position + cam.forward * m_PlaneDistance;
            transform.rotation = cam.rotation;
            transform.localScale = new Vector3(scale / parent.x, scale / parent.y, scale / parent.z);
        }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public bool overrideSorting { get; set; }
        public bool pixelPerfect { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100f;
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }

        /// <summary>The scale of the canvas: from its CanvasScaler when it has one, else 1.</summary>
        public float scaleFactor
        {
            get
            {
                UI.CanvasScaler scaler = m_GameObject != null ? m_GameObject.GetComponent<UI.CanvasScaler>() : null;
                // Unity's CanvasScaler writes the canvas's scaleFactor during its own update. Here
                // the getter asks the scaler directly, so while a scaler is present, a value given
                // to the setter is stored but not returned.
                return scaler != null ? scaler.ComputeScale() : m_ScaleFactor;
            }
            set { m_ScaleFactor = value; }
        }

        private float m_ScaleFactor = 1f;

        public bool isRootCanvas => transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null;

        public Canvas rootCanvas
        {
            get
            {
                Canvas[] all = GetComponentsInParent<Canvas>(true);
                return all.Length > 0 ? all[all.Length - 1] : this;
            }
        }

        /// <summary>
        /// The body is empty because sizes here are computed on each read and nothing is drawn. In
        /// Unity this call runs the pending canvas layout and rebuild.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }

    /// <summary>Alpha and interaction of a UI subtree (plain holder).</summary>
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    /// <summary>The renderer of a UI element (plain holder).</summary>
    public sealed class CanvasRenderer : Component
    {
        private float m_Alpha = 1f;
        public Color color { get; set; } = Color.white;
        public bool cull { get; set; }
        public float GetAlpha() => m_Alpha;
        public void SetAlpha(float alpha) => m_Alpha = alpha;
        public Color GetColor() => color;
        public void SetColor(Color c) => color = c;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Base of the UI behaviours.</summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        public bool IsActive() => isActiveAndEnabled;

        public bool IsDestroyed() => m_Destroyed;
    }

    /// <summary>Data of an event-system event.</summary>
    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is ignored and currentInputModule is always null. Unity takes
        /// the module from the given event system.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { currentInputModule = null; }

        public BaseInputModule currentInputModule { get; }

        public GameObject selectedObject { get; set; }

        public bool used { get; private set; }

        public void Use() => used = true;

        public void Reset() => used = false;
    }

    /// <summary>Data of a pointer event.</summary>
    public class PointerEventData : BaseEventData
    {
        /// <summary>The mouse button of the event.</summary>
        public enum InputButton
        {
            Left = 0,
            Right = 1,
            Middle = 2,
        }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public int pointerId { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public Vector2 scrollDelta { get; set; }
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    /// <summary>The object that dispatches input to the UI (plain holder; no input arrives here).</summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        /// <summary>The first live event system, or null.</summary>
        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null);
                return s_Systems.Count > 0 ? s_Systems[0] : null;
            }
            set
            {
                s_Systems.Remove(value);
                if (value != null) s_Systems.Insert(0, value);
            }
        }

        protected virtual void OnEnable()
        {
            if (!s_Systems.Contains(this)) s_Systems.Add(this);
        }

        protected virtual void OnDisable() => s_Systems.Remove(this);

        public GameObject currentSelectedGameObject { get; private set; }

        public GameObject firstSelectedGameObject { get; set; }

        public bool sendNavigationEvents { get; set; } = true;

        public int pixelDragThreshold { get; set; } = 10;

        /// <summary>
        /// This is always false because SetSelectedGameObject below only stores the object. In
        /// Unity it is true while a selection change is being dispatched.
        /// </summary>
        public bool alreadySelecting => false;

        /// <summary>
        /// Only the new object is stored. Unity also sends OnDeselect to the previous selection and
        /// OnSelect to the new one, and the pointer overload here ignores its event data.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) => currentSelectedGameObject = selected;

        /// <summary>
        /// Both overloads always return false. Unity asks the current input module whether the
        /// pointer is over a UI object.
        /// </summary>
        public bool IsPointerOverGameObject() => false;

        public bool IsPointerOverGameObject(int pointerId) => false;

        /// <summary>Each frame the system's input module processes the input.</summary>
        protected virtual void Update()
        {
            // Only the first BaseInputModule on the object is used, and only if it is active and
            // enabled. Unity picks among all the modules on the event system by whether each
            // should activate.
            BaseInputModule module = GetComponent<BaseInputModule>();
            if (module != null && module.isActiveAndEnabled) module.Process();
        }
    }

    /// <summary>Base of input modules: turns the frame's input into events.</summary>
    public abstract class BaseInputModule : UIBehaviour
    {
        public virtual void Process() { }
    }

    /// <summary>
    /// The standard input module: a press of the mouse (button 0) goes, as a pointer-down event, to
    /// the first handler up the hierarchy from the topmost raycast graphic under the pointer
    /// (<see cref="UI.GraphicRaycaster"/>s, by canvas sorting order, then drawing order).
    /// </summary>
    public class StandaloneInputModule : BaseInputModule
    {
        public override void Process()
        {
            // Only a press of mouse button 0 is handled, on the frame it happens. Unity's module
            // also sends pointer up, click, enter and exit, drag, scroll, and the keyboard
            // navigation and submit events, so a Button here never gets OnPointerClick from the
            // mouse.
            if (!Input.GetMouseButtonDown(0)) return;
            Vector2 position = Input.mousePosition;
            GameObject over = null;
            int order = int.MinValue;
            foreach (UI.GraphicRaycaster raycaster in FindObjectsOfType<UI.GraphicRaycaster>())
            {
                Canvas canvas = raycaster.GetComponent<Canvas>();
                GameObject hit = raycaster.isActiveAndEnabled && canvas != null ? raycaster.Raycast(position) : null;
                // With >=, a later raycaster whose canvas has an equal sorting order takes the
                // hit. For example, two canvases both at order 0 that both hit leave the one found
                // last.
                if (hit != null && canvas.sortingOrder >= order)
                {
                    over = hit;
                    order = canvas.sortingOrder;
                }
            }
            if (over == null) return;

            var data = new PointerEventData(EventSystem.current) { position = position, pressPosition = position, pointerEnter = over, eligibleForClick = true };
            for (Transform t = over.transform; t != null; t = t.parent)
            {
                foreach (MonoBehaviour handler in t.GetComponents<MonoBehaviour>())
                {
                    // Only the first enabled MonoBehaviour with a pointer-down handler is called,
                    // and the walk then stops. Unity calls every handler on the first object up
                    // the hierarchy that has one.
                    if (handler is IPointerDownHandler down && handler.isActiveAndEnabled)
                    {
                        down.OnPointerDown(data);
                        data.pointerPress = t.gameObject;
                        return;
                    }
                }
            }
        }

        public string horizontalAxis { get; set; } = "Horizontal";
        public string verticalAxis { get; set; } = "Vertical";
        public string submitButton { get; set; } = "Submit";
        public string cancelButton { get; set; } = "Cancel";
        public bool forceModuleActive { get; set; }
    }

    /// <summary>Base of raycasters (plain holder).</summary>
    public abstract class BaseRaycaster : UIBehaviour
    {
    }

    /// <summary>A physics raycaster (plain holder).</summary>
    public class PhysicsRaycaster : BaseRaycaster
    {
        public LayerMask eventMask { get; set; } = -1;
    }
}

namespace UnityEngine.UI
{
    /// <summary>An element that reports layout sizes.</summary>
    public interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    /// <summary>A layout controller.</summary>
    public interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public interface ILayoutGroup : ILayoutController { }

    public interface ILayoutSelfController : ILayoutController { }

    /// <summary>Base of visible UI elements: a colour, a material and a raycast flag (plain holder).</summary>
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;
        [SerializeField] private bool m_RaycastTarget = true;
        private float m_CrossFadeAlpha = 1f;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        public virtual Material material { get { return m_Material ?? defaultMaterial; } set { m_Material = value; } }

        public virtual Material materialForRendering => material;

        public virtual Material defaultMaterial => s_Default ?? (s_Default = new Material(Shader.Find("UI/Default")));

        private static Material s_Default;

        public virtual Texture mainTexture => null;

        public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

        public RectTransform rectTransform => transform as RectTransform;

        public Canvas canvas => GetComponentInParent<Canvas>();

        public CanvasRenderer canvasRenderer => GetComponent<CanvasRenderer>() ?? gameObject.AddComponent<CanvasRenderer>();

        /// <summary>
        /// This is always -1. Unity gives the graphic's drawing depth once the canvas has drawn it.
        /// </summary>
        public int depth => -1;

        public virtual void SetAllDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        public virtual void Rebuild(CanvasUpdate update) { }

        /// <summary>Sets the fade alpha at once (there is no rendering to tween).</summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => m_CrossFadeAlpha = alpha;

        /// <summary>
        /// The body is empty, so the colour does not change. Unity tweens the CanvasRenderer's
        /// colour toward the target over the duration.
        /// </summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { }

        /// <summary>The alpha last given to CrossFadeAlpha.</summary>
        public float crossFadeAlpha => m_CrossFadeAlpha;
    }

    /// <summary>When a canvas element is rebuilt.</summary>
    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4,
        MaxUpdateValue = 5,
    }

    /// <summary>A graphic that masks can clip.</summary>
    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] private bool m_Maskable = true;

        public bool maskable { get { return m_Maskable; } set { m_Maskable = value; } }

        public MaskableGraphic.CullStateChangedEvent onCullStateChanged { get; set; } = new CullStateChangedEvent();

        /// <summary>Raised when culling changes (never here).</summary>
        [Serializable]
        public class CullStateChangedEvent : UnityEvent<bool> { }
    }

    /// <summary>A text label (plain holder). Preferred sizes are estimated from the text length and font size.</summary>
    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private float m_LineSpacing = 1f;
        [SerializeField] private bool m_BestFit;
        [SerializeField] private int m_MinSize = 10;
        [SerializeField] private int m_MaxSize = 40;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public FontStyle fontStyle { get { return m_FontStyle; } set { m_FontStyle = value; } }
        public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
        public bool supportRichText { get { return m_RichText; } set { m_RichText = value; } }
        public float lineSpacing { get { return m_LineSpacing; } set { m_LineSpacing = value; } }
        public bool resizeTextForBestFit { get { return m_BestFit; } set { m_BestFit = value; } }
        public int resizeTextMinSize { get { return m_MinSize; } set { m_MinSize = value; } }
        public int resizeTextMaxSize { get { return m_MaxSize; } set { m_MaxSize = value; } }
        public HorizontalWrapMode horizontalOverflow { get { return m_HorizontalOverflow; } set { m_HorizontalOverflow = value; } }
        public VerticalWrapMode verticalOverflow { get { return m_VerticalOverflow; } set { m_VerticalOverflow = value; } }
        public bool alignByGeometry { get; set; }
        /// <summary>
        /// This is fixed at 1. Unity derives it from the canvas scale factor and the font.
        /// </summary>
        public float pixelsPerUnit => 1f;

        private string VisibleText()
        {
            string s = m_Text ?? string.Empty;
            // Any run from '<' to the next '>' counts as a tag here and is dropped, whereas Unity
            // strips only the rich-text tags it recognizes. So "a<b" keeps only "a".
            if (!m_RichText || s.IndexOf('<') < 0) return s;
            System.Text.StringBuilder b = new System.Text.StringBuilder();
            bool tag = false;
            foreach (char c in s)
            {
                if (c == '<') tag = true;
                else if (c == '>' && tag) tag = false;
                else if (!tag) b.Append(c);
            }
            return b.ToString();
        }

        /// <summary>The longest line's length times 0.5 x fontSize.</summary>
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in VisibleText().Split('\n')) longest = Math.Max(longest, line.Length);
                // Each character counts as half the font size. For example, "Hello" at size 14
                // gives 5 x 14 x 0.5 = 35, where Unity measures the font's glyphs.
                return longest * m_FontSize * 0.5f;
            }
        }

        /// <summary>The number of lines times fontSize x lineSpacing (wrapping at the rect width).</summary>
        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                int lines = 0;
                foreach (string line in VisibleText().Split('\n'))
                {
                    float w = line.Length * m_FontSize * 0.5f;
                    // With wrapping and a positive width, a line takes ceil(estimated width / rect
                    // width) rows, at least 1. For example, a 20-character line at size 10 (100
                    // wide) in a 40-wide rect takes 3 rows. At lineSpacing 1 that gives 30.
                    lines += m_HorizontalOverflow == HorizontalWrapMode.Wrap && width > 0f ? Math.Max(1, (int)Math.Ceiling(w / width)) : 1;
                }
                return lines * m_FontSize * m_LineSpacing;
            }
        }

        public virtual float minWidth => 0f;
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => 0f;
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    /// <summary>Horizontal overflow of text.</summary>
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }

    /// <summary>Vertical overflow of text.</summary>
    public enum VerticalWrapMode { Truncate = 0, Overflow = 1 }

    /// <summary>An image showing a sprite (plain holder).</summary>
    public class Image : MaskableGraphic, ILayoutElement
    {
        /// <summary>How the image is drawn.</summary>
        public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

        /// <summary>How a filled image fills.</summary>
        public enum FillMethod { Horizontal = 0, Vertical = 1, Radial90 = 2, Radial180 = 3, Radial360 = 4 }

        public enum OriginHorizontal { Left = 0, Right = 1 }
        public enum OriginVertical { Bottom = 0, Top = 1 }
        public enum Origin90 { BottomLeft = 0, TopLeft = 1, TopRight = 2, BottomRight = 3 }
        public enum Origin180 { Bottom = 0, Left = 1, Top = 2, Right = 3 }
        public enum Origin360 { Bottom = 0, Right = 1, Top = 2, Left = 3 }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Sprite m_OverrideSprite;
        [SerializeField] private Type m_Type = Type.Simple;
        [SerializeField] private FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] private float m_FillAmount = 1f;
        [SerializeField] private bool m_FillClockwise = true;
        [SerializeField] private int m_FillOrigin;
        [SerializeField] private bool m_PreserveAspect;
        [SerializeField] private bool m_FillCenter = true;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Sprite overrideSprite { get { return m_OverrideSprite ?? m_Sprite; } set { m_OverrideSprite = value; } }
        public Type type { get { return m_Type; } set { m_Type = value; } }
        public FillMethod fillMethod { get { return m_FillMethod; } set { m_FillMethod = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public bool fillClockwise { get { return m_FillClockwise; } set { m_FillClockwise = value; } }
        public int fillOrigin { get { return m_FillOrigin; } set { m_FillOrigin = value; } }
        public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
        public bool fillCenter { get { return m_FillCenter; } set { m_FillCenter = value; } }
        public float alphaHitTestMinimumThreshold { get; set; }
        /// <summary>
        /// This is always false. Unity reports whether the shown sprite has a border.
        /// </summary>
        public bool hasBorder => false;
        public override Texture mainTexture => overrideSprite != null ? overrideSprite.texture : null;

        /// <summary>Sets the rect's size to the sprite's size.</summary>
        public override void SetNativeSize()
        {
            Sprite s = overrideSprite;
            if (s != null && rectTransform != null)
            {
                rectTransform.anchorMax = rectTransform.anchorMin;
                // The sprite's pixel size is used as it is. Unity divides it by the ratio of the
                // sprite's pixels per unit to the canvas's reference pixels per unit, which comes
                // out the same when both are 100.
                rectTransform.sizeDelta = s.rect.size;
            }
        }

        public virtual float preferredWidth => overrideSprite != null ? overrideSprite.rect.width : 0f;
        public virtual float preferredHeight => overrideSprite != null ? overrideSprite.rect.height : 0f;
        public virtual float minWidth => 0f;
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => 0f;
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    /// <summary>An image showing a texture (plain holder).</summary>
    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;
        [SerializeField] private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
        public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
        public override Texture mainTexture => m_Texture;
    }

    /// <summary>A mask over its children (plain holder).</summary>
    public class Mask : UIBehaviour
    {
        [SerializeField] private bool m_ShowMaskGraphic = true;

        public bool showMaskGraphic { get { return m_ShowMaskGraphic; } set { m_ShowMaskGraphic = value; } }

        public RectTransform rectTransform => transform as RectTransform;

        public Graphic graphic => GetComponent<Graphic>();

        public virtual bool MaskEnabled() => IsActive() && graphic != null;
    }

    /// <summary>A rectangular mask (plain holder).</summary>
    public class RectMask2D : UIBehaviour
    {
        public RectTransform rectTransform => transform as RectTransform;
    }

    /// <summary>Base of effects on a graphic's mesh (plain holder).</summary>
    public abstract class BaseMeshEffect : UIBehaviour
    {
    }

    /// <summary>A shadow effect (plain holder).</summary>
    public class Shadow : BaseMeshEffect
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] private bool m_UseGraphicAlpha = true;

        public Color effectColor { get { return m_EffectColor; } set { m_EffectColor = value; } }
        public Vector2 effectDistance { get { return m_EffectDistance; } set { m_EffectDistance = value; } }
        public bool useGraphicAlpha { get { return m_UseGraphicAlpha; } set { m_UseGraphicAlpha = value; } }
    }

    /// <summary>An outline effect (plain holder).</summary>
    public class Outline : Shadow
    {
    }

    /// <summary>How a selectable shows its states.</summary>
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
        public float colorMultiplier;
        public float fadeDuration;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = Color.white,
            highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
            pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
            disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
            colorMultiplier = 1f,
            fadeDuration = 0.1f,
        };
    }

    /// <summary>Base of interactable UI controls (plain holder).</summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        /// <summary>How state changes are shown.</summary>
        public enum Transition { None = 0, ColorTint = 1, SpriteSwap = 2, Animation = 3 }

        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;
        [SerializeField] private Transition m_Transition = Transition.ColorTint;
        [SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }
        public Transition transition { get { return m_Transition; } set { m_Transition = value; } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

        /// <summary>
        /// Only the component's own flag is checked. Unity also gives false when a parent
        /// CanvasGroup has interactable turned off.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;

        public virtual void Select() => EventSystem.current?.SetSelectedGameObject(gameObject);

        /// <summary>
        /// These pointer and selection handlers have empty bodies, so no state or colour transition
        /// happens. Unity updates the selection state and applies the transition.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    /// <summary>A button: onClick is raised by Press (or by a test); no input arrives here.</summary>
    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        /// <summary>The event of a click.</summary>
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            m_OnClick.Invoke();
        }

        /// <summary>
        /// Any button's click presses here. Unity reacts only to the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData) => Press();

        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    /// <summary>A toggle (plain holder; setting isOn raises onValueChanged when it changes).</summary>
    public class Toggle : Selectable, IPointerClickHandler
    {
        /// <summary>The event of a value change.</summary>
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public enum ToggleTransition { None = 0, Fade = 1 }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private Graphic m_Graphic;
        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleTransition toggleTransition { get; set; } = ToggleTransition.Fade;
        public Graphic graphic { get { return m_Graphic; } set { m_Graphic = value; } }
        public ToggleGroup group { get { return m_Group; } set { m_Group = value; } }
        public ToggleEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                // Only the value and its event change. Unity also tells the toggle's group, so the
                // group can switch other toggles off, and shows or hides the check graphic.
                if (m_IsOn == value) return;
                m_IsOn = value;
                m_OnValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Any button toggles here, where Unity reacts only to the left button.
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    /// <summary>A group of toggles (plain holder).</summary>
    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }
    }

    /// <summary>A slider (plain holder; value clamped to min/max, onValueChanged raised on change).</summary>
    public class Slider : Selectable
    {
        /// <summary>The event of a value change.</summary>
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private bool m_WholeNumbers;
        [SerializeField] private float m_Value;
        [SerializeField] private RectTransform m_FillRect;
        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, false); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, false); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, false); } }
        public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; } }
        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
        public SliderEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public virtual float value { get { return m_Value; } set { Set(value, true); } }

        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }

        public void SetValueWithoutNotify(float input) => Set(input, false);

        private void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            // The fill and handle rects are not moved. Unity repositions them to match the value.
            m_Value = v;
            if (notify) m_OnValueChanged.Invoke(v);
        }
    }

    /// <summary>A scrollbar (plain holder).</summary>
    public class Scrollbar : Selectable
    {
        /// <summary>The event of a value change.</summary>
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        public enum Direction { LeftToRight = 0, RightToLeft = 1, BottomToTop = 2, TopToBottom = 3 }

        [SerializeField] private float m_Value;
        [SerializeField] private float m_Size = 0.2f;
        [SerializeField] private int m_NumberOfSteps;
        [SerializeField] private RectTransform m_HandleRect;
        [SerializeField] private Direction m_Direction = Direction.LeftToRight;
        [SerializeField] private ScrollEvent m_OnValueChanged = new ScrollEvent();

        public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }
        public int numberOfSteps { get { return m_NumberOfSteps; } set { m_NumberOfSteps = value; } }
        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
        public Direction direction { get { return m_Direction; } set { m_Direction = value; } }
        public ScrollEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float value
        {
            // numberOfSteps is not applied here. Unity's getter rounds the value to the nearest
            // step when there are more than one.
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_Value == v) return;
                m_Value = v;
                m_OnValueChanged.Invoke(v);
            }
        }
    }

    /// <summary>A scroll view (plain holder).</summary>
    public class ScrollRect : UIBehaviour
    {
        /// <summary>The event of a scroll.</summary>
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        [SerializeField] private Scrollbar m_HorizontalScrollbar;
        [SerializeField] private Scrollbar m_VerticalScrollbar;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private Vector2 m_Normalized;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
        public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
        public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }
        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
        public MovementType movementType { get; set; } = MovementType.Elastic;
        public float elasticity { get; set; } = 0.1f;
        public bool inertia { get; set; } = true;
        public float decelerationRate { get; set; } = 0.135f;
        public float scrollSensitivity { get; set; } = 1f;
        public Vector2 velocity { get; set; }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public Vector2 normalizedPosition
        {
            // The position is stored only; content and viewport are not read and nothing moves. In
            // Unity the getter comes from the content's bounds, and setting it moves the content.
            get { return m_Normalized; }
            set
            {
                if (m_Normalized == value) return;
                m_Normalized = value;
                m_OnValueChanged.Invoke(value);
            }
        }

        public float horizontalNormalizedPosition { get { return m_Normalized.x; } set { normalizedPosition = new Vector2(value, m_Normalized.y); } }
        public float verticalNormalizedPosition { get { return m_Normalized.y; } set { normalizedPosition = new Vector2(m_Normalized.x, value); } }

        public void StopMovement() => velocity = Vector2.zero;
    }

    /// <summary>A text input (plain holder; setting text raises onValueChanged when it changes).</summary>
    public class InputField : Selectable
    {
        /// <summary>The event of a value change.</summary>
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        /// <summary>The event of the end of an edit.</summary>
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        public enum ContentType { Standard = 0, Autocorrected = 1, IntegerNumber = 2, DecimalNumber = 3, Alphanumeric = 4, Name = 5, EmailAddress = 6, Password = 7, Pin = 8, Custom = 9 }
        public enum InputType { Standard = 0, AutoCorrect = 1, Password = 2 }
        public enum LineType { SingleLine = 0, MultiLineSubmit = 1, MultiLineNewline = 2 }
        public enum CharacterValidation { None = 0, Integer = 1, Decimal = 2, Alphanumeric = 3, Name = 4, EmailAddress = 5 }

        [SerializeField] private Text m_TextComponent;
        [SerializeField] private Graphic m_Placeholder;
        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private int m_CharacterLimit;
        [SerializeField] private ContentType m_ContentType = ContentType.Standard;
        [SerializeField] private InputType m_InputType = InputType.Standard;
        [SerializeField] private LineType m_LineType = LineType.SingleLine;
        [SerializeField] private TouchScreenKeyboardType m_KeyboardType = TouchScreenKeyboardType.Default;
        [SerializeField] private CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField] private bool m_ReadOnly;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public Text textComponent { get { return m_TextComponent; } set { m_TextComponent = value; } }
        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
        public int characterLimit { get { return m_CharacterLimit; } set { m_CharacterLimit = value; } }
        public ContentType contentType { get { return m_ContentType; } set { m_ContentType = value; } }
        public InputType inputType { get { return m_InputType; } set { m_InputType = value; } }
        public LineType lineType { get { return m_LineType; } set { m_LineType = value; } }
        public TouchScreenKeyboardType keyboardType { get { return m_KeyboardType; } set { m_KeyboardType = value; } }
        public CharacterValidation characterValidation { get { return m_CharacterValidation; } set { m_CharacterValidation = value; } }
        public bool readOnly { get { return m_ReadOnly; } set { m_ReadOnly = value; } }
        public bool isFocused { get; private set; }
        public bool multiLine => m_LineType != LineType.SingleLine;
        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
        public int caretPosition { get; set; }

        /// <summary>The text, cut to characterLimit when one is set.</summary>
        public string text
        {
            get { return m_Text; }
            set
            {
                // Only the character limit is applied. Unity also applies the content type's
                // character validation and shows masked text in the label for passwords.
                string v = value ?? string.Empty;
                if (m_CharacterLimit > 0 && v.Length > m_CharacterLimit) v = v.Substring(0, m_CharacterLimit);
                if (m_Text == v) return;
                m_Text = v;
                if (m_TextComponent != null) m_TextComponent.text = v;
                m_OnValueChanged.Invoke(v);
            }
        }

        /// <summary>
        /// Focus is set at once here. In Unity it takes effect on a later update.
        /// </summary>
        public void ActivateInputField() => isFocused = true;

        /// <summary>Ends editing: raises onEndEdit with the text.</summary>
        public void DeactivateInputField()
        {
            if (!isFocused) return;
            isFocused = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        public void ForceLabelUpdate() { }

        /// <summary>
        /// The shift argument is ignored, so no selection is extended as in Unity; the caret just
        /// moves to the end.
        /// </summary>
        public void MoveTextEnd(bool shift) => caretPosition = m_Text.Length;
    }

    /// <summary>Scales a screen-space canvas (plain holder; the canvas's scaleFactor follows it).</summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
        public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }
        public enum Unit { Centimeters = 0, Millimeters = 1, Inches = 2, Points = 3, Picas = 4 }

        [SerializeField] private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
        [SerializeField] private ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
        [SerializeField] private float m_MatchWidthOrHeight;
        [SerializeField] private float m_ScaleFactor = 1f;
        [SerializeField] private float m_ReferencePixelsPerUnit = 100f;

        public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
        public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
        public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
        public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
        public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
        public float referencePixelsPerUnit { get { return m_ReferencePixelsPerUnit; } set { m_ReferencePixelsPerUnit = value; } }
        public Unit physicalUnit { get; set; } = Unit.Points;
        public float fallbackScreenDPI { get; set; } = 96f;
        public float defaultSpriteDPI { get; set; } = 96f;
        public float dynamicPixelsPerUnit { get; set; } = 1f;

        internal float ComputeScale()
        {
            if (m_UiScaleMode != ScaleMode.ScaleWithScreenSize || m_ReferenceResolution.x <= 0f || m_ReferenceResolution.y <= 0f)
                return m_ScaleFactor <= 0f ? 1f : m_ScaleFactor;
            float w = Screen.width / m_ReferenceResolution.x;
            float h = Screen.height / m_ReferenceResolution.y;
            switch (m_ScreenMatchMode)
            {
                case ScreenMatchMode.Expand: return Math.Min(w, h);
                case ScreenMatchMode.Shrink: return Math.Max(w, h);
                default:
                    // Widths and heights are blended in log space. For example, a 1600x900 screen
                    // against an 800x600 reference gives w = 2 and h = 1.5. A match of 0 gives 2,
                    // 1 gives 1.5, and 0.5 gives 2^0.79, about 1.73, while Expand gives 1.5 and
                    // Shrink gives 2.
                    float logW = (float)Math.Log(w, 2), logH = (float)Math.Log(h, 2);
                    return (float)Math.Pow(2, Mathf.Lerp(logW, logH, m_MatchWidthOrHeight));
            }
        }
    }

    /// <summary>Raycasts against UI graphics (plain holder).</summary>
    public class GraphicRaycaster : BaseRaycaster
    {
        public bool ignoreReversedGraphics { get; set; } = true;

        /// <summary>The last drawn active raycast target of this canvas under the screen point, or null.</summary>
        internal GameObject Raycast(Vector2 point)
        {
            Canvas canvas = GetComponent<Canvas>().rootCanvas;
            GameObject top = null;
            foreach (Graphic graphic in GetComponentsInChildren<Graphic>())
            {
                // The last graphic in GetComponentsInChildren order wins, standing in for drawing
                // order. Unity sorts hits by the graphics' depth, honours ignoreReversedGraphics
                // and skips culled graphics, which this stub does not.
                if (graphic.raycastTarget && graphic.isActiveAndEnabled && graphic.rectTransform != null && Contains(canvas, graphic.rectTransform, point))
                    top = graphic.gameObject;
            }
            return top;
        }

        /// <summary>Whether the screen point falls within the rectangle: through the canvas camera, or the overlay's screen space.</summary>
        internal static bool Contains(Canvas canvas, RectTransform rect, Vector2 point)
        {
            var corners = new Vector3[4];
            rect.GetWorldCorners(corners);
            if (canvas.renderMode == RenderMode.ScreenSpaceCamera && canvas.worldCamera != null)
            {
                // Only corners 0 and 2 are projected and compared as an axis-aligned box. Unity
                // tests the point against the whole projected quad, which differs for a rotated
                // rect.
                Vector3 min = canvas.worldCamera.WorldToScreenPoint(corners[0]);
                Vector3 max = canvas.worldCamera.WorldToScreenPoint(corners[2]);
                return point.x >= Mathf.Min(min.x, max.x) && point.x <= Mathf.Max(min.x, max.x) && point.y >= Mathf.Min(min.y, max.y) && point.y <= Mathf.Max(min.y, max.y);
            }
            // A world-space canvas, or a camera canvas with no camera, takes the overlay path
            // here. Unity uses the canvas's camera for world space.
            RectTransform root = canvas.GetComponent<RectTransform>();
            float scale = canvas.scaleFactor <= 0f ? 1f : canvas.scaleFactor;
            // A screen point is mapped into the root canvas's rect. For example, with scaleFactor
            // 2 and a 800x450 root rect with a centred pivot (xMin -400, yMin -225), the point
            // (800, 450) becomes local (0, 0), the canvas centre.
            Vector3 world = root.TransformPoint(new Vector3((point.x / scale) + root.rect.xMin, (point.y / scale) + root.rect.yMin, 0f));
            return rect.rect.Contains(rect.InverseTransformPoint(world));
        }
    }

    /// <summary>Layout sizes set by hand (plain holder).</summary>
    public class LayoutElement : UIBehaviour, ILayoutElement
    {
        [SerializeField] private bool m_IgnoreLayout;
        [SerializeField] private float m_MinWidth = -1f;
        [SerializeField] private float m_MinHeight = -1f;
        [SerializeField] private float m_PreferredWidth = -1f;
        [SerializeField] private float m_PreferredHeight = -1f;
        [SerializeField] private float m_FlexibleWidth = -1f;
        [SerializeField] private float m_FlexibleHeight = -1f;
        [SerializeField] private int m_LayoutPriority = 1;

        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; } }
        public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; } }
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
    }

    /// <summary>Base of layout groups (plain holder: children are not moved).</summary>
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] private RectOffset m_Padding = new RectOffset();
        [SerializeField] private TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
        public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }
        public virtual float minWidth => 0f;
        /// <summary>
        /// Sizes here are fixed, with 0 for preferred and -1 for flexible. Unity computes them from
        /// the children.
        /// </summary>
        public virtual float preferredWidth => 0f;
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => 0f;
        public virtual float preferredHeight => 0f;
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    /// <summary>Base of horizontal and vertical layout groups (plain holder).</summary>
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
        public bool childForceExpandWidth { get; set; } = true;
        public bool childForceExpandHeight { get; set; } = true;
        public bool childControlWidth { get; set; } = true;
        public bool childControlHeight { get; set; } = true;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    /// <summary>A grid layout (plain holder).</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
        public enum Axis { Horizontal = 0, Vertical = 1 }
        public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public Corner startCorner { get; set; }
        public Axis startAxis { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
    }

    /// <summary>Fits a rect to its content (plain holder).</summary>
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode { Unconstrained = 0, MinSize = 1, PreferredSize = 2 }

        public FitMode horizontalFit { get; set; }
        public FitMode verticalFit { get; set; }
        /// <summary>
        /// Both bodies are empty, so the rect is never resized. Unity sets the rect's size to the
        /// content's min or preferred size.
        /// </summary>
        public virtual void SetLayoutHorizontal() { }
        public virtual void SetLayoutVertical() { }
    }

    /// <summary>Forces layout rebuilds (nothing to rebuild here).</summary>
    public static class LayoutRebuilder
    {
        /// <summary>
        /// Both bodies are empty because no layout group or fitter here moves or sizes anything.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}

namespace UnityEngine
{
    /// <summary>Where text or children are anchored.</summary>
    public enum TextAnchor
    {
        UpperLeft = 0, UpperCenter = 1, UpperRight = 2,
        MiddleLeft = 3, MiddleCenter = 4, MiddleRight = 5,
        LowerLeft = 6, LowerCenter = 7, LowerRight = 8,
    }

    /// <summary>Style of a font.</summary>
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3,
    }

    /// <summary>Kind of touch keyboard (stored only).</summary>
    public enum TouchScreenKeyboardType
    {
        Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5,
        NamePhonePad = 6, EmailAddress = 7, Social = 9, Search = 10,
    }

    /// <summary>Padding of a layout group.</summary>
    [Serializable]
    public class RectOffset
    {
        public RectOffset() { }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        [SerializeField] private int m_Left;
        [SerializeField] private int m_Right;
        [SerializeField] private int m_Top;
        [SerializeField] private int m_Bottom;

        public int left { get { return m_Left; } set { m_Left = value; } }
        public int right { get { return m_Right; } set { m_Right = value; } }
        public int top { get { return m_Top; } set { m_Top = value; } }
        public int bottom { get { return m_Bottom; } set { m_Bottom = value; } }
        public int horizontal => m_Left + m_Right;
        public int vertical => m_Top + m_Bottom;
    }
}
