/*
 * Asset exposing one serialized BaseGameConfiguration; Filename and FullPath give its name and its
 * location under Resources.
 */
using UnityEngine;
using Assets.Core.HyperEngine.Scripts.Engine.Config;

[CreateAssetMenu(fileName = "New hyper engine configuration", menuName = "Hyper Engine/Hyper Engine configuration file")]
public class HyperEngineConfig : ScriptableObject
{
    public const string Filename = "Hyper Engine Config";
    public const string FullPath = "Resources/Hyper Engine Config";

    [SerializeField] private BaseGameConfiguration _configuration;
    public BaseGameConfiguration Configuration => _configuration;
}
