namespace Quests
{
	/// <summary>
	/// Metadata sent with an objective event: the value ObjectiveTargetValue compares or accumulates
	/// </summary>
	public class TargetValueMetadata
	{
		public int value;

		public TargetValueMetadata(int value)
		{
			this.value = value;
		}
	}
}
