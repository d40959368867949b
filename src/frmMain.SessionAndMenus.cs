/*
 * Runs the main window's session and menu commands. At start-up a whitespace-separated text file
 * is fetched from the update server. Its entries set exchange hours, market fetch dates and the
 * chart server, flush local caches, and refresh the Excel and stock-list packages. A timer tick
 * keeps a running clock from the fetched server time plus a stopwatch. The same tick locks the
 * window through frmUserInactiveReLogin after idle time or at 3:00 AM, then reads the Status the
 * lock leaves to log out or exit. User settings are read from XML into AppSettings, applied to
 * globals and market watches, and the menu handlers open documents, place bracket orders and
 * recolour the active chart.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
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
        #region Session

        /// <summary>
        /// Each entry is "key#value#value" and is dispatched by a substring test, so the first
        /// matching branch wins. A failure in the request or in any entry outside the excel and
        /// stocks branches lands in the outer catch and ends the loop, keeping whatever earlier
        /// entries already set.
        /// </summary>
        private void ReadStartupConfiguration()
        {
            // Global.winser is used as the host name, so it must hold a host (and optional port)
            // without a scheme.
            var url = "http://" + Global.winser + "/updater/chart1.txt";
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                // GetResponse waits at most 5000 ms; a timeout throws into the outer catch and no
                // entry is applied at all.
                request.Timeout = 5000;
                var response = request.GetResponse();
                var reader = new StreamReader(response.GetResponseStream());
                var timedata = reader.ReadToEnd();
                // Split() with no arguments splits on any whitespace, so no entry can contain a
                // space; runs of separators yield empty strings, which the next check skips.
                foreach (var entry in timedata.Split())
                {
                    if (!String.IsNullOrEmpty(entry))
                    {
                        // fields[0] holds the key text and fields[1], fields[2] the values; an
                        // entry "NSE#a#b" gives start "a" and end "b". An entry with too few
                        // fields throws and stops all later entries.
                        var fields = entry.Split(Convert.ToChar("#"));
                        // Contains, not equality, picks the branch, so the order of these tests
                        // matters: an entry containing both "td" and "pd" is taken as "td".
                        if (entry.Contains("NSE"))
                        {
                            DataApi._nsebseStartTime = fields[1];
                            DataApi._nsebseEndTime = fields[2];
                        }
                        else if (entry.Contains("CDS"))
                        {
                            DataApi._cdsStartTime = fields[1];
                            DataApi._cdsEndTime = fields[2];
                        }
                        else if (entry.Contains("MCX"))
                        {
                            DataApi._mcxStartTime = fields[1];
                            DataApi._mcxEndTime = fields[2];
                        }
                        else if (entry.Contains("td"))
                        {
                            _lastdumpdate = fields[1];
                            // ParseExact with "M/d/yyyy" accepts one- or two-digit month and day
                            // but needs a four-digit year and slashes; any other shape throws and
                            // ends processing.
                            ChartCurrentMarketFetchDate = DateTime.ParseExact(_lastdumpdate, "M/d/yyyy", CultureInfo.InvariantCulture);
                        }
                        else if (entry.Contains("pd"))
                        {
                            _prevdumpdate = fields[1];
                            ChartPreviousMarketFetchDate = DateTime.ParseExact(_prevdumpdate, "M/d/yyyy", CultureInfo.InvariantCulture);
                        }

                        else if (entry.Contains("flush"))
                        {
                            // Code 1 deletes only the local database, 2 also clears the layout and
                            // default workspaces, 3 also deletes each exchange's contract cache;
                            // any other number does nothing, and a non-number throws.
                            if (Convert.ToInt16(fields[1]) == 1)
                            {
                                if (File.Exists(Application.StartupPath + @"\Res\Data\local.sdf"))
                                {
                                    File.Delete(Application.StartupPath + @"\Res\Data\local.sdf");
                                }

                            }
                            else if (Convert.ToInt16(fields[1]) == 2)
                            {
                                if (File.Exists(Application.StartupPath + @"\Res\Data\local.sdf"))
                                {
                                    File.Delete(Application.StartupPath + @"\Res\Data\local.sdf");
                                }
                                // "Layout" and the contract files below are relative paths, so
                                // they resolve against the current working directory, not
                                // StartupPath.
                                if (File.Exists("Layout"))
                                {
                                    Clearlayout();
                                }
                                // Only files directly in the start-up folder whose names end in
                                // "default.workspace" match; subfolders are not searched.
                                string[] filePaths = Directory.GetFiles(Application.StartupPath, "*default.workspace");
                                foreach (var file in filePaths)
                                {
                                    File.Delete(file);
                                }


                            }
                            else if (Convert.ToInt16(fields[1]) == 3)
                            {
                                if (File.Exists(Application.StartupPath + @"\Res\Data\local.sdf"))
                                {
                                    File.Delete(Application.StartupPath + @"\Res\Data\local.sdf");
                                }
                                foreach (var exchange in Global.ExchangeMap.Keys)
                                {
                                    // One cache file per key of Global.ExchangeMap, for example
                                    // "NSE_contract.bin" for a key "NSE"; a missing file is passed
                                    // over.
                                    if (File.Exists(exchange + "_contract.bin"))
                                    {
                                        File.Delete(exchange + "_contract.bin");
                                    }
                                }

                            }

                        }
                        else if (entry.Contains("chsrv"))
                        {
                            Global.ChartServer = fields[1];
                        }
                        else if (entry.Contains("excel"))
                        {

                            // With flag 1 the ExcelTrading folder is replaced from the server
                            // package unless its contents are newer than the date in fields[2].
                            // Failures here are caught locally, so later entries still run.
                            if (Convert.ToInt16(fields[1]) == 1)
                            {
                                try
                                {
                                    // GetFiles throws when the folder does not exist; the inner
                                    // catch then skips the download entirely.
                                    var files = Directory.GetFiles(Application.StartupPath + @"\ExcelTrading\");
                                    if (files.Count() > 0)
                                    {
                                        // Only the first listed file's write time is compared;
                                        // when it is later than the server date, continue moves on
                                        // to the next entry and the folder is left as it is.
                                        // Convert.ToDateTime parses with the current culture.
                                        if (File.GetLastWriteTime(files[0]) > Convert.ToDateTime(fields[2]))
                                        {
                                            continue;
                                        }
                                    }
                                    string fileName = Application.StartupPath + @"\Res\" + "excel.zip";
                                    using (var client = new WebClient())
                                    {
                                        client.DownloadFile("http://" + Global.winser + "/upload/Excel/excel.zip", fileName);
                                    }
                                    // Old files are removed only after the download succeeded, so
                                    // a failed download leaves the previous set in place.
                                    foreach (var file in files)
                                    {
                                        File.Delete(file);
                                    }
                                    // ExtractToDirectory throws if a file it writes already
                                    // exists, which is why the old files are deleted first.
                                    ZipFile.ExtractToDirectory(fileName, Path.Combine(Application.StartupPath, "ExcelTrading"));
                                    var file1 = new FileInfo(fileName);
                                    // The zip is removed once extracted; if extraction fails it
                                    // stays under Res.
                                    file1.Delete();


                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        else if (entry.Contains("stocks"))
                        {
                            // With flag 1 the stock lists are replaced when the server date in
                            // fields[2] is later than the local Nifty50 workspace file; failures
                            // are caught here so later entries still run.
                            if (Convert.ToInt16(fields[1]) == 1)
                            {
                                try
                                {
                                    var filepath = Application.StartupPath + @"\Res\Data\Stocks\";
                                    var filePath = filepath + "Stocks.zip";
                                    var serverDate = DateTime.ParseExact(fields[2], "M/d/yyyy", CultureInfo.InvariantCulture);
                                    var nseWorkspace = new FileInfo(filepath + "NSE\\" + "Nifty50.workspace");
                                    // For a missing workspace file FileInfo reports a very early
                                    // placeholder time, so the download goes ahead.
                                    if (serverDate > nseWorkspace.LastWriteTime)
                                    {

                                        using (var client = new WebClient())
                                        {
                                            client.DownloadFile("http://" + Global.winser + "/updater/new-3/Stocks.zip", filePath);
                                        }


                                        var dirInfo = new DirectoryInfo(filepath + "NSE");
                                        // Delete(true) throws if the NSE or BSE folder is missing;
                                        // the catch then ends the update with the downloaded zip
                                        // left in place.
                                        dirInfo.Delete(true);
                                        dirInfo = new DirectoryInfo(filepath + "BSE");
                                        dirInfo.Delete(true);
                                        dirInfo = new DirectoryInfo(Application.StartupPath + @"\Res\Stocks");
                                        // An older copy of the lists may sit here; without it the update goes on.
                                        if (dirInfo.Exists)
                                            dirInfo.Delete(true);
                                        // The zip itself sits inside the extraction target, and is
                                        // deleted only after extraction succeeds.
                                        ZipFile.ExtractToDirectory(filePath, Path.Combine(Application.StartupPath, "Res", "Data", "Stocks"));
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
        /// <summary>
        /// Runs every tick: advances the clock, opens the lock on idle or at 3:00 AM, acts on the
        /// Status the lock left, then rewrites the title bar.
        /// </summary>
        private void frmMainUpdateTimetimer_Tick(object sender, EventArgs e)// update the current time
        {
            if (_currentTimeStopwatch != null)
            {

                // The clock follows the server time plus elapsed stopwatch time, so local clock
                // changes do not move it; fetched 10:00:00 with 90000 ms elapsed gives 10:01:30.
                Global.LatestCurrentTime = _serverTimefetched.AddMilliseconds(_currentTimeStopwatch.ElapsedMilliseconds);
            }
            else
            {
                // Until the server time has been fetched, the local clock is used.
                Global.LatestCurrentTime = DateTime.Now;
            }

          

           // && binds tighter than ||, so this reads (idle beyond timeout and no lock) or (3:00 AM
           // and no lock). Both sides are in milliseconds: a SessionExpiryTime of "15" sets a
           // timeout of 900000. The 3:00 AM test depends on the culture's short-time format and is
           // true for the whole minute.
           if ((GetIdleTime() > Global.Timeout) && reLogin == null || (Global.LatestCurrentTime.ToShortTimeString().Contains("3:00 AM") && reLogin == null))
            {
                // The idle time is captured before the dialog so the lock form receives the value
                // that triggered it.
                uint iTime = GetIdleTime();
                // Not disposed here: a lock left by its Exit button is shown again by ExitParent
                // when the user does not exit.
                var relogin = reLogin = new frmUserInactiveReLogin(this, iTime);
                try
                {
                    // ShowDialog still pumps messages, so the timer is stopped to keep this
                    // handler from re-entering while the lock is up.
                    frmMainUpdateTimetimer.Stop();
                    // When the lock is deactivated in settings the form is still created and
                    // stored in reLogin, but never shown.
                    if (!(AppSettings.GeneralSettings.DeActivatePiLock))
                        relogin.ShowDialog();

                }
                finally
                {

                }

                // Restarted after the modal lock closes, or at once if it was not shown.
                frmMainUpdateTimetimer.Start();

            }
            // A logout from the lock closes this window once the lock has closed and enabled it.
            if (sessionInvalidFlag)
                Close();
            // Both checks run on every tick and act only when a lock exists and its Status is
            // "Logged-Out" or "Exit".
            UserLogOutWrongPassword(reLogin);
            ExitParent(reLogin);
            // Built from the same clock value as the checks above so the title shows the time they
            // used.
            _timeDisplayed = Global.LatestCurrentTime.ToLongTimeString();
            _dateDisplayed = $"{Global.LatestCurrentTime:dd-MM-yyyy}";
            // The title shows the user, broker and clock only once a login id, registration and
            // broker id are all present.
            if ((!String.IsNullOrEmpty(UserProfile.LoginId)) && Global._registrationDetail != null && Global._brokerId != null)
            {
                Text = Global.AppName + " [Version : " + Global.AboutText + "] " + UserProfile.LoginId + ", " + Global.BrokerName.ToUpper() + " " + _exchangeAll + " : " + _dateDisplayed + " " + _timeDisplayed;
            }
        }


        /// <summary>
        /// Handles Status "Exit" from the lock by closing. When the closing path leaves exityesOrNo
        /// false, the window stays open, the lock is shown again modally and the same checks repeat
        /// recursively, once for each time the user picks Exit and then declines.
        /// </summary>
        private void ExitParent(frmUserInactiveReLogin reloginInstance)
        {
            if (Status != null && Status.Equals("Exit") && reloginInstance != null)
            {
                // Cleared before Close so the next tick does not act on the same Status again.
                Status = null;
                // The lock left this window disabled, and a disabled window is not closed on
                // every system, so the exit question would not be asked.
                Enabled = true;
                Close();
                if (!exityesOrNo)
                {
                    // Stopped so the tick does not run while the lock is modal, then restarted
                    // after the nested checks return.
                    frmMainUpdateTimetimer.Stop();
                    reloginInstance.ShowDialog();
                    UserLogOutWrongPassword(reloginInstance);
                    ExitParent(reloginInstance);
                    frmMainUpdateTimetimer.Start();
                }
            }
        }

        /// <summary>
        /// Handles Status "Logged-Out" from the lock: clears it so it acts once, shows the message,
        /// then closes the main window.
        /// </summary>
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

        /// <summary>
        /// Notes each key press and mouse action for GetIdleTime, for systems that cannot report
        /// the last input time themselves.
        /// </summary>
        private class InputWatcher : IMessageFilter
        {
            /// <summary>
            /// The main form whose _lastInput field this filter updates.
            /// </summary>
            private readonly frmMain _main;

            public InputWatcher(frmMain main)
            {
                _main = main;
            }

            /// <summary>
            /// The filter takes effect only once registered with Application.AddMessageFilter; it
            /// then sees messages for every window on this thread before they are dispatched.
            /// </summary>
            public bool PreFilterMessage(ref Message m)
            {
                // WM_KEYDOWN..WM_SYSKEYUP and WM_MOUSEMOVE..WM_MOUSEWHEEL
                if ((m.Msg >= 0x100 && m.Msg <= 0x105) || (m.Msg >= 0x200 && m.Msg <= 0x20A))
                    _main._lastInput = DateTime.Now;
                // Returning false lets every message continue to its control, so the filter only
                // observes input.
                return false;
            }
        }

        /// <summary>
        /// Reads the user settings file written by the settings dialog. Every section starts at its
        /// defaults; a value that is missing or unreadable keeps the default, and a missing file gives
        /// the defaults.
        /// </summary>
        internal static AppSettings ReadUserSettings(string sFile)
        {
            // Every section is created up front, so callers never see a null section even when the
            // file is missing or empty.
            var settings = new AppSettings
            {
                GeneralSettings = new GeneralSettings(),
                SoundSettings = new SoundSettings(),
                FontSettings = new FontSettings(),
                MarketIndicesSettings = new MarketIndicesSettings(),
                PiBridgeSetting = new PiBridgeSettings(),
                OrderSettings = new OrderSettings(),
                ChartColorSettings = new ChartColorSettings()
            };
            if (!File.Exists(sFile))
                return settings;
            // A null XmlResolver keeps Load from fetching external DTDs or entities named in the
            // file.
            var doc = new System.Xml.XmlDocument { XmlResolver = null };
            try
            {
                doc.Load(sFile);
            }
            catch (Exception)
            {
                // A malformed file gives the full set of defaults, not a partial read.
                return settings;
            }
            if (doc.DocumentElement == null)
                return settings;
            var general = settings.GeneralSettings;
            var font = settings.FontSettings;
            var chart = settings.ChartColorSettings;
            var order = settings.OrderSettings;
            // Only direct children of the root are read; names match case-sensitively, unknown
            // names are ignored, and for a repeated name the last value wins.
            foreach (System.Xml.XmlNode node in doc.DocumentElement.ChildNodes)
            {
                var v = node.InnerText;
                // Only the exact text "True" counts as true; "true" or "1" reads as false.
                var flag = v == "True";
                // The try is per node, so one unreadable value keeps its default without affecting
                // the others.
                try
                {
                    switch (node.Name)
                    {
                        case "sessionExpiryTime": general.SessionExpiryTime = v; break;
                        case "DeActivatePiLockFlag": general.DeActivatePiLock = flag; break;
                        case "reconcilePromptFlag": general.ReconcilePrompt = flag; break;
                        case "alertPromptFlag": general.AlertPrompt = flag; break;
                        case "InQty": general.InQty = flag; break;
                        case "InLots": general.InLots = flag; break;
                        case "SnapQuoteResizeAuthorization": general.AuthorizeToResize = flag; break;
                        case "font": general.Font = v; break;
                        case "fontSize": general.Size = v; break;
                        // Parsing ignores case and accepts comma-joined names such as "Bold,
                        // Italic".
                        case "fontStyle": general.FontStyle = (System.Drawing.FontStyle)Enum.Parse(typeof(System.Drawing.FontStyle), v, true); break;
                        // FromHtml takes "#RRGGBB" forms or known colour names; anything else
                        // throws and the default colour stays.
                        case "fontColor": general.Color = System.Drawing.ColorTranslator.FromHtml(v); break;
                        case "saveChartsFlag": font.SaveCharts = flag; break;
                        case "SaveLayoutFlag": font.Layout = flag; break;
                        case "marketWatchFlag": font.MarketWatch = flag; break;
                        case "UpPrice": font.UpPriceColor = System.Drawing.ColorTranslator.FromHtml(v); break;
                        case "DownPrice": font.DownPriceColor = System.Drawing.ColorTranslator.FromHtml(v); break;
                        case "IntraDayInterval": font.IntraDayinterval = Convert.ToInt32(v); break;
                        case "alerts": settings.SoundSettings.Alerts = flag; break;
                        case "expertAdvisor": settings.SoundSettings.ExpertAdvisor = flag; break;
                        case "orderEvent": settings.SoundSettings.OrderEvent = flag; break;
                        case "showMarketIndices": settings.MarketIndicesSettings.ShowMarketIndices = flag; break;
                        case "MarketIndicesList":
                            // "EXCH:Name," repeated, or "null" for none, as the dialog writes it.
                            var map = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<string>>();
                            // "A:x,A:y,B:z" gives A to [x, y] and B to [z]. "null" and the empty
                            // piece after a trailing comma have no colon and are skipped, so
                            // "null" yields an empty map. Text after a second colon is dropped.
                            foreach (var entry in v.Split(','))
                            {
                                var part = entry.Split(':');
                                if (part.Length < 2) continue;
                                if (!map.ContainsKey(part[0])) map[part[0]] = new System.Collections.Generic.List<string>();
                                map[part[0]].Add(part[1]);
                            }
                            settings.MarketIndicesSettings.MarketIndicesMap = map;
                            break;
                        // This Enum.Parse is case-sensitive, so the stored text must match a
                        // member name exactly.
                        case "PiBridgeMode": settings.PiBridgeSetting.Mode = (PiBridgeAccessType)Enum.Parse(typeof(PiBridgeAccessType), v); break;
                        case "PiBridgeServer": settings.PiBridgeSetting.StartPiBridgeServerAutomatically = flag; break;
                        case "ProducttypeFO": order.ProducttypeFO = Convert.ToInt32(v); break;
                        case "ProducttypeCM": order.ProducttypeCM = Convert.ToInt32(v); break;
                        case "Ordertype": order.Ordertype = Convert.ToInt32(v); break;
                        case "OrderQty": order.OrderQty = flag; break;
                        case "DefaultQty": order.DefaultQty = flag; break;
                        case "DisQty": order.DisclosedQty = Convert.ToDouble(v); break;
                        case "OrderQtyFnO": order.OrderQtyFnO = Convert.ToDouble(v); break;
                        case "OrderQtyCM": order.OrderQtyCm = Convert.ToDouble(v); break;
                        case "ConfirmOrder": order.ConfirmOrder = flag; break;
                        case "TransactionPassword": order.TransactionPassword = flag; break;
                        case "UpTick": chart.UpTickColor = System.Drawing.ColorTranslator.FromHtml(v); break;
                        case "DownTick": chart.DownTickColor = System.Drawing.ColorTranslator.FromHtml(v); break;
                        case "ToolColor": chart.ToolColor = System.Drawing.ColorTranslator.FromHtml(v); break;
                        case "SemilogFlag": chart.SemilogScale = flag; break;
                        case "XGridFlag": chart.XGrid = flag; break;
                        case "YGridFlag": chart.YGrid = flag; break;
                        case "PanelSepFlag": chart.PanelSeparator = flag; break;
                        case "ThreeDFlag": chart.ThreeDStyle = flag; break;
                        case "DarvasBoxFlag": chart.DarvasBox = flag; break;
                        case "CrossHairFlag": chart.CrossHair = flag; break;
                        case "DataBoxFlag": chart.DataBox = flag; break;
                        case "DaySeparatorFlag": chart.DaySeparator = flag; break;
                        case "PivotLinesFlag": chart.PivotLines = flag; break;
                        case "BasicPivotFlag": chart.BasicPivot = flag; break;
                        case "CamarillaPivotFlag": chart.CamarillaPivot = flag; break;
                        case "FibonacciPivotFlag": chart.FibonacciPivot = flag; break;
                        case "WoodiesPivotFlag": chart.WoodiesPivot = flag; break;
                        case "QuickOrderPanelFlag": chart.QuickOrderPanel = flag; break;
                        case "ConfirmationQloFlag": chart.QloConfirm = flag; break;
                        case "DefaultTemplateFlag": chart.DefaultTemplate = flag; break;
                        case "EnableBtnSearch1Flag": chart.EnableBtnSearch1 = flag; break;
                        case "EnableBtnSearch2Flag": chart.EnableBtnSearch2 = flag; break;
                        case "EnableBtnSearch3Flag": chart.EnableBtnSearch3 = flag; break;
                        case "RboTemplate1Flag": chart.RboTemplate1 = flag; break;
                        case "RboTemplate2Flag": chart.RboTemplate2 = flag; break;
                        case "RboTemplate3Flag": chart.RboTemplate3 = flag; break;
                        case "TemplateAddress1Flag": chart.TemplateAddress1 = v; break;
                        case "TemplateAddress2Flag": chart.TemplateAddress2 = v; break;
                        case "TemplateAddress3Flag": chart.TemplateAddress3 = v; break;
                        case "ChartToolsThick": chart.ThickChartTools = Convert.ToInt32(v); break;
                        case "FloatingToolbar": chart.FloatingToolbar = flag; break;
                        case "QLimit": chart.QuickLimitOrder = flag; break;
                        case "VolumePanelFlag": chart.PanelVolume = flag; break;
                    }
                }
                catch (Exception)
                {
                }
            }
            return settings;
        }

        /// <summary>
        /// Puts the settings to work: the idle-lock time, lots or quantity, the market watch colours
        /// and font, and the indices menu. At start-up the market watches do not exist yet and read
        /// the settings themselves.
        /// </summary>
        internal void ApplyUserApplSettings(AppSettings settings, bool startup)
        {
            // Stored first, so later reads such as the lock check in the timer tick see the new
            // values.
            AppSettings = settings;
            double minutes;
            // Minutes are parsed with the invariant culture and turned into milliseconds: "2.5"
            // gives 150000. Unparsable text leaves Global.Timeout unchanged.
            if (double.TryParse(settings.GeneralSettings.SessionExpiryTime, NumberStyles.Float, CultureInfo.InvariantCulture, out minutes))
                Global.Timeout = (uint)(minutes * 60 * 1000);
            Global.InLotsFlag = settings.GeneralSettings.InLots;
            UpPrice = settings.FontSettings.UpPriceColor;
            DownPrice = settings.FontSettings.DownPriceColor;
            Global.MwupPrice = UpPrice;
            Global.MwdownPrice = DownPrice;
            mnuViewIndices.Checked = settings.MarketIndicesSettings.ShowMarketIndices;
            // At start-up nothing below runs, since no market watch exists yet.
            if (startup)
                return;
            float size;
            // A size that does not parse or is not positive falls back to 9 points.
            if (!float.TryParse(settings.GeneralSettings.Size, NumberStyles.Float, CultureInfo.InvariantCulture, out size) || size <= 0)
                size = 9;
            // One Font object is shared by every market watch grid.
            var mwFont = new System.Drawing.Font(settings.GeneralSettings.Font, size, settings.GeneralSettings.FontStyle);
            foreach (var marketWatch in _ddfUserMktWtchDictionary.Values)
            {
                marketWatch.dgvPrices.DefaultCellStyle.Font = mwFont;
                marketWatch.dgvPrices.DefaultCellStyle.ForeColor = settings.GeneralSettings.Color;
            }
        }

        /// <summary>
        /// Re-applies the window style to the market watches and, when charts is set, redraws every
        /// chart (after a template was applied to them).
        /// </summary>
        public void UpdateStyle(bool charts)
        {
            // Uses the current window style and the grid-lines menu state, so those must be set
            // before calling.
            foreach (var marketWatch in _ddfUserMktWtchDictionary.Values)
                marketWatch.UpdateGridColorsAndIcons(m_Style, mnuMWGridLines.Checked);
            if (!charts)
                return;
            // Charts are found by their client control's name, so only documents whose client is
            // named "ctlChart" are redrawn.
            foreach (var doc in m_DocMan.Documents.Where(doc => doc.Client != null && doc.Client.Name == "ctlChart"))
                ((ctlChart)doc.Client).StockChartX1.Update();
        }
        #endregion


        #region event handlers
        private void frmMain_Activated(object sender, EventArgs e)
        {
            // While a lock exists, activating the main window passes focus back to it.
            if (reLogin != null)
            {
                reLogin.BringToFront();
                reLogin.Focus();
            }
        }
        private void mnuVelviviaRegDetails_Click(object sender, CommandEventArgs e)
        {
            // GetInstance may return null, in which case nothing is shown.
            var frm = frmVelviviaRegAtSEBI.GetInstance();
            if (frm != null)
                frm.Show();

        }
        private void cmdOrderBook_Click(object sender, CommandEventArgs e)
        {
            // The toolbar commands below forward to their menu items so each action has a single
            // handler.
            mnuOrderbook.PerformClick();
        }

        /// <summary>
        /// Brings forward the document of the given title, or docks the control that create makes
        /// under that title when none is open.
        /// </summary>
        private void ShowDocument(string title, Func<Control> create)
        {
            // The title is the document's key: an exact text match, and with duplicates the first
            // found is used.
            var open = m_DocMan.Documents.FirstOrDefault(doc => doc.Text == title);
            if (open != null)
            {
                m_DocMan.ActiveDocument = open;
                return;
            }
            // The factory runs only when no document has the title, so the control is created once
            // per opened tab.
            var control = create();
            control.Dock = DockStyle.Fill;
            m_DockManager.DocumentManager.AddDocument(new NUIDocument(title, -1, control));
        }

        /// <summary>
        /// Shows the order book as a document; when it is already open its tab is brought forward.
        /// </summary>
        private void mnuOrderbook_Click(object sender, CommandEventArgs e)
        {
            ShowDocument("Order Book", () => OrderBook.GetInstance(this, m_ctlData));
        }

        /// <summary>
        /// Shows the positions window as a document; when it is already open its tab is brought
        /// forward.
        /// </summary>
        private void mnuRmsHoldings_Click(object sender, CommandEventArgs e)
        {
            ShowDocument("Positions", () => ctlHoldings.GetInstance(this, m_ctlData));
        }

        /// <summary>
        /// Opens the order sticker on the contract selected in the active market watch, if any.
        /// </summary>
        private void mnuOrderSticker_Click(object sender, CommandEventArgs e)
        {
            // m_ctlData is the active market watch; without one the command does nothing.
            if (m_ctlData == null) return;
            var sticker = frmSticker.Instance(m_ctlData, this);
            // The contract comes from the selected grid row; with no match the sticker still
            // opens, just without a contract set.
            var contract = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(m_ctlData.GetSelectedExchangeFromGrid(), m_ctlData.GetSelectedTrdSymbolFromGrid());
            if (contract != null)
                sticker.SetContract(contract);
            sticker.Show();
            sticker.Activate();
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

        /// <summary>
        /// Redraws the active chart after a mouse release on the main window; other document types
        /// are left alone.
        /// </summary>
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
            // NONE is what is returned when the service call or the parse fails.
            PiBridgeAccessType pibridgeState = PiBridgeAccessType.NONE;

            var evoService = new GALNOTIA.modulusfe.platform.Service();
            try
            {
                var activeProfile = Settings.Default.Username;
                // The service is queried with the client credentials under a key built from the
                // saved user name.
                var sResult = evoService.GetUserData(ClientID,
                                                    ClientPassword,
                                                    AdminLicenseKey,
                                                    "PiBridge Access: " + activeProfile);


                // Case-sensitive parse: the reply must be an exact member name or the catch keeps
                // NONE.
                pibridgeState = (PiBridgeAccessType)Enum.Parse(typeof(PiBridgeAccessType), sResult);
            }
            catch (Exception)
            {
            }

            return pibridgeState;
        }
        /// <summary>
        /// Opens the alerts log only when no document titled "Generated Alerts" is open; an open
        /// one is not brought forward.
        /// </summary>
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
            // Disabled while it runs so a second click cannot add a second alerts document; both
            // exits re-enable it.
            mnuGeneratedAlerts.Enabled = false;
            // The control is fetched before the open check, and when a document already exists it
            // is not added again.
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
        /// <summary>
        /// Locks the window on demand: unlike the timer path the lock is shown modelessly with the
        /// main window disabled, and the Status it sets is handled on later ticks.
        /// </summary>
        private void mnuFilePiLock_Click(object sender, CommandEventArgs e)
        {
            var iTime = GetIdleTime();
            // The window state is saved so it can be restored after the lock.
            Settings.Default.WindowState = WindowState;
            frmMainUpdateTimetimer.Stop();
            if (!(AppSettings.GeneralSettings.DeActivatePiLock))
            {
                reLogin = new frmUserInactiveReLogin(this, iTime);
                Enabled = false;
                reLogin.Show();
            }
            frmMainUpdateTimetimer.Start();
        }

        private void mnuSettings_Click(object sender, CommandEventArgs e)
        {
            using (var settings = new frmSettings(this))
            {
                // Modal over this window, and disposed when it closes.
                settings.ShowDialog(this);
            }
        }

        private void mnuScreeners_Click(object sender, CommandEventArgs e)
        {
            ShowDocument("Screeners", () => new ctlScreeners(this));
        }

        private void mnuTradeQA_Click(object sender, CommandEventArgs e)
        {
            var proc = new Process();

            try
            {
                // With UseShellExecute the link opens in whatever the system registers for it,
                // such as the default browser for a web address.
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




        /// <summary>
        /// Opens a BUY bracket order, allowed only when bracketorder is set. From a chart it uses
        /// the chart's contract; otherwise it uses the row selected in the market watch whose tab
        /// is active. BSE, spread, index, FUTIRT and series containing "UND" are turned away.
        /// </summary>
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

                // A popped-out chart is its own window, so the order form is kept on top of it.
                if (ct.PoppedOut)
                    orderform.TopMost = true;
                orderform.FrmBracketOrder(cont, "BUY", 1);
                orderform.Activate();
                return;
            }

            // m_ctlData is reset and bound to the market watch whose key plus " MW" equals the
            // active tab title, e.g. key "Main " matches tab "Main MW". If no tab matches it stays
            // null, which later handlers that read m_ctlData also see.
            m_ctlData = null;
            foreach (var data in _ddfUserMktWtchDictionary.Where(data => data.Key.Trim() + " MW" == m_ActiveDocument.Text))
            {
                m_ctlData = data.Value;
                break;
            }
            if (m_ctlData == null)
                return;
            selectedExchange = m_ctlData.GetSelectedExchangeFromGrid();
            // checkExchange lets null through, so the empty-or-null test that follows still guards
            // the lookup.
            if (!checkExchange(selectedExchange)) return;
            if (String.IsNullOrEmpty(selectedExchange))
                return;
            selectedtrdsymbol = m_ctlData.GetSelectedTrdSymbolFromGrid();
            var contract = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(selectedExchange, selectedtrdsymbol);
            if (contract.StrSeries == "FUTIRT" || contract.StrSeries.Contains("UND"))
            {
                return;
            }
            // This overload takes no contract; the order form is then filled from
            // frmOrder.ContractObj.
            var order = m_ctlData.CreateOrderWindow("BUY");
            if (order == null) return;

            order.FrmBracketOrder(frmOrder.ContractObj, "BUY", 1);
            order.Activate();
        }




        /// <summary>
        /// Null passes; any exchange whose upper-cased name contains "BSE" gets a message and is
        /// refused.
        /// </summary>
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
        /// <summary>
        /// Opens a SELL bracket order through the same chart and market watch paths and the same
        /// refusals as the BUY handler.
        /// </summary>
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

            // Only an empty string stops here; a null exchange goes on to the contract lookup.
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





        /// <summary>
        /// Each colour command opens the colour dialog seeded with the chart's current colour and
        /// assigns what it returns; with no active chart nothing happens.
        /// </summary>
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
            // Gradient changes are followed by an explicit redraw so the new background shows at
            // once.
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
