namespace Quests
{
    /// <summary>
    /// Structure that stores some of the most useful data from a quest
    /// </summary>
    public struct QuestFinishedMetadata
    {
        /// <summary>
        /// Read-only after construction. A default instance has a null name.
        /// </summary>
        string m_questName;

        public string QuestName
        {
            get { return m_questName; }
        }

        public QuestFinishedMetadata(string questname)
        {
            m_questName = questname;
        }
    }
}
