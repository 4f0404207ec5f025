using System;

namespace Evrario
{
	/// <summary>
	/// A server object stored as a document of its own: it has an id and the time it was last
	/// updated, which decides IsNewer.
	/// </summary>
	[Serializable]
	public class ServerObjectDocument : ServerObjectBase
	{
		public string objectID;

		/// <summary>
		/// Epoch milliseconds of the document's last change on the server.
		/// </summary>
		public long updated;

		protected override void AddMappings()
		{
			AddMapping("object_id", () => objectID);
			AddMapping("updated", () => updated);
		}

		/// <summary>
		/// Newer unless the other document was updated later than this one.
		/// </summary>
		public override bool IsNewer(ServerObjectBase serverObjectBase)
		{
			ServerObjectDocument other = serverObjectBase as ServerObjectDocument;

			if (other == null)
			{
				return true;
			}

			return updated >= other.updated;
		}
	}
}
