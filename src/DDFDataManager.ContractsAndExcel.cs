using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using Nevron.UI.WinForm.Controls;
using GALNOTIA.DataFeed;
namespace GALNOTIA
{

    public partial class DDFDataManager : DataManager
    {
        #region initialisation

        public bool ReadSavedContractAndUpdateUi(string fileName, string exchange, bool increaseExchangeCount = false)
        {

            string path = Path.Combine(Directory.GetCurrentDirectory(), fileName);
            using (Stream stream = File.Open(path, FileMode.Open))
            {
                if (stream.Length > 0)
                {
                    BinaryFormatter bformatter = new BinaryFormatter();
                    try
                    {
                        Dictionary<string, DataFeed.Contract> contracts = (Dictionary<string, DataFeed.Contract>)bformatter.Deserialize(stream);
                        foreach (var dataContract1 in contracts)
                        {
                            DataFeed.Contract dataContract = dataContract1.Value;
                            // The contract is filed under its exchange name without surrounding spaces.
                            dataContract.Exchange = dataContract.Exchange.Trim();
                            if (exchange == "BFO")
                            {
                                switch (dataContract1.Value.StrInstType.Trim())
                                {
                                    case "SO":
                                        dataContract.StrSeries = "OPTSTK";
                                        break;
                                    case "IO":
                                        dataContract.StrSeries = "OPTIDX";
                                        break;
                                    case "IF":
                                        dataContract.StrSeries = "FUTIDX";
                                        break;
                                    case "SF":
                                        dataContract.StrSeries = "FUTSTK";
                                        break;
                                }
                            }

                            if (dataContract.Exchange != "BFO")
                            {
                                dataContract.MarketType = dataContract.Exchange.Split().Length > 1 ? "SPREAD" : "NORMAL";
                            }
                            if (!m_frmMain.ContractDictionary.ContainsKey(dataContract.Exchange))
                            {
                                m_frmMain.ContractDictionary[dataContract.Exchange] = new Dictionary<string, DataFeed.Contract>();
                            }
                            m_frmMain.ContractDictionary[dataContract.Exchange.Trim()][dataContract.Token] = dataContract;
                        }
                        if (increaseExchangeCount)
                        {
                            _exchangesDownloadedComplete++;
                        }
                        return true;
                    }
                    catch (Exception) //if deserialize fails this will give problem
                    {
                        stream.Close();
                        File.Delete(path);
                        m_frmMain.ContractDictionary.Clear();
                        OutputWindow1.DisplayOrdersAndAlerts("Quick Login not possible, fetching contracts for " + exchange, OutputWindow.OutputIcon.Report);
                        return false;
                    }
                }
                return false;
            }
        }

        #endregion
        #region On Completion

        private void MarketDataSource_ContractNewScripEvent(string data)
        {
        }

        private void MarketDataSource_ContractRemoveScripEvent(string data)
        {
        }

