/*
 * Keeps one Script Properties window and fills it with a contract's fields as name and value rows
 * in a two-column list view. GetInstance creates the window, or replaces a disposed one, and then
 * refills it through ShowContract. Because every field goes through Add, a null value shows as an
 * empty cell. Numbers are formatted with the invariant culture, and a tick size or circuit limit
 * of zero or below is left blank.
 */
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using Nevron.UI.WinForm.Controls;

namespace GALNOTIA.Forms
{
    /// <summary>
    /// The static details of one contract, as the contract master gives them: exchange, symbols,
    /// series, expiry, strike, lot, tick size, circuit limits, multiplier and precision.
    /// </summary>
    public class frmScriptProperties : NForm
    {
        /// <summary>
        /// Shared by every caller, so a second request refills the window that is already open
        /// instead of opening another.
        /// </summary>
        private static frmScriptProperties _instance;

        private readonly ListView lvProperties;
        private Contract _contract;

        /// <summary>
        /// The one Script Properties window, showing <paramref name="contract"/>; null when there is
        /// no contract to show.
        /// </summary>
        public static frmScriptProperties GetInstance(Contract contract, frmMain main)
        {
            // A null contract returns null without creating a window, so callers must check the
            // result before showing it.
            if (contract == null)
                return null;
            // A closed window is disposed and cannot be shown again, so it is replaced by a new
            // one.
            if (_instance == null || _instance.IsDisposed)
                _instance = new frmScriptProperties(main);
            _instance.ShowContract(contract);
            return _instance;
        }

        private frmScriptProperties(frmMain main)
        {
            // The list view is built here in code and filled by ShowContract.
            lvProperties = new ListView
            {
                Name = "lvProperties",
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                HeaderStyle = ColumnHeaderStyle.Nonclickable
            };
            // The two column widths add up to 320, which fits inside the 330-wide client area.
            lvProperties.Columns.Add("Property", 130);
            lvProperties.Columns.Add("Value", 190);
            Controls.Add(lvProperties);
            Text = "Script Properties";
            ClientSize = new Size(330, 380);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            // The owner is set only when the window is created. A later call with a different main
            // form keeps the first owner.
            if (main != null)
                Owner = main;
        }

        /// <summary>The contract shown.</summary>
        public Contract ContractData
        {
            get { return _contract; }
        }

        private void ShowContract(Contract contract)
        {
            _contract = contract;
            Text = "Script Properties: " + contract.StrTrdSymbol;
            // BeginUpdate and EndUpdate hold back redrawing while the rows are rebuilt. Clearing
            // first stops rows from a previously shown contract from piling up.
            lvProperties.BeginUpdate();
            lvProperties.Items.Clear();
            Add("Exchange", contract.Exchange);
            Add("Trading symbol", contract.StrTrdSymbol);
            Add("Symbol", contract.StrSymbolName);
            Add("Series", contract.StrSeries);
            Add("Instrument type", contract.StrInstType);
            // An empty or null market type is shown as NORMAL.
            Add("Market type", string.IsNullOrEmpty(contract.MarketType) ? "NORMAL" : contract.MarketType);
            Add("Expiry", contract.StrExpiryDate);
            Add("Strike price", contract.StrikePrice);
            Add("Option type", contract.StrOptionType);
            Add("Token", contract.Token);
            Add("Lot size", contract.LLotSize.ToString(CultureInfo.InvariantCulture));
            // A tick size of zero or less is shown as an empty cell, not as "0"; the circuit
            // limits below follow the same rule.
            Add("Tick size", contract.LTickSize > 0 ? contract.LTickSize.ToString(CultureInfo.InvariantCulture) : "");
            Add("Upper circuit", contract.Hpr > 0 ? contract.Hpr.ToString(CultureInfo.InvariantCulture) : "");
            Add("Lower circuit", contract.Lpr > 0 ? contract.Lpr.ToString(CultureInfo.InvariantCulture) : "");
            Add("Multiplier", contract.LMultiplier.ToString(CultureInfo.InvariantCulture));
            Add("Precision", contract.LPrecision.ToString(CultureInfo.InvariantCulture));
            lvProperties.EndUpdate();
        }

        private void Add(string name, string value)
        {
            // A null value becomes an empty string, so every row has both cells.
            lvProperties.Items.Add(new ListViewItem(new[] { name, value ?? "" }));
        }
    }
}
