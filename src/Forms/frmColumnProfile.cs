using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;

namespace GALNOTIA.Forms
{
    /// <summary>
    /// The column chooser: lists a grid's columns by header text with a tick for each shown one.
    /// OK shows the ticked columns and hides the others; columns left out of the list keep their
    /// state.
    /// </summary>
    public partial class frmColumnProfile : NForm
    {
        private readonly DataGridView _grid;

        public frmColumnProfile(DataGridView grid, Dictionary<string, bool> columnVisibility)
        {
            InitializeComponent();
            _grid = grid;
            foreach (var column in columnVisibility)
            {
                chkColumns.Items.Add(column.Key, column.Value);
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (chkColumns.CheckedItems.Count == 0)
            {
                MessageBox.Show("Select at least one column", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (_grid != null)
            {
                foreach (DataGridViewColumn column in _grid.Columns)
                {
                    int index = chkColumns.Items.IndexOf(column.HeaderText);
                    if (index < 0) continue;
                    column.Visible = chkColumns.GetItemChecked(index);
                }
            }
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
