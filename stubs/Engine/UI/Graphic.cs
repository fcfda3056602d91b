// Stand-in for the Unity UI graphics (UnityEngine.UI Graphic, MaskableGraphic, Image, RawImage, Text); see README.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A UI element drawn in a RectTransform with a colour and a material; nothing is rasterized.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Material _material;

        public virtual Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return (RectTransform)transform; }
        }

        /// <summary>
        /// The element's own material, made from the default UI shader when none was set.
        /// </summary>
        public virtual Material material
        {
            get { return _material ?? (_material = new Material(Shader.Find("UI/Default"))); }
            set { _material = value; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    /// <summary>
    /// Shows a sprite; a Filled image shows only fillAmount of it.
    /// </summary>
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        public Type type { get; set; }

        public float alphaHitTestMinimumThreshold { get; set; }

        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = Mathf.Clamp01(value); }
        }

        /// <summary>
        /// Sizes the RectTransform to the sprite's pixel size.
        /// </summary>
        public void SetNativeSize()
        {
            if (sprite != null)
            {
                rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }
    }

    /// <summary>
    /// Shows a texture as it is.
    /// </summary>
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    /// <summary>
    /// A legacy UI text label.
    /// </summary>
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
    }
}
