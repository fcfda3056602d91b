/*
 * Serializable pairing of a store product id with an integer reward.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine.Purchasing;

namespace ColorGarden
{
	[Serializable]
	public class ProductPair
	{
		public string ProducId;

		public int ProductReward;
	}
}
