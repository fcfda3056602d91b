/*
 * Sets a bar's width to a fraction of the width it had at Start. The number keys 1 to 4 set fills
 * of 0, 0.3, 0.5 and 1.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ScrollBar : MonoBehaviour
{
    private Image _image;
    private RectTransform _rect;
    private float _baseSize;

    private void Start()
    {
        _image = GetComponent<Image>();
        _rect = GetComponent<RectTransform>();
        // The full width, read once. With a width of 400, SetFill(0.3f) gives 120.
        _baseSize = _rect.rect.width;
    }
    
    public void SetFill(float val)
    {
        _rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _baseSize * val);
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            SetFill(0);
        }

        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            SetFill(0.3f);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            SetFill(0.5f);
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            SetFill(1);
        }
    }
}
