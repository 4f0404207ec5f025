using UnityEngine;

namespace Prinovio
{
	/// <summary>
	/// A scrolling list whose cells come from its ITableViewDataSource.
	/// </summary>
	public class TableView : MonoBehaviour
	{
	}
}
