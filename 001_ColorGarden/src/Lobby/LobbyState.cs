/*
 * Lobby entry context: app start, return from a tile, or reload.
 */
namespace ColorGarden.Lobby
{
    public enum LobbyState
    {
        StartApp,
        FromTile,
        Reload
    }
}
