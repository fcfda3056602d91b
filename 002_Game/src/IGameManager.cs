/*
 * Game manager contract supplying paid coins and block energy, setting subscription, and
 * announcing VIP purchases and star animations.
 */
using System;
using Assets.Core.HyperEngine.Scripts.Meta;
using Infra.AtoB;

public interface IGameManager
{
    event Action VipPurchaseCompleted;
    event Action<AtoBDataBase> AnimateStars;

    PaidCoins GetPaidCoins();
    BlockEnergy GetBlockEnergy();
    void SetSubscription(bool subscribed);
}
