using Common;
using UnityEngine;

namespace Assets.Game.Scripts.UI
{
    /// <summary>
    /// Makes a UI object pop: Hit snaps it to hitSize times the scale recorded in Awake, then
    /// tweens it back over animationTime with the custom curve or an ease-out sine.
    /// </summary>
    public class HitScaler : MonoBehaviour
    {
        [SerializeField] private float animationTime = 0.1f;
        [SerializeField] private float hitSize = 1.1f;
        private Vector3 baseScale;
        [SerializeField] private AnimationCurve customCurve;
        [SerializeField] private bool useCustomCurve;
        private AnimationCurve curve;

        private void Awake()
        {
            // Recorded once, before any hit, so the tween target is never an enlarged scale.
            this.baseScale = transform.localScale;
        }

        public void Hit(float force = 1f)
        {
            // Stops any running tween first, so a repeated hit restarts from the enlarged scale
            // instead of competing with the previous tween.
            LeanTween.cancel(this.gameObject);
            this.transform.localScale = this.baseScale * hitSize;
            if (useCustomCurve)
            {
                LeanTween.scale(this.gameObject, this.baseScale, this.animationTime).setEase(customCurve);
            }
            else
            {
                LeanTween.scale(this.gameObject, this.baseScale, this.animationTime).setEase(LeanTweenType.easeOutSine);
            }
        }
    }
}
