using UnityEngine;

namespace Infra.AtoB
{
    /// <summary>
    /// A quadratic Bezier curve from Start to End, bent towards Control.
    /// </summary>
    public class BesierSegment
    {
        public Vector3 Start;
        public Vector3 Control;
        public Vector3 End;
    }
}
