using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GALNOTIA.DataFeed;

namespace GALNOTIA.User_Controls
{
    /// <summary>
    /// A price alert on one contract: it fires once, on the first tick whose last price reaches the
    /// alert price from the side the condition names.
    /// </summary>
    public class PriceAlert
    {
        public Contract Contract;
        /// <summary>
        /// "&gt;=" fires when the price rises to the alert price, "&lt;=" when it falls to it.
        /// </summary>
        public string Condition;
        public double Price;
        public DateTime SetAt;

        public bool IsMet(double ltp)
        {
            return Condition == ">=" ? ltp >= Price : ltp <= Price;
        }
    }

    /// <summary>
    /// The "Alert Manager" document: holds the price alerts that have not fired yet, checks them
    /// against every tick, and lets the user remove them. One instance serves the whole session, so
    /// alerts are checked whether or not the document is open.
    /// </summary>
    public partial class ctlAlertManager : UserControl
    {
        private static ctlAlertManager _instance;
        private readonly frmMain _main;
        private readonly DDFDataManager _ctlData;
        private readonly List<PriceAlert> _alerts = new List<PriceAlert>();
        private readonly object _lock = new object();

        private ctlAlertManager(frmMain main, DDFDataManager ctlData)
        {
            _main = main;
            _ctlData = ctlData;
            InitializeComponent();
            _main.DataApi.MarketDataUpdate += DataApi_MarketDataUpdate;
        }

        public static ctlAlertManager GetInstance(frmMain main, DDFDataManager ctlData)
        {
            if (_instance == null || _instance.IsDisposed)
                _instance = new ctlAlertManager(main, ctlData);
            return _instance;
        }

        /// <summary>The alerts still waiting, oldest first.</summary>
        public PriceAlert[] Alerts
        {
            get
            {
                lock (_lock)
                    return _alerts.ToArray();
            }
        }

        public void AddAlert(PriceAlert alert)
        {
            lock (_lock)
                _alerts.Add(alert);
            var row = dgvAlerts.Rows[dgvAlerts.Rows.Add()];
            row.Tag = alert;
            row.Cells["colSymbol"].Value = alert.Contract.StrTrdSymbol;
            row.Cells["colExchange"].Value = alert.Contract.Exchange;
            row.Cells["colCondition"].Value = "Price " + alert.Condition;
            row.Cells["colPrice"].Value = alert.Price;
            row.Cells["colSetAt"].Value = alert.SetAt.ToString("dd-MM-yyyy HH:mm:ss");
        }

        public void RemoveAlert(PriceAlert alert)
        {
            lock (_lock)
                _alerts.Remove(alert);
            foreach (DataGridViewRow row in dgvAlerts.Rows)
            {
                if (row.Tag == alert)
                {
                    dgvAlerts.Rows.Remove(row);
                    break;
                }
            }
        }

        /// <summary>
        /// Ticks may come from the feed's own thread; alerts that are met are taken out of the list
        /// here, so each fires once, and are reported on the window's thread.
        /// </summary>
        private void DataApi_MarketDataUpdate(DDFDataManager.PriceUpdate update)
        {
            if (update == null) return;
            var ltp = update.Divisor > 0 ? update.Price / update.Divisor : update.Price;
            if (ltp <= 0) return;
            List<PriceAlert> fired;
            lock (_lock)
            {
                fired = _alerts.Where(a => a.Contract.Exchange == update.Exchange && a.Contract.Token == update.Token && a.IsMet(ltp)).ToList();
                foreach (var alert in fired)
                    _alerts.Remove(alert);
            }
            if (fired.Count == 0) return;
            Action report = () =>
            {
                foreach (var alert in fired)
                    Fire(alert, ltp);
            };
            if (_main.InvokeRequired)
                _main.BeginInvoke(report);
            else
                report();
        }

        private void Fire(PriceAlert alert, double ltp)
        {
            RemoveAlert(alert);
            _main.AlreadyOpenGenerateAlert();
            ctlAlertsLog.GetInstance(_main, _ctlData).AddLog(alert, ltp);
            if (_main.AppSettings.SoundSettings.Alerts)
                ctlAlertsLog.PlayAlertSound();
            if (_main.AppSettings.GeneralSettings.AlertPrompt)
                MessageBox.Show(ctlAlertsLog.Describe(alert, ltp), Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow row in dgvAlerts.SelectedRows.Cast<DataGridViewRow>().ToList())
                RemoveAlert((PriceAlert)row.Tag);
        }

        private void btnRemoveAll_Click(object sender, EventArgs e)
        {
            foreach (var alert in Alerts)
                RemoveAlert(alert);
        }
    }
}
