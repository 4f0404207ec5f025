using UnityEngine;

namespace Tacticsoft
{
	/// <summary>
	/// A scrolling list whose cells come from its ITableViewDataSource.
	/// </summary>
	public class TableView : MonoBehaviour
	{
	}
}
