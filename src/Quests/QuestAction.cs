namespace Quests
{
    //Base class for Quest actions that can be executed when a Subquest starts

    public abstract class QuestAction : QuestElement
	{
		/// <summary>
		/// The base constructor loads saved state and registers this action with the parent
		/// subquest.
		/// </summary>
		public QuestAction(string id, SubQuest parentSubQuest) : base(id, parentSubQuest)
		{
		}

        //This function is called when the subquest starts
		public abstract void Execute();
	}
}
