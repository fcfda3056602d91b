using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// One text API over the label on the same object: a legacy Text or a TextMesh Pro text, which
    /// is added when the object has neither.
    /// </summary>
    public class TextAdapter : MonoBehaviour
    {
        private Graphic _label;

        private Graphic Label => _label != null
            ? _label
            : _label = (Graphic)GetComponent<Text>() ?? GetComponent<TMP_Text>() ?? gameObject.AddComponent<TextMeshProUGUI>();

        public string text
        {
            get => Label is Text label ? label.text : ((TMP_Text)Label).text;
            set
            {
                if (Label is Text label)
                {
                    label.text = value;
                }
                else
                {
                    ((TMP_Text)Label).text = value;
                }
            }
        }

        public Color color
        {
            get => Label.color;
            set => Label.color = value;
        }

        public RectTransform rectTransform => Label.rectTransform;
    }
}
