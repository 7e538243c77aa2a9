// Stand-in for the Unity engine: the UI components the scripts read and set.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        /// <summary>The size of the sprite, as Unity's SetNativeSize gives.</summary>
        public void SetNativeSize()
        {
            RectTransform rt = transform as RectTransform;
            if (sprite != null && rt != null) rt.sizeDelta = sprite.rect.size;
        }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// When unset, image falls back to the object's own Image; Unity's image gives the
        /// targetGraphic as an Image, null when none is set.
        /// </summary>
        Image _image;

        /// <summary>The button's own Image unless another one is set.</summary>
        public Image image { get { return _image != null ? _image : GetComponent<Image>(); } set { _image = value; } }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public float value;
        public RectTransform handleRect;
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public bool horizontal = true;
    }

    public class CanvasScaler : MonoBehaviour { }

    public class HorizontalLayoutGroup : MonoBehaviour { }
}
