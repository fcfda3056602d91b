/*
 * Static LeanTween helpers for UI feedback. Each fade first cancels tweens already running on the
 * target's GameObject. It then eases alpha from its current value to the target with
 * easeInOutSine, keeping the other colour channels as they were at the start.
 */
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.UI;

public class GenericAnimations : MonoBehaviour
{
    public static void FadeText(TextAdapter adapter, float to = 0f, float time = 0.4f)
    {
        if (adapter == null)
            return;
        
        LeanTween.cancel (adapter.gameObject);
        // RGB is captured once, so a colour change made by other code during the fade is
        // overwritten by this tween.
        var myColor = adapter.color;
        LeanTween.value (adapter.gameObject, adapter.color.a, to, time).setEase (LeanTweenType.easeInOutSine).setOnUpdate (
            (float val) => {
                // Checked again on each update, so writes stop once the reference compares null.
                if (adapter == null)
                    return;

                myColor.a = val;
                adapter.color = myColor;
            }
        );
    }
    
    public static void FadeUIImage(Image image, float to = 0f, float time = 0.4f)
    {
        if (image == null)
            return;
        
        LeanTween.cancel (image.gameObject);
        var myColor = image.color;
        LeanTween.value (image.gameObject, image.color.a, to, time).setEase (LeanTweenType.easeInOutSine).setOnUpdate (
            (float val) => {
                if (image == null)
                    return;

                myColor.a = val;
                image.color = myColor;
            }
        );
    }

    public static void FadeSpriteRenderer(SpriteRenderer image, float to = 0f, float time = 0.4f)
    {
        if (image == null)
            return;
        
        LeanTween.cancel (image.gameObject);
        var myColor = image.color;
        LeanTween.value (image.gameObject, image.color.a, to, time).setEase (LeanTweenType.easeInOutSine).setOnUpdate (
            (float val) => {
                if (image == null)
                    return;

                myColor.a = val;
                image.color = myColor;
            }
        );
    }
    
    public static void ScaleBump(GameObject go, float bumpSize, float duration)
    {
        LeanTween.cancel(go);
        // Snaps to bumpSize, then eases back to unit scale with overshoot: with 1.2 it jumps to
        // 1.2 and settles at 1, whatever the scale was before.
        go.transform.localScale = Vector3.one * bumpSize;
        LeanTween.scale(go, Vector3.one, duration).setEase(LeanTweenType.easeOutBack);
    }
}
