/*
 * Carries the same player and enemy vehicle numbers as CarData plus a useDefaultVehicleStats
 * switch, as a GameSettings subclass. AddMappings adds one camelCase key per field, each read
 * through a lambda, so these keys do not match CarData's snake_case ones.
 */
using System;
using LanneVik;

namespace WantedServerObject
{
    [Serializable]
    public class CarDataGameSettings : LanneVik.GameSettings
    {
        public bool useDefaultVehicleStats;
        public float playerHealth;
        public float playerSpeed;
        public float playerTurnSpeed;

        public float enemyHealth;
        public float enemyMinSpeed;
        public float enemyMaxSpeed;
        public float enemyMinTurnSpeed;
        public float enemyMaxTurnSpeed;

        protected override void AddMappings()
        {
            // Calling the base first keeps the inherited mappings alongside these.
            base.AddMappings();
            AddMapping("useDefaultVehicleStats", () => useDefaultVehicleStats);
            AddMapping("playerHealth", () => playerHealth);
            AddMapping("playerSpeed", () => playerSpeed);
            AddMapping("playerTurnSpeed", () => playerTurnSpeed);

            AddMapping("enemyHealth", () => enemyHealth);
            AddMapping("enemyMinSpeed", () => enemyMinSpeed);
            AddMapping("enemyMaxSpeed", () => enemyMaxSpeed);
            AddMapping("enemyMinTurnSpeed", () => enemyMinTurnSpeed);
            AddMapping("enemyMaxTurnSpeed", () => enemyMaxTurnSpeed);
        }
    }
}
