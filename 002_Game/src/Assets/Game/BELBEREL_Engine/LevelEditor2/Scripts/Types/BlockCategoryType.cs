/*
 * Byte-sized categories used to group blocks in the level editor.
 */
namespace Assets.Game.BELBEREL_Engine.LevelEditor2.Scripts.Types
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
