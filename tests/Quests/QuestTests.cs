/*
 * Tests the quest system end to end. Quests are built from subquests that hold objectives, groups,
 * conditions and actions, registered with AddQuest, and moved forward by SendQuestObjectiveEvent.
 * Each step is attached by passing its parent subquest to its constructor, so most steps are
 * created without keeping a reference. Restart keeps the save folder, which lets the tests check
 * that completion and accumulated values survive on disk.
 */
using System;
using System.IO;
using Quests;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class QuestTests
	{
		static string FreshPath()
		{
			string path = Path.Combine(Path.GetTempPath(), "quests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(path);
			Restart(path);
			return path;
		}

		// A restart: every scene object goes (the QuestSystem and SaveDataManager too), the save stays on disk.
		static void Restart(string path)
		{
			Host.Reset();
			Application.persistentDataPath = path;
		}

		/// <summary>
		/// Sends an event with an integer payload, which value objectives compare against their
		/// target.
		/// </summary>
		static void Send(string questEvent, int value)
		{
			QuestSystem.Instance.SendQuestObjectiveEvent(questEvent, new TargetValueMetadata(value));
		}

		[Fact]
		public void AndGroupThenDelayCompleteTheQuestWhichStaysCompletedAfterRestart()
		{
			string path = FreshPath();
			Quest quest = new Quest("Q1");
			SubQuest collect = new SubQuest(quest);
			QuestAnd both = new QuestAnd("and", collect);
			// The and-group needs both a coin total above 5, accumulated across events, and one
			// combo event.
			both.AddObjective(new ObjectiveTargetValue("coins", collect, "", ObjectiveEvents.COLLECT_COINS, "GREATER", 5, true));
			both.AddObjective(new ObjectiveWaitEvent("combo", collect, ObjectiveEvents.COMBO));
			SubQuest wait = new SubQuest(quest);
			// The second subquest holds a 2 s delay and then waits for the timer event. The test
			// never sends that event itself, so the quest completes only after the delay has run.
			new ActionDelay("delay", wait, 2f);
			new ObjectiveWaitEvent("timer", wait, ObjectiveEvents.TIME_FINISHED);
			QuestSystem.Instance.AddQuest(quest);

			Send(ObjectiveEvents.COLLECT_COINS, 4);
			QuestSystem.Instance.SendQuestObjectiveEvent(ObjectiveEvents.COMBO);
			Send(ObjectiveEvents.COLLECT_COINS, 2);
			// 4 + 2 > 5 with the combo already met: the second subquest starts its delay.
			Host.RunFor(1.5f);
			// At 1.5 s into the 2 s delay the quest is still open, and at 2.5 s it is complete.
			Assert.False(QuestSystem.Instance.IsQuestCompleted("Q1"));
			Host.RunFor(1f);
			Assert.True(QuestSystem.Instance.IsQuestCompleted("Q1"));

			Restart(path);
			Assert.True(QuestSystem.Instance.IsQuestCompleted("Q1"));
		}

		[Fact]
		public void AccumulatedValueCarriesOverARestart()
		{
			string path = FreshPath();
			for (int session = 0; session < 2; session++)
			{
				Quest quest = new Quest("Q2");
				SubQuest subQuest = new SubQuest(quest);
				// Accumulation is on, so the objective needs a running total above 6.
				new ObjectiveTargetValue("total", subQuest, "", ObjectiveEvents.TOTAL_COINS, "GREATER", 6, true);
				QuestSystem.Instance.AddQuest(quest);
				Send(ObjectiveEvents.TOTAL_COINS, 3 + session);
				if (session == 0)
				{
					Assert.False(QuestSystem.Instance.IsQuestCompleted("Q2"));
					// The quest is rebuilt and re-added after the restart, and the new objective
					// continues from the saved total of 3.
					Restart(path);
				}
			}
			// 3 saved in the first session + 4 in the second.
			Assert.True(QuestSystem.Instance.IsQuestCompleted("Q2"));
		}

		[Fact]
		public void OrGroupIsMetByEitherObjectiveAndValuesDoNotAddUpWithoutAccumulation()
		{
			FreshPath();
			Quest quest = new Quest("Q3");
			SubQuest subQuest = new SubQuest(quest);
			QuestOr either = new QuestOr("or", subQuest);
			// Accumulation is off here, so 20 followed by 10 never matches the EQUAL target of 30,
			// and only the wait event can complete the or-group.
			either.AddObjective(new ObjectiveTargetValue("survive", subQuest, "", ObjectiveEvents.SURVIVE_TIME, "EQUAL", 30, false));
			either.AddObjective(new ObjectiveWaitEvent("chased", subQuest, ObjectiveEvents.ENEMIES_CHASING));
			QuestSystem.Instance.AddQuest(quest);

			Send(ObjectiveEvents.SURVIVE_TIME, 20);
			Send(ObjectiveEvents.SURVIVE_TIME, 10);
			Assert.False(QuestSystem.Instance.IsQuestCompleted("Q3"));
			QuestSystem.Instance.SendQuestObjectiveEvent(ObjectiveEvents.ENEMIES_CHASING);
			Assert.True(QuestSystem.Instance.IsQuestCompleted("Q3"));
		}

		[Fact]
		public void ConditionsHoldBackTheSubQuestUntilTheyAreMet()
		{
			FreshPath();
			Quest first = new Quest("First");
			new ObjectiveWaitEvent("combo", new SubQuest(first), ObjectiveEvents.COMBO);
			Quest gated = new Quest("Gated");
			SubQuest gatedStep = new SubQuest(gated);
			new ConditionQuestCompleted("needsFirst", gatedStep, "First", true);
			new ObjectiveWaitEvent("test", gatedStep, ObjectiveEvents.TEST_OBJECTIVE);
			Quest never = new Quest("Never");
			SubQuest neverStep = new SubQuest(never);
			new ConditionCheckValue("off", neverStep, false);
			new ObjectiveWaitEvent("combo", neverStep, ObjectiveEvents.COMBO);
			QuestSystem.Instance.AddQuest(first);
			QuestSystem.Instance.AddQuest(gated);
			QuestSystem.Instance.AddQuest(never);

			// Gated is held back because First is not complete yet.
			QuestSystem.Instance.SendQuestObjectiveEvent(ObjectiveEvents.TEST_OBJECTIVE);
			Assert.False(QuestSystem.Instance.IsQuestCompleted("Gated"));
			QuestSystem.Instance.SendQuestObjectiveEvent(ObjectiveEvents.COMBO);
			Assert.True(QuestSystem.Instance.IsQuestCompleted("First"));
			// The combo completes First, and Gated then completes without a second test event, so
			// the event sent while it was held back still counts.
			Assert.True(QuestSystem.Instance.IsQuestCompleted("Gated"));
			// Never stays open despite the combo because its condition value is fixed at false.
			Assert.False(QuestSystem.Instance.IsQuestCompleted("Never"));
		}

		[Fact]
		public void ComparatorsFollowTheOperatorNamesAndRejectOthers()
		{
			// LESSTHAN is a strict less-than and GREATER is strict too, while an unknown operator
			// such as >= gives false.
			Assert.True(QuestSystem.IntValueComparisson(2, 3, "LESSTHAN"));
			Assert.False(QuestSystem.IntValueComparisson(3, 3, "GREATER"));
			Assert.False(QuestSystem.IntValueComparisson(3, 3, ">="));
		}
	}
}
