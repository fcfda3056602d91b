/*
 * A filled-image progress bar that starts empty. Awake forces the Filled type, and SetProgress
 * writes fillAmount directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class StarProgression : MonoBehaviour
{
    [SerializeField] private Image _progressImage;

    private void Awake()
    {
        _progressImage.type = Image.Type.Filled;
        _progressImage.fillAmount = 0f;
    }

    public void SetProgress(float progress)
    {
        _progressImage.fillAmount = progress;
    }
}