        private void MarketDataSource_ContractStartEndEvent(string exchange, string action)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => MarketDataSource_ContractStartEndEvent(exchange, action)));
                return;
            }
            string message = "";
            if (action == "start")
            {
                message = "Contract Download for exchange " + exchange + " has started.";
            }
            else
            {
                message = "Contract Download for exchange " + exchange + " has ended.";
                _exchangesDownloadedComplete++;
                // Only an exchange streamed by a ticker of its own is in WebsocketMap; the events
                // of the shared market data source stay until DeregisterEventsCall.
                Ray.MarketTicker ticker;
                if (WebsocketMap.TryGetValue(exchange, out ticker))
                {
                    ticker.ContractStartEndEvent -= MarketDataSource_ContractStartEndEvent;
                    ticker.ContractNewScripEvent -= MarketDataSource_ContractNewScripEvent;
                    ticker.ContractRemoveScripEvent -= MarketDataSource_ContractRemoveScripEvent;
                    WebsocketMap.Remove(exchange);
                }
                Global.ContractDownloadFlag[exchange] = 1;

                GC.Collect();
            }
            OutputWindow1.DisplayOrdersAndAlerts(message, OutputWindow.OutputIcon.Info);
            if (_exchangesDownloadedComplete == UserProfile.Exchanges.Count)
            {

                foreach (var exchange1 in UserProfile.Exchanges)
                {
                    if (!cboExng.Items.Contains(exchange1))
                    {
                        cboExng.Items.Add(exchange1);
                    }
                }
                PerformTasksOnLoadComplete();
            }
        }
        public void StartPopulatingContract()
        {

            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(StartPopulatingContract));
                return;
            }
            // A copy is walked, since an exchange without contracts is removed from the list.
            foreach (var exchange in new List<string>(UserProfile.Exchanges))
            {
                if (File.Exists(exchange + "_contract.bin.bk"))
                {
                    File.Delete(exchange + "_contract.bin.bk");
                }

                PopulateDictionariesForExchange(exchange);
                //Serialize The Contract Dictionary To File 

                if (Global.ContractDownloadFlag[exchange] > 0)
                {
                    string fileName = exchange + "_contract.bin";
                    string path = Path.Combine(Directory.GetCurrentDirectory(), fileName);

                    using (Stream stream = File.Open(path, FileMode.Create))
                    {
                        var bformatter = new BinaryFormatter();
                        bformatter.Serialize(stream, m_frmMain.ContractDictionary[exchange]);
                    }

                }

            }
        }

        #endregion

        #region Populare Dictionary
        private void PopulateDictionariesForExchange(string exchange)
        {
            if (!m_frmMain.ContractDictionary.ContainsKey(exchange))
            {
                return;
            }

            if (m_frmMain.ContractDictionary[exchange].Count <= 0)
            {
                m_frmMain.ContractDictionary.Remove(exchange);
                cboExng.Items.Remove(Global.ExchangeMap[exchange]);
                UserProfile.Exchanges.Remove(exchange);
                return;
            }

            foreach (var key in m_frmMain.ContractDictionary[exchange])
            {
                string series = key.Value.StrSymbolName, series1 = key.Value.StrSeries, tsymbol = key.Value.StrTrdSymbol,
                    expiry = key.Value.StrExpiryDate, strikeprice = key.Value.StrikePrice;
                if (tsymbol != null)
                {
                    string normspread = "NORMAL";
                    if (!NormOrSpread.ContainsKey(exchange))
                    {
                        NormOrSpread[exchange] = new List<string> { "NORMAL" };
                        normspread = "NORMAL";
                    }

                    if (!InstName.ContainsKey(exchange + "_" + normspread) && series1.Trim() != "")
                    {
                        InstName[exchange + "_" + normspread] = new List<string> { series1 };
                    }
                    else
                    {
                        if (series1 == "")
                        {
                            continue;
                        }
                        if (!InstName[exchange + "_" + normspread].Contains(series1) && series1.Trim() != "")
                        {
                            InstName[exchange + "_" + normspread].Add(series1);
                        }
                    }

                    if (!Symbols.ContainsKey(exchange + "_" + normspread + "_" + series1))
                    {
                        Symbols[exchange + "_" + normspread + "_" + series1] = new List<string> { key.Value.StrSymbolName };
                    }
                    else
                    {
                        if (!Symbols[exchange + "_" + normspread + "_" + series1].Contains(series))
                        {
                            Symbols[exchange + "_" + normspread + "_" + series1].Add(series);
                        }
                    }

                    if (!TrdSymbols.ContainsKey(exchange + "_" + normspread + "_" + series1 + "_" + series))
                    {
                        TrdSymbols[exchange + "_" + normspread + "_" + series1 + "_" + series] = new List<string> { tsymbol };
                    }
                    else
                    {
                        if (!TrdSymbols[exchange + "_" + normspread + "_" + series1 + "_" + series].Contains(tsymbol))
                        {
                            TrdSymbols[exchange + "_" + normspread + "_" + series1 + "_" + series].Add(tsymbol);
                        }
                    }

                    if (series1.StartsWith("FUT") || series1.StartsWith("OPT"))
                    {
                        if (normspread != "SPREAD")
                        {
                            if (!Expiry.ContainsKey(exchange + "_" + normspread + "_" + series1 + "_" + series))
                            {
                                Expiry[exchange + "_" + normspread + "_" + series1 + "_" + series] = new List<string> { expiry };
                            }
                            else
                            {
                                if (!Expiry[exchange + "_" + normspread + "_" + series1 + "_" + series].Contains(expiry))
                                {
                                    Expiry[exchange + "_" + normspread + "_" + series1 + "_" + series].Add(expiry);
                                }
                            }
                        }
                    }

                    if (series1.StartsWith("OPT") && normspread != "SPREAD")
                    {
                        if (!Strike.ContainsKey(exchange + "_" + normspread + "_" + series1 + "_" + series + "_" + expiry))
                        {
                            Strike[exchange + "_" + normspread + "_" + series1 + "_" + series + "_" + expiry] = new List<string> { strikeprice };
                        }
                        else
                        {
                            if (!Strike[exchange + "_" + normspread + "_" + series1 + "_" + series + "_" + expiry].Contains(strikeprice))
                            {
                                Strike[exchange + "_" + normspread + "_" + series1 + "_" + series + "_" + expiry].Add(strikeprice);
                            }
                        }
                    }
                }
            }

            foreach (var value in InstName)
            {
                value.Value.Sort();
            }

            foreach (var value in Symbols)
            {
                value.Value.Sort();
            }

            foreach (var value in TrdSymbols)
            {
                value.Value.Sort();
            }

            foreach (var value in Expiry)
            {
                if (!value.Key.Contains("SPREAD"))
                {
                    try
                    {
                        if (value.Key.Contains("OPT"))
                        {
                            var datenosec1 = new List<double>();
                            var exists1 = new Dictionary<double, string>();
                            foreach (string expiry1 in value.Value)
                            {
                                DateTime ddfExpiryDate = new DateTime();
                                try
                                {
                                    ddfExpiryDate = DateTime.ParseExact(expiry1, "dMMMyy", CultureInfo.InvariantCulture);
                                }
                                catch
                                {
                                    ddfExpiryDate = DateTime.ParseExact(expiry1, "MMMyy", CultureInfo.InvariantCulture);
                                    var daysinmonth = DateTime.DaysInMonth(ddfExpiryDate.Year, ddfExpiryDate.Month);
                                    ddfExpiryDate = new DateTime(ddfExpiryDate.Year, ddfExpiryDate.Month, daysinmonth).AddMinutes(1);
                                }
                                datenosec1.Add(ddfExpiryDate.Subtract(new DateTime(1970, 1, 1)).TotalSeconds);
                                exists1[ddfExpiryDate.Subtract(new DateTime(1970, 1, 1)).TotalSeconds] = expiry1;
                            }
                            datenosec1.Sort();
                            value.Value.Clear();
                            foreach (var sec in datenosec1)
                            {
                                value.Value.Add(exists1[sec]);
                            }
                        }
                        else
                        {
                            value.Value.Sort((a, b) => DateTime.ParseExact(a, "MMMyy", CultureInfo.InvariantCulture).CompareTo(DateTime.ParseExact(b, "MMMyy", CultureInfo.InvariantCulture)));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }

            }

            foreach (var value in Strike)
            {
                try
                {
                    value.Value.Sort((a, b) => Convert.ToDouble(a).CompareTo(Convert.ToDouble(b)));
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion

        #region Control Events

        private void cboSymbol_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!(sender is ComboBox))
            {
                return;
            }

            AutoSearch((sender as ComboBox), e, false);
        }

        // Display an approximation of the full string for incomplete input
        public void AutoSearch(ComboBox xcb, KeyPressEventArgs e, bool blnLimitToList)
        {
            var searchExpression = "";

            //Handle backspace
            if (e.KeyChar == 8)
            {

                if (xcb.SelectionStart <= 1)
                {
                    xcb.Text = "";
                    return;
                }
            }
            else
            {
                if (xcb.Text.Length < xcb.SelectionStart || xcb.SelectionStart < 0)
                {
                    return;
                }

                if (xcb.SelectionLength == 0)
                {
                    searchExpression = xcb.Text + e.KeyChar;
                }
                else
                {
                    searchExpression = xcb.Text.Substring(0, xcb.SelectionStart) + e.KeyChar;
                }

                int index = -1;

                index = xcb.FindString(searchExpression);

                if (index != -1)
                {
                    xcb.SelectedText = "";
                    xcb.SelectedIndex = index;
                    xcb.SelectionStart = searchExpression.Length;
                    xcb.SelectionLength = xcb.Text.Length;
                    e.Handled = true;
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        private void dgvPrices_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            if (e.Column == ChangePercentage || e.Column == Last || e.Column == Bid || e.Column == Ask || e.Column == Open || e.Column == High || e.Column == Low || e.Column == PrevClose || e.Column == UpperCktPrice || e.Column == LowerCktPrice
                || e.Column == AverageTradePrice || e.Column == netChange // added columns
                )
            {
                e.Handled = true;
                e.SortResult = Compare(e.CellValue1, e.CellValue2);
            }
        }
        private int Compare(object o1, object o2)
        {
            if (o1 == null || o2 == null)
                return 0;
            double d1, d2;
            bool e1 = double.TryParse(o1.ToString(), out d1);
            bool e2 = double.TryParse(o2.ToString(), out d2);
            if (e1 && e2)
            {
                return d1.CompareTo(d2);
            }
            return 0;
        }

        private void dgvPrices_CellClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void dgvPrices_KeyUp(object sender, KeyEventArgs e)
        {
            if ((int)e.KeyCode >= (int)Keys.A && (int)e.KeyCode <= (int)Keys.Z)
            {
                string shorcutkey = GetCharsFromKeys(e.KeyCode, false).ToUpper();
                if (_oldkey != null && _oldkey.ContainsKey(shorcutkey))
                {
                    _oldkey[shorcutkey]++;
                    _samekey = true;
                }
                else
                {
                    _oldkey.Clear();
                    _samekey = false;
                }
                search(shorcutkey, _samekey);
            }
        }

        private string GetCharsFromKeys(Keys keys, bool shift = false)
        {
            var buf = new System.Text.StringBuilder(256);
            var keyboardState = new byte[256];

            try
            {
                ToUnicode((uint)keys, 0, keyboardState, buf, 256, 0);
            }
            catch (Exception ex) when (ex is EntryPointNotFoundException || ex is DllNotFoundException)
            {
                // Without user32 (Mono on Linux) a letter key gives its own letter.
                buf.Append((char)keys);
            }
            return buf.ToString();
        }

        private void search(string searchvalue, bool samekey = false)
        {
            ((DataGridView)dgvPrices).SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            try
            {
                if (!samekey)
                    _oldkey.Add(searchvalue, 0);
                bool found = false;
                for (int i = _oldkey[searchvalue]; i < ((DataGridView)dgvPrices).Rows.Count; i++)
                {
                    if (((DataGridView)dgvPrices).Rows[i].Cells["TradingSymbol"].Value.ToString().StartsWith(searchvalue))
                    {
                        ((DataGridView)dgvPrices).Rows[i].Selected = true;
                        _oldkey[searchvalue] = i;
                        found = true;
                        break;
                    }
                }

                if (samekey && !found)
                {
                    _oldkey[searchvalue] = 0;
                    for (int i = _oldkey[searchvalue]; i < ((DataGridView)dgvPrices).Rows.Count; i++)
                    {
                        if (((DataGridView)dgvPrices).Rows[i].Cells["TradingSymbol"].Value.ToString().StartsWith(searchvalue))
                        {
                            ((DataGridView)dgvPrices).Rows[i].Selected = true;
                            _oldkey[searchvalue] = i;
                            found = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

        }
        #endregion

        #region Find Symbol
        public void AddToGridViewFromFindSymbol(string exchange, string normalOrSpread, string series, string symbol, string expiry, string callOrPutType, string strikePrice, string tradingSymbol, string instrType)
        {
            string exch = exchange;
            cboExng.SelectedItem = exch;
            if (cboNormOrSpread.Enabled)
            {
                cboNormOrSpread.SelectedItem = normalOrSpread;
            }
            if (cboInstName.Enabled)
            {
                if (series == "XX" || series == "")
                {
                    cboInstName.SelectedItem = instrType;
                }
                else
                {
                    cboInstName.SelectedItem = series;
                }
            }
            if (cboSymbol.Enabled)
            {
                cboSymbol.SelectedItem = symbol;
            }
            if (cboExpiry.Enabled)
            {
                cboExpiry.SelectedItem = expiry;
            }
            if (cboType.Enabled)
            {
                cboType.SelectedItem = callOrPutType;
            }
            if (cboStrike.Enabled)
            {
                cboStrike.SelectedItem = strikePrice;
            }
            if (cboTrdSymbol.Enabled)
            {
                cboTrdSymbol.SelectedItem = tradingSymbol;
            }
            cmdAdd.PerformClick();
        }
        #endregion

        #region dispose
        public void DisposeEx()
        {
            Dispose(true);
            GC.Collect();
        }
        #endregion


        #region Link To Excel

        #region Download Excel
        public void DisposePopedUp()
        {
        }
        private void ctmLinktoexcel_Click(object sender, CommandEventArgs e)
        {

            try
            {
                string DdfPath = Application.StartupPath + @"\LinkExcel";
                if (!Directory.Exists(DdfPath))
                {
                    Directory.CreateDirectory(DdfPath);
                }
                var cols = new List<string> { "Exchange", "TradingSymbol", "Last", "LTQ", "Ask", "AskSize", "Bid", "BidSize", "Open", "High", "Low", "PrevClose", "Volume", "AverageTradePrice", "UpperCktPrice", "LowerCktPrice", "OpenInterest", "lastTradeTime", "lastUpdateTime", "TotalBidQty", "TotalAskQty" };
                int ver = Convert.ToInt16(excelVersion());

                if (ver == 0)
                {
                    MessageBox.Show(@"Excel application not found,please install Excel and try again!", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                if (Global.os_version.Major <= 5)
                {
                    MessageBox.Show(@"This version of Windows OS is old,link to excel may not work!", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                string newpath = DdfPath + "\\" + m_frmMain.activeMarketWatch + ".xlsx";
                if (ver <= 11)
                    newpath = DdfPath + "\\" + m_frmMain.activeMarketWatch + ".xls";

                if (File.Exists(newpath))
                {
                    if (MessageBox.Show(new Form { TopMost = true }, newpath + " already exists, do you want to replace it ?", Global.AppName, MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        Microsoft.Office.Interop.Excel.Application app1 = new Microsoft.Office.Interop.Excel.Application();
                        app1.Visible = true;
                        Microsoft.Office.Interop.Excel.Application wb = app1;

                        // Throws exception if file is open.

                        try
                        {
                            File.Open(newpath, System.IO.FileMode.Open, System.IO.FileAccess.Read).Close();
                            wb.Workbooks.Open(newpath, 0, false, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, 1, 0);
                        }
                        catch
                        {
                            // file is readonly open a copy

                            wb.Workbooks.Open(newpath, 0, true, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, 1, 0);

                        }
                        return;
                    }
                    closeExcel();
                    Thread.Sleep(100);
                    File.Delete(newpath);
                }
                Microsoft.Office.Interop.Excel.Application app = new Microsoft.Office.Interop.Excel.Application();
                app.Visible = true;
                Thread.Sleep(500);
                Microsoft.Office.Interop.Excel.Workbook wb1 = app.Workbooks.Add(1);
                Microsoft.Office.Interop.Excel.Worksheet xlWorkSheet = (Microsoft.Office.Interop.Excel.Worksheet)wb1.Worksheets[1];

                if (ver >= 12) // for excel 2007 or greater version
                {
                    xlWorkSheet.SaveAs(newpath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }
                xlWorkSheet.Name = m_frmMain.activeMarketWatch;
                xlWorkSheet.Rows.HorizontalAlignment = HorizontalAlignment.Center;
                int j = 0; int colno = ((DataGridView)dgvPrices).Columns.Count + 1;
                for (int c = 1; c < colno; c++)
                {
                    if (cols.Contains(((DataGridView)dgvPrices).Columns[c - 1].Name))
                    {
                        xlWorkSheet.Cells[1, j + 1] = ((DataGridView)dgvPrices).Columns[c - 1].HeaderText;
                        j++;
                    }
                }
                xlWorkSheet.Cells.EntireColumn.AutoFit();
                for (int i = 0, rowno = ((DataGridView)dgvPrices).Rows.Count; i < rowno; i++)
                {
                    j = 0;
                    string tokenExchSy = ((DataGridView)dgvPrices).Rows[i].Cells["Exchange"].Value + "_" + ((DataGridView)dgvPrices).Rows[i].Cells["TradingSymbol"].Value;
                    if (tokenExchSy == "")
                    {
                        continue;
                    }
                    for (int c = 0; c < colno - 1; c++)
                    {
                        string header = ((DataGridView)dgvPrices).Columns[c].Name;
                        if (cols.Contains(header))
                        {
                            string formula = "=RTD(\"Pi.RtdServer\", ," + "\"" + tokenExchSy + "\"" + ", " + "\"" + header + "\"" + ")";
                            xlWorkSheet.Cells[i + 2, j + 1] = formula;
                            j++;
                        }
                    }
                }
                if (ver <= 11)  // for 2000 to 2003 versions of excel
                {
                    wb1.Saved = true;
                    wb1.SaveCopyAs(newpath);
                    Thread.Sleep(100);
                    closeExcel();
                    Microsoft.Office.Interop.Excel.Application excelOpen1 = new Microsoft.Office.Interop.Excel.Application();
                    excelOpen1.Visible = true;
                    excelOpen1.Workbooks.Open(newpath, 0, false, 5, "", "", true, Microsoft.Office.Interop.Excel.XlPlatform.xlWindows, "\t", false, false, 0, true, 1, 0);
                }
            }
            catch (Exception exc)
            {
                closeExcel();
                if (exc.Message.Contains("Cannot access"))
                {
                    MessageBox.Show(@"Old instances of excel are closed,please try Link to excel again!", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MessageBox.Show(exc.Message + " ,please try again", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }

        }
        #endregion

        public string excelVersion()
        {
            // The sub key is named from the root without a leading separator; with one, the key
            // is not found (Mono's registry throws for it).
            string key = "Excel.Application\\CurVer";
            RegistryKey excel = Registry.ClassesRoot.OpenSubKey(key, false);
            if (excel != null)
            {
                string exeStr = (string)excel.GetValue(string.Empty);
                return exeStr.Substring(exeStr.LastIndexOf(".") + 1);
            }
            return null;
        }
        #endregion
        #region COM objects
        private void closeExcel()
        {
            foreach (var process in Process.GetProcessesByName("Excel"))
            {
                if (!string.IsNullOrEmpty(process.ProcessName))
                {
                    try
                    {
                        process.Kill();
                    }
                    catch { }
                }
            }
        }
        #endregion

        #region Find Symbol
        private void btnSearch_Click(object sender, EventArgs e)
        {
            FrmFindSymbol dlgFind = FrmFindSymbol.GetInstance(this, m_frmMain);
            if (dlgFind == null)
            {
                return;
            }
            if (!Properties.Settings.Default.LastLocationFindSymbol.IsEmpty)
            {
                dlgFind.Location = Properties.Settings.Default.LastLocationFindSymbol;

            }
            dlgFind.Show();
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_frmMain.DataApi.MarketDataUpdate -= DataApi_MarketDataUpdate;
                m_frmMain.DataApi.IndexUpdate -= DataApi_IndexUpdate;
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
