/*
 * Keeps a session-wide log of fired price alerts, newest row first. ctlAlertManager reaches it
 * through GetInstance, then calls AddLog for the row and the static Describe and PlayAlertSound to
 * prompt the user. The text from Describe serves both as the Message cell and as the prompt.
 */
using System;
using System.Windows.Forms;

namespace GALNOTIA.User_Controls
{
    /// <summary>
    /// The "Generated Alerts" document: one line per alert that fired, newest first. One instance
    /// serves the whole session, so the log is kept while its document is closed.
    /// </summary>
    public partial class ctlAlertsLog : UserControl
    {
        private static ctlAlertsLog _instance;
        private readonly frmMain _main;
        private readonly DDFDataManager _ctlData;

        private ctlAlertsLog(frmMain main, DDFDataManager ctlData)
        {
            _main = main;
            _ctlData = ctlData;
            InitializeComponent();
        }

        public static ctlAlertsLog GetInstance(frmMain main, DDFDataManager ctlData)
        {
            // A disposed instance is replaced by a new, empty one, so rows logged before disposal
            // are lost. While an instance lives, the main and ctlData passed by later calls are
            // ignored.
            if (_instance == null || _instance.IsDisposed)
                _instance = new ctlAlertsLog(main, ctlData);
            return _instance;
        }

        public void AddLog(PriceAlert alert, double ltp)
        {
            // Inserting one row at index 0 and then reading Rows[0] keeps the newest entry on top.
            dgvAlertsLog.Rows.Insert(0, 1);
            var row = dgvAlertsLog.Rows[0];
            // The time comes from Global.LatestCurrentTime, not from the tick that met the alert.
            row.Cells["colTime"].Value = Global.LatestCurrentTime.ToString("dd-MM-yyyy HH:mm:ss");
            row.Cells["colSymbol"].Value = alert.Contract.StrTrdSymbol;
            row.Cells["colExchange"].Value = alert.Contract.Exchange;
            row.Cells["colCondition"].Value = "Price " + alert.Condition + " " + alert.Price;
            row.Cells["colLTP"].Value = ltp;
            row.Cells["colMessage"].Value = Describe(alert, ltp);
        }

        internal static string Describe(PriceAlert alert, double ltp)
        {
            // Example: symbol X on exchange E with alert ">=" 100 and ltp 101.5 gives "X (E)
            // traded at 101.5, alert price >= 100".
            return alert.Contract.StrTrdSymbol + " (" + alert.Contract.Exchange + ") traded at " + ltp + ", alert price " + alert.Condition + " " + alert.Price;
        }

        /// <summary>Plays Res\alert.wav without waiting for it.</summary>
        internal static void PlayAlertSound()
        {
            UnmanagedMethods.PlaySound(Application.StartupPath + "\\Res\\alert.wav", 0, (int)(UnmanagedMethods.SoundFlags.FILENAME | UnmanagedMethods.SoundFlags.ASYNC));
        }

        private void btnClear_Click(object sender, EventArgs e)
        {
            dgvAlertsLog.Rows.Clear();
        }
    }
}
