/// <summary>
/// Lists the resources an in-app item can grant: coins or packs.
/// </summary>
public enum InAppItemResourceType
{
    Coins,
    Packs
}
