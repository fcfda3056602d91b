using UnityEngine;

namespace Infra.AtoB
{
    public static class AtoBUtiles
    {
        /// <summary>
        /// The curve from a to b, its middle raised by height along the camera's up (world up
        /// without a camera).
        /// </summary>
        public static BesierSegment CalculateSegment(BesierPointInput a, BesierPointInput b, Camera camera, float height = 2f)
        {
            var start = a.Point.position;
            var end = b.Point.position;
            var up = camera != null ? camera.transform.up : Vector3.up;
            return new BesierSegment { Start = start, Control = (start + end) * 0.5f + up * height, End = end };
        }
    }
}
