/*
 * Records the progress of one map tile: its map and grid position, completed height, stars, and
 * the blocks and decorations placed on it. Positions are stored as lists of 3D coordinates and
 * matched by value with linear scans. A decoration counts as drawn only when a drawn block sits at
 * the same spot on layer y = 2. ToString produces the map,x,y key that TilesPersistency uses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core.HyperEngine.Scripts.Engine;
using Newtonsoft.Json;
using UnityEngine;

namespace ColorGarden
{
	[JsonObject]
	public class TileState
	{
		private const int DecorationLevelHeight = 2;

		public string                MapId;
		public Coords2D              Coords;
		public int                   CompletedHight;
		public bool                  DidShare;
		public int                   EarnedStars;
		public int                   StarsHarvestingAmount;
		public bool                  IsBoughtByEnergy;
		public List<Coords3D>        BlocksAlreadyDrawn;
		public List<Coords3D>        Decorations;
		public double                SumDecorationsCost;
		public double                CoinsSpent;
		public TileState()
		{
			BlocksAlreadyDrawn = new List<Coords3D>();
			Decorations  = new List<Coords3D>();
		}

		/// <summary>
		/// Builds map,x,y,count: for example, map "1_OutDoor" at (3,4) with 5 drawn blocks gives
		/// "1_OutDoor,3,4,5". Unlike ToString, the result changes as blocks are added.
		/// </summary>
		public string GetTileStateKey()
		{
			var sb = new StringBuilder();
			sb.Append(MapId);
			sb.Append(',');
			sb.Append(Coords.x);
			sb.Append(',');
			sb.Append(Coords.y);
			sb.Append(',');
			sb.Append(BlocksAlreadyDrawn == null ? "EMPTY" : BlocksAlreadyDrawn.Count.ToString());

			return sb.ToString();
		}

		public override string ToString()
		{
			return $"{MapId},{Coords.x},{Coords.y}";
		}

		/// <summary>
		/// Gives the same key as ToString when the Vector2 holds whole numbers; (3,4) gives
		/// "map,3,4".
		/// </summary>
		public static string ToStringKey(string map, Vector2 placement)
		{
			return $"{map},{placement.x},{placement.y}";
		}

		public bool ContainsBlock(Vector3Int coords)
		{
			return BlocksAlreadyDrawn.FirstOrDefault(at => at.x == coords.x && at.y == coords.y && at.z == coords.z) !=
			       null;
		}

		/// <summary>
		/// Appends without checking for duplicates, unlike AddDecoration; ContainsBlock can be used
		/// to avoid adding the same block twice.
		/// </summary>
		public void AddBlock(Vector3Int coords)
		{
			BlocksAlreadyDrawn.Add(
				new Coords3D {x = coords.x, y = coords.y, z = coords.z});
		}

		public void AddDecoration(Vector3Int coords)
		{
			Coords3D decoration = new Coords3D {x = coords.x, y = coords.y, z = coords.z};
			var      existing = Decorations.FirstOrDefault(d => d.x == decoration.x && d.y == decoration.y && d.z == decoration.z);
			if(existing == null)
			{
				Decorations.Add(decoration);
			}
		}

		/// <summary>
		/// Stores decoration count times unit cost, so 4 decorations at 2.5 give 10; call it again
		/// after adding decorations to keep the sum current.
		/// </summary>
		public void CalculateSumDecorationsCost(double decorationCost)
		{
			SumDecorationsCost = Decorations.Count * decorationCost;
		}

		public bool AllLevelsCompleted(int tileLevels)
		{
			return CompletedHight == tileLevels;
		}

		public List<Coords3D> GetDecorationsAlreadyDrawn()
		{
			var drawnDecorations = new List<Coords3D>();

			foreach(var block in BlocksAlreadyDrawn.Where(b => b.y == DecorationLevelHeight))
			{
				var decoration = Decorations.FirstOrDefault(d => d.x == block.x && d.y == block.y && d.z == block.z);
				if(decoration != null)
				{
					drawnDecorations.Add(block);
				}
			}

			return drawnDecorations;
		}

		/// <summary>
		/// Returns decorations not yet covered by a drawn block on layer 2. With no drawn blocks it
		/// returns the Decorations list itself, so changing the result changes this tile.
		/// </summary>
		public List<Coords3D> GetNecessaryDecorations()
		{
			if(BlocksAlreadyDrawn == null || BlocksAlreadyDrawn.Count == 0)
			{
				return Decorations;
			}

			var               necessaryDecorations = new List<Coords3D>();
			foreach(var decoration in Decorations)
			{
				var drawnBlock = BlocksAlreadyDrawn.Where(b => b.y == DecorationLevelHeight).FirstOrDefault(b => b.x == decoration.x && b.y == decoration.y && b.z == decoration.z);
				if(drawnBlock == null)
				{
					necessaryDecorations.Add(decoration);
				}
			}

			return necessaryDecorations;
		}
	}
}
