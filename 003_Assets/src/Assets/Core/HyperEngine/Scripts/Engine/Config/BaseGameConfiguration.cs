/*
 * Defines an asset created in the editor that holds the bonus and collectible settings; because
 * member serialization is opt-in, only the fields marked JsonProperty go into JSON.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Assets.Core.HyperEngine.Scripts.Engine.Config
{
	[JsonObject(MemberSerialization.OptIn)]
	[CreateAssetMenu(fileName = "New basic hyper configuration", menuName = "Hyper Engine/New basic configuration file")]
	public class BaseGameConfiguration : ScriptableObject
	{
		[JsonProperty]
		public int BonusCurrencyAmount = 1000;
		[JsonProperty]
		public int BonusDurationMinutes = 60;
		[JsonProperty]
		public int CollectiblePrice = 1000;

		/// <summary>
		/// Runs in the editor whenever values change and raises each setting to at least 1, so a
		/// value of 0 or -5 becomes 1.
		/// </summary>
		private void OnValidate()
		{
			BonusCurrencyAmount = Mathf.Max(1, BonusCurrencyAmount);
			BonusDurationMinutes = Mathf.Max(1, BonusDurationMinutes);
		    CollectiblePrice = Mathf.Max(1, CollectiblePrice);
		}
	}
}
