using System;
using Assets.Core.HyperEngine.Scripts.Meta;

namespace Game.Scripts.Model
{
    /// <summary>
    /// The player's stars and VIP state, read from the progress kept by PlayerProgression that
    /// GameModel shares.
    /// </summary>
    public class UserModel : IUserModel
    {
        public bool IsVIPSubscribed => userData.IsSubscribed;
        public int StarsCollected => userData.StarsCollected;

        public PlayerProgressData userData
        {
            get => PlayerProgression.GetPlayerProgress();
            set => PlayerProgression.SetPlayerProgressData(value);
        }

        public event Action StarsChanged;

        public void SetUserData(PlayerProgressData data)
        {
            userData = data;
            StarsChanged?.Invoke();
        }

        public void AddStars(int amount)
        {
            userData.StarsCollected += amount;
            StarsChanged?.Invoke();
        }
    }
}
