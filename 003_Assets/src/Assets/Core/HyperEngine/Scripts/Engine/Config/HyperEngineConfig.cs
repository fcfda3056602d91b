/*
 * Asset created in the editor that points to the game configuration; ConfigManager loads it from
 * Resources by this default file name.
 */
using UnityEngine;

namespace Assets.Core.HyperEngine.Scripts.Engine.Config
{
    [CreateAssetMenu(fileName = "Hyper Engine Config", menuName = "Hyper Engine/Engine configuration file")]
    public class HyperEngineConfig : ScriptableObject
    {
        public BaseGameConfiguration Configuration;
    }
}
