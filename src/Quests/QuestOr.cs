using System.Collections.Generic;
namespace Quests
{
    /// <summary>
    /// This class implements an OR between objectives of the subquest
    /// </summary>

    public class QuestOr : QuestElement
	{
		List<QuestObjective> m_objectives = new List<QuestObjective>();
		public QuestOr(string id, SubQuest parentSubQuest) : base(id, parentSubQuest)
		{
		}
        /// <summary>
        /// Check if any of the objectives in the Or is completed, if so the Or will be completed
        /// </summary>
        /// <param name="questEvent">The event that has been triggered</param>
        /// <returns></returns>
        public bool CheckEvent(string questEvent, object metaData = null)
		{
			//checks if any of the objectives in this or has been completed
			for (int i = 0; i < m_objectives.Count; i++)
			{
				QuestObjective objective = m_objectives[i];
                // Returns on the first match, so later objectives miss this event. Nothing is
                // latched, and an empty list gives false.
                if (objective.CheckEvent(questEvent, metaData))
                    return true;
			}
			return false;
		}

        //Used only in creation to create a list of objectives
        public void AddObjective(QuestObjective objective)
		{
			m_objectives.Add(objective);
		}
	}
}
