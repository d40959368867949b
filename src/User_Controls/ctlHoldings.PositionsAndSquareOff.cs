/*
 * Builds and drives the holdings control's positions grid. Positions fetched from the broker API
 * are parsed into PositionsMap, drawn into AdminPositionDataGridView, filtered by segment, product
 * and option/future, and summed into footer totals. The square-off and conversion handlers rebuild
 * a row's PositionsMap key from its segment, token and product cells and look up its contract
 * through _mCtlData. They then place an opposite-side order or open the conversion dialog. The
 * full-quantity, market-price and LTP checkboxes switch the quantity and price boxes on and off,
 * and the order handlers read those same checkbox states to choose the order type and price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Nevron.UI.WinForm.Controls;
using PriceUpdate = GALNOTIA.DDFDataManager.PriceUpdate;

namespace GALNOTIA.User_Controls
{
    public partial class ctlHoldings : UserControl
    {
        /// <summary>
        /// Adds one grid row per PositionsMap entry whose contract _mCtlData can find; an entry
        /// with no contract gets no row at all. The key's part before ':' is split on '_' into
        /// exchange and token, so "NFO_43210:NRML" looks up exchange "NFO" and token "43210". The
        /// grid is not cleared here, so FetchAdminPositions clears it before calling this.
        /// </summary>
        private void AddPositionToGridView()
        {
            string format;
            foreach (KeyValuePair<string, GALNOTIA.DataFeed.Position> pair in PositionsMap)
            {
                string key = pair.Key;
                var exchangeAndToken = key.Split(':')[0];
                var parts = exchangeAndToken.Split('_');
                var exchange = parts[0];
                var token = parts[1];
                var contract = _mCtlData.ReturnContractGivenExchangeAndToken(exchange, token);
                if (contract != null)
                {
                    // CDS prices are shown with four decimals and every other segment with two: an
                    // Mtm of 12.5 shows as "12.5000" for CDS and "12.50" elsewhere. The same
                    // format is used for the LTP cell.
                    if (contract.Exchange == "CDS")
                    {
                        format = "{0:0.0000}";
                    }
                    else
                    {
                        format = "{0:0.00}";
                    }

                    // A zero or negative multiplier is stored back as 1.
                    contract.LMultiplier = contract.LMultiplier > 0 ? contract.LMultiplier : 1;

                    // Both values stay 0 for non-MCX contracts and for MCX symbols that
                    // mcxRatios (mcxLots.txt) does not list.
                    double lotszratio = 0; int lotsz = 0;
                    if (contract.Exchange.Contains("MCX") && _mCtlData.mcxRatios.ContainsKey(contract.StrSymbolName))
                    {
                        lotszratio = _mCtlData.mcxRatios[contract.StrSymbolName].LotSizeRatio;
                        lotsz = _mCtlData.mcxRatios[contract.StrSymbolName].LotSize;
                    }

                    _mCtlData.AddSymbol(contract);

                    // The row just added is the last one, so its index is Count - 1, and it is
                    // filled through that reference.
                    AdminPositionDataGridView.Rows.Add(new DataGridViewRow());
                    int rowIndex = AdminPositionDataGridView.Rows.Count - 1;
                    DataGridViewRow row = AdminPositionDataGridView.Rows[rowIndex];

                    if (row.Index >= 0)
                    {
                        row.Cells["PosHoldType"].Value = "TP";
                        row.Cells["ExchangeSeg"].Value = pair.Value.Exchange;
                        row.Cells["accountId"].Value = pair.Value.ClientId;
                        row.Cells["productType"].Value = pair.Value.Product;
                        row.Cells["tradingSymbol"].Value = pair.Value.TrdSymbol;
                        row.Cells["PreviousClose"].Value = pair.Value.ClosePrice;
                        row.Cells["NetBuyQty"].Value = pair.Value.TotBuyQty;
                        row.Cells["NetSellQty"].Value = pair.Value.TotSellQty;
                        // The MarkToMarket and LastTradedPrice cells are replaced by
                        // DataGridViewTextBoxColorCell instances that hold formatted text.
                        // UpdateFooterTotals later parses that text back into a number.
                        row.Cells["MarkToMarket"] = new DataGridViewTextBoxColorCell
                        {
                            Value = string.Format(format, pair.Value.Mtm)
                        };
                        row.Cells["LastTradedPrice"] = new DataGridViewTextBoxColorCell
                        {
                            Value = string.Format(format, pair.Value.Ltp)
                        };
                        // The overall average columns take the MTM averages from the broker, while
                        // the net value columns below use the plain averages.
                        row.Cells["overallSellAvgPrice"].Value = pair.Value.AvgSellPriceMtm;
                        row.Cells["overallBuyAvgPrice"].Value = pair.Value.AvgBuyPriceMtm;
                        row.Cells["CfBuyQty"].Value = pair.Value.CfBuyQty;
                        row.Cells["CfSellQty"].Value = pair.Value.CfSellQty;
                        // Day buy and sell values are the plain average price times the day
                        // quantity: an average of 100 on 30 bought gives 3000.
                        row.Cells["NetBuyValue"].Value = pair.Value.AvgBuyPrice * pair.Value.BuyQty;
                        row.Cells["NetSellValue"].Value = pair.Value.AvgSellPrice * pair.Value.SellQty;

                        // Net-wise, the net quantity is total bought less total sold, so 150
                        // bought and 100 sold give 50. Day-wise, and in any other mode, the
                        // broker's NetQty is taken as it stands.
                        switch (_dayOrNetWise)
                        {
                            case "netwise":
                                row.Cells["NetQty"].Value = pair.Value.TotBuyQty - pair.Value.TotSellQty;
                                break;
                            case "daywise":
                                row.Cells["NetQty"].Value = pair.Value.NetQty;
                                break;
                            default:
                                row.Cells["NetQty"].Value = pair.Value.NetQty;
                                break;
                        }
                        // NetValue is the absolute net quantity times the sell average less the
                        // buy average. NetQty -10 with a sell average of 105 and a buy average of
                        // 100 gives 10 × 5 = 50. It reads the NetQty cell just set, so the switch
                        // above must run first.
                        row.Cells["NetValue"].Value = Math.Abs(Convert.ToDouble(row.Cells["NetQty"].Value.ToString())) * (pair.Value.AvgSellPrice - pair.Value.AvgBuyPrice);
                        row.Cells["percChange"] = new DataGridViewTextBoxColorCell
                        {
                            Value = string.Format(format, "0")
                        };
                        row.Cells["token"].Value = pair.Value.Token;

                        // When the contract has no price band (Hpr or Lpr) or tick size yet, a
                        // contract-info request is sent. The call is not awaited, so the row is
                        // filled without waiting for the answer.
                        if (contract.Hpr == 0 || contract.Lpr == 0 || contract.LTickSize == 0.0)
                        {
                            Ray.RayApi.Instance(Global.data_server,Global.feed_server).ScripinfoAsync(contract.Exchange, contract.Token);
                        }

                        // The cash segments NSE and BSE show a blank expiry; every other segment
                        // shows the contract's expiry.
                        row.Cells["ExpiryDate"].Value = (contract.Exchange == "NSE" || contract.Exchange == "BSE") ? "" : contract.DtExpiryData ;
                        row.Cells["Series"].Value = contract.StrSeries;
                        row.Cells["BEP"].Value = pair.Value.Bep;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the conversion dialog for exactly one selected traded-position ("TP") row. No
        /// selection does nothing, and more than one selected row shows a message. Quantity and
        /// side come from the row's NetQty when day-wise, or from its carry-forward quantities when
        /// net-wise.
        /// </summary>
        private void positionConvButton_Click(object sender, EventArgs e)
        {
            if (AdminPositionDataGridView.SelectedRows.Count > 0)
            {
                if (AdminPositionDataGridView.SelectedRows.Count > 1)
                {
                    MessageBox.Show("Position conversion is possible only for single selected row", Global.AppName);
                    return;
                }
                DataGridViewRow selectedRow = AdminPositionDataGridView.SelectedRows[0];
                if (selectedRow.Cells["PosHoldType"].Value.ToString() == "TP")
                {
                    var producttype = selectedRow.Cells["productType"].Value.ToString();
                    var exchange = selectedRow.Cells["ExchangeSeg"].Value.ToString();
                    var trdsymbol = selectedRow.Cells["tradingSymbol"].Value.ToString();

                    // The contract is found by exchange and trading symbol here, not by token as
                    // in the square-off handlers. A row that maps to no contract is left without a
                    // message.
                    var contract = _mCtlData.ReturnContractGivenExcgAndTrdSymbol(exchange, trdsymbol);

                    if (contract == null) return;

                    int lots = 0, qty = 0, cfbuyqty = 0, cfsellqty = 0;

                    // Any of the three cells holding text that is not an integer lands in the
                    // catch, which stops the conversion. An empty or null cell is left at 0.
                    try
                    {
                        if (selectedRow.Cells["NetQty"].Value != null && selectedRow.Cells["NetQty"].Value.ToString() != string.Empty)
                        {
                            lots = Convert.ToInt32(selectedRow.Cells["NetQty"].Value.ToString());
                        }

                        if (selectedRow.Cells["CfBuyQty"].Value != null && selectedRow.Cells["CfBuyQty"].Value.ToString() != string.Empty)
                        {
                            cfbuyqty = Convert.ToInt32(selectedRow.Cells["CfBuyQty"].Value.ToString());
                        }

                        if (selectedRow.Cells["CfSellQty"].Value != null && selectedRow.Cells["CfSellQty"].Value.ToString() != string.Empty)
                        {
                            cfsellqty = Convert.ToInt32(selectedRow.Cells["CfSellQty"].Value.ToString());
                        }
                    }
                    catch
                    {
                        MessageBox.Show("Cannot fetch net quantity", Global.AppName);
                        return;
                    }

                    // Day-wise, the quantity is |NetQty|. Net-wise, it is |CfBuyQty + CfSellQty|,
                    // so 20 carried forward bought and 0 sold give 20.
                    qty = _dayOrNetWise == "daywise" ? Math.Abs(lots) : Math.Abs(cfbuyqty + cfsellqty);

                    var side = "BUY";

                    // This zero check applies in both modes, so a net-wise row with carry-forward
                    // quantity but a NetQty of 0 is still refused.
                    if (lots == 0)
                    {
                        MessageBox.Show("Net Qty value is 0. Position cannot be converted.", Global.AppName);
                        return;
                    }
                        
                    // Net-wise, the side follows the carry-forward quantity, and buy is checked
                    // before sell. A row with no carry-forward at all is sent to the day-wise list
                    // instead of converting.
                    if (_dayOrNetWise == "netwise")
                    {
                        if (cfbuyqty == 0 && cfsellqty == 0)
                        {
                            MessageBox.Show("Convert " + trdsymbol + " position using DayWise dropdown", Global.AppName);
                            // Selecting list index 1 and focusing the list points the user at the
                            // choice the message names.
                            nComboBoxDayNetWise.SelectedIndex = 1;
                            nComboBoxDayNetWise.Focus();
                            return;
                        }
                        else if (cfbuyqty > 0)
                        {
                            side = "BUY";
                        }
                        else if (cfsellqty > 0)
                        {
                            side = "SELL";
                        }
                    }
                    else
                    {
                        // Day-wise, a long position (positive NetQty) converts as BUY and a short
                        // one as SELL.
                        side = lots > 0 ? "BUY" : "SELL";
                    }

                    // The dialog is disposed when the using block ends. A Cancel result returns
                    // before the btnPosition click below.
                    using (var convertPosition = GALNOTIA.Forms.ConvertPosition.GetInstance(this, contract, _dayOrNetWise, producttype, side, qty))
                    {

                        if (convertPosition.ShowDialog() == DialogResult.Cancel)
                            return;
                    }

                    // Any result other than Cancel re-runs the btnPosition click, so the grid is
                    // rebuilt after a conversion.
                    btnPosition.PerformClick();
                }
            }
        }

        /// <summary>
        /// Squares off each selected row with an opposite-side order after checking the inputs.
        /// With one row, a typed price and quantity can be used. With several rows, the order is
        /// forced to market while the market option is enabled. Each order needs its own Yes in a
        /// second dialog after the confirmation for the whole selection.
        /// </summary>
        private void btnSquareoff_Click(object sender, EventArgs e)
        {
            int qty = 0, lots = 0;
            string side = "BUY";
            double price = 0; string ordertype = "LIMIT"; string producttype = "CO";
            GALNOTIA.DataFeed.Order.OrderType ordType = GALNOTIA.DataFeed.Order.OrderType.Limit;
            if (AdminPositionDataGridView.RowCount <= 0)
                return;
            var selectedRowCount = AdminPositionDataGridView.SelectedRows.Cast<DataGridViewRow>().Count();
            try
            {
                // The typed quantity is read only when full-quantity square-off is off, because &&
                // stops before Convert otherwise. It must then parse as a non-zero integer; text
                // such as "abc" lands in the catch.
                if (squareoffQuantityChb.Checked == false &&
                    !(Convert.ToInt32(txtQuantity.Text.Trim()) != 0))
                {
                    MessageBox.Show("Enter non-zero quantity", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Enter acceptable integer values as quantity.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                txtQuantity.SelectAll();
                txtQuantity.Focus();
                return;
            }


            // The typed price is checked only for a single row with the market option enabled and
            // unchecked. Ticking LTP disables the market option, so this check is skipped in LTP
            // mode.
            if (squareoffMarketPriceChb.Enabled && squareoffMarketPriceChb.Checked == false && selectedRowCount == 1)
            {
                try
                {
                    // A price within 0.0001 of zero counts as zero, so "0.00005" is refused like
                    // "0".
                    if (Math.Abs(Convert.ToDouble(txtPrice.Text.Trim()) - 0.0) < 0.0001)
                    {
                        MessageBox.Show("Enter non-zero price", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Please enter valid Price", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    txtPrice.SelectAll();
                    txtPrice.Focus();
                    return;
                }
            }

            string messageTitle = null;
            // Several rows with the market option enabled but unchecked still get the market-price
            // title, because the loop below forces market orders for them.
            if ((selectedRowCount >= 1) &&
                squareoffMarketPriceChb.Enabled && squareoffMarketPriceChb.Checked)
            {
                messageTitle = "Confirm Square-Off at market price";
            }
            else if (selectedRowCount > 1 &&
                     squareoffMarketPriceChb.Enabled && !squareoffMarketPriceChb.Checked)
            {
                messageTitle = "Confirm Square-Off at market price";
            }
            else if (selectedRowCount >= 1 &&
                squareoffLTPChb.Checked)
            {
                messageTitle = "Confirm Square-Off at LTP";
            }
            else
                messageTitle = "Confirm Square-Off";

            // One Yes/No covers the whole selection; each order is confirmed again inside the
            // loop.
            if (MessageBox.Show((selectedRowCount > 1 ? "Multiple selection: " : "Single selection: ") + messageTitle,
                                Global.AppName,
                                MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;
            

            foreach (DataGridViewRow selectedRow in AdminPositionDataGridView.SelectedRows)
            {
                producttype = selectedRow.Cells["productType"].Value.ToString();
                // The rebuilt key, such as "NFO_43210:NRML", is indexed directly into
                // PositionsMap, so the row must match an entry from the last fetch.
                var positionKey = selectedRow.Cells["ExchangeSeg"].Value.ToString() + "_" + selectedRow.Cells["token"].Value.ToString() + ":" + producttype;
                var pos = PositionsMap[positionKey];

                var contract = _mCtlData.ReturnContractGivenExchangeAndToken(pos.Exchange, pos.Token);
                if (contract == null)
                    continue;

                PriceUpdate pu = _mCtlData.GetLastPriceAndVolume(contract);
                try
                {
                    // A NetQty of 0 skips the row. The message shows only for a single selection,
                    // so a multi-row run is not interrupted by each flat position.
                    lots = Convert.ToInt32(selectedRow.Cells["NetQty"].Value);
                    if (lots == 0)
                    {
                        if (selectedRowCount == 1)
                            MessageBox.Show("Net Qty is Zero. No standing postion to square-off.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        continue;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("Enter acceptable integer values as quantity.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    continue;
                }

                // A closing trade goes the opposite way to the position: NetQty 75 gives SELL and
                // -75 gives BUY.
                if (lots != 0)
                    side = lots > 0 ? "SELL" : "BUY";

                // A missing last price shows the selection message and sends no order. CO and BO
                // products are refused with their own message.
                if (contract == null || pu == null || pos == null)
                    MessageBox.Show("Select a row to squareoff position", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                else if (producttype == "CO" || producttype == "BO")
                    MessageBox.Show("Cannot square-off CO/BO orders", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                {
                    int wholeLots = 0;
                    if (!squareoffQuantityChb.Checked)
                    {
                        try
                        {
                            // The typed quantity is capped at |NetQty| and scaled by lot size,
                            // always for MCX and for NFO/BFO only when Global.InLotsFlag is set.
                            // It is then cut down to whole lots. For NFO with InLotsFlag off, a
                            // lot size of 50, 120 typed and NetQty 200: 120 stays, 2 whole lots
                            // leave 20 over, so 100 is sent.
                            qty = Convert.ToInt32(txtQuantity.Text.Trim());

                            if (qty > Math.Abs(lots))
                                qty = Math.Abs(lots);

                            if ((contract.Exchange.Trim().Contains("NFO") || contract.Exchange.Trim().Contains("BFO")))
                            {
                                if (Global.InLotsFlag)
                                {
                                    qty *= contract.LLotSize ;
                                }                                
                            }
                            else if (contract.Exchange.Trim().Contains("MCX"))
                            {
                                qty *= contract.LLotSize;
                            }

                            wholeLots = qty / contract.LLotSize;
                            if (qty - (wholeLots * contract.LLotSize) > 0)
                            {
                                qty = wholeLots * contract.LLotSize;
                            }

                            // Rounding down to whole lots can leave nothing. For example, 30 typed
                            // with a lot size of 50 gives 0, and that row is skipped.
                            if (qty == 0)
                            {
                                if(selectedRowCount == 1)
                                    MessageBox.Show("Quantity must be a  multiple of lot size", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                continue;
                            }
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Enter acceptable integer values as quantity.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            txtQuantity.SelectAll();
                            txtQuantity.Focus();
                            continue;
                        }
                    }
                    else
                    {
                        // Full-quantity square-off takes |NetQty| and scales it the same way
                        // without rounding to whole lots. An MCX NetQty of 2 with a lot size of
                        // 100 sends 200.
                        qty = Math.Abs(lots);
                        wholeLots = qty / contract.LLotSize;

                        if ((contract.Exchange.Trim().Contains("NFO") || contract.Exchange.Trim().Contains("BFO")))
                        {
                            if (Global.InLotsFlag)
                            {
                                qty *= contract.LLotSize;
                            }
                        }
                        else if (contract.Exchange.Trim().Contains("MCX"))
                        {
                            qty *= contract.LLotSize;
                        }
                    }


                    // With several rows and the market option enabled, the checkbox itself is set
                    // to market and the price box disabled, so the choice stays visible after the
                    // run.
                    if (selectedRowCount > 1 &&
                        squareoffMarketPriceChb.Enabled)
                    {
                        squareoffMarketPriceChb.Checked = true;
                        txtPrice.Enabled = false;
                    }                    

                    // Market orders go at price 0. The LTP branch needs the market option
                    // disabled, which squareoffLTPChb_CheckedChanged does when LTP is ticked.
                    // Otherwise the typed price is used, and an unreadable price ends the whole
                    // loop with return rather than skipping one row.
                    if (squareoffMarketPriceChb.Checked && squareoffMarketPriceChb.Enabled)
                    {
                        ordType = GALNOTIA.DataFeed.Order.OrderType.Market;
                        ordertype = "MARKET"; price = 0.0;
                    }
                    else if (squareoffLTPChb.Checked && !squareoffMarketPriceChb.Enabled)
                    {
                        ordType = GALNOTIA.DataFeed.Order.OrderType.Limit;
                        ordertype = "LIMIT";
                        // In LTP mode, the limit price is the last feed price divided by its
                        // divisor, taken from the PriceUpdate read before the quantity checks.
                        price = pu.Price / pu.Divisor;                        
                    }
                    else
                    {
                        ordType = GALNOTIA.DataFeed.Order.OrderType.Limit;
                        ordertype = "LIMIT";
                        try
                        {
                            price = Convert.ToDouble(txtPrice.Text);
                        }
                        catch (Exception)
                        {
                            MessageBox.Show("Please enter valid Price", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            txtPrice.SelectAll();
                            txtPrice.Focus();
                            return;
                        }
                    }   

                    if (qty > 0)
                    {
                        // The order starts with an empty id and is then given one from
                        // ctlPortfolio.CreateOrderId, cut to its first 15 characters.
                        GALNOTIA.DataFeed.Order order = new GALNOTIA.DataFeed.Order() { OrderId = "", Exchange = contract.Exchange, TrdSymbol = contract.StrTrdSymbol, Symbol = contract.Token, OrdSide = (side == "BUY") ? GALNOTIA.DataFeed.Order.Side.BUY : GALNOTIA.DataFeed.Order.Side.SELL, InitQuantity = qty == 0 ? 1 : qty, LimitPrice = price, TriggerPrice = 0.0, ProdTypeStr = producttype, DiscQuantity = 0, OrdTypeEnum = ordType, OrdTypeStr = ordertype, Validity = "DAY" };
                        if (string.IsNullOrEmpty(order.OrderId))
                            order.OrderId = ctlPortfolio.CreateOrderId();
                        if (order.OrderId.Length > 15)
                            order.OrderId = order.OrderId.Remove(15, order.OrderId.Length - 15);

                        // The per-order confirmation names the title chosen earlier, the final
                        // scaled quantity, the product and the trading symbol.
                        if (MessageBox.Show(messageTitle + " " + qty + " Qty of Product Type " + pos.Product + " for " + contract.StrTrdSymbol,
                                    "Positions",
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question) == DialogResult.Yes)
                        {
                            // PlaceOrder takes the token as an int, so Convert.ToInt32 needs a
                            // numeric token. The trigger and limit prices are passed as decimals.
                            Ray.RayApi.Instance(Global.data_server, Global.feed_server).PlaceOrder(order.Exchange, order.Validity, order.OrdSide == GALNOTIA.DataFeed.Order.Side.BUY ? "BUY" : "SELL", order.OrdTypeStr, order.InitQuantity, order.DiscQuantity, Convert.ToInt32(order.Symbol), Convert.ToDecimal(order.TriggerPrice), order.ProdTypeStr, Convert.ToDecimal(order.LimitPrice), "web");

                            // Each placed order appends one bracketed line to "OrderLogFile" with
                            // the time, exchange, symbol, client, order type, side, quantity, the
                            // price twice, 0 and an id from a further CreateOrderId call.
                            DataManager.LogFile(
                                "[" + DateTime.Now + "] [" +
                                pos.Exchange + "] [" +
                                contract.StrTrdSymbol + "] [" +
                                pos.ClientId + "] [" +
                                ordertype + "] [" +
                                side + "] [" +
                                qty + "] [" +
                                price + "] [" +
                                price + "] [" +
                                0 + "] [" +
                                ctlPortfolio.CreateOrderId() + "]", "OrderLogFile");
                        }
                    }
                    else
                    {
                        MessageBox.Show("Square Off can't be performed for Zero Position", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
        }

        /// <summary>
        /// Squares off every grid row, whether hidden by the filter or not, at market or LTP with
        /// no per-row confirmation. CO/BO rows, flat rows and rows lacking a contract or last price
        /// are skipped. One of the two options must be ticked, and the confirmation defaults to No.
        /// </summary>
        private void btnSquareOffAll_Click(object sender, EventArgs e)
        {
            if (!squareoffLTPChb.Checked && !squareoffMarketPriceChb.Checked)
            {
                MessageBox.Show("Please select Square off at market price/Square off at LTP",
                            Global.AppName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                return;
            }

            if (!squareoffLTPChb.Checked)
            {
                if (MessageBox.Show("Confirm Square-Off all orders at market price ?",
                            Global.AppName,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    return;
            }
            else if (MessageBox.Show("Confirm Square-Off all orders at LTP ?",
                            Global.AppName,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            // _squareOffAll stays true while the orders are placed and through the GetPositions
            // call at the end.
            _squareOffAll = true;

            foreach (DataGridViewRow row in AdminPositionDataGridView.Rows)
            {
                double price = 0.0;
                GALNOTIA.DataFeed.Order.OrderType ordType = GALNOTIA.DataFeed.Order.OrderType.Limit;
                string ordertype = "LIMIT";
                var side = "BUY";
                // The key is rebuilt from the row cells and indexed directly into PositionsMap, as
                // in single-row square-off.
                var product = row.Cells["productType"].Value.ToString();
                var positionKey = row.Cells["ExchangeSeg"].Value.ToString() + "_" + row.Cells["token"].Value.ToString() + ":" + product;
                var pos = PositionsMap[positionKey];


                var contract = _mCtlData.ReturnContractGivenExchangeAndToken(pos.Exchange, pos.Token);

                if (contract == null)
                    continue;

                PriceUpdate pu = _mCtlData.GetLastPriceAndVolume(contract);

                if (pu == null)
                    continue;

                int lots = 0;
                try
                {
                    lots = Convert.ToInt32(row.Cells["NetQty"].Value);
                }
                catch (Exception)
                {
                    MessageBox.Show("Enter acceptable integer values as quantity.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    continue;
                }

                // CO and BO are matched in any letter case here, while single-row square-off
                // compares the product text exactly.
                if (pos.Product.ToUpper() == "CO" || pos.Product.ToUpper() == "BO")
                    continue;

                int qty = Math.Abs(lots);

                if (qty == 0)
                    continue;

                if (lots != 0)
                    side = lots > 0 ? "SELL" : "BUY";
                // Lot scaling matches single-row square-off: MCX always, and NFO/BFO only with
                // Global.InLotsFlag. The full net quantity is used, with no whole-lot rounding.
                if (contract.Exchange.Trim().Contains("MCX"))
                {
                    qty *= contract.LLotSize;
                }
                else if (contract.Exchange.Trim().Contains("NFO") || contract.Exchange.Trim().Contains("BFO"))
                {
                    if (Global.InLotsFlag)
                    {
                        qty *= contract.LLotSize;
                    }
                }

                // Ticking LTP disables the market option, so the LTP branch is taken even when
                // both boxes are ticked.
                if (squareoffMarketPriceChb.Checked && squareoffMarketPriceChb.Enabled)
                {
                    ordType = GALNOTIA.DataFeed.Order.OrderType.Market;
                    ordertype = "MARKET"; price = 0.0;
                }
                else if (squareoffLTPChb.Checked)
                {
                    ordType = GALNOTIA.DataFeed.Order.OrderType.Limit;
                    ordertype = "LIMIT";
                    // The LTP price is the feed price divided by its divisor, as in single-row
                    // square-off.
                    price = pu.Price / pu.Divisor;
                }

                GALNOTIA.DataFeed.Order order = new GALNOTIA.DataFeed.Order() { OrderId = "", Exchange = contract.Exchange, TrdSymbol = contract.StrTrdSymbol, Symbol = contract.Token, OrdSide = (side == "BUY") ? GALNOTIA.DataFeed.Order.Side.BUY : GALNOTIA.DataFeed.Order.Side.SELL, InitQuantity = qty == 0 ? 1 : qty, LimitPrice = price, TriggerPrice = 0.0, ProdTypeStr = product, DiscQuantity = 0, OrdTypeEnum = ordType, OrdTypeStr = ordertype, Validity = "DAY" };
                if (string.IsNullOrEmpty(order.OrderId))
                    order.OrderId = ctlPortfolio.CreateOrderId();
                if (order.OrderId.Length > 15)
                    order.OrderId = order.OrderId.Remove(15, order.OrderId.Length - 15);

                Ray.RayApi.Instance(Global.data_server, Global.feed_server).PlaceOrder(order.Exchange, order.Validity, order.OrdSide == GALNOTIA.DataFeed.Order.Side.BUY ? "BUY" : "SELL", order.OrdTypeStr, order.InitQuantity, order.DiscQuantity, Convert.ToInt32(order.Symbol), Convert.ToDecimal(order.TriggerPrice), order.ProdTypeStr, Convert.ToDecimal(order.LimitPrice), "web");

                DataManager.LogFile(
                    "[" + DateTime.Now + "] [" +
                    pos.Exchange + "] [" +
                    contract.StrTrdSymbol + "] [" +
                    pos.ClientId + "] [" +
                    ordertype + "] [" +
                    side + "] [" +
                    qty + "] [" +
                    price + "] [" +
                    price + "] [" +
                    0 + "] [" +
                    ctlPortfolio.CreateOrderId() + "]", "OrderLogFile");
            }

            GetPositions();
            _squareOffAll = false;
        }

        private void squareoffQuantityChb_CheckedChanged(object sender, EventArgs e)
        {
            // Full-quantity square-off disables the typed quantity box; unticking it enables the
            // box again.
            txtQuantity.Enabled = squareoffQuantityChb.Checked == false;
        }

        private void squareoffMarketPriceChb_CheckedChanged(object sender, EventArgs e)
        {
            // As written, this leaves the price box enabled exactly when the market-price option
            // is unchecked.
            var selectionCount = 0;
            if (selectionCount > 1)
            {
                txtPrice.Enabled = false;
                return;
            }

            if (selectionCount == 1 && squareoffMarketPriceChb.Enabled && squareoffMarketPriceChb.Checked == false)
                txtPrice.Enabled = true;
            else
                txtPrice.Enabled = squareoffMarketPriceChb.Checked == false;
        }
        
        private void nComboBoxDayNetWise_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Switching between day-wise and net-wise re-runs the btnPosition click for the newly
            // chosen mode.
            btnPosition.PerformClick();
        }

        private void AdminPositionDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            var selectionCount = 0;
            
            // The market option is re-enabled on every selection change unless LTP is ticked. With
            // LTP ticked, the price box is cleared and disabled. Otherwise, it is cleared and
            // enabled while market is unchecked.
            if (!squareoffLTPChb.Checked)
                squareoffMarketPriceChb.Enabled = true;
            
            if (selectionCount > 1)
            {
                if (squareoffMarketPriceChb.Enabled == false)
                {
                    txtPrice.Clear();
                    txtPrice.Enabled = false;
                    return;
                }
                else if (squareoffMarketPriceChb.Enabled == true && squareoffMarketPriceChb.Checked == false)
                {
                    txtPrice.Clear();
                    txtPrice.Enabled = false;
                    return;
                }
                else if (squareoffMarketPriceChb.Enabled == true && squareoffMarketPriceChb.Checked == true)
                {
                    txtPrice.Clear();
                    txtPrice.Enabled = false;
                    return;
                }
                else if (squareoffLTPChb.Checked == true)
                {
                    txtPrice.Clear();
                    txtPrice.Enabled = false;
                    return;
                }
            }
            else
            {
                if (squareoffLTPChb.Checked)
                {
                    txtPrice.Clear();
                    txtPrice.Enabled = false;
                    return;
                }

                if (!squareoffMarketPriceChb.Checked)
                {
                    txtPrice.Clear();
                    txtPrice.Enabled = true;
                }
            }
        }

        private void squareoffLTPChb_CheckedChanged(object sender, EventArgs e)
        {
            // Ticking LTP disables the market option and the price box. Unticking it re-enables
            // market, and the price box opens only for a single selected row with market
            // unchecked.
            var selectionCount = AdminPositionDataGridView.SelectedRows.Count;

            if(squareoffLTPChb.Checked)
            {
                squareoffMarketPriceChb.Enabled = false;
                txtPrice.Clear();
                txtPrice.Enabled = false;                
            }
            else
            {
                squareoffMarketPriceChb.Enabled = true;
                if (squareoffMarketPriceChb.Checked)
                {                    
                    txtPrice.Clear();
                    txtPrice.Enabled = false;
                }
                else if(selectionCount == 1)
                {
                    txtPrice.Clear();
                    txtPrice.Enabled = true;
                }
                else
                {
                    txtPrice.Enabled = false;
                }
            }
        }

        private void txtQuantity_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (sender == null) return;
            var quantityTextBox = sender as TextBox;
            if (quantityTextBox == null) return;
            // A key other than a digit, Backspace or '.' turns the box read-only, and the next key
            // press clears that again. A typed '.' gets through, and the square-off quantity parse
            // then refuses it with its own message.
            quantityTextBox.ReadOnly = false;
            if (!(char.IsDigit(e.KeyChar) || e.KeyChar == (char)Keys.Back || e.KeyChar == '.'))
            {
                quantityTextBox.ReadOnly = true;
            }
        }

        private void cboExchange_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedExch = cboExchange.SelectedItem.ToString();
            var selectedProd = cboProductType.SelectedItem.ToString();

            // Only NFO shows the option/future list. The Filter button moves to x 410 while the
            // list is shown, and back to 276 otherwise.
            if (selectedExch == "NFO")
            {
                OptFutLabel.Visible = true;
                cboOptFut.Visible = true;
            }
            else
            {
                OptFutLabel.Visible = false;
                cboOptFut.Visible = false;
            }
            if (cboOptFut.Visible == false)
                btnFilter.Location = new Point(276, 29);
            else
                btnFilter.Location = new Point(410, 29);
        }

        /// <summary>The positions of the last fetch, keyed "EXCHANGE_TOKEN:PRODUCT".</summary>
        internal readonly Dictionary<string, GALNOTIA.DataFeed.Position> PositionsMap = new Dictionary<string, GALNOTIA.DataFeed.Position>();

        /// <summary>
        /// Asks the broker for the day-wise or net-wise positions (_dayOrNetWise), keeps them in
        /// PositionsMap and rebuilds the grid with the filter applied; rows selected before stay
        /// selected. An answer that is not a success is shown above the grid and changes nothing;
        /// an ended session closes the program, as the order book does.
        /// </summary>
        private async void FetchAdminPositions()
        {
            string reply = await Ray.RayApi.Instance(Global.data_server, Global.feed_server).PositionsAsync(_dayOrNetWise);
            // The reply is parsed as one JSON object whose "status", "message" and "data" fields
            // are read below.
            var answer = Newtonsoft.Json.Linq.JObject.Parse(reply);
            if ((string)answer["status"] != "success")
            {
                string message = (string)answer["message"] ?? "";
                // A message containing "unauthorised" in any letter case ends the process after
                // the notice.
                if (message.ToLower().Contains("unauthorised"))
                {
                    MessageBox.Show("User id " + GALNOTIA.DataFeed.UserProfile.LoginId + " logged out,please relogin", Global.AppName);
                    Environment.Exit(0);
                }
                lblErrorMessage.Text = "Positions not fetched: " + message;
                return;
            }
            lblErrorMessage.Text = "";
            // The selection is remembered by key before the grid is cleared, because the row
            // objects are removed by Rows.Clear.
            var selectedKeys = AdminPositionDataGridView.SelectedRows.Cast<DataGridViewRow>().Select(RowKey).ToList();
            PositionsMap.Clear();
            var data = answer["data"] as Newtonsoft.Json.Linq.JArray;
            if (data != null)
            {
                foreach (var item in data)
                {
                    // Each field is cast straight from its JSON token into the Position property.
                    var position = new GALNOTIA.DataFeed.Position
                    {
                        ClientId = (string)item["client_id"],
                        Exchange = (string)item["exchange"],
                        Token = (string)item["token"],
                        TrdSymbol = (string)item["trading_symbol"],
                        Product = (string)item["product"],
                        NetQty = (int)item["net_quantity"],
                        BuyQty = (int)item["buy_quantity"],
                        SellQty = (int)item["sell_quantity"],
                        TotBuyQty = (int)item["total_buy_quantity"],
                        TotSellQty = (int)item["total_sell_quantity"],
                        CfBuyQty = (int)item["cf_buy_quantity"],
                        CfSellQty = (int)item["cf_sell_quantity"],
                        ClosePrice = (double)item["close_price"],
                        Ltp = (double)item["ltp"],
                        Mtm = (double)item["mtm"],
                        Bep = (double)item["bep"],
                        AvgBuyPrice = (double)item["average_buy_price"],
                        AvgSellPrice = (double)item["average_sell_price"],
                        AvgBuyPriceMtm = (double)item["average_buy_price_mtm"],
                        AvgSellPriceMtm = (double)item["average_sell_price_mtm"],
                        BuyAmtMtm = (double)item["buy_amount"],
                        SellAmtMtm = (double)item["sell_amount"],
                        NetAmt = (double)item["net_amount"],
                        NetAmtMtm = (double)item["net_amount_mtm"],
                        Multiplier = (double)item["multiplier"]
                    };
                    // Entries with the same exchange, token and product share a key, so a later
                    // entry replaces an earlier one.
                    PositionsMap[position.Exchange + "_" + position.Token + ":" + position.Product] = position;
                }
            }
            // The order matters. Rows are added, then filtered, then selected again only where
            // visible, so filtered-out rows never come back selected.
            AdminPositionDataGridView.Rows.Clear();
            AddPositionToGridView();
            ApplyPositionFilter();
            // ClearSelection drops any selection the grid made while rows were added, before the
            // remembered keys are applied.
            AdminPositionDataGridView.ClearSelection();
            foreach (DataGridViewRow row in AdminPositionDataGridView.Rows)
            {
                if (row.Visible && selectedKeys.Contains(RowKey(row)))
                    row.Selected = true;
            }
            _qFetchedTime = DateTime.Now;
            UpdateFooterTotals();
        }

        /// <summary>A row's PositionsMap key, as the square-off handlers build it.</summary>
        private static string RowKey(DataGridViewRow row)
        {
            // A null cell adds nothing to the string. Segment "NFO", token "43210" and product
            // "NRML" give "NFO_43210:NRML".
            return row.Cells["ExchangeSeg"].Value + "_" + row.Cells["token"].Value + ":" + row.Cells["productType"].Value;
        }

        /// <summary>
        /// Shows only the rows of the chosen segment and product ("ALL" shows every one) and, while
        /// the NFO option/future choice is shown, of options or futures by their series.
        /// </summary>
        private void ApplyPositionFilter()
        {
            // A list with nothing selected counts as "ALL". The option/future choice applies only
            // while its list is visible.
            string exchange = cboExchange.SelectedItem as string ?? "ALL";
            string product = cboProductType.SelectedItem as string ?? "ALL";
            string optFut = cboOptFut.Visible ? cboOptFut.SelectedItem as string ?? "ALL" : "ALL";
            // DataGridView will not hide the row holding the current cell, so the current cell is
            // cleared before any row is hidden.
            AdminPositionDataGridView.CurrentCell = null;
            foreach (DataGridViewRow row in AdminPositionDataGridView.Rows)
            {
                string segment = Convert.ToString(row.Cells["ExchangeSeg"].Value);
                // Rows store a segment code, which Global.ExchangeMap translates to the name shown
                // in the exchange list; a code it does not know is compared as it stands.
                string segmentName = Global.ExchangeMap.ContainsKey(segment) ? Global.ExchangeMap[segment] : segment;
                // A row must pass all three tests to stay visible. Options and futures are told
                // apart by the start of the Series cell.
                row.Visible = (exchange == "ALL" || exchange == segmentName)
                              && (product == "ALL" || product == Convert.ToString(row.Cells["productType"].Value))
                              && (optFut == "ALL" || Convert.ToString(row.Cells["Series"].Value).StartsWith(optFut));
            }
        }

        private void btnFilter_Click(object sender, EventArgs e)
        {
            // The filter runs first, so the totals then cover just the rows left visible.
            ApplyPositionFilter();
            UpdateFooterTotals();
        }

        /// <summary>
        /// Footer totals of the rows shown: buy and sell quantities and values, net quantity, net
        /// value and mark-to-market.
        /// </summary>
        private void UpdateFooterTotals()
        {
            // Hidden rows are skipped, so the totals always match what the filter shows.
            double buyQty = 0, buyValue = 0, sellQty = 0, sellValue = 0, netQty = 0, netValue = 0, m2m = 0;
            foreach (DataGridViewRow row in AdminPositionDataGridView.Rows)
            {
                if (!row.Visible) continue;
                buyQty += CellNumber(row, "NetBuyQty");
                buyValue += CellNumber(row, "NetBuyValue");
                sellQty += CellNumber(row, "NetSellQty");
                sellValue += CellNumber(row, "NetSellValue");
                netQty += CellNumber(row, "NetQty");
                netValue += CellNumber(row, "NetValue");
                m2m += CellNumber(row, "MarkToMarket");
            }
            txtBuyQty.Text = "BQ : " + buyQty;
            txtBuyValue.Text = "BV : " + String.Format("{0:0.00}", buyValue);
            txtSellQty.Text = "SQ : " + sellQty;
            txtSellValue.Text = "SV : " + String.Format("{0:0.00}", sellValue);
            txtNetQty.Text = "NQ : " + netQty;
            txtNetValue.Text = "NV : " + String.Format("{0:0.00}", netValue);
            txtM2M.Text = "M2M : " + String.Format("{0:0.00}", m2m);
        }

        private static double CellNumber(DataGridViewRow row, string column)
        {
            double value;
            // Cell text that is empty or not a number counts as 0. A formatted MTM of "12.50" adds
            // 12.5, and a null cell adds nothing.
            return double.TryParse(Convert.ToString(row.Cells[column].Value), out value) ? value : 0;
        }

        /// <summary>Keeps the footer totals with the MTM cells, which move with the prices.</summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            UpdateFooterTotals();
        }

        /// <summary>Ends the wait after a fetch: Refresh works again and the totals follow the prices.</summary>
        private void timer2_Tick(object sender, EventArgs e)
        {
            // timer2 stops itself, so it fires once per start before handing over to timer1.
            timer2.Stop();
            btnPosition.Enabled = true;
            timer1.Start();
        }

        private void ctmSquareOff_Click(object sender, CommandEventArgs e)
        {
            // The context-menu square-off runs the same handler as the button, passing the menu's
            // CommandEventArgs as its event args.
            btnSquareoff_Click(sender, e);
        }

        private void ctmWriteToExcel_Click(object sender, CommandEventArgs e)
        {
            AdminPositionDataGridView.WriteToExcel();
        }
    }
}
