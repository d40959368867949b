/*
 * Handles mouse, menu and filter events for the two order grids, dgvPending and dgvCompleted,
 * whose column names differ only by a leading "P" on the pending side. Double-clicks and the
 * history menu items read the selected row's order id, exchange, symbol and rejection reason, look
 * up the contract through _ctlData, and pass them to PopulateOrderHistory. A header click records
 * the grid and its column visibility in dataGrid and _columnVisibility, which the column chooser
 * dialog later reads. Each filter button inserts an editable row at index 0 and hides rows that
 * don't match the text typed into it. The filter closes when the button is pressed again, when
 * that text is cleared, or when focus leaves the grid with the text empty;
 * FilterFlagPending/FilterFlagComplete and the PreviousControl fields carry that state between
 * handlers.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using GALNOTIA.Forms;
using System.Drawing;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;

namespace GALNOTIA.User_Controls
{
    public partial class OrderBook : UserControl
    {
        #region Double Click Event for Row of Order Book UI
        /// <summary>
        /// Opens the order history for the double-clicked pending row, using the first selected row
        /// rather than the row under the cursor; a failed contract lookup ends the handler with
        /// nothing shown.
        /// </summary>
        private void dgvPending_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) { return; }
            // HitTest gives RowIndex -1 for headers and empty grid area, so double-clicks there
            // are ignored.
            if (dgvPending.HitTest(e.X, e.Y).RowIndex < 0) { return; }


            var selectedRows = dgvPending.SelectedRows;
            if (selectedRows != null && selectedRows.Count > 0)
            {


                // Values are read by column name and cast to string, so each of these cells must
                // hold a string or null.
                var row = selectedRows[0];
                var orderId = (string)row.Cells["POmsOrderID"].Value;
                var tradingSymbol = (string)row.Cells["PTradingSymbol"].Value;
                var exchange = (string)row.Cells["PExchange"].Value;
                var rejReason = (string)row.Cells["PRejectionReason"].Value;
                // The contract is found from the exchange and trading symbol pair, e.g. exchange
                // "NSE" with symbol "INFY"; a null result means no known contract and the history
                // is not opened.
                var contract = _ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, tradingSymbol);
                if (contract == null) { return; }
                PopulateOrderHistory(orderId, contract, rejReason);
            }
            else
            {
                // With no selected row, the handler falls back to the history menu item's click
                // handler, which itself returns when no row is selected.
                ctmOrderBookHistoryDetail.PerformClick();
            }
        }

        /// <summary>
        /// Same flow as the pending double-click, but reads the completed grid's unprefixed column
        /// names and falls back to its own history menu item.
        /// </summary>
        private void dgvCompleted_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) { return; }
            if (dgvCompleted.HitTest(e.X, e.Y).RowIndex < 0) { return; }


            var selectedRows = dgvCompleted.SelectedRows;
            if (selectedRows != null && selectedRows.Count > 0)
            {


                var row = selectedRows[0];
                var orderId = (string)row.Cells["OmsOrderID"].Value;
                var tradingSymbol = (string)row.Cells["TradingSymbol"].Value;
                var exchange = (string)row.Cells["Exchange"].Value;
                var rejReason = (string)row.Cells["RejectionReason"].Value;
                var contract = _ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, tradingSymbol);
                if (contract == null) { return; }
                PopulateOrderHistory(orderId, contract, rejReason);
            }
            else
            {
                compOrderCtmHistoryDetail.PerformClick();
            }
        }
        #endregion

        #region Column Header Mouse Click Event for GridView UI 
        /// <summary>
        /// Serves both grids through sender: it snapshots the clicked grid's column visibility and
        /// remembers that grid for the column chooser.
        /// </summary>
        private void dgvPending_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var caller = sender as DataGridView;
            if (caller != null)
            {
                var count = caller.Columns.Count;
                // Cleared first so the map describes only the grid just clicked, not a mix of both
                // grids.
                _columnVisibility.Clear();
                for (var i = 0; i < count; i++)
                {
                    var colHeaderText = caller.Columns[i].HeaderText;
                    // The UserId column is left out of the map, so it never appears in the
                    // chooser's list.
                    if (colHeaderText == "UserId") { continue; }
                    _columnVisibility[colHeaderText] = caller.Columns[i].Visible;
                }
            }

            // Stored for chooseColumns_ItemClicked, which opens the profile form on whichever
            // grid's header was clicked last.
            dataGrid = caller;

            // A right-click on a header has RowIndex -1; only then does the column chooser menu
            // appear at the cursor.
            if (e.Button == MouseButtons.Right && e.RowIndex == -1)
            {
                ctmChooseColumn.Show(Cursor.Position);
            }

        }

        private void dgvCompleted_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Both grids share one handler, which works on the sender.
            dgvPending_ColumnHeaderMouseClick(sender, e);
        }

        /// <summary>
        /// Opens the column profile form modally on the grid and visibility map captured by the
        /// last header click; the using block disposes the form once the dialog closes.
        /// </summary>
        private void chooseColumns_ItemClicked(object sender, EventArgs e)
        {
            using (var frm = new frmColumnProfile(dataGrid, _columnVisibility))
            {
                frm.TopMost = true;
                frm.ShowDialog();
            }

        }
        #endregion

        #region Cell MouseDown for GridView UI


        /// <summary>
        /// A right-click on a data row makes that row current and selected before the menu appears,
        /// so the history and Excel items act on the clicked row.
        /// </summary>
        private void dgvPending_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || dgvPending.Rows.Count <= 0 || e.RowIndex == -1) { return; }
            // ColumnIndex is -1 on the row header cell, which cannot become CurrentCell, so only
            // the row is selected in that case.
            if (e.ColumnIndex >= 0)
                dgvPending.CurrentCell = dgvPending.Rows[e.RowIndex].Cells[e.ColumnIndex];
            // Selecting the row fills SelectedRows, which ctmOrderBookHistoryDetail_Click reads at
            // index 0.
            dgvPending.Rows[e.RowIndex].Selected = true;
            dgvPending.Focus();
            ctmOrderBookWriteToExcel.Enabled = true;
            ctmOrderBookHistoryDetail.Enabled = true;
            pendOrderCTMS.Show(dgvPending, Cursor.Position);
        }

        /// <summary>
        /// Same right-click handling as the pending grid, enabling and showing the completed grid's
        /// own menu.
        /// </summary>
        private void dgvCompleted_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right || dgvCompleted.Rows.Count <= 0 || e.RowIndex == -1) { return; }
            if (e.ColumnIndex >= 0)
                dgvCompleted.CurrentCell = dgvCompleted.Rows[e.RowIndex].Cells[e.ColumnIndex];
            dgvCompleted.Rows[e.RowIndex].Selected = true;
            dgvCompleted.Focus();
            compOrderCtmWriteToExcel.Enabled = true;
            compOrderCtmHistoryDetail.Enabled = true;
            orderBookCompOrdersCTMS.Show(dgvCompleted, Cursor.Position);
        }
        #endregion


        /// <summary>
        /// Exports the completed grid through its WriteToExcel extension; the pending grid's menu
        /// item below does the same for dgvPending.
        /// </summary>
        private void compOrderCtmWriteToExcel_Click(object sender, EventArgs e)
        {
            dgvCompleted.WriteToExcel();
        }

        private void ctmWriteToExcelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            dgvPending.WriteToExcel();
        }

        /// <summary>
        /// Menu action behind the pending grid's history detail: it reads the first selected row
        /// and opens that order's history.
        /// </summary>
        private void ctmOrderBookHistoryDetail_Click(object sender, EventArgs e)
        {
            var selectedRows = dgvPending.SelectedRows;
            if (selectedRows == null || selectedRows.Count <= 0) { return; }
            var row = selectedRows[0];
            var orderId = (string)row.Cells["POmsOrderID"].Value;
            var tradingSymbol = (string)row.Cells["PTradingSymbol"].Value;
            var exchange = (string)row.Cells["PExchange"].Value;
            var rejReason = (string)row.Cells["PRejectionReason"].Value;

            // A row with no exchange, such as the blank filter row at index 0, stops here before
            // any contract lookup.
            if (string.IsNullOrEmpty(exchange)){ return; }
            var contract = _ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, tradingSymbol);
            PopulateOrderHistory(orderId, contract, rejReason);
        }

        /// <summary>
        /// Completed-grid version of the history detail, reading the unprefixed column names.
        /// </summary>
        private void compOrderCtmHistoryDetail_Click(object sender, EventArgs e)
        {
            var selectedRows = dgvCompleted.SelectedRows;
            if (selectedRows == null || selectedRows.Count <= 0) { return; }
            var row = selectedRows[0];
            var orderId = (string)row.Cells["OmsOrderID"].Value;
            var tradingSymbol = (string)row.Cells["TradingSymbol"].Value;
            var exchange = (string)row.Cells["Exchange"].Value;
            var rejReason = (string)row.Cells["RejectionReason"].Value;
            if (string.IsNullOrEmpty(exchange)) { return; }
            var contract = _ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, tradingSymbol);
            PopulateOrderHistory(orderId, contract, rejReason);
        }

        #region b.          Filter Button For GridView User Control
        /// <summary>
        /// Writing code for filter function in event of click
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>

        #region Filter for Complete

     

        private void btnFilterComplete_Click(object sender, EventArgs e)
        {
            try
            {
                // The filter toggles only when the grid has rows, so an empty grid never gets a
                // filter row.
                if (dgvCompleted.Rows.Count > 0)
                {

                    // FilterFlagComplete false means no filter row exists yet, so this click turns
                    // the filter on; true means it turns it off.
                    if (FilterFlagComplete == false)
                    {
                        // When this click took focus from the grid, dgvCompleted_Leave has already
                        // closed the filter and set this marker; consuming it here keeps the same
                        // click from reopening the filter.
                        if (dgvCompleted == CompletePreviousControl)
                        {
                            CompletePreviousControl = null; 
                            return;
                        }
                        // The blank row at index 0 is the filter row; every other handler treats
                        // index 0 as that row and skips or removes it.
                        var row = new DataGridViewRow();
                        dgvCompleted.Rows.Insert(0, row);
                           dgvCompleted.Rows[0].DefaultCellStyle.BackColor = Color.LightBlue;
                           // Cleared so TextChanged ignores input until a new editing control is
                           // shown, and so Leave treats the filter text as empty.
                           filterEditingControl = null;
                        dgvCompleted.ReadOnly = false;
                        dgvCompleted.EditMode = DataGridViewEditMode.EditOnEnter;
                        dgvCompleted.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                        FilterFlagComplete = true;
                        // Only the filter row is editable; all data rows are locked read-only and
                        // made visible again.
                        for (int i = 0; i < dgvCompleted.Rows.Count; i++)
                        {
                            dgvCompleted.Rows[i].Visible = true;
                            if (i == 0)
                            { dgvCompleted.Rows[i].ReadOnly = false; }
                            else
                            { dgvCompleted.Rows[i].ReadOnly = true; }
                        }
                        btnFilterComplete.ImageAlign = ContentAlignment.MiddleRight;
                        btnFilterComplete.Text = "ON";
                        btnFilterComplete.TextAlign = ContentAlignment.MiddleLeft;
                        // Puts the caret in the filter row's TradingSymbol cell, so typing filters
                        // by symbol unless the user moves to another column.
                        dgvCompleted.CurrentCell = dgvCompleted.Rows[0].Cells["TradingSymbol"];
                        // Sorting is turned off while the filter row exists, so header clicks
                        // cannot reorder rows and move it away from index 0.
                        foreach (DataGridViewColumn column in dgvCompleted.Columns)
                        {
                            column.SortMode = DataGridViewColumnSortMode.NotSortable;
                        }
                    }
                    else if (FilterFlagComplete == true)
                    {
                        // Turning off removes the filter row at index 0, then shows every row and
                        // restores automatic sorting.
                        if (dgvCompleted.Rows.Count > 0)
                        {
                            dgvCompleted.Rows.RemoveAt(0);
                        }
                        FilterFlagComplete = false;
                        dgvCompleted.ReadOnly = true;
                        CompletePreviousControl = null;
                        btnFilterComplete.ImageAlign = ContentAlignment.MiddleLeft;
                        btnFilterComplete.Text = "OFF";
                        btnFilterComplete.TextAlign = ContentAlignment.MiddleRight;
                        foreach (DataGridViewRow row in dgvCompleted.Rows)
                        {
                            row.Visible = true;
                        }
                        foreach (DataGridViewColumn column in dgvCompleted.Columns)
                        {
                            column.SortMode = DataGridViewColumnSortMode.Automatic;
                        }
                    }

                }
            }
            catch (Exception)
            {
            }
        }

      

        #endregion

        #region Filter For Pending

       
        /// <summary>
        /// Same toggle as the completed grid, using the pending flag and marker and starting the
        /// caret in the PTradingSymbol column.
        /// </summary>
        private void btnFilterPending_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvPending.Rows.Count > 0)
                {

                    if (FilterFlagPending == false)
                    {
                        if (dgvPending == PendingPreviousControl)
                        {
                            PendingPreviousControl = null; 
                            return;
                        }
                        var row = new DataGridViewRow();
                        dgvPending.Rows.Insert(0, row);
                        dgvPending.Rows[0].DefaultCellStyle.BackColor = Color.LightBlue;
                        filterEditingControl = null;
                        dgvPending.ReadOnly = false;
                        dgvPending.EditMode = DataGridViewEditMode.EditOnEnter;
                        dgvPending.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                        FilterFlagPending = true;
                        for (int i = 0; i < dgvPending.Rows.Count; i++)
                        {
                            dgvPending.Rows[i].Visible = true;
                            if (i == 0)
                            { dgvPending.Rows[i].ReadOnly = false; }
                            else
                            { dgvPending.Rows[i].ReadOnly = true; }
                        }
                        btnFilterPending.ImageAlign = ContentAlignment.MiddleRight;
                        btnFilterPending.Text = "ON";
                        btnFilterPending.TextAlign = ContentAlignment.MiddleLeft;
                        dgvPending.CurrentCell = dgvPending.Rows[0].Cells["PTradingSymbol"];
                        foreach (DataGridViewColumn column in dgvPending.Columns)
                        {
                            column.SortMode = DataGridViewColumnSortMode.NotSortable;
                        }
                    }
                    else if (FilterFlagPending == true)
                    {
                        if (dgvPending.Rows.Count > 0)
                        {
                            dgvPending.Rows.RemoveAt(0);
                        }
                        FilterFlagPending = false;
                        dgvPending.ReadOnly = true;
                        PendingPreviousControl = null;
                        btnFilterPending.ImageAlign = ContentAlignment.MiddleLeft;
                        btnFilterPending.Text = "OFF";
                        btnFilterPending.TextAlign = ContentAlignment.MiddleRight;
                        foreach (DataGridViewRow row in dgvPending.Rows)
                        {
                            row.Visible = true;
                        }
                        foreach (DataGridViewColumn column in dgvPending.Columns)
                        {
                            column.SortMode = DataGridViewColumnSortMode.Automatic;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

       
        #endregion

        #region Filter For Pending TEXT CHANGE
        /// <summary>
        /// Hooks the filter row's text box while the pending filter is on, so each keystroke
        /// filters the grid.
        /// </summary>
        private void dgvPending_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (FilterFlagPending == true)
            {
                // The same editing control may be reused for later cells, so the TextChanged
                // handler is taken off before it is added, and it runs once per change.
                filterEditingControl = e.Control;
                // The editing control's Name carries the name of the column being typed in;
                // TextChanged reads it back to choose the cell compared in every row.
                filterEditingControl.Name = dgvPending.Columns[dgvPending.CurrentCell.ColumnIndex].Name;
                filterEditingControl.TextChanged -= dgvPending_TextChanged;
                filterEditingControl.TextChanged += dgvPending_TextChanged;
            }
        }
        /// <summary>
        /// Filters pending rows on each text change: a row stays visible when its cell in the typed
        /// column contains the text, ignoring case.
        /// </summary>
        private void dgvPending_TextChanged(object sender, EventArgs e)
        {
            try
            {
                // While _escapekey is set, text changes don't touch row visibility or the filter
                // state.
                if (filterEditingControl != null && !_escapekey)
                {
                    if (filterEditingControl.Text != string.Empty)
                    {
                        // The counter only marks the first row enumerated, the filter row at index
                        // 0, so it is never compared or hidden.
                        int i = 0;
                        foreach (DataGridViewRow row in dgvPending.Rows)
                        {
                            // Every row is made visible first, so a row whose cell is null or
                            // empty stays visible whatever the text.
                            row.Visible = true;
                            if (i == 0)
                            {
                                i++;
                            }
                            else
                            {
                                if (row.Cells[filterEditingControl.Name].Value != null && !string.IsNullOrEmpty(row.Cells[filterEditingControl.Name].Value.ToString()))
                                {
                                    // Case is ignored by upper-casing both sides: typing "nif" in
                                    // PTradingSymbol keeps "NIFTY" and "BANKNIFTY" and hides
                                    // "RELIANCE".
                                    if (row.Cells[filterEditingControl.Name].Value.ToString().ToUpper().Contains(filterEditingControl.Text.ToUpper()))
                                    { row.Visible = true; }
                                    else
                                    { row.Visible = false; }
                                }
                            }

                        }
                    }
                    else
                    {
                        // Clearing the filter text shows every row and then closes the filter,
                        // just as a second click on the button does.
                        foreach (DataGridViewRow row in dgvPending.Rows)
                        {
                            row.Visible = true;
                        }
                        if (FilterFlagPending == true)
                        {
                            if (dgvPending.Rows.Count > 0)
                            {
                                dgvPending.Rows.RemoveAt(0);
                            }
                            FilterFlagPending = false;
                            dgvPending.ReadOnly = true;
                            PendingPreviousControl = null;
                            btnFilterPending.ImageAlign = ContentAlignment.MiddleLeft;
                            btnFilterPending.Text = "OFF";
                            btnFilterPending.TextAlign = ContentAlignment.MiddleRight;
                            foreach (DataGridViewColumn column in dgvPending.Columns)
                            {
                                column.SortMode = DataGridViewColumnSortMode.Automatic;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }
        }
        #endregion

        #region Filter For Completed TEXT CHANGE
        /// <summary>
        /// Completed-grid counterpart of dgvPending_EditingControlShowing, active only while
        /// FilterFlagComplete is set.
        /// </summary>
        private void dgvCompleted_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (FilterFlagComplete == true)
            {
                // The same editing control may be reused for later cells, so the TextChanged
                // handler is taken off before it is added, and it runs once per change.
                filterEditingControl = e.Control;
                filterEditingControl.Name = dgvCompleted.Columns[dgvCompleted.CurrentCell.ColumnIndex].Name;
                filterEditingControl.TextChanged -= dgvCompleted_TextChanged;
                filterEditingControl.TextChanged += dgvCompleted_TextChanged;
            }
        }
        /// <summary>
        /// Completed-grid filter: the same case-insensitive contains test on the column named by
        /// the editing control, skipping the filter row at index 0.
        /// </summary>
        private void dgvCompleted_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (filterEditingControl != null && !_escapekey)
                {
                    if (filterEditingControl.Text != string.Empty)
                    {
                        int i = 0;
                        foreach (DataGridViewRow row in dgvCompleted.Rows)
                        {
                            row.Visible = true;
                            if (i == 0)
                            {
                                i++;
                            }
                            else
                            {
                                // The null and empty checks are nested here but behave like the
                                // pending grid's single condition: such rows keep the visibility
                                // set above.
                                if (row.Cells[filterEditingControl.Name].Value != null)
                                {
                                    if (!string.IsNullOrEmpty(row.Cells[filterEditingControl.Name].Value.ToString()))
                                    {
                                        if (row.Cells[filterEditingControl.Name].Value.ToString().ToUpper().Contains(filterEditingControl.Text.ToUpper()))
                                        { row.Visible = true; }
                                        else
                                        { row.Visible = false; }
                                    }
                                }

                            }
                        }
                    }
                    else
                    {
                        // Empty text shows all rows and closes the completed filter, restoring
                        // read-only mode, the button's "OFF" look and automatic sorting.
                        foreach (DataGridViewRow row in dgvCompleted.Rows)
                        {
                            row.Visible = true;
                        }
                        if (FilterFlagComplete == true)
                        {
                            if (dgvCompleted.Rows.Count > 0)
                            {
                                dgvCompleted.Rows.RemoveAt(0);
                            }
                            FilterFlagComplete = false;
                            dgvCompleted.ReadOnly = true;
                            CompletePreviousControl = null;
                            btnFilterComplete.ImageAlign = ContentAlignment.MiddleLeft;
                            btnFilterComplete.Text = "OFF";
                            btnFilterComplete.TextAlign = ContentAlignment.MiddleRight;
                            foreach (DataGridViewColumn column in dgvCompleted.Columns)
                            {
                                column.SortMode = DataGridViewColumnSortMode.Automatic;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }
        } 
        #endregion

        #region Filter For Completed : DGV Completed Leave Text Change
        /// <summary>
        /// Closes the completed filter when focus leaves the grid with nothing typed, so an empty
        /// filter row doesn't stay behind.
        /// </summary>
        private void dgvCompleted_Leave(object sender, EventArgs e)
        {
            // A non-empty filter is kept on leave, so the filtered view survives a focus change.
            if (filterEditingControl == null || filterEditingControl.Text == string.Empty)
            {
                if (FilterFlagComplete == true)
                {
                    foreach (DataGridViewRow row in dgvCompleted.Rows)
                    {
                        row.Visible = true;
                    }
                    // The filter row is removed only after every row is made visible again.
                    if (dgvCompleted.Rows.Count > 0)
                    {
                        dgvCompleted.Rows.RemoveAt(0);
                    }
                    FilterFlagComplete = false;
                    dgvCompleted.ReadOnly = true;
                    btnFilterComplete.ImageAlign = ContentAlignment.MiddleLeft;
                    btnFilterComplete.Text = "OFF";
                    btnFilterComplete.TextAlign = ContentAlignment.MiddleRight;
                    // Marks that the filter was just closed by a click on the filter button, so
                    // that click does not reopen it; focus lost to anything else marks nothing.
                    CompletePreviousControl = btnFilterComplete.ClientRectangle.Contains(btnFilterComplete.PointToClient(Cursor.Position)) ? dgvCompleted : null;
                    foreach (DataGridViewColumn column in dgvCompleted.Columns)
                    {
                        column.SortMode = DataGridViewColumnSortMode.Automatic;
                    }
                }
            }
        }
        #endregion

        #region :Filter For Pending : DGV Pending Leave Text Change
        /// <summary>
        /// Pending-grid counterpart of dgvCompleted_Leave, closing an empty filter and marking a
        /// close caused by the pending filter button.
        /// </summary>
        private void dgvPending_Leave(object sender, EventArgs e)
        {
            if (filterEditingControl == null || filterEditingControl.Text == string.Empty)
            {
                if (FilterFlagPending == true)
                {
                    foreach (DataGridViewRow row in dgvPending.Rows)
                    {
                        row.Visible = true;
                    }
                    if (dgvPending.Rows.Count > 0)
                    {
                        dgvPending.Rows.RemoveAt(0);
                    }
                    FilterFlagPending = false;
                    dgvPending.ReadOnly = true;
                    btnFilterPending.ImageAlign = ContentAlignment.MiddleLeft;
                    btnFilterPending.Text = "OFF";
                    btnFilterPending.TextAlign = ContentAlignment.MiddleRight;
                    // Marks that the filter was just closed by a click on the filter button, so
                    // that click does not reopen it; focus lost to anything else marks nothing.
                    PendingPreviousControl = btnFilterPending.ClientRectangle.Contains(btnFilterPending.PointToClient(Cursor.Position)) ? dgvPending : null;
                    foreach (DataGridViewColumn column in dgvPending.Columns)
                    {
                        column.SortMode = DataGridViewColumnSortMode.Automatic;
                    }
                }
            }
        }
        #endregion

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The control is taken off the data API's order update event before disposal, so the
            // API no longer holds a reference to it or calls back into a disposed control.
            _main.DataApi.OrdUpdtEvent -= DataApi_OrdUpdtEvent;

            // The designer container is disposed only on an explicit Dispose call, not when
            // disposing is false.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
