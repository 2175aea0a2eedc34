/*
 * Renumbers DataGrid rows from one by position.
 */
using System.Windows.Controls;

namespace App
{
    internal class DataGridReader
    {
        /// <summary>
        /// 按行的位置重新编号
        /// </summary>
        public void RefreshRows(DataGrid grid)
        {
            for (int i = 0; i < grid.Items.Count; i++)
            {
                ((UrlItem)grid.Items[i]).Number = (i + 1).ToString();
            }

            // UrlItem sends no change notice, so refreshing makes the new numbers appear.
            grid.Items.Refresh();
        }
    }
}
