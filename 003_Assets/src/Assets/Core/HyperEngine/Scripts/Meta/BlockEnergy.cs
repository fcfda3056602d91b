/*
 * Defines the saved economy state. GameWealth bundles a block energy amount and a paid coin
 * balance, each with its own timestamp, and the string constants name the sources that can change
 * block energy. Because GameWealth builds both parts in its constructor, a fresh save has zero
 * amounts and dates of DateTime.MinValue.
 */
using System;
using Newtonsoft.Json;

namespace Assets.Core.HyperEngine.Scripts.Meta
{
    public enum BlockEnergyType
    {
        Package
    }

    [JsonObject]
    public class BlockEnergy
    {
        public int      Amount;
        public DateTime UpdateDate;
    }

    [JsonObject]
    public class GameWealth
    {
        public BlockEnergy BlockEnergy;
        public PaidCoins   PaidCoins;

        public GameWealth()
        {
            BlockEnergy = new BlockEnergy();
            PaidCoins = new PaidCoins();
        }

        /// <summary>
        /// A save counts as a first run only while both dates still hold DateTime.MinValue, the
        /// default for an unset DateTime; setting either date ends it.
        /// </summary>
        public bool IsFirstRun()
        {
            return PaidCoins.LastAccumulationCoinsDate == DateTime.MinValue && BlockEnergy.UpdateDate == DateTime.MinValue;
        }
    }

    [JsonObject]
    public class PaidCoins
    {
        public double   Amount;
        public double   CoinsPerMin;
        public DateTime LastAccumulationCoinsDate;
    }

    public class TriggeredByBlockEnergy
    {
        public const string OfflineUpdateEnergyTrigger = "FreeEconomy/OfflineCollectedBlockPackages";
        public const string VipEnergyPacksInstantlyTrigger = "Purchase/VipPackagesInstantly";
        public const string AcquireTileAccessTrigger = "TileAccess";
        public const string FreeTimerRewardEnergyTrigger = "FreeEconomy/PackagesByFreeTimerReward";
        public const string RVEnergyTrigger = "RV_Completed";
        public const string PurchasePackageTrigger = "Purchase/PurchaseStore/Package";
        public const string FirstLaunchEnergyTrigger = "Initialize First Launch Block Energy Amount";
    }
}
