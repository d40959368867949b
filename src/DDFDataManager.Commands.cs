/*
 * Drives the market-watch price grid: double-clicks, drag-to-reorder, the right-click context menu
 * and its commands, theming, layout and chart creation. Most commands read the TradingSymbol and
 * Exchange cells of the selected row through the GetSelected helpers. They then look up the
 * contract with ReturnContractGivenExcgAndTrdSymbol and open an order, quote, alert or chart
 * window, or forward to a menu item on the main form. Drag-and-drop shares row indexes through
 * fields that MouseDown sets and MouseMove and DragDrop read, so it relies on that event order.
 * Chart creation counts the chart documents open in the main form's dock manager and refuses a new
 * one once there are twelve.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using GALNOTIA.Properties;

using AxPiCHARTLib;
using Ray;
using Nevron.UI.WinForm.Controls;
using System.Drawing;
using GALNOTIA.Forms;
using Newtonsoft.Json.Linq;
using ColumnHeader = System.Windows.Forms.ColumnHeader;
using DataGridViewTextBoxColumn = System.Windows.Forms.DataGridViewTextBoxColumn;
using Label = System.Windows.Forms.Label;
using TextBox = System.Windows.Forms.TextBox;
namespace GALNOTIA
{
    public partial class DDFDataManager : DataManager
    {
       


        /// <summary>
        /// Double-clicking the Chart column of a row with a value clicks the chart menu item. A
        /// double-click on any other column selects the row and opens a snap quote, unless the
        /// exchange or symbol is empty, no contract is found or the series is INDEX.
        /// </summary>
        private void dgvPrices_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Any exception thrown while handling the double-click is caught and ignored.
            try
            {

                if (dgvPrices.CurrentCell.ColumnIndex.Equals(Chart.Index) && e.RowIndex != -1)
                {
                    if (dgvPrices.CurrentCell != null && dgvPrices.CurrentCell.Value != null)
                    {
                        // Tells the main form that this chart request came from a grid column
                        // click, before the chart menu item is triggered.
                        m_frmMain.ColumnClickChart = true;
                        ctmCharts.PerformClick();
                    }
                }
                else
                {
                    // Returns when the clicked row index is past the last row.
                    if (dgvPrices.Rows.Count <= e.RowIndex) return;
                    dgvPrices.Rows[e.RowIndex].Selected = true;

                    var exchange = (string)dgvPrices.SelectedRows[0].Cells["Exchange"].Value;
                    if (string.IsNullOrEmpty(exchange)) return;
                    var symbol = (string)dgvPrices.SelectedRows[0].Cells["TradingSymbol"].Value;
                    if (string.IsNullOrEmpty(symbol)) return;
                    var contract = ReturnContractGivenExcgAndTrdSymbol(exchange, symbol);
                    if (contract == null) return;
                    if (contract.StrSeries == "INDEX") return;
                    // The symbol is stored in the shared settings before the snap quote item runs;
                    // that handler reads the selection from the grid again.
                    Settings.Default.Symbol = symbol;
                    ctmSnapQuote.PerformClick();

                }

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Applies a fixed light cell palette, then border settings that depend on grid, then a
        /// toolbar image list and window background chosen by style name. An unrecognised style
        /// leaves the current image list and background as they are. Finally every row's Chart cell
        /// is given the filled sine wave for DarkTheme and the plain sine wave otherwise. The main
        /// form's gridlines menu check mark is kept in step with grid.
        /// </summary>
        public void UpdateGridColorsAndIcons(string style, bool grid = false)
        {

            dgvPrices.ColumnHeadersDefaultCellStyle.ForeColor =  Color.Black;
        

            dgvPrices.DefaultCellStyle.BackColor = Color.White;
            dgvPrices.DefaultCellStyle.SelectionBackColor = Color.WhiteSmoke;
            dgvPrices.DefaultCellStyle.SelectionForeColor = Color.Black;
            dgvPrices.GridColor = Color.FromArgb(65, 65, 65);

            if (grid)
            {
                // Only the right and bottom borders are drawn, so neighbouring cells share one
                // line instead of drawing two.
                dgvPrices.AdvancedCellBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.Single;
                dgvPrices.AdvancedCellBorderStyle.Left = DataGridViewAdvancedCellBorderStyle.None;
                dgvPrices.AdvancedCellBorderStyle.Top = DataGridViewAdvancedCellBorderStyle.None;
                dgvPrices.AdvancedCellBorderStyle.Bottom = DataGridViewAdvancedCellBorderStyle.Single;
                m_frmMain.mnuMWGridLines.Checked = true;
            }
            else
            {
                // Without grid lines all cell borders are switched off.
                dgvPrices.CellBorderStyle = DataGridViewCellBorderStyle.None;
                m_frmMain.mnuMWGridLines.Checked = false;
            }
            if (style == "Office2007Blue")
            {

                m_MenuToolbar.ImageList = blueImageList;

                BackColor = System.Drawing.Color.FromArgb(183, 215, 255);
            }
            else if (style == "Office2007Silver")
            {

                m_MenuToolbar.ImageList = silverImageList;

                BackColor = System.Drawing.Color.FromArgb(149, 147, 177);
            }
            else if (style == "WindowsDefault")
            {
          

                m_MenuToolbar.ImageList = defaultImageList;
                BackColor = System.Drawing.Color.FromArgb(208, 208, 208);
            }
            else if (style== "WindowsVista")
            {
           

                // WindowsVista and DarkTheme share one image list and differ only in background
                // colour.
                m_MenuToolbar.ImageList = velviviaThemeImageList;
                BackColor = System.Drawing.Color.FromArgb(158, 158, 158);
            }
            else if (style == "DarkTheme")
            {
   

                m_MenuToolbar.ImageList = velviviaThemeImageList;
                BackColor = System.Drawing.Color.FromArgb(34, 34, 34);

            }
            for (var x = 0; x <= dgvPrices.RowCount - 1; x++)
            {
                // The cast requires every row's Chart cell to be a DataGridViewTickChartCell; any
                // other cell type throws InvalidCastException.
                var cell = (DataGridViewTickChartCell)dgvPrices.Rows[x].Cells["Chart"];
                cell.DisplayStyle = (style == "DarkTheme") ? DataGridViewTickChartCell.DisplayStyles.SineWaveFill : DataGridViewTickChartCell.DisplayStyles.SineWave;
            }
        }
     
        /// <summary>
        /// For a non-default market watch, the output pane is shrunk, detached and collapsed so the
        /// grid fills the window. The exchange combo is then filled from the profile's exchanges
        /// without duplicates, and the toolbar, grid and symbol panel are enabled. The default
        /// market watch keeps its designed layout.
        /// </summary>
        private void DDFDataManager_Load(object sender, EventArgs e)
        {
          

             if (!isdefaultmw)
            {
                SplitContainer1.Panel2.Size = new System.Drawing.Size(0, 0);
                OutputWindow1.Size = new System.Drawing.Size(0, 0);
                SplitContainer1.Panel2.Controls.Remove(OutputWindow1);
                SplitContainer1.Panel2Collapsed = true;
                // The Contains check keeps an exchange that is already listed in the combo from
                // being added twice.
                foreach (string s in UserProfile.Exchanges)
                {
                    if (!cboExng.Items.Contains(s))
                        cboExng.Items.Add(s);
                }

                m_MenuToolbar.Enabled = true;
                dgvPrices.Enabled = true;
                symPanel.Enabled = true;
            }
        }

        /// <summary>
        /// Relays out the controls on every resize. The splitter is placed only on the first
        /// resize, leaving OutputWindow1's height plus 15 pixels below it. For example, a height of
        /// 600 and an output height of 200 give a splitter distance of 385, and a result of zero or
        /// less is skipped.
        /// </summary>
        private void DDFDataManager_Resize(object sender, EventArgs e)
        {
            ResizeMe();
            if (!splitterPlaced)
            {
                splitterPlaced = true;
                if (this.Height - OutputWindow1.Height - 15 > 0)
                {
                    SplitContainer1.SplitterDistance = this.Height - OutputWindow1.Height - 15;
                }

            }
        }
        /// <summary>
        /// Moving the splitter changes panel 1's height, so the grid is laid out again.
        /// </summary>
        private void SplitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            ResizeMe();
        }
        /// <summary>
        /// Stacks the grid directly under the toolbar inside panel 1, using panel 1's height minus
        /// the toolbar height. The output window is pinned to the top left of its panel at 120
        /// pixels narrower than the form.
        /// </summary>
        internal void ResizeMe()
        {
            m_MenuToolbar.Top = 0;
          
            dgvPrices.Top = m_MenuToolbar.Height;
            dgvPrices.Width = this.Width;
            dgvPrices.Height = SplitContainer1.Panel1.Height -  m_MenuToolbar.Height;
            OutputWindow1.Left = 0;
            OutputWindow1.Width = Width - 120;
            OutputWindow1.Top = 0;

        }

        private void cmdSave_Click(object sender, CommandEventArgs e)
        {

            m_frmMain.SaveWorkspace();
        }

        private void cmdOpen_Click(object sender, CommandEventArgs e)
        {

            // The flag is set before LoadWorkspace so the main form sees it while loading.
            m_frmMain.DefaultWorkspace = true;
            m_frmMain.LoadWorkspace();

        }

        private void dgvPrices_MouseDown(object sender, MouseEventArgs e)
        {
                // Records the pressed row for a later drag; -1 means the press landed on a header
                // or an empty area.
                _rowIndexFromMouseDown = dgvPrices.HitTest(e.X, e.Y).RowIndex;
                if (_rowIndexFromMouseDown != -1)
    {
                    // Worked example: with a 4x4 drag size, a press at (100,50) gives a box from
                    // (98,48) that is 4 by 4, so small jitters do not start a drag.
                    var dragSize = SystemInformation.DragSize;
                    // Remember the point where the mouse down occurred.
                    // The DragSize indicates the size that the mouse can move
                    // before a drag event should be started.                
                    _dragBoxFromMouseDown = new Rectangle(new Point(e.X - (dragSize.Width / 2), e.Y - (dragSize.Height / 2)), dragSize);
    }
    else
        // Reset the rectangle if the mouse is not over a row in the grid.
        _dragBoxFromMouseDown = Rectangle.Empty;
        }

        /// <summary>
        /// Starts a move drag of the row pressed in MouseDown once the left button is held and the
        /// pointer leaves the drag box. An empty box, set when the press missed a row, never starts
        /// a drag.
        /// </summary>
        private void dgvPrices_MouseMove(object sender, MouseEventArgs e)
        {
            // A bitwise test, so the drag still starts when other buttons are held along with the
            // left one.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
{
            // If the mouse moves outside the rectangle, start the drag.
            if (_dragBoxFromMouseDown != Rectangle.Empty && !_dragBoxFromMouseDown.Contains(e.X, e.Y))
    {
                        // Any exception thrown by DoDragDrop is caught and the drag is dropped
                        // quietly.
                        try {
                            // Proceed with the drag and drop, passing in the row.
                            dgvPrices.DoDragDrop(dgvPrices.Rows[_rowIndexFromMouseDown], DragDropEffects.Move);
                        } catch (Exception) { }
                    }
            }
        }

        /// <summary>
        /// Always reports Move, so DragDrop takes its move branch for any data dragged over the
        /// grid.
        /// </summary>
        private void dgvPrices_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Removes the dragged row from the index recorded in MouseDown, then reinserts it at the
        /// drop row, or appends it when the drop is not over a row.
        /// </summary>
        private void dgvPrices_DragDrop(object sender, DragEventArgs e)
        {
            // The mouse locations are relative to the screen, so they must be
            // converted to client coordinates.            
            Point clientPoint = dgvPrices.PointToClient(new Point(e.X, e.Y));

            // Get the row index of the item the mouse is below.
            _rowIndexOfItemUnderMouseToDrop = dgvPrices.HitTest(clientPoint.X, clientPoint.Y).RowIndex;

            // If the drag operation was a move then remove and insert the row.
            if (e.Effect == DragDropEffects.Move)
    {

                DataGridViewRow rowToMove;
                // The DataGridViewRow that MouseMove passed to DoDragDrop; it is null if other
                // data was dropped.
                rowToMove = e.Data.GetData(typeof(DataGridViewRow)) as DataGridViewRow;

                // Delete and Save only if the item is moved within the list
                if (_rowIndexOfItemUnderMouseToDrop != -1)
    {
                    // The row is removed before it is inserted, so the drop index applies to the
                    // shortened list. Dragging row 2 onto row 5 places it just after the old row
                    // 5, while dragging row 5 onto row 2 places it just before the old row 2.
                    dgvPrices.Rows.RemoveAt(_rowIndexFromMouseDown);

                    // Insert the row
                    if (rowToMove != null)
    {
                        dgvPrices.Rows.Insert(_rowIndexOfItemUnderMouseToDrop, rowToMove);
                    }
                }
                else
                {
                    // Remove the row
                    dgvPrices.Rows.RemoveAt(_rowIndexFromMouseDown);
                    // Insert the row
                    if (rowToMove != null)
    {
                        // Inserting at Rows.Count appends the row at the end of the grid.
                        dgvPrices.Rows.Insert(dgvPrices.Rows.Count, rowToMove);
                    }
    }
            }
        }



        /// <summary>
        /// On a right-click over a row with a symbol, enables the order and information items and
        /// then disables those that do not fit the instrument. It then shows the context menu at
        /// the cursor. Later rules override earlier ones: an NSE future with a multi-part token
        /// first has spread orders disabled by the NSE check, then re-enabled by the FUT check.
        /// </summary>
        private void dgvPrices_MouseUp(object sender, MouseEventArgs e)
        {
            // Set on every mouse-up, whichever button was released.
            _mouseMovement = true;
            if (e.Button != MouseButtons.Right)
{
                return;
    }

            if (dgvPrices.RowCount <= 0) return;
            string tradingSymbol;

            string exchange = "";
            var hit = dgvPrices.HitTest(e.X, e.Y);

            // Right-clicks outside the rows, or on a row whose symbol is empty, show no menu.
            if (hit.RowIndex < 0 || Convert.ToString(dgvPrices.Rows[hit.RowIndex].Cells["TradingSymbol"].Value) == "")
            {

                return;
            }
            // Starts with every order and information item enabled; the instrument rules below
            // narrow this set.
            ctmBuy.Enabled = true;
            ctmSell.Enabled = true;
            ctmOrderBook.Enabled = true;
            ctmTradeBook.Enabled = true;
            ctmCoverOrder.Enabled = true;
            ctmBracketOrder.Enabled = true;
            ctmSpreadOrder.Enabled = true;
            ctmSnapQuote.Enabled = true;
            ctmScripProperty.Enabled = true;
            ctmPosition.Enabled = true;
            ctmAfterMarketOrder.Enabled = true;
            // A hit on a cell selects that row and stores it in m_RowIndex; other hit types, such
            // as a row header, fall back to the first selected row.
            if (hit.Type == DataGridViewHitTestType.Cell)
            {
                tradingSymbol = dgvPrices.Rows[hit.RowIndex].Cells["TradingSymbol"].Value.ToString();
                exchange = dgvPrices.Rows[hit.RowIndex].Cells["Exchange"].Value.ToString();
                this.m_RowIndex = hit.RowIndex;
                dgvPrices.Rows[this.m_RowIndex].Selected = true;
            }
            else
            {
                tradingSymbol = dgvPrices.SelectedRows[0].Cells["TradingSymbol"].Value.ToString();
                exchange = Convert.ToString(dgvPrices.SelectedRows[0].Cells["Exchange"].Value);
            }


            if (tradingSymbol.Trim() != "")
            {
                var instrument = ReturnContractGivenExcgAndTrdSymbol(exchange, tradingSymbol);
                if (instrument.Exchange.Contains("NSE")) ctmSpreadOrder.Enabled = false;
                // Spread instruments cannot take any plain, cover, bracket, spread or after-market
                // order from this menu.
                if (instrument.MarketType == "SPREAD")
                {
                    ctmBuy.Enabled = false;
                    ctmSell.Enabled = false;
                    ctmCoverOrder.Enabled = false;
                    ctmBracketOrder.Enabled = false;
                    ctmSpreadOrder.Enabled = false;
                    ctmAfterMarketOrder.Enabled = false;
                }
             
                if (instrument.StrSeries.StartsWith("FUT"))
                {
                    // Split() with no arguments splits on whitespace, so a token such as "111 222"
                    // counts as two parts and enables the two-leg spread item only.
                    if (instrument.Token.Split().Count() > 1)
                    {
                        ctmSpreadOrder.Enabled = true;
                        ctmSpread3LegOrder.Enabled = false;
                        ctmSpread2LegOrder.Enabled = true;
                    }
                    else
                    {
                        ctmSpreadOrder.Enabled = false;
                    }
                }
                // Options enable only the three-leg spread item.
                if (instrument.StrSeries.StartsWith("OPT"))
                {
                    ctmSpreadOrder.Enabled = true;
                    ctmSpread2LegOrder.Enabled = false;
                    ctmSpread3LegOrder.Enabled = true;
                }
                // Index, FUTIRT and any series containing UND cannot be ordered or quoted here;
                // only the chart item stays available for them.
                if (instrument.StrSeries.Contains("INDEX") || instrument.StrSeries == "FUTIRT" || instrument.StrSeries.Contains("UND"))
                {
                    ctmBuy.Enabled = false;
                    ctmSell.Enabled = false;
                    ctmCoverOrder.Enabled = false;
                    ctmBracketOrder.Enabled = false;
                    ctmSpreadOrder.Enabled = false;
                    ctmSnapQuote.Enabled = false;
                    ctmAfterMarketOrder.Enabled = false;
                    ctmCharts.Enabled = true;
                }

            }
            else
            {
                // A symbol made only of blanks switches off every order, quote, chart and property
                // item.
                ctmBuy.Enabled = false; ctmSell.Enabled = false;
                ctmCoverOrder.Enabled = false;
                ctmBracketOrder.Enabled = false;
                ctmSpreadOrder.Enabled = false;
                ctmSnapQuote.Enabled = false;
                ctmAfterMarketOrder.Enabled = false;
                ctmCharts.Enabled = false;
                ctmScripProperty.Enabled = false;
            }
            m_ContextMenuStrip.Show(Cursor.Position);
            ctmRemove.Enabled = true;

            // Charts are offered whenever a symbol was read, and this overrides the state set by
            // the instrument rules.
            if (!string.IsNullOrEmpty(tradingSymbol))
            {
                ctmCharts.Enabled = true;
            }
            else
            {
                ctmCharts.Enabled = false;
            }
            // Leaves the right-clicked symbol in the shared settings for the menu commands.
            Settings.Default.Symbol = tradingSymbol;
        }

        /// <summary>
        /// CreateOrderWindow prefills the selected contract with quantity 1; a null result means no
        /// symbol was selected, and nothing is activated.
        /// </summary>
        private void ctmBuy_Click(object sender, EventArgs e)
        {
            var instance = CreateOrderWindow("BUY");
            instance?.Activate();
        }

        private void ctmSell_Click(object sender, EventArgs e)
        {
            var instance = CreateOrderWindow("SELL");
            instance?.Activate();
        }

        /// <summary>
        /// Forwards to the main form's order book menu item; it does nothing when there is no main
        /// form.
        /// </summary>
        private void ctmOrderBook_Click(object sender, EventArgs e)
        {
            
            m_frmMain?.mnuOrderbook.PerformClick();
        }

        private void ctmTradeBook_Click(object sender, EventArgs e)
        {

            m_frmMain?.mnuTradebook.PerformClick();
        }

        /// <summary>
        /// Opens the order window for the selection, then switches it to cover-order mode using the
        /// contract read from frmOrder.ContractObj.
        /// </summary>
        private void ctmCoverOrderBuy_Click(object sender, EventArgs e)
        {
            var instance = CreateOrderWindow("BUY");
            if (instance == null) return;
            instance.FrmCoverOrder(frmOrder.ContractObj, "BUY");
            instance.Activate();
        }

        private void ctmCoverOrderSell_Click(object sender, EventArgs e)
        {
            var instance = CreateOrderWindow("SELL");
            if (instance == null) return;
            instance.FrmCoverOrder(frmOrder.ContractObj, "SELL");
            instance.Activate();
        }

        /// <summary>
        /// Bracket orders are refused with a message for BFO and BSE selections. With no selection
        /// the exchange is null, so the check is skipped and CreateOrderWindow decides what
        /// happens.
        /// </summary>
        private void ctmBracketOrderBuy_Click(object sender, EventArgs e)
        {
            var exchange = GetSelectedExchangeFromGrid();
            if (exchange != null)
            {
                if (exchange == "BFO")
                {
                    MessageBox.Show(@"Bracket Order not enabled for BFO", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
               
                if (exchange == "BSE")
                {
                    MessageBox.Show(@"Bracket Order not enabled for BSE", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            var instance = CreateOrderWindow("BUY");
            if (instance == null) return;
            instance.FrmBracketOrder(frmOrder.ContractObj, "BUY");
            instance.Activate();
        }

        /// <summary>
        /// Same exchange rules as the bracket buy, but opens the window for the sell side.
        /// </summary>
        private void ctmBracketOrderSell_Click(object sender, EventArgs e)
        {
            var exchange = GetSelectedExchangeFromGrid();
            if (exchange != null)
            {
                if (exchange == "BFO")
                {
                    MessageBox.Show(@"Bracket Order not enabled for BFO", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
               
                if (exchange == "BSE")
                {
                    MessageBox.Show(@"Bracket Order not enabled for BSE", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }
            }
            var instance = CreateOrderWindow("Sell");
            if (instance == null) return;
            instance.FrmBracketOrder(frmOrder.ContractObj, "SELL");
            instance.Activate();
        }

        /// <summary>
        /// A two-leg spread opens the ordinary order window for the selection with no further mode
        /// switch.
        /// </summary>
        private void ctm2LegOrderBuy_Click(object sender, EventArgs e)
        {
            var instance = CreateOrderWindow("BUY");
            instance?.Activate();
        }

        private void ctm2LegOrderSell_Click(object sender, EventArgs e)
        {

            var instance = CreateOrderWindow("SELL");
            instance?.Activate();
        }

        /// <summary>
        /// Opens the order window and switches it to three-leg mode through Frm3LOrder.
        /// </summary>
        private void ctm3LegOrderBuy_Click(object sender, EventArgs e)
        {

            var instance = CreateOrderWindow("BUY");
            if (instance == null) return;
            instance.Frm3LOrder();
            instance.Activate();

        }

        private void ctm3LegOrderSell_Click(object sender, EventArgs e)
        {
            var instance = CreateOrderWindow("SELL");
            if (instance == null) return;
            instance.Frm3LOrder();
            instance.Activate();
        }

        /// <summary>
        /// Opens the order window and switches it to after-market mode for the contract read from
        /// frmOrder.ContractObj.
        /// </summary>
        private void ctmAfterMarketOrderBuy_Click(object sender, EventArgs e)
        {
            var instance = CreateOrderWindow("BUY");
            if (instance == null) return;
            instance.FrmAfterMarketOrder(frmOrder.ContractObj, "BUY");
            instance.Activate();
        }

        private void ctmAfterMarketOrderSell_Click(object sender, EventArgs e)
        {
            var instance = CreateOrderWindow("SELL");
            if (instance == null) return;
            instance.FrmAfterMarketOrder(frmOrder.ContractObj, "SELL");
            instance.Activate();
        }

        /// <summary>
        /// Position, demat and accounts items each forward to the matching main form menu item.
        /// </summary>
        private void ctmPosition_Click(object sender, EventArgs e)
        {
            m_frmMain?.mnuRmsHoldings.PerformClick();
        }

        private void ctmDemat_Click(object sender, EventArgs e)
        {
            m_frmMain?.mnuT1Holdings.PerformClick();
        }

        private void ctmAccounts_Click(object sender, EventArgs e)
        {
            m_frmMain?.mnuAccounts.PerformClick();
        }

        /// <summary>
        /// Creates a new snap quote form for the selected contract each time, titled with the
        /// exchange's entry in Global.ExchangeMap and the symbol. The form reopens at the last
        /// saved position when one is stored.
        /// </summary>
        private void ctmSnapQuote_Click(object sender, EventArgs e)
        {
            var tradingSymbol = GetSelectedTrdSymbolFromGrid();
            var exchange = GetSelectedExchangeFromGrid();
            var contract = ReturnContractGivenExcgAndTrdSymbol(exchange, tradingSymbol);
            // No row selected, or a separator row, has no contract to quote.
            if (contract == null) return;

            var frm = new frmSnapQuote(this, contract, m_frmMain);

            frm.Text = "SnapQuote: " + Global.ExchangeMap[contract.Exchange] + ", " + tradingSymbol;
            frm.ContractData = contract;
            if (!Settings.Default.LastPositionSnapQuote.IsEmpty)
            {
                frm.StartPosition = FormStartPosition.Manual;
                frm.Location = Settings.Default.LastPositionSnapQuote;
            }
            frm.Show();
            // Focus is set after Show so the symbol combo is ready for typing.
            frm.cboSymbol.Focus();

        }

        /// <summary>
        /// The looked-up contract is passed to GetInstance even when it is null; Show is skipped
        /// only when no instance comes back.
        /// </summary>
        private void ctmScripProperty_Click(object sender, EventArgs e)
        {
            var tradingSymbol = GetSelectedTrdSymbolFromGrid();
            var exchange = GetSelectedExchangeFromGrid();
            var instance = GALNOTIA.Forms.frmScriptProperties.GetInstance(ReturnContractGivenExcgAndTrdSymbol(exchange, tradingSymbol), m_frmMain);
            instance?.Show();
        }

        /// <summary>
        /// Stores a key made of the exchange and the token, such as NSE_1234, in the shared
        /// settings. It then removes the row through cmdRemove_Click for exchanges outside the
        /// user's profile and through OmneRemove for profile exchanges.
        /// </summary>
        private void ctmRemove_Click(object sender, EventArgs e)
        {
            Settings.Default.Symbol = GetSelectedExchangeAppendedTokenFromGrid();
            var exchange = GetSelectedExchangeFromGrid();
            if (!UserProfile.Exchanges.Contains(exchange))
                cmdRemove_Click(Settings.Default.Symbol);
            else
                OmneRemove(Settings.Default.Symbol, exchange);
        }

        /// <summary>
        /// Ignores the call while the item is disabled, including when it comes from the Chart
        /// column double-click. It asks the main form for a chart of the selection and then resets
        /// the grid cursor to the arrow.
        /// </summary>
        internal void ctmCharts_Click(object sender, EventArgs e)
        {
            if (!ctmCharts.Enabled) return;
            Settings.Default.Symbol = GetSelectedTrdSymbolFromGrid();
            m_frmMain.CreateNewChart(GetSelectedExchangeFromGrid(), GetSelectedTrdSymbolFromGrid());
            dgvPrices.Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Returns the TradingSymbol of the first entry in SelectedRows, or null when nothing is
        /// selected. With several rows selected that entry is not necessarily the topmost row.
        /// </summary>
        public string GetSelectedTrdSymbolFromGrid()
        {
            return dgvPrices.SelectedRows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells["TradingSymbol"].Value)).FirstOrDefault();
        }

        /// <summary>
        /// Same pattern as the symbol helper, reading the Exchange cell.
        /// </summary>
        public string GetSelectedExchangeFromGrid()
        {
            return dgvPrices.SelectedRows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells["Exchange"].Value)).FirstOrDefault();
        }

        public string GetSelectedExchangeAppendedTokenFromGrid()
        {
            // Unlike the other helpers, this calls ToString on the cell values directly, so an
            // empty Exchange or Token cell throws NullReferenceException instead of giving an
            // empty string.
            return dgvPrices.SelectedRows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells["Exchange"].Value.ToString() +"_"+ row.Cells["Token"].Value.ToString())).FirstOrDefault();
        }

        /// <summary>
        /// Fetches the order window from frmOrder.GetInstance and, when a non-spread contract
        /// matches the selection, fills a new order with quantity 1 on the given side. With no
        /// exchange selected the window comes back unfilled. With an exchange but no symbol the
        /// result is null, which callers treat as nothing to open.
        /// </summary>
        public frmOrder CreateOrderWindow(string buyOrSell="BUY")
        {
            var instance = frmOrder.GetInstance(this, m_frmMain);
            var tradingSymbol = GetSelectedTrdSymbolFromGrid();
            var exchange = GetSelectedExchangeFromGrid();
            if (string.IsNullOrEmpty(exchange)) return instance;
            exchange = GetSelectedExchangeFromGrid();
            if (string.IsNullOrEmpty(tradingSymbol)) return null;
            var contract = ReturnContractGivenExcgAndTrdSymbol(exchange, tradingSymbol);
            if (contract != null && contract.MarketType != "SPREAD")
            {
                const int quantity = 1;
                instance.FrmNewOrder(tradingSymbol == null ? null : contract, buyOrSell, quantity);

            }
            return instance;
        }
        /// <summary>
        /// Same rules as the selection overload, applied to the given contract's Exchange and
        /// StrSymbolName. The contract must not be null, because its fields are read before any
        /// check.
        /// </summary>
        public frmOrder CreateOrderWindow(DataFeed.Contract contract, string buyOrSell = "BUY")
        {
            var instance = frmOrder.GetInstance(this, m_frmMain);
            var symbolName = contract.StrSymbolName;
            if (string.IsNullOrEmpty(contract.Exchange)) return instance;
            if (string.IsNullOrEmpty(symbolName)) return null;
            if (contract != null && contract.MarketType != "SPREAD")
            {
                const int quantity = 1;
                instance.FrmNewOrder(symbolName == null ? null : contract, buyOrSell, quantity);

            }
            return instance;
        }

        /// <summary>
        /// Opens a basic alert form for the selected contract and passes it the Last column as
        /// text, as shown in the grid.
        /// </summary>
        internal void ctmBasicAlert_Click(object sender, System.EventArgs e)
        {
          
            var tradingSymbol = GetSelectedTrdSymbolFromGrid();
            var exchange = GetSelectedExchangeFromGrid();
            var contract = ReturnContractGivenExcgAndTrdSymbol(exchange, tradingSymbol);
            if (contract == null) return;
            var ltp = GetSelectedLTPFromGrid();
            var frm = new frmBasicAlert(contract, m_frmMain,ltp) {ContractData = contract };
            frm.Show();
        }

        /// <summary>
        /// The last traded price is returned as the cell's text, or null when no row is selected.
        /// </summary>
        public string GetSelectedLTPFromGrid()
        {
            return dgvPrices.SelectedRows.Cast<DataGridViewRow>().Select(row => Convert.ToString(row.Cells["Last"].Value)).FirstOrDefault();
        }

        /// <summary>
        /// Toolbar chart command; unlike ctmCharts_Click it does not check the menu item's enabled
        /// state.
        /// </summary>
        private void cmdChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.CreateNewChart(GetSelectedExchangeFromGrid(), GetSelectedTrdSymbolFromGrid());
        }

        public ctlChart GetChart(ChartSelection Selection)
        {
            return GetChart(Selection, false);
        }

        /// <summary>
        /// Unless CreateNew is set, returns the first open chart with the same symbol, periodicity
        /// and interval that holds at least the requested bars. A chart with 500 bars serves a
        /// request for 300 but not one for 1000. Otherwise it refuses at twelve open charts, builds
        /// a new chart and docks it only if it got more than three records. If not, it shows a
        /// timeout message and returns null.
        /// </summary>
        public ctlChart GetChart(ChartSelection Selection, bool CreateNew,bool tempApply=true, bool adToolmenu=true)
        {
            ctlChart child;

            if (!CreateNew)
            {
                foreach (NUIDocument doc in m_frmMain.m_DockManager.DocumentManager.Documents)
                {
                    // Only documents whose client control is named ctlChart are compared; other
                    // docked documents are skipped.
                    if (doc.Client.Name == "ctlChart")
                    {
                        child = (ctlChart) doc.Client;
                        if (child.m_Symbol != Selection.Symbol || child.m_Bars < Selection.Bars ||
                            child.m_Periodicity != Selection.Periodicity || child.m_BarSize != Selection.Interval) continue;
                        return child;
                    }
                }
            }
            var displayStatus = GetChartTitle(Selection.Exchange, Selection.Symbol, Selection.Periodicity, Selection.Interval);
            // Counts the open chart documents again just before creating a new one, so a chart
            // closed since the last call frees a slot.
            chartCount = m_frmMain.m_DockManager.DocumentManager.Documents.Count(document => document.Client.Name == "ctlChart");
            if (chartCount >= 12)
            {
                chartInitiated = 1;
                MessageBox.Show("Maximum limit of opening charts has reached. Please close an opened chart to create a new chart.", Global.AppName);
                return null;
            }
            m_frmMain.ShowStatus("Requesting " + displayStatus + ".", Color.Black);
            child = new ctlChart(m_frmMain, this, Selection.Symbol,Selection.Exchange, Selection.Periodicity, Selection.Interval,Selection.Bars,false,tempApply);
            // A chart with three or fewer records counts as a failed load and is never added to
            // the dock manager.
            if (child.StockChartX1.RecordCount > 3)
            {
                child.Dock = DockStyle.Fill;
                var doc = new NUIDocument(displayStatus, -1, child);
                m_frmMain.m_DockManager.DocumentManager.AddDocument(doc);
                child.document = doc;
                m_frmMain.ShowStatus("");
                return child;
            }
            MessageBox.Show("Failed to load " + displayStatus, "Timeout",
                                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
            m_frmMain.ShowStatus("Failed to load " + displayStatus, Color.Black);
            return null;
        }

        /// <summary>
        /// Applies the same twelve-chart limit as GetChart, then docks the new chart at once,
        /// without the record-count check or any reuse of an open chart. The title is also stored
        /// in the displaystatus field.
        /// </summary>
        public void LoadRealTimeChartAsync(ChartSelection selection, Action<ctlChart> onCompleted)
        {
            var displayStatus = GetChartTitle(selection.Exchange, selection.Symbol, selection.Periodicity, selection.Interval);
            chartCount = m_frmMain.m_DockManager.DocumentManager.Documents.Count(document => document.Client.Name == "ctlChart");
            if (chartCount >= 12)
            {
                chartInitiated = 1;
                MessageBox.Show("Maximum limit of opening charts has reached. Please close an opened chart to create a new chart.", Global.AppName);
                return;
            }
            displaystatus = displayStatus;
            m_frmMain.ShowStatus("Requesting " + displaystatus + ".", Color.Black);
            var child = new ctlChart(m_frmMain, this, selection.Symbol, selection.Exchange,
                selection.Periodicity, selection.Interval, selection.Bars, false, true);
            // The chart fills its document and is linked back to it through child.document, in the
            // same way as in GetChart.
            child.Dock = DockStyle.Fill;
            var doc = new NUIDocument(displayStatus, -1, child);
            m_frmMain.m_DockManager.DocumentManager.AddDocument(doc);
            child.document = doc;
            m_frmMain.ShowStatus("");
        }
    }
}
