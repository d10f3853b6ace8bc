// Stand-in for the Unity engine (UnityEngine.UI): the uGUI components the scripts use; nothing is drawn.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual Material material
        {
            // Null when no material is set; Unity returns the default material instead.
            get { return m_Material; }
            set { m_Material = value; }
        }
    }

    public class Image : Graphic
    {
        [SerializeField] private Sprite m_Sprite;
        [NonSerialized] private Sprite m_OverrideSprite;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>Shown instead of sprite while set; reads back as sprite when not set.</summary>
        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; }
            set { m_OverrideSprite = value; }
        }

        public void SetNativeSize()
        {
            Sprite shown = overrideSprite;
            if (shown == null)
            {
                return;
            }
            RectTransform rect = transform as RectTransform;
            if (rect != null)
            {
                rect.sizeDelta = new Vector2(shown.rect.width, shown.rect.height);
            }
        }
    }

    public class RawImage : Graphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            // Null is kept here; Unity stores an empty string instead.
            set { m_Text = value; }
        }
    }

    public class Shadow : MonoBehaviour
    {
        [SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }
    }

    public class Outline : Shadow
    {
    }

    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public virtual bool IsInteractable()
        {
            // Only the flag counts here; Unity also checks enclosing CanvasGroups.
            return m_Interactable;
        }
    }

    /// <summary>
    /// A tap is onClick.Invoke() or ExecuteEvents.pointerClickHandler called with the button; the
    /// latter only clicks while the button is enabled, on an active object, and IsInteractable().
    /// </summary>
    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (!isActiveAndEnabled || !IsInteractable())
            {
                return;
            }
            m_OnClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [SerializeField] private string m_Text = string.Empty;

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;

        public bool horizontal
        {
            // Read-only here; Unity's horizontal and vertical can also be set.
            get { return m_Horizontal; }
        }

        public bool vertical
        {
            get { return m_Vertical; }
        }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
    }
}
