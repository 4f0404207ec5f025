namespace Quests
{
    /// <summary>
    /// Objective that waits for one event to complete itself
    /// </summary>

    public class ObjectiveWaitEvent : QuestObjective
    {
        private string m_eventType;
        public ObjectiveWaitEvent(string id, SubQuest parentSubQuest, string eventType) : base(id, parentSubQuest)
        {
            m_eventType = eventType;
        }

        public override bool CheckEvent(string questObjEvent, object metaData = null)
        {
            // Ignores metadata. Any event with the same name completes it, each time that event is
            // sent.
            return questObjEvent == m_eventType;
        }
    }
}
