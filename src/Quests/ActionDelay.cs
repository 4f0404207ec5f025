/*
 * Waits a set number of seconds on a coroutine, then sends the TIME_FINISHED objective event to
 * the quest system, where objectives listening for that event can complete.
 */
using Core.Utils;
using System.Collections;
using UnityEngine;

namespace Quests
{
    /// <summary>
    /// Action to wait some time before triggering an event
    /// </summary>
    public class ActionDelay : QuestAction
    {
        float m_time;

        public ActionDelay(string id, SubQuest parentSubQuest, float delay) : base(id, parentSubQuest)
        {
            m_time = delay;
        }

        IEnumerator Delay(float delay)
        {
            // WaitForSeconds counts scaled game time, so a Time.timeScale of zero holds the event
            // back.
            yield return new WaitForSeconds(delay);
            QuestSystem.Instance.SendQuestObjectiveEvent(ObjectiveEvents.TIME_FINISHED);
        }

        public override void Execute()
        {
            CoroutineHelper.Instance.Run(Delay(m_time));
        }
    }
}
