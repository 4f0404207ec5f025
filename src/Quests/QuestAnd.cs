using System.Collections.Generic;

namespace Quests
{
    /// <summary>
    ///  This class implements an AND between objectives of the subquest
    /// </summary>
	public class QuestAnd : QuestElement
	{
		List<QuestObjective> m_objectives = new List<QuestObjective>();
		private List<bool> m_completed = new List<bool>();

		public QuestAnd(string id, SubQuest parentSubQuest) : base(id, parentSubQuest)
		{
		}

        /// <summary>
        /// Check if all the objectives in the and are met, if all of them are the and will be met
        /// </summary>
        /// <param name="questEvent">The event that has been triggered</param>
        /// <returns></returns>
        public bool CheckEvent(string questEvent, object metaData = null)
		{
			bool allCompleted = true;
			//checks if all the objectives in this and have been completed
			for (int i = 0; i < m_objectives.Count; i++)
			{
				QuestObjective objective = m_objectives[i];
				// Once an objective reports done it stays latched and is not asked again, so
				// objectives can finish on different events.
				if(!m_completed[i])
					m_completed[i] = objective.CheckEvent(questEvent, metaData);

				// There is no early exit, so every unfinished objective still sees the event. With
				// no objectives the result is true.
				allCompleted = allCompleted && (m_completed[i]);
			}
			return allCompleted;
		}

        protected override void Save()
        {
            base.Save();
            //we save the subquest complete, because Andd System doesn't send an event when they are completed
            //so we need to ask them if they are complete when the subquest start running again
        }

        //Used only in creation to create a list of objectives
		public void AddObjective(QuestObjective objective)
		{
			m_objectives.Add(objective);
			// Keeps m_completed index-aligned with m_objectives.
			m_completed.Add(false);
		}
	}
}
