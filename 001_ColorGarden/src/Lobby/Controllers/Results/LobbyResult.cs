using UnityEngine;

namespace ColorGarden.Lobby.Controllers.Results
{
    /// <summary>
    /// What the lobby ended with: the tile to open and whether energy was spent on it, or Reload
    /// to show the lobby again.
    /// </summary>
    public class LobbyResult
    {
        public Vector2Int Coords { get; set; }

        public bool SpendEnergy { get; set; }

        public bool Reload { get; set; }
    }
}
