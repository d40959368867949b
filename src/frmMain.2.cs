using System;
using System.Data.OleDb;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using GALNOTIA.Forms;
using GALNOTIA.Properties;
using GALNOTIA.User_Controls;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;

namespace GALNOTIA
{
    public partial class frmMain : NForm
    {
        #region frmMain_InitToolbar

        private void ChartTime()
        {
            var url = "http://" + Global.winser + "/updater/chart1.txt";
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 5000;
                var response = request.GetResponse();
                var reader = new StreamReader(response.GetResponseStream());
                var timedata = reader.ReadToEnd();
                foreach (var d in timedata.Split())
                {
                    if (!String.IsNullOrEmpty(d))
                    {
                        var tm = d.Split(Convert.ToChar("#"));
                        if (d.Contains("NSE"))
                        {
                            DataApi._nsebseStartTime = tm[1];
                            DataApi._nsebseEndTime = tm[2];
                        }
                        else if (d.Contains("CDS"))
                        {
                            DataApi._cdsStartTime = tm[1];
                            DataApi._cdsEndTime = tm[2];
                        }
                        else if (d.Contains("MCX"))
                        {
                            DataApi._mcxStartTime = tm[1];
                            DataApi._mcxEndTime = tm[2];
                        }
                        else if (d.Contains("td"))
                        {
                            _lastdumpdate = tm[1];
                            ChartCurrentMarketFetchDate = DateTime.ParseExact(_lastdumpdate, "M/d/yyyy", CultureInfo.InvariantCulture);
                        }
                        else if (d.Contains("pd"))
                        {
                            _prevdumpdate = tm[1];
                            ChartPreviousMarketFetchDate = DateTime.ParseExact(_prevdumpdate, "M/d/yyyy", CultureInfo.InvariantCulture);
                        }

                        else if (d.Contains("flush"))
                        {
                            if (Convert.ToInt16(tm[1]) == 1)
                            {
                                if (File.Exists(Application.StartupPath + @"\Res\Data\local.sdf"))
                                {
                                    File.Delete(Application.StartupPath + @"\Res\Data\local.sdf");
                                }

                            }
                            else if (Convert.ToInt16(tm[1]) == 2)
                            {
                                if (File.Exists(Application.StartupPath + @"\Res\Data\local.sdf"))
                                {
                                    File.Delete(Application.StartupPath + @"\Res\Data\local.sdf");
                                }
                                if (File.Exists("Layout"))
                                {
                                    Clearlayout();
                                }
                                string[] filePaths = Directory.GetFiles(Application.StartupPath, "*default.workspace");
                                foreach (var file in filePaths)
                                {
                                    File.Delete(file);
                                }


                            }
                            else if (Convert.ToInt16(tm[1]) == 3)
                            {
                                if (File.Exists(Application.StartupPath + @"\Res\Data\local.sdf"))
                                {
                                    File.Delete(Application.StartupPath + @"\Res\Data\local.sdf");
                                }
                                foreach (var exchange in Global.ExchangeMap.Keys)
                                {
                                    if (File.Exists(exchange + "_contract.bin"))
                                    {
                                        File.Delete(exchange + "_contract.bin");
                                    }
                                }

                            }

                        }
                        else if (d.Contains("chsrv"))
                        {
                            Global.ServerIp = tm[1];
                        }
                        else if (d.Contains("excel"))
                        {

                            if (Convert.ToInt16(tm[1]) == 1)
                            {
                                try
                                {
                                    var files = Directory.GetFiles(Application.StartupPath + @"\ExcelTrading\");
                                    if (files.Count() > 0)
                                    {
                                        if (File.GetLastWriteTime(files[0]) > Convert.ToDateTime(tm[2]))
                                        {
                                            continue;
                                        }
                                    }
                                    string fileName = Application.StartupPath + @"\Res\" + "excel.zip";
                                    using (var fshr = new WebClient())
                                    {
                                        fshr.DownloadFile("http://" + Global.winser + "/upload/Excel/excel.zip", fileName);
                                    }
                                    foreach (var file in files)
                                    {
                                        File.Delete(file);
                                    }
                                    dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application"));
                                    var sourceDir = shell.NameSpace(fileName);   //source of copy files
                                    var destDir = shell.NameSpace(Application.StartupPath + @"\ExcelTrading\");  //Destinantion
                                    destDir.CopyHere(sourceDir.Items());
                                    var file1 = new FileInfo(fileName);
                                    file1.Delete();


                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        else if (d.Contains("stocks"))
                        {
                            if (Convert.ToInt16(tm[1]) == 1)
                            {
                                try
                                {
                                    var filepath = Application.StartupPath + @"\Res\Data\Stocks\";
                                    var filePath = filepath + "Stocks.zip";
                                    var tmpserver = Convert.ToDateTime(DateTime.ParseExact(tm[2], "M/d/yyyy", CultureInfo.InvariantCulture));
                                    var nseWorkspace = new FileInfo(filepath + "NSE\\" + "Nifty50.workspace");
                                    if (tmpserver > nseWorkspace.LastWriteTime)
                                    {

                                        using (var fshr = new WebClient())
                                        {
                                            fshr.DownloadFile("http://" + Global.winser + "/updater/new-3/Stocks.zip", filePath);
                                        }


                                        var dirInfo = new DirectoryInfo(filepath + "NSE");
                                        dirInfo.Delete(true);
                                        dirInfo = new DirectoryInfo(filepath + "BSE");
                                        dirInfo.Delete(true);
                                        dirInfo = new DirectoryInfo(Application.StartupPath + @"\Res\Stocks");
                                        dirInfo.Delete(true);
                                        dynamic shell = Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application"));
                                        var sourceDir = shell.NameSpace(filePath);   //source of copy files
                                        var destDir = shell.NameSpace(Application.StartupPath + @"\Res\Data\Stocks");  //Destinantion
                                        destDir.CopyHere(sourceDir.Items());
                                        var file1 = new FileInfo(filePath);
                                        file1.Delete();
                                    }
                                }
                                catch
                                {
                                }
                            }

                        }


                    }
                }
            }

            catch
            {
            }
        }
        private void frmMainUpdateTimetimer_Tick(object sender, EventArgs e)// update the current time
        {
            if (_currentTimeStopwatch != null)
            {

                Global.LatestCurrentTime = _serverTimefetched.AddMilliseconds(_currentTimeStopwatch.ElapsedMilliseconds);
            }
            else
            {
                Global.LatestCurrentTime = DateTime.Now;
            }

          

           if ((GetIdleTime() > Global.Timeout) && reLogin == null || (Global.LatestCurrentTime.ToShortTimeString().Contains("3:00 AM") && reLogin == null))
            {
                uint iTime = GetIdleTime();
                using (var relogin = reLogin = new frmUserInactiveReLogin(this, iTime))
                {
                    try
                    {
                        frmMainUpdateTimetimer.Stop();
                        if (!(AppSettings.GeneralSettings.DeActivatePiLock))
                            relogin.ShowDialog();

                    }
                    finally
                    {

                    }
                }

                frmMainUpdateTimetimer.Start();

            }
            UserLogOutWrongPassword(reLogin);
            ExitParent(reLogin);
            _timeDisplayed = Global.LatestCurrentTime.ToLongTimeString();
            _dateDisplayed = $"{Global.LatestCurrentTime:dd-MM-yyyy}";
            if ((!String.IsNullOrEmpty(UserProfile.LoginId)) && Global._registrationDetail != null && Global._brokerId != null)
            {
                Text = Global.AppName + " [Version : " + Global.AboutText + "] " + UserProfile.LoginId + ", " + Global.BrokerName.ToUpper() + " " + _exchangeAll + " : " + _dateDisplayed + " " + _timeDisplayed;
            }
        }


        private void ExitParent(frmUserInactiveReLogin reloginInstance)
        {
            if (Status != null && Status.Equals("Exit") && reloginInstance != null)
            {
                Status = null;
                Close();
                if (!exityesOrNo)
                {
                    frmMainUpdateTimetimer.Stop();
                    reloginInstance.ShowDialog();
                    UserLogOutWrongPassword(reloginInstance);
                    ExitParent(reloginInstance);
                    frmMainUpdateTimetimer.Start();
                }
            }
        }

        private void UserLogOutWrongPassword(frmUserInactiveReLogin reloginInstance)
        {
            if (reloginInstance != null)
                if ((Status != null) && (Status.Equals("Logged-Out")))
                {
                    Status = null;
                    ShowStatus("User logged out.Please re-login to continue");
                    Close();

                }
        }
        #endregion


        #region event handlers
        private void frmMain_Activated(object sender, EventArgs e)
        {
            if (reLogin != null)
            {
                reLogin.BringToFront();
                reLogin.Focus();
            }
        }
        private void mnuVelviviaRegDetails_Click(object sender, CommandEventArgs e)
        {
            var frm = frmVelviviaRegAtSEBI.GetInstance();
            if (frm != null)
                frm.Show();

        }
        private void cmdOrderBook_Click(object sender, CommandEventArgs e)
        {
            mnuOrderbook.PerformClick();
        }

        private void cmdTradeBook_Click(object sender, CommandEventArgs e)
        {
            mnuTradebook.PerformClick();
        }

        private void cmdPositions_Click(object sender, CommandEventArgs e)
        {
            mnuRmsHoldings.PerformClick();
        }

        private void cmdCashPosition_Click(object sender, CommandEventArgs e)
        {
            mnuAccounts.PerformClick();
        }

        private void cmdDematHoldings_Click(object sender, CommandEventArgs e)
        {
            mnuT1Holdings.PerformClick();
        }

        private void frmMain_MouseUp(object sender, MouseEventArgs e)
        {
            var doc = m_DockManager.DocumentManager.ActiveDocument;
            if (doc.Client.Name != "ctlChart") return;
            var ct = (ctlChart)doc.Client;
            if (ct == null) return;
            if (ct.StockChartX1 != null)
                ct.StockChartX1.Update();

        }

        /// <summary>
        /// Gets the PiBridge access status for the active profile from the platform service.
        /// </summary>
        /// <returns>PiBridge Access type valid values are Demo|Real|None|Invalid</returns>
        private PiBridgeAccessType getPiBridgeStatus()
        {
            PiBridgeAccessType pibridgeState = PiBridgeAccessType.NONE;

            var evoService = new GALNOTIA.modulusfe.platform.Service();
            try
            {
                var activeProfile = Settings.Default.Username;
                var sResult = evoService.GetUserData(ClientID,
                                                    ClientPassword,
                                                    AdminLicenseKey,
                                                    "PiBridge Access: " + activeProfile);


                pibridgeState = (PiBridgeAccessType)Enum.Parse(typeof(PiBridgeAccessType), sResult);
            }
            catch (Exception)
            {
            }

            return pibridgeState;
        }
        public void AlreadyOpenGenerateAlert()
        {

            var alertflag = false;
            // ReSharper disable once UnusedVariable
            foreach (var doc in m_DocMan.Documents.Where(doc => doc.Text == "Generated Alerts"))
            {
                alertflag = true;
                break;
            }
            if (!alertflag)
            {

                mnuGeneratedAlerts.PerformClick();
            }

        }
        private void mnuGeneratedAlerts_Click(object sender, CommandEventArgs e)
        {
            mnuGeneratedAlerts.Enabled = false;
            var control = ctlAlertsLog.GetInstance(this, m_ctlData);
            control.Dock = DockStyle.Fill;
            var alertFlag = false;
            NUIDocument neuAlertDoc = null;
            foreach (var doc in m_DocMan.Documents.Where(doc => doc.Text == "Generated Alerts"))
            {
                neuAlertDoc = doc;
                alertFlag = true;
                break;
            }
            if (alertFlag)
            {
                m_DocMan.ActiveDocument = neuAlertDoc;
                mnuGeneratedAlerts.Enabled = true;
                return;
            }
            var alertDoc = new NUIDocument("Generated Alerts", -1, control);
            m_DockManager.DocumentManager.AddDocument(alertDoc);
            mnuGeneratedAlerts.Enabled = true;
        }
        private void mnuFilePiLock_Click(object sender, CommandEventArgs e)
        {
            var iTime = GetIdleTime();
            reLogin = new frmUserInactiveReLogin(this, iTime);
            Settings.Default.WindowState = WindowState;
            frmMainUpdateTimetimer.Stop();
            Enabled = false;
            if (!(AppSettings.GeneralSettings.DeActivatePiLock))
                reLogin.Show();
            frmMainUpdateTimetimer.Start();
        }

        private void mnuTradeQA_Click(object sender, CommandEventArgs e)
        {
            var proc = new Process();

            try
            {
                proc.StartInfo.UseShellExecute = true;
                proc.StartInfo.FileName = Global._piQALink;
                proc.Start();
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to proccess the request,please try again", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void mnuCheckUpdates_Click(object sender, CommandEventArgs e)
        {
            Global.UpdateApp(true);
        }




        private void mnuBracketOrderBuy_Click(object sender, CommandEventArgs e)
        {
            if (bracketorder == false)
                return;
            var doc = m_DockManager.DocumentManager.ActiveDocument;
            string selectedExchange;
            string selectedtrdsymbol;
            if (doc.Client.Name == "ctlChart")
            {
                var ct = (ctlChart)doc.Client;
                if (String.IsNullOrEmpty(ct.StockChartX1.Symbol))
                    return;
                var cont = ct._contract;
                if (!checkExchange(cont.Exchange)) return;

                if (cont == null || cont.MarketType == "SPREAD")
                    return;
                if (cont.StrSeries == "INDEX" || cont.StrSeries == "FUTIRT" || cont.StrSeries.Contains("UND"))
                {
                    return;
                }
                var orderform = m_ctlData.CreateOrderWindow(cont, "BUY");
                if (orderform == null) return;

                if (ct.PoppedOut)
                    orderform.TopMost = true;
                orderform.FrmBracketOrder(cont, "BUY", 1);
                orderform.Activate();
                return;
            }

            m_ctlData = null;
            foreach (var data in _ddfUserMktWtchDictionary.Where(data => data.Key.Trim() + " MW" == m_ActiveDocument.Text))
            {
                m_ctlData = data.Value;
                break;
            }
            if (m_ctlData == null)
                return;
            selectedExchange = m_ctlData.GetSelectedExchangeFromGrid();
            if (!checkExchange(selectedExchange)) return;
            if (String.IsNullOrEmpty(selectedExchange))
                return;
            selectedtrdsymbol = m_ctlData.GetSelectedTrdSymbolFromGrid();
            var contract = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(selectedExchange, selectedtrdsymbol);
            if (contract.StrSeries == "FUTIRT" || contract.StrSeries.Contains("UND"))
            {
                return;
            }
            var order = m_ctlData.CreateOrderWindow("BUY");
            if (order == null) return;

            order.FrmBracketOrder(frmOrder.ContractObj, "BUY", 1);
            order.Activate();
        }




        private bool checkExchange(string exchange)
        {
            if (exchange == null)
                return true;
            if (exchange.ToUpper().Contains("BSE"))
            {
                MessageBox.Show("Bracket Order not enabled for BSE", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return true;
        }
        private void mnuBracketOrderSell_Click(object sender, CommandEventArgs e)
        {
            if (bracketorder == false)
                return;
            var doc = m_DockManager.DocumentManager.ActiveDocument;
            string selectedExchange;
            string selectedtrdsymbol;
            if (doc.Client.Name == "ctlChart")
            {
                var ct = (ctlChart)doc.Client;
                if (String.IsNullOrEmpty(ct.StockChartX1.Symbol))
                    return;
                var cont = ct._contract;
                if (!checkExchange(cont.Exchange)) return;
                if (cont.MarketType == "SPREAD")
                    return;
                if (cont.StrSeries == "INDEX" || cont.StrSeries == "FUTIRT" || cont.StrSeries.Contains("UND"))
                {
                    return;
                }
                var orderform = m_ctlData.CreateOrderWindow(cont, "SELL");
                if (orderform == null) return;

                if (ct.PoppedOut)
                    orderform.TopMost = true;
                orderform.FrmBracketOrder(cont, "SELL", 1);
                orderform.Activate();
                return;
            }

            m_ctlData = null;
            foreach (var data in _ddfUserMktWtchDictionary.Where(data => data.Key.Trim() + " MW" == m_ActiveDocument.Text))
            {
                m_ctlData = data.Value;
                break;
            }

            if (m_ctlData == null)
                return;
            selectedExchange = m_ctlData.GetSelectedExchangeFromGrid();
            if (!checkExchange(selectedExchange)) return;

            if (selectedExchange == "")
                return;
            selectedtrdsymbol = m_ctlData.GetSelectedTrdSymbolFromGrid();
            var selectedcontract = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(selectedExchange, selectedtrdsymbol);
            if (selectedcontract.StrSeries == "FUTIRT" || selectedcontract.StrSeries.Contains("UND"))
            {
                return;
            }
            var order = m_ctlData.CreateOrderWindow("Sell");
            if (order == null) return;
            order.FrmBracketOrder(frmOrder.ContractObj, "SELL", 1);
            order.Activate();
        }





        private void mnuForeColor_Click(object sender, CommandEventArgs e)
        {
            if (m_ActiveChart == null) return;

            var frmColor = new frmColor();
            m_ActiveChart.StockChartX1.ChartForeColor = frmColor.GetColor(m_ActiveChart.StockChartX1.ChartForeColor);
        }

        private void mnuBackColor_Click(object sender, CommandEventArgs e)
        {
            if (m_ActiveChart == null) return;
            var frmColor = new frmColor();
            m_ActiveChart.StockChartX1.ChartBackColor = frmColor.GetColor(m_ActiveChart.StockChartX1.ChartBackColor);
        }

        private void mnuGridColor_Click(object sender, CommandEventArgs e)
        {
            if (m_ActiveChart == null) return;
            var frmColor = new frmColor();
            m_ActiveChart.StockChartX1.Gridcolor = frmColor.GetColor(m_ActiveChart.StockChartX1.Gridcolor);

        }

        private void mnuGradientTop_Click(object sender, CommandEventArgs e)
        {
            if (m_ActiveChart == null) return;
            var frmColor = new frmColor();
            m_ActiveChart.StockChartX1.BackGradientTop = frmColor.GetColor(m_ActiveChart.StockChartX1.BackGradientTop);
            m_ActiveChart.StockChartX1.Update();
        }

        private void mnuGradientBottom_Click(object sender, CommandEventArgs e)
        {
            if (m_ActiveChart == null) return;
            var frmColor = new frmColor();
            m_ActiveChart.StockChartX1.BackGradientBottom = frmColor.GetColor(m_ActiveChart.StockChartX1.BackGradientBottom);
            m_ActiveChart.StockChartX1.Update();
        }
        #endregion
    }
}
