/*
 * User model contract: VIP flag, collected stars with a change event, adding stars, and player
 * progress data.
 */
using System;
using Assets.Core.HyperEngine.Scripts.Meta;
using Newtonsoft.Json;
using Zenject;

namespace Game.Scripts.Model
{
    public interface IUserModel
    {
        bool IsVIPSubscribed { get; }
        int StarsCollected { get; }
        PlayerProgressData userData { get; set; }
        
        event Action StarsChanged;

        void SetUserData(PlayerProgressData data);
        void AddStars(int amount);
    }
}
