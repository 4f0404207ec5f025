using System;

namespace Core.Transaction
{
	/// <summary>
	/// One change the client made to the player's bank or inventory before the server knows of it:
	/// amount of the currency or inventory item named by code, with the reason given.
	/// </summary>
	[Serializable]
	public class Mutation
	{
		public string code;
		public int amount;
		public string reason;
	}
}
