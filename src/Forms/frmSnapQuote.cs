/*
 * Shows a live quote for one contract in a window. The ContractData setter registers the contract
 * with the data manager, fills the symbol box from the main form's contract dictionary and draws
 * the last known quote at once. Feed ticks arrive through the main form's data API event. They are
 * filtered by an exchange and token key and passed to the UI thread with BeginInvoke, where
 * ShowQuote writes the labels. Picking another symbol goes through the same setter, which removes
 * the previous contract by its key. Closing the form detaches the handler and removes the shown
 * contract.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using GALNOTIA.DataFeed;
using GALNOTIA.Properties;
namespace GALNOTIA.Forms
{
    /// <summary>
    /// The quote of one contract: last price, change, open, high, low, close, volume, bid and ask,
    /// updated by every tick of the contract. The symbol box switches the window to another
    /// contract of the same exchange.
    /// </summary>
    public partial class frmSnapQuote : NForm
    {
        private static Dictionary<string, Dictionary<string, Position>> _positionDictionary = new Dictionary<string, Dictionary<string, Position>>();

        private readonly DDFDataManager _marketWatch;
        private readonly frmMain _main;
        private Contract _contract;
        /// <summary>
        /// Exchange and token joined by an underscore, e.g. exchange "NSE" with token 22 gives
        /// "NSE_22". Both the removal from the data manager and the tick filter compare against
        /// this key, so it must always change together with _contract.
        /// </summary>
        private string _key;
        /// <summary>
        /// True while FillSymbols rebuilds the box, so the SelectedIndexChanged events raised by
        /// the rebuild do not switch contracts partway through.
        /// </summary>
        private bool _filling;

        public frmSnapQuote(DDFDataManager marketWatch, Contract contract, frmMain main)
        {
            InitializeComponent();
            _marketWatch = marketWatch;
            _main = main;
            // The handler is attached before a contract is set; until ContractData sets _key,
            // every tick is ignored. It is detached again in FormClosed.
            _main.DataApi.MarketDataUpdate += DataApi_MarketDataUpdate;
            ContractData = contract;
        }

        /// <summary>The contract shown. Setting it fills the symbol box and the last known quote,
        /// and keeps the contract's feed on while it is shown.</summary>
        public Contract ContractData
        {
            get { return _contract; }
            set
            {
                // Setting the contract already shown does nothing, so its feed entry is not
                // removed and added again.
                if (value == _contract)
                    return;
                // The old contract is removed with the old _key, so this has to run before _key is
                // overwritten.
                if (_contract != null)
                    _marketWatch.RemoveSymbolBasedOnExngToken(_key);
                _contract = value;
                _key = value == null ? null : value.Exchange + "_" + value.Token;
                // Null only releases the old contract; the title, symbol box and labels keep their
                // previous contents.
                if (value == null)
                    return;
                _marketWatch.AddSymbol(value);
                // The title uses the display name from Global.ExchangeMap when the exchange code
                // is mapped, and the raw code otherwise.
                Text = "SnapQuote: " + (Global.ExchangeMap.ContainsKey(value.Exchange) ? Global.ExchangeMap[value.Exchange] : value.Exchange) + ", " + value.StrTrdSymbol;
                FillSymbols(value);
                // The last stored values are drawn immediately, so the window is not blank until
                // the next tick; a null or incomplete result shows dashes.
                ShowQuote(_marketWatch.GetLastPriceAndVolume(value));
            }
        }

        private void FillSymbols(Contract contract)
        {
            _filling = true;
            cboSymbol.BeginUpdate();
            cboSymbol.Items.Clear();
            Dictionary<string, Contract> contracts;
            // If the exchange has no entry, the box holds only the current contract's symbol.
            if (_main.ContractDictionary.TryGetValue(contract.Exchange, out contracts))
            {
                var symbols = new List<string>();
                foreach (var pair in contracts)
                {
                    if (!string.IsNullOrEmpty(pair.Value.StrTrdSymbol))
                        symbols.Add(pair.Value.StrTrdSymbol);
                }
                symbols.Sort(StringComparer.OrdinalIgnoreCase);
                cboSymbol.Items.AddRange(symbols.ToArray());
            }
            // Adding a missing current symbol lets SelectedItem land on it, e.g. when the exchange
            // had no dictionary entry.
            if (!cboSymbol.Items.Contains(contract.StrTrdSymbol))
                cboSymbol.Items.Add(contract.StrTrdSymbol);
            cboSymbol.SelectedItem = contract.StrTrdSymbol;
            cboSymbol.EndUpdate();
            lblExchange.Text = contract.Exchange;
            _filling = false;
        }

        private void cboSymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_filling || _contract == null || cboSymbol.SelectedItem == null)
                return;
            // A symbol with no contract on this exchange leaves the shown contract unchanged.
            Contract contract = _marketWatch.ReturnContractGivenExcgAndTrdSymbol(_contract.Exchange, cboSymbol.SelectedItem.ToString());
            if (contract != null)
                ContractData = contract;
        }

        /// <summary>Raised on the feed thread for every tick; ticks of the shown contract are shown.</summary>
        private void DataApi_MarketDataUpdate(DDFDataManager.PriceUpdate pu)
        {
            // Ticks of other contracts are dropped here, on the feed thread, before anything is
            // posted to the UI thread.
            if (pu == null || _key == null || pu.Exchange + "_" + pu.Token != _key)
                return;
            if (IsDisposed || !IsHandleCreated)
                return;
            BeginInvoke(new MethodInvoker(() =>
            {
                // This is checked again on the UI thread because the form may have closed or
                // switched contracts after the tick was posted; a stale tick is dropped.
                if (!IsDisposed && pu.Exchange + "_" + pu.Token == _key)
                    ShowQuote(pu);
            }));
        }

        private void ShowQuote(DDFDataManager.PriceUpdate pu)
        {
            // Without a format or with a zero divisor, no price can be scaled, so every value
            // label shows a dash and the time is cleared.
            if (pu == null || pu.DivFormat == null || pu.Divisor == 0)
            {
                foreach (Label value in new[] { lblLast, lblChange, lblOpen, lblHigh, lblLow, lblClose, lblVolume, lblBid, lblAsk, lblAtp })
                    value.Text = "-";
                lblTime.Text = "";
                return;
            }
            // Raw prices are divided by the feed divisor and rounded to Precision digits, e.g.
            // 123456 / 100 at precision 1 gives 1234.6, which DivFormat then formats.
            double last = Math.Round(pu.Price / pu.Divisor, pu.Precision);
            double close = Math.Round(pu.ClosePrice / pu.Divisor, pu.Precision);
            lblLast.Text = string.Format(pu.DivFormat, last);
            lblOpen.Text = string.Format(pu.DivFormat, Math.Round(pu.OpenPrice / pu.Divisor, pu.Precision));
            lblHigh.Text = string.Format(pu.DivFormat, Math.Round(pu.HighPrice / pu.Divisor, pu.Precision));
            lblLow.Text = string.Format(pu.DivFormat, Math.Round(pu.LowPrice / pu.Divisor, pu.Precision));
            lblClose.Text = string.Format(pu.DivFormat, close);
            lblVolume.Text = pu.Volume.ToString("N0");
            lblBid.Text = string.Format(pu.DivFormat, Math.Round(pu.Bid / pu.Divisor, pu.Precision)) + " x " + pu.BidSize;
            lblAsk.Text = string.Format(pu.DivFormat, Math.Round(pu.Ask / pu.Divisor, pu.Precision)) + " x " + pu.AskSize;
            lblAtp.Text = string.Format(pu.DivFormat, Math.Round(pu.AvgPrice / pu.Divisor, pu.Precision));
            // The change is shown only with a nonzero close, which avoids dividing by zero. For
            // example, last 105 and close 100 give change 5 and "(5.00%)" in green, and the last
            // price takes the same colour.
            if (close != 0)
            {
                double change = last - close;
                lblChange.Text = string.Format(pu.DivFormat, change) + " (" + (change / close * 100).ToString("0.00") + "%)";
                lblChange.ForeColor = change > 0 ? Color.Green : change < 0 ? Color.Red : SystemColors.ControlText;
                lblLast.ForeColor = lblChange.ForeColor;
            }
            else
            {
                // The colours of the change and last labels are left as the previous tick set
                // them.
                lblChange.Text = "N.A";
            }
            // A default DateTime means the tick carried no trade time, so the time label is left
            // empty.
            lblTime.Text = pu.TradeDateTime == default(DateTime) ? "" : pu.TradeDateTime.ToString("dd/MM/yyyy HH:mm:ss");
        }

        private void frmSnapQuote_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The window position is stored on every close, for the next window.
            Settings.Default.LastPositionSnapQuote = Location;
        }

        private void frmSnapQuote_FormClosed(object sender, FormClosedEventArgs e)
        {
            _main.DataApi.MarketDataUpdate -= DataApi_MarketDataUpdate;
            if (_contract != null)
                _marketWatch.RemoveSymbolBasedOnExngToken(_key);
            _contract = null;
            _key = null;
        }
    }
}
