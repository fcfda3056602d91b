using System;

namespace Game.Scripts.Game.RVSystem
{
    /// <summary>
    /// A map's coins video settings as the map file carries them; the game reads the limits from
    /// GameResourcesConfig, so no field of it is read.
    /// </summary>
    [Serializable]
    public class CoinsRVSystem
    {
    }
}
