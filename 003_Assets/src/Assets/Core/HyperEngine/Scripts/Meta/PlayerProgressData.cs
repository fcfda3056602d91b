/*
 * Holds the player's whole saved progress as one JSON object: counters and flags, plus the wealth,
 * tile, world and reward-video collections. The constructor creates each of these collections, so
 * none of them starts out null in a new save. Placement is a separate immutable grid position.
 */
using System.Collections.Generic;
using Core.HyperEngine.Scripts.Engine;
using Newtonsoft.Json;
using UnityEngine.Purchasing;
using Assets.Core.HyperEngine.Scripts.Meta;
using ColorGarden;

namespace Assets.Core.HyperEngine.Scripts.Meta
{
	[JsonObject]
	public class PlayerProgressData
	{
		public int              StarsCollected;
		public bool             IsSubscribed;
		public string           LastDayPlayed;
		/// <summary>
		/// A new save starts on this map id unless deserialized data overwrites it.
		/// </summary>
		public string           LastMapPlayed = "1_OutDoor";
		public GameWealth       GameWealth;
		public TilesPersistency TilesPersistency;
		public WorldsPersistence WorldsPersistence;
		public bool             IsNotifyMe;
		public bool RateUsAppeared;
		public List<RewardVideoData> RewardVideoDates;
		public bool IsSubscribeProcessing;
		public double           CachedId;
		public PlayerProgressData()
		{
			GameWealth = new GameWealth();
			TilesPersistency = new TilesPersistency();
			RewardVideoDates = new List<RewardVideoData>();
			WorldsPersistence = new WorldsPersistence();
		}
	}

	/// <summary>
	/// The properties have no setters, so only the constructor sets X and Y.
	/// </summary>
	[System.Serializable, JsonObject]
	public class Placement
	{
		private int _x;
		private int _y;

		public int X { get { return _x; } }

		public int Y { get { return _y; } }

		public Placement(int x, int y)
		{
			_x = x;
			_y = y;
		}
	}
}
