using Core.Utils;
using UnityEngine;

namespace Quests {

    /// <summary>
    /// This is the base class of all the Quests elements, allow to save
    /// and track itself
    /// </summary>

    public abstract class QuestElement
	{
		protected string m_id;
		protected SubQuest m_parentSubquest;
        protected bool m_isRunning;

        protected string m_saveId;

        //Return if the subquest is running and set if the subquest is running
        //Save the data each time is modify
        public bool IsRunning
        {
            set
            {
                m_isRunning = value;
                // Every assignment writes to the save, even when the value is unchanged.
                Save();
            }
            get
            {
                return m_isRunning;
            }
        }

        public QuestElement(string id, SubQuest parentSubQuest)
		{
            m_id = id;
            m_parentSubquest = parentSubQuest;
            // Needs a non-null parent subquest with a ParentQuest. The ids are joined directly:
            // "Q1" + "2" and "Q" + "12" both give "Q12".
            m_saveId = m_parentSubquest.ParentQuest.Id+m_id;
            // Virtual call before derived constructor bodies run; overrides only see field
            // initializers.
            Load();
			parentSubQuest.AddElement(this);
		}

        //Used to delete the data stored from this element
        public virtual void Reset()
        {
            DeleteSave();
        }

        //Save basic data of any element derived
        protected virtual void Save()
        {
            // The running flag is stored under the "subQuestComplete" key.
            SaveDataManager.SetBool("subQuestComplete", m_saveId, m_isRunning);
        }

        //Load basic data of any element derived
        protected virtual void Load()
        {
            m_isRunning = SaveDataManager.GetBool("subQuestComplete", m_saveId, false);
        }

        //Delete  data of any element derived
        protected virtual void DeleteSave()
        {
        }
    }
}
