using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using GALNOTIA.User_Controls;
using PriceUpdate = GALNOTIA.DDFDataManager.PriceUpdate;

namespace GALNOTIA.Forms
{
    public partial class frmOrder
    {
        /// <summary>The kinds of order the window places; each has its own branch in Submit.</summary>
        public enum BrodOrderType { NormalOrder, CoverOrder, AmoOrder, BracketOrder, TwoLegOrder, ThreeLegOrder }

        private static frmOrder _instance;

        /// <summary>The contract the window orders; callers read it after CreateOrderWindow.</summary>
        public static Contract ContractObj;

        /// <summary>The last quote of ContractObj (a fresh one with no price when none came yet).</summary>
        public static PriceUpdate PriceObj;

        private readonly frmMain main;
        private readonly DDFDataManager m_ctlData;
        private readonly Dictionary<string, Dictionary<string, Contract>> _contractDictionary;
        private string _strategyname = "";
        private BrodOrderType _brodOrderType = BrodOrderType.NormalOrder;
        private Order OrderObjModifyOnly;
        private bool openorderwindow;

        private frmOrder(DDFDataManager ctlData, frmMain main)
        {
            InitializeComponent();
            m_ctlData = ctlData;
            this.main = main;
            _contractDictionary = main.ContractDictionary;
            ctlContract2Leg.Contracts = _contractDictionary;
            ctlContract3Leg.Contracts = _contractDictionary;
            // Validity must have a selection before the first exchange change reads it.
            cboValidity.SelectedIndex = 0;
            cbo2lOrder.SelectedIndex = 0;
            foreach (object item in m_ctlData.cboExng.Items)
            {
                if (!cboExng.Items.Contains(item))
                    cboExng.Items.Add(item);
            }
            if (!string.IsNullOrEmpty(UserProfile.LoginId))
            {
                cboClientCode.Items.Add(UserProfile.LoginId);
                cboClientCode.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// The one order window. A closed window is disposed, and the next call builds a new one
        /// for the given market watch and main window; otherwise the arguments are ignored.
        /// </summary>
        public static frmOrder GetInstance(DDFDataManager ctlData, frmMain main)
        {
            if (_instance == null || _instance.IsDisposed)
            {
                _instance = new frmOrder(ctlData, main);
            }
            return _instance;
        }

        public void FrmNewOrder(Contract contract, string buySell, int qty)
        {
            FrmNewOrder(contract, buySell, qty, null, false);
        }

        /// <summary>
        /// Shows the window for a new order of the contract (null leaves the pickers for the user)
        /// on the side "BUY" or "SELL" in any case. The product is chosen when the exchange offers
        /// it, otherwise the saved default stays. afterMarket opens it as an after-market order.
        /// </summary>
        public void FrmNewOrder(Contract contract, string buySell, int qty, string product, bool afterMarket)
        {
            OrderObjModifyOnly = null;
            _strategyname = "";
            SetPickersEnabled(true);
            btnSubmit.Visible = true;
            btnModify.Visible = false;
            if (contract != null)
            {
                PresetContract(contract);
            }
            if (string.Equals(buySell, "SELL", StringComparison.OrdinalIgnoreCase))
                rboSell.Checked = true;
            else
                rboBuy.Checked = true;
            txtQty.Text = qty.ToString();
            txtTriggerPrice.Text = "0";
            txtDiscQty.Text = "0";
            txtCoTriggerPrice.Text = "0";
            txtPercMax.Text = "0";
            trailingTicksTextBox.Text = "0";
            TrailingStopLossChkBox.Checked = false;
            int orderTypeIndex = main.AppSettings.OrderSettings.Ordertype;
            cboOrderType.SelectedIndex = orderTypeIndex >= 0 && orderTypeIndex < cboOrderType.Items.Count ? orderTypeIndex : 0;
            FillPriceFromQuote();
            if (product != null && cboProduct.Items.Contains(product))
                cboProduct.SelectedItem = product;
            cbo2lOrder.SelectedIndex = 0;
            cbo3lOrder.SelectedIndex = -1;
            ctlContract2Leg.SetContract(null);
            ctlContract3Leg.SetContract(null);
            ctlContract2Leg.Exchange = ContractObj != null ? ContractObj.Exchange : null;
            ctlContract3Leg.Exchange = ctlContract2Leg.Exchange;
            txtQty2Leg.Text = qty.ToString();
            txtQty3Leg.Text = qty.ToString();
            txtDiscQty2lOrder.Text = "0";
            txtDiscQty3lOrder.Text = "0";
            txtPrice2Leg.Text = "0";
            txtPrice3Leg.Text = "0";
            rboRegularOrder.Checked = true;
            SetOrderKind(afterMarket ? BrodOrderType.AmoOrder : BrodOrderType.NormalOrder);
            ShowWindow();
        }

        /// <summary>
        /// Shows the window for changing a pending order: the contract, side and product are fixed,
        /// quantity (lots on MCX), price, trigger, disclosed quantity, type and validity may change.
        /// </summary>
        public void FrmModify(Order order)
        {
            var contract = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(order.Exchange, order.TrdSymbol);
            if (contract == null) return;
            OrderObjModifyOnly = order;
            PresetContract(contract);
            SetPickersEnabled(false);
            if (order.OrdSide == Order.Side.SELL)
                rboSell.Checked = true;
            else
                rboBuy.Checked = true;
            if (cboProduct.Items.Contains(order.ProdTypeStr))
                cboProduct.SelectedItem = order.ProdTypeStr;
            int lot = order.Exchange == "MCX" && contract.LLotSize > 0 ? contract.LLotSize : 1;
            txtQty.Text = (order.RemQuantity / lot).ToString();
            txtDiscQty.Text = (order.DiscQuantity / lot).ToString();
            string orderType = order.OrdTypeStr == "L" ? "LIMIT" : order.OrdTypeStr == "MKT" ? "MARKET" : order.OrdTypeStr;
            cboOrderType.SelectedItem = orderType;
            txtPrice.Text = order.LimitPrice.ToString(CultureInfo.CurrentCulture);
            txtTriggerPrice.Text = order.TriggerPrice.ToString(CultureInfo.CurrentCulture);
            if (order.Validity != null && cboValidity.Items.Contains(order.Validity))
                cboValidity.SelectedItem = order.Validity;
            btnSubmit.Visible = false;
            btnModify.Visible = true;
            SetOrderKind(BrodOrderType.NormalOrder);
            grp2Leg.Visible = false;
            Text = "Modify Order " + order.OmsOrderId;
            ShowWindow();
        }

        public void FrmCoverOrder(Contract contract, string buySell)
        {
            if (contract == null) return;
            FrmNewOrder(contract, buySell, 1);
            rboCoverOrder.Checked = true;
        }

        public void FrmBracketOrder(Contract contract, string buySell)
        {
            FrmBracketOrder(contract, buySell, 1);
        }

        public void FrmBracketOrder(Contract contract, string buySell, int qty)
        {
            if (contract == null) return;
            FrmNewOrder(contract, buySell, qty);
            SquareOffTextBox.Text = "";
            StopLossTextBox.Text = "";
            LTPSqOffRadioBtn.Checked = true;
            AbsoluteSqOffRadioBtn.Checked = true;
            AbsoluteSLRadioBtn.Checked = true;
            rboRegularOrder.Checked = false;
            SetOrderKind(BrodOrderType.BracketOrder);
        }

        public void FrmAfterMarketOrder(Contract contract, string buySell)
        {
            if (contract == null) return;
            FrmNewOrder(contract, buySell, 1, null, true);
            rboRegularOrder.Checked = false;
        }

        /// <summary>
        /// Turns the shown order into a three-leg order; for an option the first strategy
        /// (Butterfly) fills the other two legs.
        /// </summary>
        public void Frm3LOrder()
        {
            rboRegularOrder.Checked = false;
            SetOrderKind(BrodOrderType.ThreeLegOrder);
            cbo3lOrder.SelectedIndex = 0;
            ShowWindow();
        }

        private void ShowWindow()
        {
            if (!Visible)
                Show(main);
            Activate();
        }

        /// <summary>
        /// Walks the exchange, instrument, symbol, expiry, strike and type boxes to the contract
        /// while openorderwindow keeps the cascade from choosing defaults, then makes it the
        /// ordered contract.
        /// </summary>
        private void PresetContract(Contract contract)
        {
            openorderwindow = true;
            if (!cboExng.Items.Contains(contract.Exchange))
                cboExng.Items.Add(contract.Exchange);
            if (cboExng.Text != contract.Exchange)
                cboExng.SelectedItem = contract.Exchange;
            else
                cboExng_SelectedIndexChanged(cboExng, EventArgs.Empty);
            PopulateInstrumentComboboxBasedOnExchange();
            cboInstName.SelectedItem = contract.StrSeries;
            cboSymbol.SelectedItem = contract.StrSymbolName;
            if (cboExpiry.Enabled)
            {
                PopulateExpiry();
                cboExpiry.SelectedItem = contract.StrExpiryDate;
            }
            if (cboStrike.Enabled)
            {
                PopulateStrikePrice();
                cboStrike.SelectedItem = contract.StrikePrice;
                cboType.Text = contract.StrOptionType;
            }
            openorderwindow = false;
            SetContract(contract);
        }

        private void SetContract(Contract contract)
        {
            ContractObj = contract;
            PriceObj = null;
            if (contract == null) return;
            PriceObj = m_ctlData.GetLastPriceAndVolume(contract);
            // A contract with no quote yet gets a fresh update without exchange or divisor; the
            // bracket order finds its contract again by these.
            if (PriceObj.Exchange == null)
            {
                PriceObj.Exchange = contract.Exchange;
                PriceObj.TradingSymbol = contract.StrTrdSymbol;
                PriceObj.Divisor = contract.Divisor > 0 ? contract.Divisor : 1;
            }
        }

        /// <summary>Puts the last traded price (divided by the feed divisor) in the price box, or 0.</summary>
        private void FillPriceFromQuote()
        {
            double ltp = 0;
            if (PriceObj != null && PriceObj.Divisor > 0 && PriceObj.Price > 0)
                ltp = Math.Round(PriceObj.Price / PriceObj.Divisor, PriceObj.Precision > 0 ? PriceObj.Precision : 2);
            txtPrice.Text = cboOrderType.Text == "MARKET" || cboOrderType.Text == "SL-M" ? "0" : ltp.ToString(CultureInfo.CurrentCulture);
        }

        private void SetPickersEnabled(bool enabled)
        {
            pnlContract.Enabled = enabled;
            pnlSide.Enabled = enabled;
            pnlOrderKind.Enabled = enabled;
            cboProduct.Enabled = enabled;
        }

        /// <summary>Shows the boxes of an order kind and names the window after it.</summary>
        private void SetOrderKind(BrodOrderType kind)
        {
            _brodOrderType = kind;
            grpCoverOrder.Visible = kind == BrodOrderType.CoverOrder;
            grpBracketOrder.Visible = kind == BrodOrderType.BracketOrder;
            grp2Leg.Visible = kind == BrodOrderType.NormalOrder || kind == BrodOrderType.TwoLegOrder || kind == BrodOrderType.ThreeLegOrder;
            grp3Leg.Visible = kind == BrodOrderType.ThreeLegOrder;
            pnl2LegDetails.Enabled = kind == BrodOrderType.TwoLegOrder || kind == BrodOrderType.ThreeLegOrder;
            cbo2lOrder.Enabled = kind != BrodOrderType.ThreeLegOrder;
            switch (kind)
            {
                case BrodOrderType.CoverOrder: Text = "Cover Order"; break;
                case BrodOrderType.AmoOrder: Text = "After Market Order"; break;
                case BrodOrderType.BracketOrder: Text = "Bracket Order"; break;
                case BrodOrderType.TwoLegOrder: Text = "2 Leg Order"; break;
                case BrodOrderType.ThreeLegOrder: Text = "3 Leg Order"; break;
                default: Text = "Regular Order"; break;
            }
        }

        private void rboRegularOrder_CheckedChanged(object sender, EventArgs e)
        {
            if (rboRegularOrder.Checked)
                SetOrderKind(BrodOrderType.NormalOrder);
        }

        private void rboCoverOrder_CheckedChanged(object sender, EventArgs e)
        {
            if (rboCoverOrder.Checked)
                SetOrderKind(BrodOrderType.CoverOrder);
        }

        /// <summary>
        /// Choosing "Spread" makes a two-leg order (its second leg is filled by
        /// cbo2lOrder_SelectedIndexChanged, or picked by the user); "None" a regular one.
        /// </summary>
        private void cbo2lOrder_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (cbo2lOrder.SelectedItem as string == "Spread")
            {
                SetOrderKind(BrodOrderType.TwoLegOrder);
            }
            else
            {
                rboRegularOrder.Checked = true;
                SetOrderKind(BrodOrderType.NormalOrder);
            }
        }

        private void cboOrderType_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (cboOrderType.Text)
            {
                case "MARKET":
                    txtPrice.Text = "0";
                    txtPrice.Enabled = false;
                    txtTriggerPrice.Text = "0";
                    txtTriggerPrice.Enabled = false;
                    break;
                case "SL":
                    txtPrice.Enabled = true;
                    txtTriggerPrice.Enabled = true;
                    break;
                case "SL-M":
                    txtPrice.Text = "0";
                    txtPrice.Enabled = false;
                    txtTriggerPrice.Enabled = true;
                    break;
                default:
                    txtPrice.Enabled = true;
                    txtTriggerPrice.Text = "0";
                    txtTriggerPrice.Enabled = false;
                    break;
            }
        }

