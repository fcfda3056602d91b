/*
 * An asset created from the Create menu that holds VIP numbers as public fields with default
 * values.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Vip Subscription Config")]
public class VipSubscriptionConfig : ScriptableObject
{
    public int EnergyInstantly = 5;
    public int VipEnergyPerDurationMultiplier = 2;
    public float BoostCoinsPerMinMultiplier = 1.2f;
    public float StoreRewardMultiplier = 2f;
}
