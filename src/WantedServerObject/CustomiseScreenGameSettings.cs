/*
 * GameSettings subclass with a coin reward count and two switches, each registered under a key
 * after the base mappings.
 */
using System;
using LanneVik;

namespace WantedServerObject
{
    [Serializable]
    public class CustomiseScreenGameSettings : LanneVik.GameSettings
    {
        public int rewardVideoCoinsAwarded;
        public bool hideVehicleStats;
        public bool autoOpenCustomiseWhenCanAfford;

        protected override void AddMappings()
        {
            base.AddMappings();
            AddMapping("rewardVideoCoinsAwarded", () => rewardVideoCoinsAwarded);
            // The key here differs from the field name, so a search by either alone misses the
            // other.
            AddMapping("hideVehicleStatsOnLockedCars", () => hideVehicleStats);
            AddMapping("autoOpenCustomiseWhenCanAfford", () => autoOpenCustomiseWhenCanAfford);
        }
    }
}
