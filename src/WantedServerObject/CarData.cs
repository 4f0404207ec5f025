/*
 * Holds one car's name, inventory item code and player and enemy handling numbers, and registers
 * each field with AddMapping under a snake_case key after the base class's own mappings. Each
 * mapping pairs a key with a lambda that returns the field's current value. Enemy speed and turn
 * speed come as min and max pairs, while the player has single values.
 */
using System;
using LanneVik;

namespace WantedServerObject
{
    [Serializable]
    public class CarData : Evrario.ServerObjectDocument
    {
        public string name;
        public string inventoryItemCode;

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
            base.AddMappings();
            AddMapping("name", () => name);
            AddMapping("inventory_item_code", () => inventoryItemCode);

            AddMapping("player_health", () => playerHealth);
            AddMapping("player_speed", () => playerSpeed);
            AddMapping("player_turn_speed", () => playerTurnSpeed);

            AddMapping("enemy_health", () => enemyHealth);
            AddMapping("enemy_min_speed", () => enemyMinSpeed);
            AddMapping("enemy_max_speed", () => enemyMaxSpeed);
            AddMapping("enemy_min_turn_speed", () => enemyMinTurnSpeed);
            AddMapping("enemy_max_turn_speed", () => enemyMaxTurnSpeed);
        }
    };
}