        private void cboSymbol_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (openorderwindow) return;
            if (cboExpiry.Enabled)
                PopulateExpiry();
            if (cboStrike.Enabled)
                PopulateStrikePrice();
            ResolveContractFromPickers();
        }

        private void cboExpiry_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (openorderwindow) return;
            if (cboStrike.Enabled)
                PopulateStrikePrice();
            ResolveContractFromPickers();
        }

        private void cboStrike_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (openorderwindow) return;
            ResolveContractFromPickers();
        }

        private void cboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (openorderwindow) return;
            ResolveContractFromPickers();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The contract the pickers now name (expiry only for futures and options, strike and type
        /// only for options), or none; its quote fills the price box.
        /// </summary>
        private void ResolveContractFromPickers()
        {
            Contract found = null;
            if (_contractDictionary.ContainsKey(cboExng.Text))
            {
                foreach (var contract in _contractDictionary[cboExng.Text].Values)
                {
                    if (contract.MarketType == "SPREAD") continue;
                    if (contract.StrSeries != cboInstName.Text || contract.StrSymbolName != cboSymbol.Text) continue;
                    if (cboExpiry.Enabled && contract.StrExpiryDate != cboExpiry.Text) continue;
                    if (cboStrike.Enabled && (contract.StrikePrice != cboStrike.Text || contract.StrOptionType != cboType.Text)) continue;
                    found = contract;
                    break;
                }
            }
            SetContract(found);
            FillPriceFromQuote();
        }

        /// <summary>
        /// Checks the order boxes before submit and modify: a contract is chosen; quantity is a
        /// whole number above 0 and, outside MCX (which counts lots), a multiple of the lot size;
        /// disclosed quantity lies between 0 and the quantity; a limit or stop-limit price is above
        /// 0 and on the tick; a stop trigger is above 0, on the tick and, for a stop-limit, not past
        /// the price (a buy triggers at or below it, a sell at or above it).
        /// </summary>
        private bool ValidateCombination()
        {
            if (ContractObj == null)
            {
                MessageBox.Show("Select a contract", "Order");
                return false;
            }
            int qty, discQty;
            double price, triggerPrice;
            if (!int.TryParse(txtQty.Text.Trim(), out qty) || qty <= 0)
            {
                MessageBox.Show("Quantity should be a whole number above 0", "Order");
                txtQty.Focus();
                return false;
            }
            int lotSize = ContractObj.LLotSize > 0 ? ContractObj.LLotSize : 1;
            if (!ContractObj.Exchange.Contains("MCX") && qty % lotSize != 0)
            {
                MessageBox.Show("Quantity must be a multiple of lot size " + lotSize, "Order");
                txtQty.Focus();
                return false;
            }
            if (!int.TryParse(txtDiscQty.Text.Trim(), out discQty) || discQty < 0 || discQty > qty)
            {
                MessageBox.Show("Disclosed quantity should be a whole number from 0 to the quantity", "Order");
                txtDiscQty.Focus();
                return false;
            }
            if (!double.TryParse(txtPrice.Text.Trim(), out price) || price < 0)
            {
                MessageBox.Show("Enter a valid price", "Order");
                txtPrice.Focus();
                return false;
            }
            if (!double.TryParse(txtTriggerPrice.Text.Trim(), out triggerPrice) || triggerPrice < 0)
            {
                MessageBox.Show("Enter a valid trigger price", "Order");
                txtTriggerPrice.Focus();
                return false;
            }
            string orderType = cboOrderType.Text.Trim();
            if (orderType == "LIMIT" || orderType == "SL")
            {
                if (price <= 0)
                {
                    MessageBox.Show("Enter the price of a " + orderType + " order", "Order");
                    txtPrice.Focus();
                    return false;
                }
                if (!IsTickMultiple(price, ContractObj.LTickSize))
                {
                    MessageBox.Show("Enter Price as multiple of tick size of " + ContractObj.LTickSize, "Order");
                    txtPrice.Focus();
                    return false;
                }
            }
            if (orderType == "SL" || orderType == "SL-M")
            {
                if (triggerPrice <= 0 || !IsTickMultiple(triggerPrice, ContractObj.LTickSize))
                {
                    MessageBox.Show("Enter Trigger Price above 0 as multiple of tick size of " + ContractObj.LTickSize, "Order");
                    txtTriggerPrice.Focus();
                    return false;
                }
                if (orderType == "SL" && (rboBuy.Checked ? triggerPrice > price : triggerPrice < price))
                {
                    MessageBox.Show(rboBuy.Checked ? "Trigger price of a buy stop loss order should not be above the price" : "Trigger price of a sell stop loss order should not be below the price", "Order");
                    txtTriggerPrice.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Whether the price is a whole number of ticks, allowing for binary fractions (0.55 / 0.05
        /// is 10.999...). A tick size of 0 or less (not yet known) accepts any price.
        /// </summary>
        private static bool IsTickMultiple(double price, double tickSize)
        {
            if (tickSize <= 0) return true;
            double ticks = price / tickSize;
            return Math.Abs(ticks - Math.Round(ticks)) < 1e-6;
        }

        /// <summary>
        /// Sends a two- or three-leg order as one order per leg, all with the first leg's product
        /// and validity: the first leg as entered, the others as limit orders at their own price,
        /// or at market when the first leg is a market order.
        /// </summary>
        private void PlaceLegs(Order order, bool thirdLeg)
        {
            var api = Ray.RayApi.Instance(Global.data_server, Global.feed_server);
            api.PlaceOrder(order.Exchange, order.Validity, order.OrdSide == Order.Side.BUY ? "BUY" : "SELL", order.OrdTypeStr, order.InitQuantity, order.DiscQuantity, Convert.ToInt32(order.Symbol), Convert.ToDecimal(order.TriggerPrice), order.ProdTypeStr, Convert.ToDecimal(order.LimitPrice), "web");
            string legType = order.OrdTypeStr == "MARKET" ? "MARKET" : "LIMIT";
            var leg2 = ctlContract2Leg.ContractObj;
            api.PlaceOrder(leg2.Exchange, order.Validity, order.OrdSideLeg2 == Order.Side.BUY ? "BUY" : "SELL", legType, order.InitQtyLeg2, order.DiscQtyLeg2, Convert.ToInt32(leg2.Token), 0, order.ProdTypeStr, legType == "MARKET" ? 0 : Convert.ToDecimal(order.PriceLeg2), "web");
            if (!thirdLeg) return;
            var leg3 = ctlContract3Leg.ContractObj;
            api.PlaceOrder(leg3.Exchange, order.Validity, order.OrdSideLeg3 == Order.Side.BUY ? "BUY" : "SELL", legType, order.InitQtyLeg3, order.DiscQtyLeg3, Convert.ToInt32(leg3.Token), 0, order.ProdTypeStr, legType == "MARKET" ? 0 : Convert.ToDecimal(order.PriceLeg3), "web");
        }

        /// <summary>Square-off and stop-loss values above 0; trailing ticks above 0 when trailing.</summary>
        private bool ValidateBracketOrderParams()
        {
            double value;
            if (!double.TryParse(SquareOffTextBox.Text.Trim(), out value) || value <= 0)
            {
                MessageBox.Show("Enter a square off value above 0", "Order");
                SquareOffTextBox.Focus();
                return false;
            }
            if (!double.TryParse(StopLossTextBox.Text.Trim(), out value) || value <= 0)
            {
                MessageBox.Show("Enter a stop loss value above 0", "Order");
                StopLossTextBox.Focus();
                return false;
            }
            if (TrailingStopLossChkBox.Checked && (!double.TryParse(trailingTicksTextBox.Text.Trim(), out value) || value <= 0))
            {
                MessageBox.Show("Enter trailing stop loss ticks above 0", "Order");
                trailingTicksTextBox.Focus();
                return false;
            }
            return true;
        }

        private bool Validate2LegParams()
        {
            return ValidateLeg("2nd", ctlContract2Leg, txtQty2Leg, txtDiscQty2lOrder, txtPrice2Leg);
        }

        private bool Validate3LegParams()
        {
            return ValidateLeg("3rd", ctlContract3Leg, txtQty3Leg, txtDiscQty3lOrder, txtPrice3Leg);
        }

        /// <summary>
        /// A leg has a contract, a quantity above 0 (a lot multiple outside MCX), a disclosed
        /// quantity from 0 to the quantity and, unless the order is at market, a price above 0 on
        /// its contract's tick.
        /// </summary>
        private bool ValidateLeg(string leg, ctlContract legContract, TextBox qtyBox, TextBox discQtyBox, TextBox priceBox)
        {
            var contract = legContract.ContractObj;
            if (contract == null)
            {
                MessageBox.Show("Select the " + leg + " leg contract", "Order");
                legContract.Focus();
                return false;
            }
            int qty, discQty;
            double price;
            int lotSize = contract.LLotSize > 0 ? contract.LLotSize : 1;
            if (!int.TryParse(qtyBox.Text.Trim(), out qty) || qty <= 0 || (!contract.Exchange.Contains("MCX") && qty % lotSize != 0))
            {
                MessageBox.Show("Quantity of the " + leg + " leg should be above 0 and a multiple of lot size " + lotSize, "Order");
                qtyBox.Focus();
                return false;
            }
            if (!int.TryParse(discQtyBox.Text.Trim(), out discQty) || discQty < 0 || discQty > qty)
            {
                MessageBox.Show("Disclosed quantity of the " + leg + " leg should be from 0 to its quantity", "Order");
                discQtyBox.Focus();
                return false;
            }
            if (!double.TryParse(priceBox.Text.Trim(), out price) || price < 0 ||
                (cboOrderType.Text != "MARKET" && (price <= 0 || !IsTickMultiple(price, contract.LTickSize))))
            {
                MessageBox.Show("Enter the " + leg + " leg price above 0 as multiple of tick size of " + contract.LTickSize, "Order");
                priceBox.Focus();
                return false;
            }
            return true;
        }

        /// <summary>
        /// The other leg of a calendar spread: the future of the same symbol with the next later
        /// expiry. Null for anything but a future, or when there is no later one.
        /// </summary>
        private Contract GetSpreadContract()
        {
            if (ContractObj == null || ContractObj.StrSeries == null || !ContractObj.StrSeries.StartsWith("FUT")) return null;
            if (!_contractDictionary.ContainsKey(ContractObj.Exchange)) return null;
            DateTime expiry = ParseExpiry(ContractObj.StrExpiryDate);
            Contract next = null;
            DateTime nextExpiry = DateTime.MaxValue;
            foreach (var contract in _contractDictionary[ContractObj.Exchange].Values)
            {
                if (contract.MarketType == "SPREAD" || contract.StrSeries != ContractObj.StrSeries || contract.StrSymbolName != ContractObj.StrSymbolName) continue;
                DateTime contractExpiry = ParseExpiry(contract.StrExpiryDate);
                if (contractExpiry > expiry && contractExpiry < nextExpiry)
                {
                    next = contract;
                    nextExpiry = contractExpiry;
                }
            }
            return next;
        }

        /// <summary>The nearest lower strike of the same option series, expiry and type ("C" or "P").</summary>
        private Contract GetLowerStrikeContract(string optType)
        {
            return GetNeighbourStrike(optType, -1);
        }

        /// <summary>The nearest higher strike of the same option series, expiry and type ("C" or "P").</summary>
        private Contract GetHigherStrikeContract(string optType)
        {
            return GetNeighbourStrike(optType, 1);
        }

        private Contract GetNeighbourStrike(string optType, int direction)
        {
            double strike;
            if (!double.TryParse(ContractObj.StrikePrice, NumberStyles.Float, CultureInfo.InvariantCulture, out strike)) return null;
            Contract best = null;
            double bestDistance = double.MaxValue;
            foreach (var contract in SameExpiryOptions())
            {
                double other;
                if (!contract.StrOptionType.ToUpper().Contains(optType)) continue;
                if (!double.TryParse(contract.StrikePrice, NumberStyles.Float, CultureInfo.InvariantCulture, out other)) continue;
                double distance = (other - strike) * direction;
                if (distance > 0 && distance < bestDistance)
                {
                    best = contract;
                    bestDistance = distance;
                }
            }
            return best;
        }

        /// <summary>The option of the other type (put for "C", call for "P") at the same strike and expiry.</summary>
        private Contract GetCounterCallPutOfSameStrike(string optType)
        {
            string counterType = optType == "C" ? "P" : "C";
            return SameExpiryOptions().FirstOrDefault(contract => contract.StrikePrice == ContractObj.StrikePrice && contract.StrOptionType.ToUpper().Contains(counterType));
        }

        private IEnumerable<Contract> SameExpiryOptions()
        {
            if (ContractObj == null || !_contractDictionary.ContainsKey(ContractObj.Exchange)) return Enumerable.Empty<Contract>();
            return _contractDictionary[ContractObj.Exchange].Values.Where(contract => contract.MarketType != "SPREAD" &&
                contract.StrSeries == ContractObj.StrSeries && contract.StrSymbolName == ContractObj.StrSymbolName &&
                contract.StrExpiryDate == ContractObj.StrExpiryDate && contract.StrOptionType != null);
        }

        /// <summary>An expiry as the contract list writes it ("28DEC23" or "DEC23", the month's end).</summary>
        private static DateTime ParseExpiry(string expiry)
        {
            DateTime date;
            if (DateTime.TryParseExact(expiry, new[] { "dMMMyy", "ddMMMyy" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return date;
            if (DateTime.TryParseExact(expiry, "MMMyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month));
            return DateTime.MinValue;
        }
    }
}
