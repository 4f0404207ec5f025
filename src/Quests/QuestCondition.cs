namespace Quests
{
	/// <summary>
	/// Base class for the conditions of a subquest: the subquest only finishes while all its
	/// conditions hold
	/// </summary>
	public abstract class QuestCondition : QuestElement
	{
		public QuestCondition(string id, SubQuest parentSubQuest) : base(id, parentSubQuest)
		{
		}

		//Return true if condition is met false if it is not met yet
		public abstract bool Condition();
	}
}
