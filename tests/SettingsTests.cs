using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using GALNOTIA.Forms;
using GALNOTIA.User_Controls;
using Xunit;
using static GALNOTIA.Tests.TestApp;

namespace GALNOTIA.Tests
{
    /// <summary>
    /// Settings (frmSettings, Res\userSettings.xml read at start), the screen lock, the SEBI details,
    /// screeners, price alerts and the start-up configuration read from Global.winser.
    /// </summary>
    public class SettingsTests
    {
        #region helpers

        private static string UserFile
        {
            // Built with backslashes, so the path is Windows-only.
            get { return Application.StartupPath + "\\Res\\userSettings.xml"; }
        }

        /// <summary>The settings dialog, loaded, showing the named page.</summary>
        private static frmSettings Settings(string page)
        {
            // A new dialog on each call, shown so that its controls are created and loaded.
            var form = new frmSettings(Main);
            form.Show();
            // First throws if no page carries that text.
            form.tabSettings.SelectedTab = form.tabSettings.TabPages.Cast<TabPage>().First(p => p.Text == page);
            return form;
        }

        /// <summary>Serves the given paths on a free loopback port, as the update server does.</summary>
        private static HttpListener Serve(Dictionary<string, byte[]> files, out string host)
        {
            // Binding to port 0 lets the operating system choose a free port; the probe is stopped
            // so HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            host = "127.0.0.1:" + port;
            var listener = new HttpListener();
            // HttpListener prefixes must end with a slash.
            listener.Prefixes.Add("http://" + host + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        // Blocks until a request arrives or the listener stops.
                        var ctx = listener.GetContext();
                        byte[] body;
                        // Unknown paths get 404, and body stays null, so nothing is written.
                        ctx.Response.StatusCode = files.TryGetValue(ctx.Request.Url.AbsolutePath, out body) ? 200 : 404;
                        if (body != null) ctx.Response.OutputStream.Write(body, 0, body.Length);
                        ctx.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        /// <summary>A zip of the named entries, each holding text, written with the framework's zip classes (ZipArchiveMode.Create is 1).</summary>
        private static byte[] Zip(string text, params string[] names)
        {
            var zip = new MemoryStream();
            // Loads the compression assembly by name and finds ZipArchive by reflection, then
            // creates it with leaveOpen set to true so the MemoryStream stays usable after
            // disposal.
            var zipType = Assembly.Load("System.IO.Compression, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089").GetType("System.IO.Compression.ZipArchive");
            using (dynamic archive = Activator.CreateInstance(zipType, zip, Enum.ToObject(zipType.Assembly.GetType("System.IO.Compression.ZipArchiveMode"), 1), true))
            {
                // Every entry holds the same text.
                foreach (var name in names)
                    using (var writer = new StreamWriter((Stream)archive.CreateEntry(name).Open()))
                        writer.Write(text);
            }
            // Taken after the archive is disposed, because disposal writes the zip's central
            // directory.
            return zip.ToArray();
        }

        #endregion

        [Fact]
        public void AppliedPagesAreWrittenAndReadBackAtStart()
        {
            TestApp.Ui(() =>
            {
                try
                {
                    using (var form = Settings("General"))
                    {
                        // Apply on General, Apply on Sound, then OK on the market watch page:
                        // every page's change must be saved, not only the page shown at OK.
                        form.SessionExpiryTextBox.Text = "45";
                        form.nInLotsRBtn.Checked = true;
                        form.btnApply.PerformClick();
                        form.tabSettings.SelectedTab = form.tabSound;
                        form.nCheckBoxAlerts.Checked = false;
                        form.btnApply.PerformClick();
                        form.tabSettings.SelectedTab = form.tabMarketWatch;
                        form.cboIntradayInterval.SelectedItem = "5";
                        form.btnOK.PerformClick();
                        // OK closes and disposes the dialog.
                        Assert.True(form.IsDisposed);
                    }
                    // 45 minutes in milliseconds is 2,700,000.
                    Assert.Equal(45u * 60 * 1000, Global.Timeout);
                    Assert.True(Global.InLotsFlag);
                    // Read straight from the saved file rather than from the live settings.
                    var read = frmMain.ReadUserSettings(UserFile);
                    Assert.Equal("45", read.GeneralSettings.SessionExpiryTime);
                    Assert.True(read.GeneralSettings.InLots);
                    Assert.False(read.SoundSettings.Alerts);
                    Assert.Equal(5, read.FontSettings.IntraDayinterval);
                    // Values that were never touched are written with their defaults.
                    Assert.True(read.ChartColorSettings.XGrid);
                    Assert.Equal(new[] { "Nifty 50" }, read.MarketIndicesSettings.MarketIndicesMap["NSE"]);
                    // A dialog opened afresh must load the saved value.
                    using (var again = Settings("General"))
                        Assert.Equal("45", again.SessionExpiryTextBox.Text);
                }
                finally
                {
                    File.Delete(UserFile);
                    // With the file gone, ReadUserSettings gives the defaults, and applying them
                    // resets the live state for later tests.
                    Main.ApplyUserApplSettings(frmMain.ReadUserSettings(UserFile), false);
                }
                // 600 minutes, the default expiry, shows the reset took effect.
                Assert.Equal(600u * 60 * 1000, Global.Timeout);
            });
        }

        [Fact]
        public void RestoreDefaultsPutsBackTheShippedValues()
        {
            TestApp.Ui(() =>
            {
                using (var form = Settings("General"))
                {
                    form.SessionExpiryTextBox.Text = "45";
                    form.DeActivatePiLockCheckBox.Checked = true;
                    // The confirmation is answered Yes.
                    var texts = Dialogs(() => form.generalRestoreDefaultBTN.PerformClick(), "Yes");
                    Assert.Contains("Do you want to restore default general settings?", texts);
                    // Restore resets both the dialog and the live AppSettings, without Apply.
                    Assert.Equal("600", form.SessionExpiryTextBox.Text);
                    Assert.False(form.DeActivatePiLockCheckBox.Checked);
                    Assert.True(form.nInQtyRBtn.Checked);
                    Assert.Equal("600", Main.AppSettings.GeneralSettings.SessionExpiryTime);
                    form.tabSettings.SelectedTab = form.tabBridge;
                    form.nMockTradeBtn.Checked = true;
                    // Restoring the bridge page turns mock trading back into semi-automatic live
                    // trading.
                    Dialogs(() => form.PiBridgeSettingsDefaultBtn.PerformClick(), "Yes");
                    Assert.True(form.nLiveSemiAutoTradeBtn.Checked);
                    Assert.Equal(PiBridgeAccessType.SEMIAUTO, Main.AppSettings.PiBridgeSetting.Mode);
                }
            });
        }

        [Fact]
        public void SessionExpiryEmptyOrBelowTenMinutesAndMultiplierBelowOneAreRefused()
        {
            TestApp.Ui(() =>
            {
                try
                {
                    using (var form = Settings("General"))
                    {
                        // 5 minutes is refused, the box is corrected to 10, and the saved value
                        // stays 600.
                        form.SessionExpiryTextBox.Text = "5";
                        var texts = Dialogs(() => form.btnApply.PerformClick());
                        Assert.Equal(new[] { "Can not set system locking time below 10 minutes" }, texts);
                        Assert.Equal("10", form.SessionExpiryTextBox.Text);
                        Assert.Equal("600", Main.AppSettings.GeneralSettings.SessionExpiryTime);
                        // An empty box gets the same message and correction.
                        form.SessionExpiryTextBox.Text = "";
                        texts = Dialogs(() => form.btnApply.PerformClick());
                        Assert.Equal(new[] { "Can not set system locking time below 10 minutes" }, texts);
                        Assert.Equal("10", form.SessionExpiryTextBox.Text);
                        form.tabSettings.SelectedTab = form.tabOrder;
                        // In the same Apply, the F&O multiplier of 0.5 is refused and reset to 1,
                        // while the cash multiplier of 3 is kept, with one message only.
                        form.nOrderQtyTextBoxFnO.Text = "0.5";
                        form.nOrderQtyTextBoxCM.Text = "3";
                        texts = Dialogs(() => form.btnApply.PerformClick());
                        Assert.Equal(new[] { "Multiplier should not be less than 1 or empty!" }, texts);
                        Assert.Equal(1, Main.AppSettings.OrderSettings.OrderQtyFnO);
                        Assert.Equal("1", form.nOrderQtyTextBoxFnO.Text);
                        Assert.Equal(3, Main.AppSettings.OrderSettings.OrderQtyCm);
                    }
                }
                finally
                {
                    File.Delete(UserFile);
                    Main.ApplyUserApplSettings(frmMain.ReadUserSettings(UserFile), false);
                }
            });
        }

        [Fact]
        public void LockRefusesAWrongPasswordAndUnlocksWithTheRightOne()
        {
            TestApp.Ui(() =>
            {
                // With the lock deactivated in the settings, Lock leaves the main window usable.
                Main.AppSettings.GeneralSettings.DeActivatePiLock = true;
                Main.mnuFilePiLock.PerformClick();
                Main.AppSettings.GeneralSettings.DeActivatePiLock = false;
                Assert.True(Main.Enabled);
                // No lock form is created while the lock is deactivated.
                Assert.Null(Main.reLogin);

                Main.mnuFilePiLock.PerformClick();
                var lockForm = Main.reLogin;
                Assert.True(lockForm.Visible);
                // The main window stays disabled while it is locked.
                Assert.False(Main.Enabled);
                var password = (TextBox)Field(lockForm, "ReloginAccountPwdTXB");
                var continueButton = (Button)Field(lockForm, "ReloginContinueBTN");
                password.Text = "wrong";
                continueButton.PerformClick();
                Assert.Equal("Invalid password", ((Label)Field(lockForm, "validationLBL")).Text);
                // Main.Count goes to 1 after the wrong entry and back to 0 on unlock.
                Assert.Equal(1, Main.Count);
                // A wrong entry leaves the close guard armed: any other close is refused.
                lockForm.Close();
                Assert.False(lockForm.IsDisposed);
                Assert.False(Main.Enabled);
                // The right password for the test account is demo.
                password.Text = "demo";
                continueButton.PerformClick();
                // Unlocking disposes the lock form and clears Main.reLogin.
                Assert.True(lockForm.IsDisposed);
                Assert.True(Main.Enabled);
                Assert.Null(Main.reLogin);
                Assert.Equal(0, Main.Count);
            });
        }

        [Fact]
        public void IdleTimeOverTheSessionExpiryLocksAndFurtherInputDoesNotLogOut_ButTwoMoreIdleHoursDo()
        {
            TestApp.Ui(() =>
            {
                var timeout = Global.Timeout;
                var shown = 0;
                try
                {
                    // A timeout of 0 means any idle time is over the expiry, so one tick of the
                    // main timer shows the idle lock.
                    Global.Timeout = 0;
                    // Each idle lock form that opens is unlocked with the password; exactly one
                    // must be shown.
                    Dialogs(() => Call(Main, "frmMainUpdateTimetimer_Tick", Main.frmMainUpdateTimetimer, EventArgs.Empty), null, form =>
                    {
                        if (!(form is frmUserInactiveReLogin)) return;
                        shown++;
                        ((TextBox)Field(form, "ReloginAccountPwdTXB")).Text = "demo";
                        ((Button)Field(form, "ReloginContinueBTN")).PerformClick();
                    });
                }
                finally
                {
                    // Restored in finally so that a failed assertion does not leave the timeout at
                    // 0.
                    Global.Timeout = timeout;
                }
                Assert.Equal(1, shown);
                Assert.Null(Main.reLogin);
                Assert.True(Main.Enabled);

                // Exit on the idle lock asks whether to exit; No brings the same lock back.
                var exits = 0;
                List<string> texts;
                try
                {
                    Global.Timeout = 0;
                    // Message boxes are answered No. The callback acts on the visible modal idle
                    // lock: first it presses Exit, then, once the lock is back, it unlocks.
                    texts = Dialogs(() => Call(Main, "frmMainUpdateTimetimer_Tick", Main.frmMainUpdateTimetimer, EventArgs.Empty), "No", null, () =>
                    {
                        var form = Application.OpenForms.OfType<frmUserInactiveReLogin>().FirstOrDefault(f => f.Visible && f.Modal);
                        if (form == null) return;
                        if (exits++ == 0)
                        {
                            ((Button)Field(form, "frmMainExitPIBTN")).PerformClick();
                            return;
                        }
                        ((TextBox)Field(form, "ReloginAccountPwdTXB")).Text = "demo";
                        ((Button)Field(form, "ReloginContinueBTN")).PerformClick();
                    });
                }
                finally
                {
                    Global.Timeout = timeout;
                }
                // Only one exit question is asked.
                Assert.Equal(new[] { "Do you want to exit GALNOTIA?" }, texts);
                // A count of 2 shows the lock came back after No and was then unlocked.
                Assert.Equal(2, exits);
                Assert.Null(Main.reLogin);
                Assert.True(Main.Enabled);

                // Locked after three hours idle; the user has moved since, so the idle time is
                // below that snapshot: the two-hour logout must not fire.
                using (var lockForm = new frmUserInactiveReLogin(Main, 3 * 3600 * 1000))
                {
                    Dialogs(() => Call(lockForm, "PiLockedTimer_Tick", null, EventArgs.Empty));
                    Assert.False(Main.sessionInvalidFlag);
                    Assert.False(Main.IsDisposed);
                }

                // Two more idle hours under File > Lock log out: the lock closes and so does the
                // main window (kept open here by the test alone, as the other tests use it).
                var closes = 0;
                // Cancels the main form's closing and counts the attempts.
                FormClosingEventHandler keep = (s, e) => { closes++; e.Cancel = true; };
                Main.FormClosing += keep;
                try
                {
                    Main.mnuFilePiLock.PerformClick();
                    var lockForm = Main.reLogin;
                    // Backdates the last input by three hours, past the two hours allowed after
                    // locking.
                    SetField(Main, "_lastInput", DateTime.Now.AddHours(-3));
                    Assert.Equal(new[] { "GALNOTIA logged out. Please re-login." }, Dialogs(() => Call(lockForm, "PiLockedTimer_Tick", null, EventArgs.Empty)));
                    Assert.True(lockForm.IsDisposed);
                    Assert.Null(Main.reLogin);
                    // Resets the input time, then the next main timer tick must try to close the
                    // main form, which keep cancels.
                    SetField(Main, "_lastInput", DateTime.Now);
                    Call(Main, "frmMainUpdateTimetimer_Tick", Main.frmMainUpdateTimetimer, EventArgs.Empty);
                    Assert.True(closes > 0);
                }
                finally
                {
                    // Clears the logged-out flag, detaches the handler and enables the main form
                    // again for later tests.
                    Main.sessionInvalidFlag = false;
                    Main.FormClosing -= keep;
                    Main.Enabled = true;
                }
            });
        }

        [Fact]
        public void SebiDetailsShowTheBrokersRegistrationNumbers()
        {
            TestApp.Ui(() =>
            {
                var form = frmVelviviaRegAtSEBI.GetInstance();
                form.Show();
                var text = ((RichTextBox)Field(form, "regAtSebirtb")).Text;
                // Closed before the assertions, so a failure does not leave the window open.
                form.Close();
                Assert.Contains("NSE CM: INB231390627", text);
                Assert.Contains("NSE F&O: INF231390627", text);
                Assert.Contains("SEBI Regn. No. 46025", text);
            });
        }

        [Fact]
        public void ScreenerListsGainersAndLosersOfTheChosenIndexAndPeriod()
        {
            var screener = TestApp.Ui(() => new ctlScreeners(Main));
            // Done when no refresh is running and the update time label is visible.
            Func<bool> done = () => !(bool)Field(screener, "_refreshing") && screener.LblTimeUpdate.Visible;
            // Reads the day change column of every row as a number.
            Func<List<double>> changes = () => TestApp.Ui(() => screener.ScreenersDataGridView.Rows.Cast<DataGridViewRow>()
                .Select(r => double.Parse((string)r.Cells["dgvDaysPerChange"].Value)).ToList());
            Assert.True(TestApp.Ui(() => screener.cboPredefinedIndex.Text == "Nifty50" && screener.cboDays.Text == "1 Day"));
            // Choosing another period starts a refresh, so the test waits for it.
            TestApp.Ui(() => screener.cboDays.SelectedIndex = 5);
            Assert.True(TestApp.WaitFor(done));
            Assert.StartsWith("Last Updated Time : ", TestApp.Ui(() => screener.LblTimeUpdate.Text));
            var gainers = changes();
            // Index 1 switches the list to losers.
            TestApp.Ui(() => screener.cboGainerLoser.SelectedIndex = 1);
            Assert.True(TestApp.WaitFor(done));
            var losers = changes();
            // Gainers must be positive and in descending order, losers negative and ascending,
            // with between 1 and 10 rows in both lists together.
            Assert.All(gainers, c => Assert.True(c > 0));
            Assert.All(losers, c => Assert.True(c < 0));
            Assert.Equal(gainers.OrderByDescending(c => c), gainers);
            Assert.Equal(losers.OrderBy(c => c), losers);
            Assert.InRange(gainers.Count + losers.Count, 1, 10);
            // Disposed on the UI thread, where it was created.
            TestApp.Ui(() => screener.Dispose());
        }

        [Fact]
        public void PriceAlertFiresOnATickIntoGeneratedAlertsAndLeavesTheManager()
        {
            TestApp.Ui(() =>
            {
                // The test expects this token to resolve to ITC-EQ.
                var contract = Main.m_ctlData.ReturnContractGivenExchangeAndToken("NSE", "1006");
                var manager = ctlAlertManager.GetInstance(Main, Main.m_ctlData);
                var log = ctlAlertsLog.GetInstance(Main, Main.m_ctlData);
                var logged = log.dgvAlertsLog.Rows.Count;
                // Created with 450.00 as its starting price text, then 460 is typed before the
                // alert is set.
                using (var form = new frmBasicAlert(contract, Main, "450.00") { ContractData = contract })
                {
                    form.Show();
                    form.txtPrice.Text = "460";
                    form.btnSetAlert.PerformClick();
                }
                var alert = manager.Alerts.Single(a => a.Contract == contract);
                Assert.Equal(">=", alert.Condition);
                Assert.Equal(460, alert.Price);
                // Feeds a price update straight into the manager's market data handler.
                Action<double> tick = price => Call(manager, "DataApi_MarketDataUpdate", new DDFDataManager.PriceUpdate { Exchange = "NSE", Token = "1006", Price = price, Divisor = 1 });
                // Just below 460, so the alert stays.
                tick(459.95);
                Assert.Contains(alert, manager.Alerts);
                // Just above 460, so the alert fires, leaves the manager, and adds one row to the
                // log.
                tick(460.05);
                Assert.DoesNotContain(alert, manager.Alerts);
                Assert.Equal(logged + 1, log.dgvAlertsLog.Rows.Count);
                // The newest log entry is at row 0.
                Assert.Equal("ITC-EQ", log.dgvAlertsLog.Rows[0].Cells["colSymbol"].Value);
                Assert.Equal(460.05, log.dgvAlertsLog.Rows[0].Cells["colLTP"].Value);
                // Firing opens the Generated Alerts document.
                Assert.NotNull(Main.m_DocMan.GetDocumentByText("Generated Alerts"));
                // A later tick adds no row, because the alert is gone.
                tick(470);
                Assert.Equal(logged + 1, log.dgvAlertsLog.Rows.Count);
            });
        }

        [Fact]
        public void AlertManagerListsAlertsAndRemovesTheChosenOne()
        {
            TestApp.Ui(() =>
            {
                // The menu item docks the alert manager as the Alert Manager document.
                Main.mnuAlertManager.PerformClick();
                var manager = Main.ctlAlertManager;
                Assert.Same(manager, Main.m_DocMan.GetDocumentByText("Alert Manager").Client);
                var contract = Main.m_ctlData.ReturnContractGivenExchangeAndToken("NSE", "1001");
                // Levels of 99999 and 1 keep both alerts from firing while the test runs.
                var high = new PriceAlert { Contract = contract, Condition = ">=", Price = 99999, SetAt = DateTime.Now };
                var low = new PriceAlert { Contract = contract, Condition = "<=", Price = 1, SetAt = DateTime.Now };
                manager.AddAlert(high);
                manager.AddAlert(low);
                // Each grid row carries its alert in Tag.
                var row = manager.dgvAlerts.Rows.Cast<DataGridViewRow>().Single(r => r.Tag == high);
                // The condition is shown with a Price prefix.
                Assert.Equal("Price >=", row.Cells["colCondition"].Value);
                manager.dgvAlerts.ClearSelection();
                row.Selected = true;
                // Removes only the selected row's alert.
                Call(manager, "btnRemove_Click", null, EventArgs.Empty);
                Assert.DoesNotContain(high, manager.Alerts);
                Assert.Contains(low, manager.Alerts);
                // Remove all empties both the list and the grid.
                Call(manager, "btnRemoveAll_Click", null, EventArgs.Empty);
                Assert.Empty(manager.Alerts);
                Assert.Equal(0, manager.dgvAlerts.Rows.Count);
            });
        }

        [Fact]
        public void ExcelUpdate_FillsTheExcelTradingFolder_AndTheMenuListsTheServedWorkbook()
        {
            // The build makes this folder beside GALNOTIA.exe; the test host runs from its own folder.
            var folder = Directory.CreateDirectory(Path.Combine(Application.StartupPath, "ExcelTrading")).FullName;
            string host;
            var listener = Serve(new Dictionary<string, byte[]>
            {
                { "/updater/chart1.txt", Encoding.ASCII.GetBytes("excel#1#12/11/2026\n") },
                { "/upload/Excel/excel.zip", Zip("Exchange,Symbol,Qty\n", "Orders.xls") }
            }, out host);
            // Saved so that the finally block can point back to the real server.
            var winser = Global.winser;
            try
            {
                Global.winser = host;
                TestApp.Ui(() =>
                {
                    // Reading the start-up configuration fetches from winser, which now points at
                    // the local listener.
                    Call(Main, "ReadStartupConfiguration");
                    Main.MasterExcelLoaded = false;
                    Main.DisplayExcelTrading();
                    // The served workbook must be listed under the Excel trading menu.
                    Assert.Contains("Orders.xls", Main.mnuExcelTrading.Commands.Select(c => c.Properties.Text));
                });
            }
            finally
            {
                Global.winser = winser;
                listener.Close();
                // Deletes the unpacked files, leaving the folder itself in place.
                foreach (var file in Directory.GetFiles(folder)) File.Delete(file);
            }
        }

        [Fact]
        public void StartUpConfigurationIsReadFromTheServedChartFileAndStocksAreUpdated()
        {
            var stocks = Path.Combine(Application.StartupPath, "Res", "Data", "Stocks");
            var backup = Path.Combine(Path.GetTempPath(), "stocks-" + Guid.NewGuid().ToString("N"));
            // Backs up every workspace file under Stocks to a unique temporary folder, keeping
            // relative paths, because the served zip overwrites them.
            foreach (var file in Directory.GetFiles(stocks, "*.workspace", SearchOption.AllDirectories))
            {
                var copy = backup + file.Substring(stocks.Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(file, copy);
            }
            string host;
            var listener = Serve(new Dictionary<string, byte[]>
            {
                { "/updater/chart1.txt", Encoding.ASCII.GetBytes("NSE#09:05#15:25 MCX#10:00#23:00 td#12/11/2026 pd#12/10/2026 stocks#1#1/1/2099\n") },
                { "/updater/new-3/Stocks.zip", Zip("1001\n1005\n", "NSE/Nifty50.workspace", "BSE/BSEIT.workspace") },
                { "/updater/version.txt", Encoding.ASCII.GetBytes("99.0.0") }
            }, out host);
            var winser = Global.winser;
            // Captured so that the finally block can restore its session times.
            var api = Main.DataApi;
            try
            {
                Global.winser = host;
                TestApp.Ui(() => Call(Main, "ReadStartupConfiguration"));
                // The NSE times and the MCX end time are taken from the served file.
                Assert.Equal("09:05", api._nsebseStartTime);
                Assert.Equal("15:25", api._nsebseEndTime);
                Assert.Equal("23:00", api._mcxEndTime);
                Assert.Equal(new DateTime(2026, 12, 11), Field(Main, "ChartCurrentMarketFetchDate"));
                Assert.Equal(new DateTime(2026, 12, 10), Field(Main, "ChartPreviousMarketFetchDate"));
                // The zip is unpacked over Stocks, replacing the workspace text.
                Assert.Equal("1001\n1005\n", File.ReadAllText(Path.Combine(stocks, "NSE", "Nifty50.workspace")));
                // BSE must hold only the served workspace.
                Assert.Equal(new[] { "BSEIT.workspace" }, Directory.GetFiles(Path.Combine(stocks, "BSE")).Select(Path.GetFileName));
                // The downloaded zip is removed after unpacking.
                Assert.False(File.Exists(Path.Combine(stocks, "Stocks.zip")));
                // The served version.txt is reported as an available update.
                var texts = TestApp.Ui(() => Dialogs(() => Global.UpdateApp(true)));
                Assert.Equal(new[] { "Version 99.0.0 is available." }, texts);

                // Without a server the code's own failure path runs and nothing changes.
                listener.Stop();
                // Set to a known value, so an unchanged value shows nothing was read.
                api._nsebseStartTime = "09:15";
                TestApp.Ui(() => Call(Main, "ReadStartupConfiguration"));
                Assert.Equal("09:15", api._nsebseStartTime);
                texts = TestApp.Ui(() => Dialogs(() => Global.UpdateApp(true)));
                // Without the server, the update check reports that it cannot reach it.
                Assert.Equal(new[] { "Update server not reachable." }, texts);
            }
            finally
            {
                Global.winser = winser;
                listener.Close();
                // Puts back the session times the test changed.
                api._nsebseStartTime = "09:15";
                api._nsebseEndTime = "15:30";
                api._mcxEndTime = "23:30";
                // Removes the unpacked folders entirely, then copies the backups back over Stocks.
                foreach (var dir in new[] { "NSE", "BSE" })
                    if (Directory.Exists(Path.Combine(stocks, dir))) Directory.Delete(Path.Combine(stocks, dir), true);
                foreach (var file in Directory.GetFiles(backup, "*", SearchOption.AllDirectories))
                {
                    var target = stocks + file.Substring(backup.Length);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target, true);
                }
                // Deletes the temporary backup once it has been restored.
                Directory.Delete(backup, true);
            }
        }
    }
}
