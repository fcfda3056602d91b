using UnityEngine;

namespace Infra.AtoB
{
    /// <summary>
    /// A flight from A to B: the path and how to move along it.
    /// </summary>
    public class AtoBDataBase
    {
        public BesierSegment segment;
        public MotionData motionData;
    }

    /// <summary>
    /// A flight of count copies of movingObject.
    /// </summary>
    public class AtoBDataExtended : AtoBDataBase
    {
        public int count;
        public GameObject movingObject;
    }
}
