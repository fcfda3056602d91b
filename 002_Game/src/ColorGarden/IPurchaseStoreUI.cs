/*
 * Store UI contract: opened with a trigger name, reports closing and purchased reward amounts.
 */
using System;
using Infra.AudioManager;

namespace ColorGarden
{
    public interface IPurchaseStoreUI: IViewAudioRequester
    {
        event Action Closed;
        event Action<RewardType, long> Purchased;

        void Open(string triggeredBy);
    }
}
