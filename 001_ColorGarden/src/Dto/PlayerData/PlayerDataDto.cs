/*
 * Shapes for the user data server: progress sent up, progress and user ID returned, and a success
 * flag after saving.
 */
using Assets.Core.HyperEngine.Scripts.Meta;

namespace ColorGarden.Dto.PlayerData
{
    public class PlayerDataRequest
    {
        public PlayerProgressData userData;
    }

    public class PlayerDataResponse
    {
        public PlayerProgressData userData;
        public int userId;
    }

    public class SetPlayerDataResponse
    {
        public bool isSuccess;
    }
}
