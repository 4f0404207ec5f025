using UnityEngine;

namespace Quests
{
    /// <summary>
    /// Condition that allows to check a custom value
    /// </summary>
	public class ConditionCheckValue : QuestCondition
	{
		private bool m_value;

		public ConditionCheckValue(string id, SubQuest parentSubQuest, bool value) : base(id, parentSubQuest)
		{
			m_value = value;
		}

        //Return true if condition is met false if it is not met yet
		public override bool Condition()
		{
			// Set once in the constructor and never changed here, so the result stays the same.
			return m_value;
		}
	}
}
