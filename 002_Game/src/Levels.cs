/*
 * Holds serialized level text assets and caches the TileManager singleton at Start.
 */
using UnityEngine;
using Assets.Scripts;
using Game.Scripts.Data;

public class Levels : MonoBehaviour
{
    [SerializeField] private TextAsset[] _levels;
    private TileManager _tileManager;

    private void Start()
    {
        _tileManager = TileManager.instance;
    }
}
