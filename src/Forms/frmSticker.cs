/*
 * Keeps one order-entry window for the whole process. Instance creates it on first use or after it
 * is disposed; the constructor copies the exchanges and starts a half-second timer. Each pick
 * fills the next box: exchange, then instrument, then symbol. An option instrument enables expiry,
 * strike and type, and a future enables expiry only. These picks narrow the trading symbol list
 * taken from the main form's contract dictionary. The trading symbol chosen there becomes
 * _contract, which the timer prices onto the buy and sell buttons and PlaceOrder validates, prices
 * and sends. Instrument and symbol lists are read once per key and cached.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using PriceUpdate = GALNOTIA.DDFDataManager.PriceUpdate;
using GALNOTIA.DataFeed;
using System.Drawing.Text;
using Nevron.UI.WinForm.Controls;
using System.Drawing.Design;

namespace GALNOTIA.Forms
{
    public partial class frmSticker : NForm
    {
        /// <summary>
        /// Holds markers "INST_" plus exchange and "SYM_" plus exchange, underscore and instrument.
        /// Each list is read from the data manager's tables at most once for each window.
        /// </summary>
        private readonly Dictionary<string, bool> _listsBuilt = new Dictionary<string, bool>();
        private readonly Dictionary<string, object[]> _instName = new Dictionary<string, object[]>();
        /// <summary>
        /// Keyed by exchange, underscore and instrument. An entry is added together with its "SYM_"
        /// marker, and the handler indexes it directly, so a marker must never exist without its
        /// entry.
        /// </summary>
        private readonly Dictionary<string, object[]> _symbols = new Dictionary<string, object[]>();
        private readonly DDFDataManager _mCtlData;
        /// <summary>
        /// The one window handed out by Instance; it is replaced only after it has been disposed.
        /// </summary>
        private static frmSticker _instance;

        private frmMain _main;
        private Contract _contract;
        /// <summary>
        /// The latest snapshot from GetLastPriceAndVolume; both the timer and PlaceOrder overwrite
        /// it.
        /// </summary>
        private PriceUpdate _priceUpdate;

        private frmSticker(DDFDataManager ctlData, frmMain main)
        {
        
            InitializeComponent();
            _mCtlData = ctlData;
            _main = main;
            // Index 0 of the product list is "Limit".
            cboProduct.SelectedIndex = 0;
            timer1.Start();
            // Exchanges are copied from the data manager's exchange box with duplicates skipped;
            // this box sorts them itself.
            foreach (string item in _mCtlData.cboExng.Items)
            {
                if (!cboExng.Items.Contains(item))
                    cboExng.Items.Add(item);
            }
        }

        /// <summary>
        /// While the window is alive, the arguments of later calls are ignored, so the first data
        /// manager and main form stay in use.
        /// </summary>
        public static frmSticker Instance(DDFDataManager ctlData, frmMain main)
        {
            if (_instance == null || _instance.IsDisposed)
            {
                _instance = new frmSticker(ctlData, main);
            }

            return _instance;
        }

        /// <summary>
        /// Keeps the contract for pricing and orders and walks the pick-lists to it, so the
        /// trading symbol box shows it.
        /// </summary>
        public void SetContract(Contract contract)
        {
            // Each assignment raises SelectedIndexChanged, which repopulates the boxes below it.
            // The assignments therefore go in the same order: exchange, instrument, symbol,
            // expiry, then strike.
            cboExng.SelectedItem = contract.Exchange;
            cboInstName.SelectedItem = contract.StrSeries;
            cboSymbol.SelectedItem = contract.StrSymbolName;
            if (cboExpiry.Enabled)
                cboExpiry.SelectedItem = contract.StrExpiryDate;
            if (cboStrike.Enabled)
            {
                cboStrike.SelectedItem = contract.StrikePrice;
                // Needs a non-empty option type when strikes are enabled; its first letter is
                // matched against the "X", "P" and "C" items.
                cboType.SelectedItem = contract.StrOptionType.Substring(0, 1);
            }
            // The refill selects index 0, and its handler may make that first entry _contract. The
            // next line selects the requested symbol, and _contract is then set explicitly.
            FillTrdSymbolComboBox();
            cboTrdSymbol.SelectedItem = contract.StrTrdSymbol;
            _contract = contract;
        }

        private void PopulateStrikePrice()
        {
            if (cboSymbol.Text == "") { return; }
                // The selection is cleared before the items go. The key adds the expiry to the
                // symbol key, e.g. exchange A, instrument OPTX, symbol S and expiry E give
                // "A_NORMAL_OPTX_S_E".
                cboStrike.SelectedIndex = -1;
                cboStrike.Items.Clear();
                int i = 0;
                List<double> list = new List<double>();
                object[] obj = new object[100000];
                string key = cboExng.Text + "_NORMAL_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text;
                if (DDFDataManager.Strike.ContainsKey(key))
                {
                    foreach (var strike in DDFDataManager.Strike[key])
                    {
                        obj[i++] = strike;
                    }
                }
                // The buffer is trimmed to the i strikes actually found, so an unknown key gives
                // an empty list.
                Array.Resize(ref obj, i);
                cboStrike.Items.AddRange(obj);
                if (cboStrike.Items.Count > 0)
                {
                    // Selecting the first strike fires cboStrike_SelectedIndexChanged, which
                    // refills the trading symbols.
                    cboStrike.SelectedIndex = 0;
                }
        
        }

        private void PopulateExpiry()
        {
      
            if (cboSymbol.Text == "") { return; }
               cboExpiry.SelectedIndex = -1;
                cboExpiry.Items.Clear();
                int i = 0;
                List<string> defaultexpdates = new List<string>();
                object[] obj = new object[100];
                DateTime dt = DateTime.Now;
                string currentMonthExpiry = "";
                string key = cboExng.Text + "_NORMAL_" + cboInstName.Text + "_" + cboSymbol.Text;
                if (DDFDataManager.Expiry.ContainsKey(key))
                {
                    // The expiry lists are kept sorted by date, so the first one is the nearest.
                    foreach (var expiry in DDFDataManager.Expiry[key])
                    {
                        if (i == 0) currentMonthExpiry = expiry;
                        obj[i++] = expiry;
                    }
                }
                Array.Resize(ref obj, i);
                cboExpiry.Items.AddRange(obj);
                if (cboExpiry.Items.Count > 0)
                {
                    // Selecting the nearest expiry fires cboExpiry_SelectedIndexChanged, which
                    // refills the strikes or the trading symbols.
                    cboExpiry.SelectedItem = currentMonthExpiry;
                }
        }

        private void PopulateInstrumentComboboxBasedOnExchange()
        {
            // Each exchange change resets the boxes below it. Expiry, strike and type stay
            // disabled until an instrument enables them, and type index 0 is "X".
            cboInstName.Enabled = true;
            cboInstName.SelectedIndex = -1;          

            cboSymbol.Enabled = true;
            cboSymbol.SelectedIndex = -1;

            cboType.Enabled = false;
            cboType.SelectedIndex = 0;

            cboStrike.Enabled = false;
            cboStrike.SelectedIndex = -1;

            cboExpiry.Enabled = false;
            cboExpiry.SelectedIndex = -1;
           
            // The instrument list for an exchange is built only on its first selection; later
            // selections reuse the array in _instName.
            if (!_listsBuilt.ContainsKey("INST_" + cboExng.Text))
            {
                _listsBuilt.Add("INST_" + cboExng.Text, true);
                int i = 0;
                List<string> list = new List<string>();
                if (DDFDataManager.InstName.ContainsKey(cboExng.Text + "_NORMAL"))
                {
                    list = DDFDataManager.InstName[cboExng.Text + "_NORMAL"];
                }
                object[] obj = new object[list.Count];
                foreach (var inst in list)
                {
                    obj[i++] = inst;
                }
                Array.Resize(ref obj, i);
                _instName.Add(cboExng.Text, obj);
            }
            cboInstName.Items.Clear();
            cboSymbol.Items.Clear();
            cboStrike.Items.Clear();
            cboExpiry.Items.Clear();
            cboInstName.Items.AddRange(_instName[cboExng.Text]);
            if (cboInstName.Items.Count > 0)
            {
                // Selecting the first instrument fires cboInstName_SelectedIndexChanged, which
                // fills the symbols.
                cboInstName.SelectedIndex = 0;
            }
            // Cash exchanges (named "cm" of old, NSE and BSE now) then try to select "EQ" over the
            // index-0 default.
            if (cboExng.Text.Contains("cm") || cboExng.Text == "NSE" || cboExng.Text == "BSE")
            {
                cboInstName.SelectedItem = "EQ";
            }
           
        }

        private void cboExng_SelectedIndexChanged(object sender, EventArgs e)
        {
            PopulateInstrumentComboboxBasedOnExchange();
        }

        private void cboInstName_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            // Uses the same build-once pattern as the instruments, keyed by exchange and
            // instrument.
            if (!_listsBuilt.ContainsKey("SYM_" + cboExng.Text + "_" + cboInstName.Text))
            {
                _listsBuilt.Add("SYM_" + cboExng.Text + "_" + cboInstName.Text, true);
                int i = 0;
                List<string> list = new List<string>();
                if (DDFDataManager.Symbols.ContainsKey(cboExng.Text + "_NORMAL_" + cboInstName.Text))
                {
                    list = DDFDataManager.Symbols[cboExng.Text + "_NORMAL_" + cboInstName.Text];
                }
                object[] obj = new object[list.Count];
                foreach (var symbol in list)
                {
                    obj[i++] = symbol;
                }
                Array.Resize(ref obj, i);
                _symbols.Add(cboExng.Text + "_" + cboInstName.Text, obj);
            }
            cboSymbol.Items.Clear();
            cboSymbol.Items.AddRange(_symbols[cboExng.Text + "_" + cboInstName.Text]);

            // Options are names starting "OPT" or containing "IO" or "SO", and futures are names
            // starting "FUT" or containing "IF" or "SF". Any other instrument keeps the states set
            // when the exchange was chosen, with all three boxes disabled.
            if (cboInstName.Text.StartsWith("OPT") || cboInstName.Text.Contains("IO") || cboInstName.Text.Contains("SO"))
            {
                cboStrike.Enabled = true;
                cboType.Enabled = true;
                cboExpiry.Enabled = true;
            }
            else if (cboInstName.Text.StartsWith("FUT") || cboInstName.Text.Contains("IF") || cboInstName.Text.Contains("SF"))
            {
                cboStrike.Enabled = false;
                cboType.Enabled = false;
                cboExpiry.Enabled = true;
            }

        }

        /// <summary>
        /// Lists the trading symbols of the chosen exchange, instrument and symbol; futures keep
        /// only the chosen expiry, options also the chosen strike and type ("C" or "P").
        /// </summary>
        private void FillTrdSymbolComboBox()
        {
            cboTrdSymbol.Items.Clear();
            if (_main.ContractDictionary.ContainsKey(cboExng.Text))
            {
                foreach (var contract in _main.ContractDictionary[cboExng.Text].Values)
                {
                    // Enabled boxes decide which filters apply: expiry for futures and options,
                    // and strike and type only for options.
                    if (contract.StrSeries != cboInstName.Text || contract.StrSymbolName != cboSymbol.Text) continue;
                    if (cboExpiry.Enabled && contract.StrExpiryDate != cboExpiry.Text) continue;
                    // The type is matched by prefix, so "C" accepts any option type that starts
                    // with "C".
                    if (cboStrike.Enabled && (contract.StrikePrice != cboStrike.Text || contract.StrOptionType == null || !contract.StrOptionType.StartsWith(cboType.Text))) continue;
                    cboTrdSymbol.Items.Add(contract.StrTrdSymbol);
                }
            }

            if (cboTrdSymbol.Items.Count > 0)
            {
                // Selecting the first entry fires cboTrdSymbol_SelectedIndexChanged, which makes
                // it the current contract.
                cboTrdSymbol.SelectedIndex = 0;
            }
        }
            

        private void cboSymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboInstName.Text.StartsWith("FUT") 
                || cboInstName.Text.StartsWith("OPT") 
                || cboInstName.Text.Contains("IF") 
                || cboInstName.Text.Contains("SF") 
                || cboInstName.Text.Contains("IO") 
                || cboInstName.Text.Contains("SO"))
            {
                PopulateExpiry();
            }
            if (cboInstName.Text.StartsWith("OPT") || cboInstName.Text.Contains("IO") || cboInstName.Text.Contains("SO"))
            {
                PopulateStrikePrice();
            }
            // Cash exchanges have no expiry or strike step, so the trading symbols are listed as
            // soon as the symbol is chosen.
            if (cboExng.Text.Contains("cm") || cboExng.Text == "NSE" || cboExng.Text == "BSE")
            {
                FillTrdSymbolComboBox();
            }
        }

        private void cboExpiry_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Futures need only the expiry to list their trading symbols.
            if (cboInstName.Text == "IF" || cboInstName.Text == "SF" || cboInstName.Text.StartsWith("FUT"))
            {
                FillTrdSymbolComboBox();
            }
            // Strikes are listed per expiry, so an option's strikes follow the chosen expiry.
            else if (cboStrike.Enabled)
            {
                PopulateStrikePrice();
            }
        }

        private void cboStrike_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The trading symbols are rebuilt for the new strike with the current expiry and type.
            cboTrdSymbol.Items.Clear();
            try
            {
                Convert.ToDouble(cboStrike.Text);
            }
            catch { }
            FillTrdSymbolComboBox();

            if (cboTrdSymbol.Items.Count > 0)
            {
                cboTrdSymbol.SelectedIndex = 0;
            }
            cboType.SelectedItem = cboType.Text;
        }

        private void cboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            cboTrdSymbol.Items.Clear();
            try
            {
                Convert.ToDouble(cboStrike.Text);
            }
            catch { }
            FillTrdSymbolComboBox();

            if (cboTrdSymbol.Items.Count > 0)
            {
                cboTrdSymbol.SelectedIndex = 0;
            }
            cboType.SelectedItem = cboType.Text;
        }

        /// <summary>
        /// Validates quantity against the lot size, maps the product to a price type, picks the
        /// limit price and, once confirmed, sends the order to the broker. Without a contract
        /// nothing is placed; a quantity that does not convert shows the integer message.
        /// </summary>
        private void PlaceOrder(string buysell)
        {
            string priceType = "L";
            string login = UserProfile.LoginId;
            int qty = 0;
            if (_contract == null)
            {
                MessageBox.Show("Choose a trading symbol first", "Order Sticker");
                return;
            }
            try
            {
                // Non-numeric text, empty text and values beyond the int range all throw here and
                // end in the integer message below.
                qty = Convert.ToInt32(quantityTb.Text);
                // Integer division, e.g. lot 50 and qty 120 give i = 2 and remainder 20, which is
                // rejected. Qty 150 passes; 0 or less does not. A lot size of 0 counts as 1.
                int lot = _contract.LLotSize > 0 ? _contract.LLotSize : 1;
                int i = qty / lot;
                if (qty <= 0 || qty - (i * lot) > 0)
                {
                    MessageBox.Show("Quantity must be above 0 and a multiple of Lot size, Lot size = " + lot, "Order Sticker");
                    quantityTb.SelectAll();
                    quantityTb.Focus();
                    return;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Quantity should be a valid integer");
                quantityTb.SelectAll();
                quantityTb.Focus();
                return;
            }
           
            // Any other product text keeps the default "L".
            switch (cboProduct.Text)
            {
                case "Limit":
                    priceType = "L";
                    break;
                case "Market":
                    priceType = "MKT";
                    break;
            }
            double price=0;
            _priceUpdate = _mCtlData.GetLastPriceAndVolume(_contract);
            // A limit buy takes the ask and a limit sell takes the bid, scaled by the feed divisor
            // as the square-off does. Market orders keep price at 0.
            if (priceType == "L" && _priceUpdate.Divisor > 0)
            {
                if (buysell == "B")
                {
                    // Here the ask is divided but not rounded, e.g. ask 123456 with divisor 100
                    // sends 1234.56.
                    price = _priceUpdate.Ask / _priceUpdate.Divisor;
                }
                else
                {
                    price = _priceUpdate.Bid / _priceUpdate.Divisor;
                }
            }
            // Confirmation comes after validation and pricing; answering No sends nothing and logs
            // nothing.
            if (MessageBox.Show("Place " + cboProduct.Text + " order with quantity = " + qty, "Order Sticker", MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;
            // Cash exchanges trade delivery (CNC), the others carry forward (NRML).
            string product = (_contract.Exchange == "NSE" || _contract.Exchange == "BSE") ? "CNC" : "NRML";
            // The token is converted to an int and the price to a decimal, and the validity is
            // always "DAY".
            Ray.RayApi.Instance(Global.data_server, Global.feed_server).PlaceOrder(_contract.Exchange, "DAY", buysell == "B" ? "BUY" : "SELL", priceType == "L" ? "LIMIT" : "MARKET", qty, 0, Convert.ToInt32(_contract.Token), 0, product, Convert.ToDecimal(price), "web");
            // The log entry is written after the order call returns and records the exchange,
            // symbol, login, product, side, quantity and price.
            DataManager.LogFile("[" + DateTime.Now + "] [" + _contract.Exchange + "] [" + _contract.StrTrdSymbol + "] [" + login + "] [" + product + "] [" + (buysell == "B" ? "BUY" : "SELL") + "] [" + qty + "] [" + price + "] [0] [0]", "OrderLogFile");
        }
          
        private void buyButton_Click(object sender, EventArgs e)
        {
            PlaceOrder("B");
        }

        private void sellButton_Click(object sender, EventArgs e)
        {
            PlaceOrder("S");
        }
       

        private void cboTrdSymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The label shows the picked text even when no contract is found for it.
            label1.Text = cboTrdSymbol.Text;
            // The picked symbol becomes the contract that is priced and ordered, and its quotes
            // are subscribed.
            var contract = _mCtlData.ReturnContractGivenExcgAndTrdSymbol(cboExng.Text, cboTrdSymbol.Text);
            // AddSymbol runs only when the contract actually changes, so picking the same symbol
            // again adds nothing.
            if (contract != null && contract != _contract)
            {
                _contract = contract;
                _mCtlData.AddSymbol(contract);
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Runs every 500 ms; nothing is priced until a contract exists, the window is visible
            // and a trading symbol is shown.
            if (_contract == null) return;
            if (!Visible || cboTrdSymbol.Text == "") return;
            _priceUpdate = _mCtlData.GetLastPriceAndVolume(_contract);
            
            if (_priceUpdate.DivFormat == null) return;
            // Buy shows the ask and sell shows the bid, each rounded to Precision digits, e.g.
            // 123456 / 100 at precision 1 gives 1234.6.
            buyButton.Text = String.Format(_priceUpdate.DivFormat, Math.Round(_priceUpdate.Ask / _priceUpdate.Divisor, _priceUpdate.Precision));
            sellButton.Text = String.Format(_priceUpdate.DivFormat,Math.Round(_priceUpdate.Bid / _priceUpdate.Divisor, _priceUpdate.Precision));
        }

      
    }
}
