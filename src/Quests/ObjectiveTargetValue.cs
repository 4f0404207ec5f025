using Core.Utils;

namespace Quests
{
    /// <summary>
    ///  Objective that completes itself when a value is reached on an event
    /// </summary>
	public class ObjectiveTargetValue : QuestObjective
	{
        string m_eventType;
		string m_comparator;
		int m_targetValue;
		bool m_accumulates;
		int m_accumulatedValue;

		//if the value accumulates return true
		public bool IsAccumulative
		{
			get { return m_accumulates; }
		}

		//return the value ammount stored
		public int AccumulateValue
		{
			get { return m_accumulatedValue; }
		}

		//return the target value to be reached
		public int TargetValue
		{
			get { return m_targetValue; }
		}

        //Return the event type this objective is listening to
        public string EventType
        {
            get { return m_eventType; }
        }

		public ObjectiveTargetValue(string id, SubQuest parentSubQuest, string description, string eventType, string comparator, int targetValue, bool accumulates) : base(id, parentSubQuest)
		{
            m_eventType = eventType;
            m_comparator = comparator;
			m_targetValue = targetValue;
            m_accumulates = accumulates;
        }

        //Check if the event received should increment the total value needed to complete this objective
        public override bool CheckEvent(string questObjEvent, object metaData = null)
		{
			if (m_eventType == questObjEvent)
			{
                // Matching events must carry TargetValueMetadata; other or missing metadata fails
                // here or when its value is read.
                TargetValueMetadata metadata = (TargetValueMetadata)metaData;

                if (m_accumulates)
                {
                    // The total is saved on every matching event so progress carries over between
                    // sessions. Example: values 3 then 4 give a total of 7, which is compared with
                    // the target.
                    m_accumulatedValue += metadata.value;
                    Save();
                    return QuestSystem.IntValueComparisson(m_accumulatedValue, m_targetValue, m_comparator);
                }

                // Without accumulation each event is judged only on its own value.
                return QuestSystem.IntValueComparisson(metadata.value,m_targetValue,m_comparator);
            }
			return false;
        }

        //Load data from the save file 
        protected override void Load()
        {
            base.Load();
            // Runs from the base constructor before this constructor's body, so it must not depend
            // on the other fields. Defaults to 0 when nothing was saved.
            m_accumulatedValue = SaveDataManager.GetInt("objectiveAccumulation",m_saveId, 0);
        }

        //Save the data in the save file
        protected override void Save()
        {
            SaveDataManager.SetInt("objectiveAccumulation", m_saveId, m_accumulatedValue);
            base.Save();
        }

        //Reset the data stored
        public override void Reset()
        {
            base.Reset();
            // base.Reset deletes the saved key first, then the in-memory total is cleared.
            m_accumulatedValue = 0;
        }

        //Delete all the data from this element
        protected override void DeleteSave()
        {
            base.DeleteSave();
            SaveDataManager.DeleteKey("objectiveAccumulation", m_saveId);
        }
    }
}
