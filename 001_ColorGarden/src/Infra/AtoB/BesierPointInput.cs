using System;
using UnityEngine;

namespace Infra.AtoB
{
    /// <summary>
    /// An end of a flight: the transform to fly from or to, on its canvas.
    /// </summary>
    [Serializable]
    public class BesierPointInput
    {
        public Transform Point;
        public Canvas Canvas;
    }
}
