using System;
using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

namespace Quests
{
	/// <summary>
	/// Runs the quests: an objective event goes to every quest added, quest completion is read
	/// from the save data.
	/// </summary>
	public class QuestSystem : MonoSingleton<QuestSystem>
	{
		List<Quest> m_quests = new List<Quest>();

		#region public methods
		//Adds a quest built with its subquests and elements, and starts it where it was left
		public void AddQuest(Quest quest)
		{
			m_quests.Add(quest);
			quest.Start();
		}

		public void SendQuestObjectiveEvent(string questObjEvent, object metaData = null)
		{
			for (int i = 0; i < m_quests.Count; i++)
			{
				m_quests[i].CheckEvent(questObjEvent, metaData);
			}
		}

		public bool IsQuestCompleted(string questName)
		{
			return SaveDataManager.GetBool(Quest.QUEST_COMPLETED, questName, false);
		}

		//Compares value with target; comparator is the name of an Operator (EQUAL, GREATER, LESSTHAN)
		public static bool IntValueComparisson(int value, int target, string comparator)
		{
			Operator op;
			if (!Enum.TryParse(comparator, true, out op))
			{
				Debug.LogError("Unknown quest comparator " + comparator);
				return false;
			}

			switch (op)
			{
				case Operator.GREATER:
					return value > target;
				case Operator.LESSTHAN:
					return value < target;
				default:
					return value == target;
			}
		}
		#endregion
	}
}
