/*
 * Mutable integer x and y pair that TileState uses as a tile's grid position.
 */
using Newtonsoft.Json;

namespace ColorGarden
{
	public class Coords2D
	{
		public int x;

		public int y;
	}
}
