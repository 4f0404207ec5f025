using System.Collections.Generic;

namespace Quests
{
	/// <summary>
	/// One step of a quest. Its actions run when it starts; it finishes when its objectives are met
	/// (or, when it has AND / OR groups, its groups, which then hold the objectives) while all its
	/// conditions hold. A met objective or group is saved as no longer running.
	/// </summary>
	public class SubQuest
	{
		#region fields
		Quest m_parentQuest;
		List<QuestElement> m_objectives = new List<QuestElement>();
		List<QuestElement> m_groups = new List<QuestElement>();
		List<QuestCondition> m_conditions = new List<QuestCondition>();
		List<QuestAction> m_actions = new List<QuestAction>();
		#endregion

		#region properties
		public Quest ParentQuest
		{
			get { return m_parentQuest; }
		}

		//The elements that must be met: the groups when there are any, else the objectives
		List<QuestElement> Requirements
		{
			get { return m_groups.Count > 0 ? m_groups : m_objectives; }
		}
		#endregion

		public SubQuest(Quest parentQuest)
		{
			m_parentQuest = parentQuest;
			parentQuest.AddSubQuest(this);
		}

		#region public methods
		//Called by the constructor of every element of this subquest
		public void AddElement(QuestElement element)
		{
			if (element is QuestObjective)
			{
				m_objectives.Add(element);
			}
			else if (element is QuestAnd || element is QuestOr)
			{
				m_groups.Add(element);
			}
			else if (element is QuestCondition)
			{
				m_conditions.Add((QuestCondition)element);
			}
			else if (element is QuestAction)
			{
				m_actions.Add((QuestAction)element);
			}
		}

		//Starts the subquest; when resuming after a restart the saved running flags are kept
		public void Start(bool resume)
		{
			if (!resume)
			{
				foreach (QuestElement element in Requirements)
				{
					element.IsRunning = true;
				}
			}

			foreach (QuestAction action in m_actions)
			{
				action.Execute();
			}
		}

		//Passes the event to the requirements still running, returns true when the subquest is completed
		public bool CheckEvent(string questEvent, object metaData = null)
		{
			foreach (QuestElement element in Requirements)
			{
				if (element.IsRunning && IsMet(element, questEvent, metaData))
				{
					element.IsRunning = false;
				}
			}
			return IsCompleted();
		}

		public bool IsCompleted()
		{
			foreach (QuestElement element in Requirements)
			{
				if (element.IsRunning)
				{
					return false;
				}
			}

			foreach (QuestCondition condition in m_conditions)
			{
				if (!condition.Condition())
				{
					return false;
				}
			}
			return true;
		}
		#endregion

		#region private methods
		bool IsMet(QuestElement element, string questEvent, object metaData)
		{
			QuestAnd questAnd = element as QuestAnd;
			if (questAnd != null)
			{
				return questAnd.CheckEvent(questEvent, metaData);
			}

			QuestOr questOr = element as QuestOr;
			if (questOr != null)
			{
				return questOr.CheckEvent(questEvent, metaData);
			}
			return ((QuestObjective)element).CheckEvent(questEvent, metaData);
		}
		#endregion
	}
}
