namespace Quests
{
    /// <summary>
    ///  Condition that checks if a quest has been completed
    /// </summary>
    public class ConditionQuestCompleted : QuestCondition
	{
		string m_questName;
        bool m_completed;

        public ConditionQuestCompleted(string id, SubQuest parentSubQuest, string questName, bool completed) : base(id, parentSubQuest)
		{
			m_questName = questName;
            m_completed = completed;
        }

        //Return true if condition is met false if it is not met yet
        public override bool Condition()
		{
			// Passing completed as false turns the check around: the condition holds while the
			// quest is still not completed.
			return QuestSystem.Instance.IsQuestCompleted(m_questName) == m_completed;
        }
    }
}
