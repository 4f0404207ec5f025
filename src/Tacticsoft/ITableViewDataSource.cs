/*
 * Supplies a TableView with its cell count, the size of each row and the cell to show for that
 * row.
 */
using UnityEngine;

namespace Tacticsoft
{
    public interface ITableViewDataSource
    {
        int GetNumberOfCellsForTableView( TableView tableView );

        float GetSizeForIndexInTableView( TableView tableView, int row );

        TableViewCell GetCellForIndexInTableView( TableView tableView, int row );
    }
}
