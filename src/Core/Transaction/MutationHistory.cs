using System;
using System.Collections.Generic;

namespace Core.Transaction
{
	/// <summary>
	/// The saved mutation history: bank and inventory mutations in the order they were made.
	/// </summary>
	[Serializable]
	public class MutationHistory
	{
		public List<Mutation> bankMutations = new List<Mutation>();
		public List<Mutation> inventoryMutations = new List<Mutation>();
	}
}
