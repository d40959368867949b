using System.Windows.Forms;

namespace GALNOTIA.ExpandableDataGridView
{
    /// <summary>
    /// The project's expandable grid. The order book lists its orders in it as plain rows, so it is
    /// a DataGridView whose rows are TreeGridNodes.
    /// </summary>
    public class TreeGridView : DataGridView
    {
    }

    /// <summary>
    /// A row of a TreeGridView.
    /// </summary>
    public class TreeGridNode : DataGridViewRow
    {
    }
}
