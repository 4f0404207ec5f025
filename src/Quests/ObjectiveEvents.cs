namespace Quests
{
    /// <summary>
    /// This class is a bank of Quest Objectives events
    /// </summary>
    public class ObjectiveEvents
    {
        /// <summary>
        /// Objectives compare these with exact string equality, so an event must be sent with
        /// exactly these values to match.
        /// </summary>
        public const string COMBO = "Combo";
        public const string ENEMIES_CHASING = "EnemiesChasing";
        public const string SURVIVE_TIME = "SurviveTime";
        public const string COLLECT_COINS = "CollectCoins";
        public const string TOTAL_COINS = "TotalCoins";
        public const string TOTAL_ENEMIES_DESTROYED = "TotalEnemiesDestroyed";

        //Special Objective events
        public const string TIME_FINISHED = "TimerFinished";
        public const string TEST_OBJECTIVE = "TestObjective";
    }
}
