/*
 * Mutable integer x, y and z triple that TileState uses for drawn blocks and decorations.
 */
using Newtonsoft.Json;

namespace ColorGarden
{
	public class Coords3D
	{
		public int x;

		public int y;

		public int z;
	}
}
