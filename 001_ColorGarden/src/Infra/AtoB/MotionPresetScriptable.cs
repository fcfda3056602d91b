using System;
using UnityEngine;

namespace Infra.AtoB
{
    [Serializable]
    public class MotionData
    {
        public float Duration = 1f;
    }

    /// <summary>
    /// A motion kept as an asset, shared by the views that fly objects.
    /// </summary>
    public class MotionPresetScriptable : ScriptableObject
    {
        public MotionData Data;
    }
}
