using Core.Utils;

namespace Quests
{
    /// <summary>
    /// Basic element of a quest ,this class base represents an objective in the quest
    /// </summary>
	public abstract class QuestObjective : QuestElement
	{
		public QuestObjective(string id, SubQuest parentSubQuest) : base(id, parentSubQuest)
        {
        }

        //Receives an event from the quest system and internally checks if the event triggers a complete of this objective
        public abstract bool CheckEvent(string questEvent, object metaData = null);

        //Deletes save data from this element
        protected override void DeleteSave()
        {
            base.DeleteSave();
            // Removes the running flag written by QuestElement.Save, so the next load reads false.
            SaveDataManager.DeleteKey("subQuestComplete", m_saveId);
            SaveDataManager.DeleteKey("subQuestStep", m_saveId);
        }
    }
}
