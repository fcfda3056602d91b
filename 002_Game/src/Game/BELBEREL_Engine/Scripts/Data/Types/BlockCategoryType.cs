/*
 * Byte-sized block categories: ground, animals, people, plants, buildings and objects.
 */
namespace Game.BELBEREL_Engine.Scripts.Data.Types
{
    public enum BlockCategoryType : byte { 
        Ground,
        Animals,
        People,
        Plants,
        Buildings,
        Objects
    }
}
