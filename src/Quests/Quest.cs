using System.Collections.Generic;
using Core.Utils;

namespace Quests
{
	/// <summary>
	/// A quest: its subquests run one after the other and it is completed when the last one
	/// finishes. The running step and the completion are saved through SaveDataManager.
	/// </summary>
	public class Quest
	{
		#region constants
		public const string QUEST_COMPLETED = "questCompleted";
		const string SUBQUEST_STEP = "subQuestStep";
		#endregion

		#region fields
		string m_id;
		List<SubQuest> m_subQuests = new List<SubQuest>();
		int m_step;
		#endregion

		public string Id
		{
			get { return m_id; }
		}

		public Quest(string id)
		{
			m_id = id;
		}

		#region public methods
		//Called by the SubQuest constructor
		public void AddSubQuest(SubQuest subQuest)
		{
			m_subQuests.Add(subQuest);
		}

		//Runs the saved step again, or the first one; a completed quest does nothing
		public void Start()
		{
			if (QuestSystem.Instance.IsQuestCompleted(m_id))
			{
				m_step = m_subQuests.Count;
				return;
			}

			int savedStep = SaveDataManager.GetInt(SUBQUEST_STEP, m_id, -1);
			if (savedStep >= 0 && savedStep < m_subQuests.Count)
			{
				RunStep(savedStep, true);
			}
			else
			{
				RunStep(0, false);
			}
		}

		public void CheckEvent(string questEvent, object metaData = null)
		{
			if (m_step < m_subQuests.Count && m_subQuests[m_step].CheckEvent(questEvent, metaData))
			{
				RunStep(m_step + 1, false);
			}
		}
		#endregion

		#region private methods
		void RunStep(int step, bool resume)
		{
			m_step = step;
			if (m_step >= m_subQuests.Count)
			{
				SaveDataManager.SetBool(QUEST_COMPLETED, m_id, true);
				SaveDataManager.DeleteKey(SUBQUEST_STEP, m_id);
				return;
			}

			SaveDataManager.SetInt(SUBQUEST_STEP, m_id, m_step);
			m_subQuests[m_step].Start(resume);

			// A subquest with nothing left to wait for (only actions, or conditions that already hold)
			// finishes at once.
			if (m_subQuests[m_step].IsCompleted())
			{
				RunStep(m_step + 1, false);
			}
		}
		#endregion
	}
}
