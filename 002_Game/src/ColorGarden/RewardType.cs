/*
 * Kinds of reward a purchase or grant can carry: coins or energy.
 */
namespace ColorGarden
{
    public enum RewardType
    {
        Coins,
        Energy
    }
}
