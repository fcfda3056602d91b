/*
 * Editor tool, run from the component's context menu, that counts blocks by name and layer in a
 * serialized map and logs the result as JSON. It sums counts for the whole map in AllBlocksForMap1
 * and for each tile in AllLevelsBlocks. Each cell's id is looked up in the blocks library, and ids
 * the library lacks are skipped.
 */
using JellyTools.Utils;
using System.Collections.Generic;
using System.Linq;
using Assets.Game.BELBEREL_Engine.Scripts.Data;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace ColorGarden.JsonBuilder
{
	public class BlocksInMap
	{
		public int Layer;
		public Dictionary<string, int> Blocks = new Dictionary<string, int>();
	}
	public class JsonOutput
	{
		public BlocksInMap[] AllBlocksForMap1;
		public List<BlocksInMap[]> AllLevelsBlocks;
	}

	public class JsonBlocksBuilder : MonoBehaviour
	{
		public TextAsset _mapToBuild;
		public Game.BELBEREL_Engine.Scripts.EtoE2Migration.BlocksLib _blocksLib;

		[ContextMenu("Build Json")]
		public void Do()
		{
			var map = _mapToBuild.text.Deserialize<MapData>();

			JsonOutput output = new JsonOutput();
			output.AllBlocksForMap1 = new[] {new BlocksInMap() { Layer = 1 },
											 new BlocksInMap() { Layer = 2 },
											 new BlocksInMap() { Layer = 3 }};
			output.AllLevelsBlocks = new List<BlocksInMap[]>();
			int allTilesCount = map._tiles.GetLength(0) * map._tiles.GetLength(1);
			for (int i = 0; i < allTilesCount; i++)
			{
				output.AllLevelsBlocks.Add(new []{ new BlocksInMap() { Layer = 1 },
													 new BlocksInMap() { Layer = 2 },
													 new BlocksInMap() { Layer = 3 }});
			}
			
			Debug.Log(output.AllLevelsBlocks.Count);
			
			for (int x = 0; x < map._tiles.GetLength(0); x++)
			{
				for (int y = 0; y < map._tiles.GetLength(1); y++)
				{
					// Tiles are flattened row by row with map.Depth as the row length; for
					// example, Depth 4 puts tile (2,1) at index 9.
					int level = x * map.Depth + y;
					
					Debug.Log(level);

					output.AllLevelsBlocks[level] = new[] {new BlocksInMap() { Layer = 1 },
														   new BlocksInMap() { Layer = 2 },
														   new BlocksInMap() { Layer = 3 }};
					
					BlocksInMap[] blocksForLevel = output.AllLevelsBlocks[level];
					Game.BELBEREL_Engine.Scripts.Data.TileMapData tile = map._tiles[x, y];
					// Dimension 1 of a tile's block array is the height layer, so k selects the
					// BlocksInMap entry. That entry holds Layer k + 1, and entries exist only for
					// k from 0 to 2.
					for (int z = 0; z < tile._blocks.GetLength(0); z++)
					{
						for (int k = 0; k < tile._blocks.GetLength(1); k++)
						{
							for (int f = 0; f < tile._blocks.GetLength(2); f++)
							{
								int blockId = tile._blocks[z, k, f].Id;
								var blockData = _blocksLib.BlockList.FirstOrDefault(b => b.Id == blockId);
								if (blockData != null)
								{
									var allBlocks = output.AllBlocksForMap1[k].Blocks;
									var blocksMap = blocksForLevel[k].Blocks;
									// Counts are keyed by block name, so different ids that share
									// a name are added together.
									if (!allBlocks.ContainsKey(blockData.Name))
									{
										allBlocks.Add(blockData.Name, 0);
									}

									allBlocks[blockData.Name]++;
									
									if (!blocksMap.ContainsKey(blockData.Name))
									{
										blocksMap.Add(blockData.Name, 0);
									}

									blocksMap[blockData.Name]++;
								}
							}
						}
					}
				}
			}

			Debug.Log(output.Serialize());
		}
	}
}
