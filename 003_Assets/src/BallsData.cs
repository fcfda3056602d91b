/*
 * Asset holding a serialized list of collectible ball entries, each with a requirement, a rarity
 * weight, a world index, sprites and a prefab. Balls builds a read-only view of the list on first
 * access and reuses it afterwards.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

[CreateAssetMenu(menuName = "New balls data")]
public class BallsData : ScriptableObject
{
    [SerializeField] private List<CollectibleBallData> _ballsData;

    private IReadOnlyCollection<CollectibleBallData> _readOnlyBallsData;
    public IReadOnlyCollection<CollectibleBallData> Balls
    {
        get
        {
            // The view wraps the same list, so it shows the list's later contents, and a null list
            // makes the constructor throw.
            if (_readOnlyBallsData == null)
            {
                _readOnlyBallsData = new ReadOnlyCollection<CollectibleBallData>(_ballsData);
            }
            return _readOnlyBallsData;
        }
    }
}

[System.Serializable]
public class CollectibleBallData
{
    public string ID;
    public int Requirement;
    public int RarityWeight;
    public int WorldIndex;
    public Sprite CharacterThumbnail;
    public Sprite CollectibleThumbnail;
    public Sprite WorldThumbnailAvailable;
    public Sprite WorldThumbnailUnavailable;
    public GameObject ModelPrefab;
}
