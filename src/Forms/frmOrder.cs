/*
 * Drives the order-entry form. Cascading combo boxes choose exchange, instrument, symbol, expiry
 * and strike from lookup lists in DDFDataManager, which are keyed by joined strings. The product
 * and two- or three-leg strategy combos fill the leg controls with related contracts found among
 * the loaded contracts. On submit, the text boxes are read into a new Order, its type is set from
 * the type combo, and the value of _brodOrderType picks which RayApi placement call sends it and
 * which log line is written. Modify instead edits OrderObjModifyOnly in place and sends it with
 * ModifyOrderAsync. The shared state is ContractObj, _brodOrderType, openorderwindow and
 * OrderObjModifyOnly.
 */
#pragma warning disable 1591
#pragma warning disable 0168
#pragma warning disable 0219

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Nevron.UI.WinForm.Controls;
using GALNOTIA.DataFeed;
using GALNOTIA.User_Controls;
using System.Threading;

namespace GALNOTIA.Forms
{
    public partial class frmOrder : NForm
    {
        /// <summary>
        /// Sets a one-line description of the chosen product as the tooltip of cboProduct. For "CO"
        /// it instead switches the form to cover-order mode, and _msg stays empty, so the tooltip
        /// text is set to empty. The guard skips the index of -1 that the combo has while nothing
        /// is selected, for example right after its items are cleared.
        /// </summary>
        private void cboProduct_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboProduct.SelectedIndex < 0) { return; }
            string _msg = "";
            if (cboProduct.Text == "NRML")
            {
                _msg = "Carry forward order type for futrue and options stock.";
            }
            else if (cboProduct.Text == "MIS")
            {
                _msg = "Margin Order, It will be squared off till 3:30 pm today.";
            }
            else if (cboProduct.Text == "CNC")
            {
                _msg = "Delivery Order for equity stocks only.";
            }
            else if (cboProduct.Text == "CO")
            {
                // Cover-order mode is switched on only when it is not already on, so picking CO
                // again does not reset cbo2lOrder to its first item.
                if (!rboCoverOrder.Checked)
                {
                    rboCoverOrder.Checked = true;
                    cbo2lOrder.SelectedIndex = 0;
                }
            }
            ToolTip tTip = new ToolTip();
            tTip.SetToolTip(cboProduct, _msg);
        }

        /// <summary>
        /// For "Spread" the second leg always takes the side opposite the main order: a main BUY
        /// gives a SELL second leg, otherwise BUY. Any other strategy text leaves the legs
        /// unchanged.
        /// </summary>
        private void cbo2lOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbo2lOrder.Text == "Spread")
            {
                if (rboBuy.Checked)
                {
                    rboSell2lOrder.Checked = true;

                }
                else
                {
                    rboBuy2lOrder.Checked = true;
                }
                // When GetSpreadContract returns null, the second-leg control keeps whatever
                // contract it already showed.
                Contract _spreadContract = GetSpreadContract();
                if (_spreadContract != null)
                {
                    ctlContract2Leg.SetContract(_spreadContract);
                }

            }
        }

        private void cbo3lOrder_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only "Conrev" breaks out to the code after the switch. "Butterfly" is handled inside
            // its case and returns, and any other text returns at once, so the block after the
            // switch runs for Conrev only.
            switch (cbo3lOrder.Text)
            {
                case "Conrev":
                    break;
                case "Butterfly":
                    // Both wing legs take the side opposite the main order. Leg 2 gets the lower
                    // strike and leg 3 the higher strike of the same option type. Contracts whose
                    // series does not start with "OPT" get no changes.
                    if (ContractObj != null && ContractObj.StrSeries.StartsWith("OPT"))
                    {
                        if (rboBuy.Checked)
                        {
                            rboSell2lOrder.Checked = true;
                            rboSell3lOrder.Checked = true;
                            // Any option type containing "C", in either case, is treated as a
                            // call. Every other option type, including an empty one, is treated as
                            // a put.
                            if (ContractObj.StrOptionType.ToUpper().Contains("C"))
                            {
                                ctlContract2Leg.SetContract(GetLowerStrikeContract("C"));
                                ctlContract3Leg.SetContract(GetHigherStrikeContract("C"));
                            }
                            else
                            {
                                ctlContract2Leg.SetContract(GetLowerStrikeContract("P"));
                                ctlContract3Leg.SetContract(GetHigherStrikeContract("P"));
                            }
                        }
                        else
                        {
                            rboBuy2lOrder.Checked = true;
                            rboBuy3lOrder.Checked = true;
                            if (ContractObj.StrOptionType.ToUpper().Contains("C"))
                            {
                                ctlContract2Leg.SetContract(GetLowerStrikeContract("C"));
                                ctlContract3Leg.SetContract(GetHigherStrikeContract("C"));
                            }
                            else
                            {
                                ctlContract2Leg.SetContract(GetLowerStrikeContract("P"));
                                ctlContract3Leg.SetContract(GetHigherStrikeContract("P"));
                            }
                        }

                    }
                    return;
                default:
                    return;
            }

            // Leg 2 gets GetCounterCallPutOfSameStrike for the main option type and leg 3 gets the
            // future with the same expiry. Leg sides by main order: buy call gives sell/sell; sell
            // call gives buy/buy; buy put gives sell/buy. The final else catches a sell put and
            // also any case that none of the branches above match.
            if (ContractObj != null && ContractObj.StrSeries.StartsWith("OPT"))
            {
                Contract _counterCallPut = null;
                if ((rboBuy.Checked && ContractObj.StrOptionType.ToUpper().Contains("C")))
                {
                    rboSell2lOrder.Checked = true;
                    rboSell3lOrder.Checked = true;
                    _counterCallPut = GetCounterCallPutOfSameStrike("C");
                }
                else if (rboSell.Checked && ContractObj.StrOptionType.ToUpper().Contains("C"))
                {
                    rboBuy2lOrder.Checked = true;
                    rboBuy3lOrder.Checked = true;
                    _counterCallPut = GetCounterCallPutOfSameStrike("C");
                }
                else if (rboBuy.Checked && ContractObj.StrOptionType.ToUpper().Contains("P"))
                {
                    rboSell2lOrder.Checked = true;
                    rboBuy3lOrder.Checked = true;
                    _counterCallPut = GetCounterCallPutOfSameStrike("P");
                }
                else
                {
                    rboBuy2lOrder.Checked = true;
                    rboSell3lOrder.Checked = true;
                    _counterCallPut = GetCounterCallPutOfSameStrike("P");
                }
                ctlContract2Leg.SetContract(_counterCallPut);
                ctlContract3Leg.SetContract(GetFutureWithSameExpiry());
            }
        }

        /// <summary>
        /// Returns null for a missing contract or an exchange whose name lacks "_fo". Otherwise
        /// _contractDictionary must hold an entry for that exchange, or the dictionary indexer
        /// throws KeyNotFoundException.
        /// </summary>
        private Contract GetFutureWithSameExpiry()
        {
            if (ContractObj == null) return null;
            if (!ContractObj.Exchange.Contains("_fo")) return null;
            Contract _retContract = null;
            // The loop never breaks, so when several futures match, the last one met in the
            // enumeration is returned.
            foreach (KeyValuePair<string, Contract> item in _contractDictionary[ContractObj.Exchange])
            {
                // A future matches when it has the same symbol name, its series starts with "FUT",
                // and its expiry string contains the option's expiry string as a substring rather
                // than equalling it.
                if (item.Value.StrSymbolName == ContractObj.StrSymbolName && item.Value.StrSeries.StartsWith("FUT") && item.Value.StrExpiryDate.Contains(ContractObj.StrExpiryDate))
                {
                    _retContract = item.Value;
                }
            }
            return _retContract;
        }




        #region Left Panel

        /// <summary>
        /// Nothing happens without a selected contract or when ValidateCombination fails. Each
        /// early return below leaves the form open so the user can correct the entry. The form
        /// closes only when the end of the method is reached.
        /// </summary>
        private void btnSubmit_Click(object sender, EventArgs e)
        {
            if (ContractObj == null) return;
            if (!ValidateCombination()) return;

            string _orderIdentifier = main.AppSettings.OrderSettings.TransactionPassword.ToString();

            int _quantity = 1;
            double _price = 0;
            double _triggerPrice = 0;
            int _discqty = 0;
            // Each of these boxes must hold a number. Convert throws FormatException on empty or
            // non-numeric text, and this happens before any order is built or sent.
            _quantity = Convert.ToInt32(txtQty.Text);
            _price = Convert.ToDouble(txtPrice.Text);
            _triggerPrice = Convert.ToDouble(txtTriggerPrice.Text);
            _discqty = Convert.ToInt32(txtDiscQty.Text);

            // InitQuantity is forced to 1 when the quantity box parses to 0, but the confirmation
            // dialogs below still show _quantity, so they can display 0 while 1 is sent.
            Order order = new Order()
            {
                OrderId = _strategyname,
                Exchange = ContractObj.Exchange,
                TrdSymbol = ContractObj.StrTrdSymbol,
                Symbol = ContractObj.Token,
                OrdSide = rboBuy.Checked ? Order.Side.BUY : Order.Side.SELL,
                InitQuantity = _quantity == 0 ? 1 : _quantity,
                LimitPrice = _price,
                TriggerPrice = _triggerPrice,
                ProdTypeStr = cboProduct.Text,
                DiscQuantity = _discqty
            };
            // An empty strategy name falls back to an id from ctlPortfolio. Either id is then cut
            // to its first 15 characters. For example, a 20-character id loses its last 5
            // characters through Remove(15, 5).
            if (string.IsNullOrEmpty(order.OrderId))
            {
                order.OrderId = ctlPortfolio.CreateOrderId();
            }
            if (order.OrderId.Length > 15)
            {
                order.OrderId = order.OrderId.Remove(15, order.OrderId.Length - 15);
            }
            // Maps the type combo's text to both the enum and the string that is sent. MARKET also
            // zeroes the limit price. Text that matches no case leaves both fields as Order set
            // them, and only the bracket branch later replaces a null type string with LIMIT.
            switch (cboOrderType.Text)
            {
                case "LIMIT":
                    order.OrdTypeEnum = Order.OrderType.Limit;
                    order.OrdTypeStr = "LIMIT";
                    break;
                case "MARKET":
                    order.OrdTypeEnum = Order.OrderType.Market;
                    order.OrdTypeStr = "MARKET";
                    order.LimitPrice = 0;
                    break;
                case "SL":
                    order.OrdTypeEnum = Order.OrderType.StopLimit;
                    order.OrdTypeStr = "SL";
                    break;
                case "SL-M":
                    order.OrdTypeEnum = Order.OrderType.StopMarket;
                    order.OrdTypeStr = "SL-M";
                    break;
            }
            // _brodOrderType picks the placement path. A value that matches no case sends nothing
            // but still reaches the code that closes the form.
            switch (_brodOrderType)
            {
                case BrodOrderType.NormalOrder:

                    // On exchanges whose name contains "MCX", the quantities are entered in lots
                    // and are turned into units here. For example, 3 lots with LLotSize 100 gives
                    // InitQuantity 300, and a disclosed quantity of 1 gives 100.
                    if (ContractObj.Exchange.Contains("MCX"))
                    {
                        order.InitQuantity = order.InitQuantity * ContractObj.LLotSize;
                        order.InitQtyLeg2 = order.InitQtyLeg2;
                        order.InitQtyLeg3 = order.InitQtyLeg3;
                        order.DiscQuantity = order.DiscQuantity * ContractObj.LLotSize;
                        order.DiscQtyLeg2 = order.DiscQtyLeg2;
                        order.DiscQtyLeg3 = order.DiscQtyLeg3;
                    }
                    // The confirmation shows _quantity in lots and the typed _price. A price of
                    // exactly 0 is worded as "market price".
                    if (main.AppSettings.OrderSettings.ConfirmOrder)
                    {
                        string _priceStr = "INR " + _price ?? "";
                        if (_price.Equals(0))
                        {
                            _priceStr = "market price";
                        }
                        
                        if (MessageBox.Show("Submit Order " + order.TrdSymbol + " Qty " + _quantity + " product type " + order.ProdTypeStr + " OrderType " + order.OrdTypeStr + " at " + _priceStr + " ?", "Order", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                        {
                            return;
                        }
                    }
                    // Validity is taken from its combo just before sending. The token string must
                    // parse as an int, or Convert throws before the request goes out. The log line
                    // is written only after PlaceOrder returns.
                    order.Validity = cboValidity.Text;
                    Ray.RayApi.Instance(Global.data_server, Global.feed_server).PlaceOrder(order.Exchange, order.Validity, order.OrdSide == Order.Side.BUY ? "BUY" : "SELL", order.OrdTypeStr, order.InitQuantity, order.DiscQuantity, Convert.ToInt32(order.Symbol), Convert.ToDecimal(order.TriggerPrice), order.ProdTypeStr, Convert.ToDecimal(order.LimitPrice), "web");
                    DataManager.LogFile("[" + DateTime.Now + "] " + "[" + order.Exchange + " ] " + "[" + order.TrdSymbol + "] " + "[" + cboClientCode.Text + "] " + "[" + order.ProdTypeStr + "] " + "[" + order.OrdSide + "] " + "[" + order.InitQuantity + "] " + "[" + order.LimitPrice + "] " + "[" + order.TriggerPrice + "] " + "[" + order.DiscQuantity + "] " + "[" + order.OrderId + "]", "OrderLogFile");
                    break;
                case BrodOrderType.CoverOrder:
                    // The trigger must be a whole number of ticks; the count is compared with its
                    // rounding, as a floating-point remainder is rarely exactly 0 (0.55 % 0.05 is
                    // not). A trigger off the tick is rejected before the confirmation dialog.
                    double _coTicks = Convert.ToDouble(txtCoTriggerPrice.Text) / ContractObj.LTickSize;
                    if (Math.Abs(_coTicks - Math.Round(_coTicks)) > 1e-6)
                    {
                        MessageBox.Show("Enter Trigger Price as multiple of tick size of " + ContractObj.LTickSize, "Order");
                        txtCoTriggerPrice.Focus();
                        return;
                    }
                    // The cover-order dialog shows quantity and price but not the cover trigger.
                    // That trigger replaces TriggerPrice only after the user confirms.
                    if (main.AppSettings.OrderSettings.ConfirmOrder)
                    {
                        string _priceStr = "INR " + _price ?? "";

                        if (_price.Equals(0))
                        {
                            _priceStr = "market price";
                        }
                        if (MessageBox.Show("Submit Cover Order " + order.TrdSymbol + " Qty " + _quantity + " at " + _priceStr + " ?", "Order", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                        {
                            return;
                        }
                    }
                    // The typed trigger now overwrites the trigger that was read from
                    // txtTriggerPrice earlier, and txtPercMax must hold a number.
                    order.TriggerPrice = Convert.ToDouble(txtCoTriggerPrice.Text);
                    order.MarketProtectionPerc = Convert.ToDouble(txtPercMax.Text);

                    // The lot conversion runs after the dialog, so the dialog still showed the
                    // quantity in lots.
                    if (ContractObj.Exchange.Contains("MCX"))
                    {
                        order.InitQuantity = order.InitQuantity * ContractObj.LLotSize;
                        order.InitQtyLeg2 = order.InitQtyLeg2;
                        order.InitQtyLeg3 = order.InitQtyLeg3;
                        order.DiscQuantity = order.DiscQuantity * ContractObj.LLotSize;
                        order.DiscQtyLeg2 = order.DiscQtyLeg2;
                        order.DiscQtyLeg3 = order.DiscQtyLeg3;
                    }

                    order.Validity = cboValidity.Text;
                    Ray.RayApi.Instance(Global.data_server, Global.feed_server).PlaceCoverOrder(order.Exchange, order.OrdTypeStr, Convert.ToInt32(order.Symbol), order.InitQuantity, order.DiscQuantity, order.Validity, Convert.ToDecimal(order.TriggerPrice), Convert.ToDecimal(order.LimitPrice), "web", order.OrdSide == Order.Side.BUY ? "BUY" : "SELL", "CO");
                    DataManager.LogFile("[" + DateTime.Now + "] " + "[" + order.Exchange + "] " + "[" + order.TrdSymbol + "] " + "[" + cboClientCode.Text + "] " + "[CO] " + "[" + order.OrdSide + "] " + "[" + order.InitQuantity + "] " + "[" + order.LimitPrice + "] " + "[" + order.TriggerPrice + "] " + "[" + order.DiscQuantity + "] ", "OrderLogFile");
                    break;
                // For after-market orders, the lot conversion happens before the confirmation.
                // When ConfirmOrder is off, the && skips the dialog entirely.
                case BrodOrderType.AmoOrder:
                    if (ContractObj.Exchange.Contains("MCX"))
                    {
                        order.InitQuantity = order.InitQuantity * ContractObj.LLotSize;
                        order.InitQtyLeg2 = order.InitQtyLeg2;
                        order.InitQtyLeg3 = order.InitQtyLeg3;

                        order.DiscQuantity = order.DiscQuantity * ContractObj.LLotSize;
                        order.DiscQtyLeg2 = order.DiscQtyLeg2;
                        order.DiscQtyLeg3 = order.DiscQtyLeg3;
                    }
                    if (main.AppSettings.OrderSettings.ConfirmOrder && MessageBox.Show("Submit After Market Order " + order.TrdSymbol + " Qty " + _quantity + " product type " + order.ProdTypeStr + " OrderType " + order.OrdTypeStr + " at INR " + _price + " ?", "Order", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                    {
                        return;
                    }

                    if (order.OrdTypeStr == "L")
                    {
                        order.OrdTypeStr = "LIMIT";
                    }
                    else if (order.OrdTypeStr == "MKT")
                    {
                        order.OrdTypeStr = "MARKET";
                    }


                    order.Validity = cboValidity.Text;
                    Ray.RayApi.Instance(Global.data_server, Global.feed_server).PlaceAmoOrder(order.Exchange, order.Validity, order.OrdSide == Order.Side.BUY ? "BUY" : "SELL", order.OrdTypeStr, order.InitQuantity, order.DiscQuantity, Convert.ToInt32(order.Symbol), Convert.ToDecimal(order.TriggerPrice), order.ProdTypeStr, Convert.ToDecimal(order.LimitPrice), "web");
                    DataManager.LogFile("[" + DateTime.Now + "] " + "[" + order.Exchange + "] " + "[" + order.TrdSymbol + "] " + "[" + cboClientCode.Text + "] " + "[AMO] " + "[" + order.OrdSide + "] " + "[" + order.InitQuantity + "] " + "[" + order.LimitPrice + "] " + "[" + order.TriggerPrice + "] " + "[" + order.DiscQuantity + "] ", "OrderLogFile");

                    // After placing, the message goes to the output window and the status bar. The
                    // calling thread then pauses for one second before the order book's refresh
                    // button is clicked.
                    m_ctlData.OutputWindow1.DisplayOrdersAndAlerts("AMO Order placed", OutputWindow.OutputIcon.Info);
                    main.ShowStatus("AMO Order placed", Color.Black);
                    Thread.Sleep(1000);
                    OrderBook.GetInstance(main, m_ctlData).btnRefresh.PerformClick();
                    break;
                case BrodOrderType.BracketOrder:
                    {
                        // ValidateBracketOrderParams runs before the contract lookup and before
                        // the dialog. A failure returns without placing anything.
                        if (!ValidateBracketOrderParams()) return;
                        // The contract is looked up from the exchange and trading symbol of
                        // PriceObj, not ContractObj. If none is found, submit stops without a
                        // message and the form stays open.
                        Contract ScripContract = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(PriceObj.Exchange, PriceObj.TradingSymbol);
                        if (ScripContract == null) { return; };
                        // A negative tick size is set to 1 on the contract object that the lookup
                        // returned.
                        if (ScripContract.LTickSize < 0)
                        {
                            ScripContract.LTickSize = 1;
                        }
                        if (main.AppSettings.OrderSettings.ConfirmOrder)
                        {
                            if (MessageBox.Show("Submit Bracket Order " + order.TrdSymbol + " Qty " + _quantity + " at INR " + _price + " ?", "Order", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                            {
                                return;
                            }
                        }

                        // The radio buttons become the text flags LTP/ATP and Absolute/Ticks. Both
                        // the square-off and stop-loss boxes must hold numbers.
                        order.LtpOrAtp = LTPSqOffRadioBtn.Checked ? "LTP" : "ATP";
                        order.SqrAbsoluteOrTicks = AbsoluteSqOffRadioBtn.Checked ? "Absolute" : "Ticks";
                        order.StopLossAbsOrTicks = AbsoluteSLRadioBtn.Checked ? "Absolute" : "Ticks";
                        order.SqrOffValue = Convert.ToDouble(SquareOffTextBox.Text);
                        order.StopLossValue = Convert.ToDouble(StopLossTextBox.Text);
                        // Trailing ticks are read only when the box is checked. Otherwise they are
                        // sent as 0 with the flag "N".
                        if (TrailingStopLossChkBox.Checked)
                        {
                            order.TrailingSl = "Y";
                            order.TrailingStopLossTicks = Convert.ToDouble(trailingTicksTextBox.Text);
                        }
                        else
                        {
                            order.TrailingSl = "N";
                            order.TrailingStopLossTicks = 0;
                        }
                        if (order.OrdTypeStr == null)
                        {
                            order.OrdTypeStr = "LIMIT";
                            order.OrdTypeEnum = Order.OrderType.Limit;
                        }

                        // MCX quantities are converted from lots to units as in the other
                        // branches. On exchanges whose name contains "CDS" but not "BSE", a
                        // square-off or stop loss chosen as absolute is relabelled "Ticks", and
                        // its value is read again from the same box, unchanged.
                        if (ContractObj.Exchange.Contains("MCX"))
                        {
                            order.InitQuantity = order.InitQuantity * ContractObj.LLotSize;
                            order.InitQtyLeg2 = order.InitQtyLeg2;
                            order.InitQtyLeg3 = order.InitQtyLeg3;
                            order.DiscQuantity = order.DiscQuantity * ContractObj.LLotSize;
                            order.DiscQtyLeg2 = order.DiscQtyLeg2;
                            order.DiscQtyLeg3 = order.DiscQtyLeg3;
                        }
                        else if (!ContractObj.Exchange.Contains("BSE") && ContractObj.Exchange.Contains("CDS"))
                        {
                            if (AbsoluteSqOffRadioBtn.Checked)
                            {
                                order.SqrOffValue = Convert.ToDouble(SquareOffTextBox.Text);
                                order.SqrAbsoluteOrTicks = "Ticks";
                            }
                            if (AbsoluteSLRadioBtn.Checked)
                            {
                                order.StopLossValue = Convert.ToDouble(StopLossTextBox.Text);
                                order.StopLossAbsOrTicks = "Ticks";
                            }
                        }
                        order.Validity = cboValidity.Text;
                        // The square-off, stop loss and trailing ticks are all sent as decimals,
                        // with the order type string as the twelfth argument and the trigger price
                        // last.
                        Ray.RayApi.Instance(Global.data_server, Global.feed_server).PlaceBracketOrder(order.Exchange, Convert.ToInt32(order.Symbol), order.OrdSide == Order.Side.BUY ? "BUY" : "SELL", order.InitQuantity, order.DiscQuantity, order.Validity, Convert.ToDecimal(order.SqrOffValue), Convert.ToDecimal(order.StopLossValue), Convert.ToDecimal(order.LimitPrice), "web", Convert.ToDecimal(order.TrailingStopLossTicks), order.OrdTypeStr, Convert.ToDecimal(order.TriggerPrice));
                        DataManager.LogFile("[" + DateTime.Now + "] " + "[" + order.Exchange + "] " + "[" + order.TrdSymbol + "] " + "[" + cboClientCode.Text + "] " + "[BO] " + "[" + order.OrdSide + "] " + "[" + order.InitQuantity + "] " + "[" + order.LimitPrice + "] " + "[" + order.TriggerPrice + "] " + "[" + order.DiscQuantity + "]", "OrderLogFile");
                        break;
                    }
                case BrodOrderType.TwoLegOrder:
                    // The confirmation comes before Validate2LegParams, so the user can answer Yes
                    // and still be stopped by a failed leg check.
                    if (main.AppSettings.OrderSettings.ConfirmOrder)
                    {
                        if (MessageBox.Show("Submit 2Leg Order ?", "Order", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                        {
                            return;
                        }
                    }
                    if (!Validate2LegParams()) return;
                    // Leg 2 takes its trading symbol from ctlContract2Leg and its quantity,
                    // disclosed quantity and price from its own boxes. Its side comes from the leg
                    // radio buttons, not from the main side.
                    order.SymbolLeg2 = ctlContract2Leg.ContractObj.StrTrdSymbol;
                    order.InitQtyLeg2 = Convert.ToInt32(txtQty2Leg.Text);
                    order.DiscQtyLeg2 = Convert.ToInt32(txtDiscQty2lOrder.Text);
                    order.PriceLeg2 = Convert.ToDouble(txtPrice2Leg.Text);
                    order.OrdSideLeg2 = rboBuy2lOrder.Checked ? Order.Side.BUY : Order.Side.SELL;

                    // The two-leg and three-leg branches fill the leg fields, log, and place each
                    // leg as its own order: the first as entered, the others at their own price
                    // (at market when the first leg is a market order).
                    DataManager.LogFile("[" + DateTime.Now + "] " + "[" + order.Exchange + "] " + "[" + order.TrdSymbol + "] " + "[" + cboClientCode.Text + "] " + "[" + order.ProdTypeStr + "] " + "[IOC] " + "[" + cboOrderType.Text + "] " + "[" + order.OrdSide + "] " + "[" + order.InitQuantity + "] " + "[" + order.LimitPrice + "] " + "[" + order.TriggerPrice + "] " + "[" + order.DiscQuantity + "] " + "[" + order.OrderId + "]", "OrderLogFile");
                    order.Validity = cboValidity.Text;
                    PlaceLegs(order, false);
                    break;
                case BrodOrderType.ThreeLegOrder:
                    if (main.AppSettings.OrderSettings.ConfirmOrder)
                    {
                        if (MessageBox.Show("Submit 3Leg Order ?", "Order", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                        {
                            return;
                        }
                    }

                    // Both leg checks must pass, and leg 2 is checked first. Leg 3 is then filled
                    // from its own control and boxes in the same way as leg 2.
                    if (!Validate2LegParams()) return;
                    if (!Validate3LegParams()) return;

                    order.SymbolLeg2 = ctlContract2Leg.ContractObj.StrTrdSymbol;
                    order.InitQtyLeg2 = Convert.ToInt32(txtQty2Leg.Text);
                    order.DiscQtyLeg2 = Convert.ToInt32(txtDiscQty2lOrder.Text);
                    order.PriceLeg2 = Convert.ToDouble(txtPrice2Leg.Text);
                    order.OrdSideLeg2 = rboBuy2lOrder.Checked ? Order.Side.BUY : Order.Side.SELL;

                    order.SymbolLeg3 = ctlContract3Leg.ContractObj.StrTrdSymbol;
                    order.InitQtyLeg3 = Convert.ToInt32(txtQty3Leg.Text);
                    order.DiscQtyLeg3 = Convert.ToInt32(txtDiscQty3lOrder.Text);
                    order.PriceLeg3 = Convert.ToDouble(txtPrice3Leg.Text);
                    order.OrdSideLeg3 = rboBuy3lOrder.Checked ? Order.Side.BUY : Order.Side.SELL;

                    DataManager.LogFile("[" + DateTime.Now + "] " + "[" + order.Exchange + "] " + "[" + order.TrdSymbol + "] " + "[" + cboClientCode.Text + "] " + "[" + order.ProdTypeStr + "] " + "[" + order.OrdSide + "] " + "[" + order.InitQuantity + "] " + "[" + order.LimitPrice + "] " + "[" + order.TriggerPrice + "] " + "[" + order.DiscQuantity + "] " + "[" + order.OrderId + "]", "OrderLogFile");
                    order.Validity = cboValidity.Text;
                    // The true flag tells PlaceLegs to send the third leg as well; the two-leg
                    // path passes false.
                    PlaceLegs(order, true);
                    break;
            }
            // Every path that gets here closes the form with OK after focusing the owner. The form
            // must therefore have been shown with an owner, or Owner.Focus throws
            // NullReferenceException.
            this.DialogResult = DialogResult.OK;
            this.Owner.Focus();
            this.Close();
        }



        /// <summary>
        /// Applies the form's values to OrderObjModifyOnly in place and sends the modification. The
        /// confirmation is asked before any box is read, so a malformed number throws only after
        /// the user has said Yes.
        /// </summary>
        private void btnModify_Click(object sender, EventArgs e)
        {
            if (OrderObjModifyOnly == null) return;
            if (!ValidateCombination()) return;

            if (main.AppSettings.OrderSettings.ConfirmOrder)
            {
                if (MessageBox.Show("Modify Order ?", "Order", MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.No)
                {
                    return;
                }
            }

            // A multiplier of zero or less on the shared contract is set to 1.
            ContractObj.LMultiplier = ContractObj.LMultiplier > 0 ? ContractObj.LMultiplier : 1;
            int _quantity = 0;
            double _price = 0;
            double _triggerPrice = 0;
            int _discqty = 0;

            // Here only an exchange named exactly "MCX" is converted from lots, unlike submit,
            // which checks whether the name contains "MCX". For example, 2 lots with LLotSize 10
            // becomes 20.
            if (ContractObj.Exchange == "MCX")
            {
                _quantity = Convert.ToInt32(txtQty.Text) * ContractObj.LLotSize;
            }
            else
            {
                _quantity = Convert.ToInt32(txtQty.Text);
            }

            _price = Convert.ToDouble(txtPrice.Text);
            _triggerPrice = Convert.ToDouble(txtTriggerPrice.Text);

            if (ContractObj.Exchange == "MCX")
            {
                _discqty = Convert.ToInt32(txtDiscQty.Text) * ContractObj.LLotSize;
            }
            else
            {
                _discqty = Convert.ToInt32(txtDiscQty.Text);
            }
            // The type text is trimmed here before it is matched. Text that matches no case keeps
            // the order's existing type.
            switch (cboOrderType.Text.Trim())
            {
                case "LIMIT":
                    OrderObjModifyOnly.OrdTypeEnum = Order.OrderType.Limit;

                    OrderObjModifyOnly.OrdTypeStr = "LIMIT";
                    break;
                case "MARKET":
                    OrderObjModifyOnly.OrdTypeEnum = Order.OrderType.Market;

                    OrderObjModifyOnly.OrdTypeStr = "MARKET";
                    OrderObjModifyOnly.LimitPrice = 0;
                    break;
                case "SL":
                    OrderObjModifyOnly.OrdTypeEnum = Order.OrderType.StopLimit;

                    OrderObjModifyOnly.OrdTypeStr = "SL";
                    break;
                case "SL-M":
                    OrderObjModifyOnly.OrdTypeEnum = Order.OrderType.StopMarket;

                    OrderObjModifyOnly.OrdTypeStr = "SL-M";
                    break;
            }
            // The entered price is written after the order type switch, except for MARKET, which
            // keeps the limit price of 0 set above.
            if (OrderObjModifyOnly.OrdTypeEnum != Order.OrderType.Market)
            {
                OrderObjModifyOnly.LimitPrice = _price;
            }
            OrderObjModifyOnly.TriggerPrice = _triggerPrice;
            OrderObjModifyOnly.DiscQuantity = _discqty;
            // The new quantity is stored as the remaining quantity, and that is the quantity sent
            // in the request.
            OrderObjModifyOnly.RemQuantity = _quantity;

            if (OrderObjModifyOnly.ProdTypeStr == "BO")
            {

                if (OrderObjModifyOnly.OrdTypeStr == "LIMIT" || OrderObjModifyOnly.OrdTypeStr == "L")
                {
                    OrderObjModifyOnly.LimitPrice = _price;
                }
                else
                {
                    OrderObjModifyOnly.TriggerPrice = _triggerPrice;
                }
            }
            // The request carries the OMS order id and the upper-cased status, so OrdStatusStr
            // must not be null. The returned task is not awaited, and the form closes right after.
            Ray.RayApi.Instance(Global.data_server, Global.feed_server).ModifyOrderAsync(OrderObjModifyOnly.Exchange, OrderObjModifyOnly.Validity, OrderObjModifyOnly.OrdSide == Order.Side.BUY ? "BUY" : "SELL", OrderObjModifyOnly.OrdTypeStr, OrderObjModifyOnly.RemQuantity, OrderObjModifyOnly.DiscQuantity, Convert.ToInt32(ContractObj.Token), Convert.ToDecimal(OrderObjModifyOnly.TriggerPrice), OrderObjModifyOnly.ProdTypeStr, Convert.ToDecimal(OrderObjModifyOnly.LimitPrice), "1", OrderObjModifyOnly.OmsOrderId, OrderObjModifyOnly.OrdStatusStr.ToUpper());

            // This status check is case-sensitive on the stored status, although the request above
            // sent an upper-cased copy.
            if (OrderObjModifyOnly.OrdStatusStr.Contains("after market"))
            {
                main.ShowStatus("AMO Order modification request recieved", Color.Black);
                m_ctlData.OutputWindow1.DisplayOrdersAndAlerts("AMO Order modification request recieved", OutputWindow.OutputIcon.Info);
                Thread.Sleep(1000);
                OrderBook.GetInstance(main, m_ctlData).btnRefresh.PerformClick();
            }

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion

        /// <summary>
        /// Refills strikes from a key built as exchange, "_NORMAL_", instrument, symbol and expiry.
        /// For example, NFO, OPTSTK, ABC and E1 give "NFO_NORMAL_OPTSTK_ABC_E1". An empty symbol
        /// returns before the list is cleared, so the old strikes stay in it.
        /// </summary>
        private void PopulateStrikePrice()
        {
            if (cboSymbol.Text == "")
            {
                return;
            }
                cboStrike.Items.Clear();
            if (DDFDataManager.Strike.ContainsKey(cboExng.Text + "_NORMAL_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text))
            {
                cboStrike.Items.AddRange(DDFDataManager.Strike[cboExng.Text + "_NORMAL_" + cboInstName.Text + "_" + cboSymbol.Text + "_" + cboExpiry.Text].ToArray());
            }
            // The first strike is selected when there is one, which raises the strike combo's
            // SelectedIndexChanged. A key with no entry leaves the list empty and the text blank.
            cboStrike.ResetText();
            if (cboStrike.Items.Count > 0)
            {
                cboStrike.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Refills expiries in the same way, using the key without the expiry part. Selecting the
        /// first expiry raises that combo's SelectedIndexChanged.
        /// </summary>
        private void PopulateExpiry()
        {
            if (cboSymbol.Text == "")
            {
                return;
            }
                cboExpiry.Items.Clear();
            string _key = cboExng.Text + "_NORMAL_" + cboInstName.Text + "_" + cboSymbol.Text;
            if (DDFDataManager.Expiry.ContainsKey(_key))
            {
                cboExpiry.Items.AddRange(DDFDataManager.Expiry[cboExng.Text + "_NORMAL_" + cboInstName.Text + "_" + cboSymbol.Text].ToArray());
            }
            cboExpiry.ResetText();
            if (cboExpiry.Items.Count > 0)
            {
                cboExpiry.SelectedIndex = 0;
            }

        }

        /// <summary>
        /// Resets the selection chain for a new exchange. Instrument and symbol are enabled and
        /// emptied, and type, strike and expiry are disabled, with the type text set to "CE". The
        /// instruments then come from the list keyed by the exchange plus "_NORMAL".
        /// </summary>
        private void PopulateInstrumentComboboxBasedOnExchange()
        {
            cboInstName.Enabled = true;
            cboSymbol.Enabled = true;
            cboType.Enabled = false;
            cboStrike.Enabled = false;
            cboExpiry.Enabled = false;
            cboType.ResetText();
            cboType.SelectedText = "CE";
            cboInstName.Items.Clear();
            cboSymbol.Items.Clear();

            if (DDFDataManager.InstName.ContainsKey(cboExng.Text + "_NORMAL"))
            {
                cboInstName.Items.AddRange(DDFDataManager.InstName[cboExng.Text + "_NORMAL"].ToArray());
            }
            // For NSE and BSE, "EQ" is selected by value. On other exchanges the first instrument
            // is selected. Either selection raises cboInstName_SelectedIndexChanged, which fills
            // the symbols.
            if (cboExng.Text == "NSE" || cboExng.Text == "BSE")
            {
                cboInstName.SelectedItem = "EQ";
            }
            else if (cboInstName.Items.Count > 0)
            {
                cboInstName.SelectedIndex = 0;
            }
        }



        /// <summary>
        /// Exchange names containing NSE, CDS or BSE get five products. NFO does not contain "NSE",
        /// so it takes the other branch.
        /// </summary>
        private void cboExng_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboExng.Text.Contains("NSE") || cboExng.Text.Contains("CDS") || cboExng.Text.Contains("BSE"))
            {
                cboProduct.Items.Clear();
                cboProduct.Items.Add("CNC");
                cboProduct.Items.Add("MIS");
                cboProduct.Items.Add("NRML");
                cboProduct.Items.Add("SPL");
                cboProduct.Items.Add("MTF");
                // The index comes from the saved settings and must lie within this five-item list,
                // or the setter throws ArgumentOutOfRangeException. Setting it raises
                // cboProduct_SelectedIndexChanged.
                cboProduct.SelectedIndex = main.AppSettings.OrderSettings.ProducttypeCM;
                txtDiscQty.Text = "0";
                txtDiscQty.Enabled = false;
                // The disabled state set just above is then replaced: disclosed quantity stays off
                // only for IOC validity. cboValidity must already have a selected item, or calling
                // Equals on it throws.
                if (cboValidity.SelectedItem.Equals("IOC") == true)
                {
                    txtDiscQty.Enabled = false;
                }
                else
                {
                    txtDiscQty.Enabled = true;
                }
            }
            else
            {
                cboProduct.Items.Clear();
                cboProduct.Items.Add("NRML");
                cboProduct.Items.Add("MIS");
                cboProduct.Items.Add("SPL");
                // Only an exchange named exactly NFO gets the two extra products. On other
                // exchanges the list has three items, so ProducttypeFO must be below 3 there.
                if (cboExng.Text == "NFO")
                {
                    cboProduct.Items.Add("PHY");
                    cboProduct.Items.Add("STG1");
                }
                cboProduct.SelectedIndex = main.AppSettings.OrderSettings.ProducttypeFO;
                txtDiscQty.Enabled = false;
            }

            // While openorderwindow is set, the instrument chain is not rebuilt, so any instrument
            // and symbol already chosen stay in place.
            if (!openorderwindow)
            {
                PopulateInstrumentComboboxBasedOnExchange();
            }
        }

        /// <summary>
        /// Sets the symbol drop-down width per exchange before the empty check, so the width
        /// changes even when no instrument is chosen.
        /// </summary>
        private void cboInstName_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cboExng.Text == "BSE")
            {
                cboSymbol.DropDownWidth = 250;
            }
            else if (cboExng.Text == "NFO")
            {
                cboSymbol.DropDownWidth = 100;
            }
            else
            {
                cboSymbol.DropDownWidth = 91;
            }
            if (cboInstName.Text == null || cboInstName.Text.Trim() == "")
            {
                return;
            }
            cboSymbol.Items.Clear();
           
            // Symbols come from the list keyed by exchange, "_NORMAL_" and instrument. A missing
            // key leaves the list empty.
            if (DDFDataManager.Symbols.ContainsKey(cboExng.Text + "_NORMAL_" + cboInstName.Text))
            {
                cboSymbol.Items.AddRange(DDFDataManager.Symbols[cboExng.Text + "_NORMAL_" + cboInstName.Text].ToArray());
            }
            // The first symbol is picked only when openorderwindow is not set. Otherwise the
            // symbol combo is left without a selection after the clear.
            if (!openorderwindow)
            {
                if (cboSymbol.Items.Count > 0)
                {
                    cboSymbol.SelectedIndex = 0;

                }
            }

            // Enables the fields by instrument name, and the tests run in this order. For example,
            // "OPTIDX" starts with OPT and enables all three fields, while "FUTIDX" enables expiry
            // only. A name that matches none of the tests, such as "EQ", keeps the earlier enabled
            // states.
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
            else if (cboInstName.Text.Contains("INDEX"))
            {
                cboStrike.Enabled = false;
                cboExpiry.Enabled = false;
                cboType.Enabled = false;
            }
            else if (cboInstName.Text.Contains("UND"))
            {
                cboStrike.Enabled = false;
                cboType.Enabled = false;
                cboExpiry.Enabled = false;
            }
        }
    }
}
