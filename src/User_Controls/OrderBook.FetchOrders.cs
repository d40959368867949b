using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using Newtonsoft.Json;
using Ray;

namespace GALNOTIA.User_Controls
{
	public partial class OrderBook : UserControl
	{
		private async void FetchOrders()
		{
			Dictionary<string, dynamic> dictionary;
			// A failed request, a reply that is not JSON and one with neither "errors" nor "status"
			// (such as {} or null) are shown as a fetch error.
			try
			{
				dictionary = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(await RayApi.Instance(Global.data_server, Global.feed_server).OrdersAsync());
				if (dictionary == null || !dictionary.ContainsKey("errors") && !dictionary.ContainsKey("status"))
					throw new JsonException("the reply holds no status");
			}
			catch (Exception ex)
			{
				MessageBox.Show(string.Format(" Order book not fetched. Error reason : {0}.", ex.Message));
				return;
			}
			dynamic pendingData = null;
			dynamic completedData = null;
			// An "errors" key is checked before "status", so such replies never reach the status
			// checks.
			if (dictionary.ContainsKey("errors"))
			{
				string text = "Error occurred: ";
				dynamic errors = JsonConvert.DeserializeObject<Dictionary<string, object>>(dictionary["errors"].ToString());
				if (errors.ContainsKey("detail"))
				{
					text += errors["detail"];
				}
				MessageBox.Show(text, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			// "No Orders" clears the grids and dictionaries and loads no order, so no earlier row
			// stays on screen.
			if (dictionary["status"] == "success" && dictionary["message"].Trim() == "No Orders")
			{
				pendingData = completedData = new object[0];
				dgvPending.Rows.Clear();
				PendingOrders.Clear();
				_completeOrders.Clear();
				dgvCompleted.Rows.Clear();
			}
			if (dictionary["status"] == "success" && dictionary["message"].Trim() != "No Orders")
			{
				string pendingJson = JsonConvert.SerializeObject(dictionary["data"]["pending_orders"]);
				string completedJson = JsonConvert.SerializeObject(dictionary["data"]["completed_orders"]);
				pendingData = Global.JsonDeserialize<object>(pendingJson);
				completedData = Global.JsonDeserialize<object>(completedJson);
				// Old rows and orders are cleared only once a successful payload with data is in
				// hand. Error replies leave the previous contents untouched. A filter row goes with
				// them, and the grids are read-only again before the new rows come in, so no cell of
				// a new row is opened for filter editing and written back empty.
				dgvPending.Rows.Clear();
				PendingOrders.Clear();
				_completeOrders.Clear();
				dgvCompleted.Rows.Clear();
				dgvPending.ReadOnly = dgvCompleted.ReadOnly = true;
			}
			else if (dictionary["status"] == "error")
			{
				// The message is JSON-serialized, so the match runs on its quoted text.
				// Lowercasing makes the check case-insensitive.
				dynamic message = Convert.ToString(JsonConvert.SerializeObject(dictionary["message"]));
				if (message.ToLower().Contains("unauthorised"))
				{
					MessageBox.Show("User id " + UserProfile.LoginId + " logged out,please relogin", Global.AppName);
					// Ends the process, so the order book error box below is never reached for a
					// logged-out session.
					Environment.Exit(0);
				}
				MessageBox.Show(string.Format(" Order book not fetched. Error reason : {0}.", JsonConvert.SerializeObject(dictionary["message"])));
				return;
			}
			// The epoch is midnight 1970-01-01 plus 5 h 30 min, so every order_entry_time is shown
			// shifted by that amount. For example, 3600 seconds displays as 06:30 on 1970-01-01.
			DateTime epoch = new DateTime(1970, 1, 1, 5, 30, 0);
			int rowIndex = 0;
			if (pendingData != null)
			{
				foreach (dynamic item in pendingData)
				{
					try
					{
						dgvPending.Rows.Add(new DataGridViewRow());
						DataGridViewRow row = dgvPending.Rows[rowIndex];
						Order order = new Order();
						row.Cells["PExchange"].Value = order.Exchange = item["exchange"].ToString();
						row.Cells["PTradingSymbol"].Value = order.TrdSymbol = item["trading_symbol"].ToString();
						row.Cells["PBuySell"].Value = item["transaction_type"].ToString();
						// Enum.Parse throws if transaction_type is not a Side member name. The
						// per-item catch then drops that order.
						order.OrdSide = Enum.Parse(typeof(Order.Side), item["transaction_type"].ToString());
						row.Cells["PProductType"].Value = order.ProdTypeStr = item["product"];
						row.Cells["POrderType"].Value = order.OrdTypeStr = item["order_type"];
						row.Cells["PPrice"].Value = order.LimitPrice = item["price"];
						row.Cells["PTriggerPrice"].Value = order.TriggerPrice = item["trigger_price"];
						row.Cells["PTotalQuantity"].Value = order.InitQuantity = item["quantity"];
						row.Cells["PDisclosedQuantity"].Value = item["disclosed_quantity"];
						order.DiscQuantity = item["disclosed_quantity"];
						row.Cells["PPendingQuantity"].Value = item["remaining_quantity"];
						order.RemQuantity = item["remaining_quantity"];
						row.Cells["POmsOrderID"].Value = order.OmsOrderId = item["oms_order_id"];
						row.Cells["PExchangeOrderID"].Value = order.ExgOrderId = item["exchange_order_id"];
						row.Cells["PUpdateTime"].Value = epoch.AddSeconds((long)item["order_entry_time"]);
						order.ExecTime = epoch.AddSeconds((long)item["order_entry_time"]);
						row.Cells["PRejectionReason"].Value = order.OrdRejReason = item["rejection_reason"];
						row.Cells["PValidity"].Value = order.Validity = item["validity"];
						row.Cells["PStatus"].Value = item["order_status"];
						order.OrdStatusStr = item["order_status"];
						row.Cells["PUserID"].Value = order.UserId = item["login_id"];
						row.Cells["PClientId"].Value = order.AccountId = item["client_id"];
						row.Cells["PAveragePrice"].Value = item["average_price"];
						order.AvgTradePrice = item["average_price"];
						order.LegOrder = item["leg_order_indicator"];
						// A duplicate oms_order_id throws here, before rowIndex is advanced, so
						// the dictionary keeps only the first order.
						PendingOrders.Add(order.OmsOrderId, order);
						rowIndex++;
					}
					catch (Exception ex)
					{
						// An order that fails to load leaves no row behind, so the rows stay
						// aligned with the orders, and it is reported.
						dgvPending.Rows.RemoveAt(rowIndex);
						_ctlData.OutputWindow1.DisplayOrdersAndAlerts("Order book: a pending order could not be shown: " + ex.Message, OutputWindow.OutputIcon.Warning);
					}
				}
				// A reload turns an active filter off, makes the grid read-only and restores
				// automatic sorting on every column.
				if (FilterFlagPending)
				{
					FilterFlagPending = false;
					dgvPending.ReadOnly = true;
					PendingPreviousControl = null;
					btnFilterPending.ImageAlign = ContentAlignment.MiddleLeft;
					btnFilterPending.Text = "OFF";
					btnFilterPending.TextAlign = ContentAlignment.MiddleRight;
					foreach (DataGridViewColumn column in dgvPending.Columns)
					{
						column.SortMode = DataGridViewColumnSortMode.Automatic;
					}
				}
				UpdateFooterValues();
			}
			if (completedData != null)
			{
				rowIndex = 0;
				foreach (dynamic item in completedData)
				{
					try
					{
						dgvCompleted.Rows.Add(new DataGridViewRow());
						DataGridViewRow row = dgvCompleted.Rows[rowIndex];
						Order order = new Order();
						row.Cells["Exchange"].Value = order.Exchange = item["exchange"];
						row.Cells["TradingSymbol"].Value = order.TrdSymbol = item["trading_symbol"];
						row.Cells["BuySell"].Value = order.OrdSide = item["transaction_type"];
						row.Cells["ProductType"].Value = order.ProdTypeStr = item["product"];
						row.Cells["OrderType"].Value = order.OrdTypeStr = item["order_type"];
						row.Cells["Price"].Value = order.LimitPrice = item["price"];
						row.Cells["TriggerPrice"].Value = order.TriggerPrice = item["trigger_price"];
						row.Cells["InitialQuantity"].Value = order.InitQuantity = item["quantity"];
						row.Cells["TradedQuantity"].Value = order.TradedQuantity = item["filled_quantity"];
						row.Cells["OmsOrderID"].Value = order.OmsOrderId = item["oms_order_id"];
						row.Cells["ExchangeOrderID"].Value = order.ExgOrderId = item["exchange_order_id"];
						row.Cells["UpdateTime"].Value = order.ExecTime = epoch.AddSeconds((long)item["order_entry_time"]);
						row.Cells["RejectionReason"].Value = order.OrdRejReason = item["rejection_reason"];
						row.Cells["Validity"].Value = order.Validity = item["validity"];
						row.Cells["Status"].Value = order.OrdStatusStr = item["order_status"];
						row.Cells["UserID"].Value = order.UserId = item["login_id"];
						row.Cells["ClientId"].Value = order.AccountId = item["client_id"];
						row.Cells["AveragePrice"].Value = order.AvgTradePrice = item["average_price"];
						row.Cells["DisclosedQuantity"].Value = item["disclosed_quantity"];
						_completeOrders.Add(order.OmsOrderId, order);
						rowIndex++;
					}
					catch (Exception ex)
					{
						dgvCompleted.Rows.RemoveAt(rowIndex);
						_ctlData.OutputWindow1.DisplayOrdersAndAlerts("Order book: a completed order could not be shown: " + ex.Message, OutputWindow.OutputIcon.Warning);
					}
				}
				if (FilterFlagComplete)
				{
					FilterFlagComplete = false;
					dgvCompleted.ReadOnly = true;
					CompletePreviousControl = null;
					btnFilterComplete.ImageAlign = ContentAlignment.MiddleLeft;
					btnFilterComplete.Text = "OFF";
					btnFilterComplete.TextAlign = ContentAlignment.MiddleRight;
					foreach (DataGridViewColumn column in dgvCompleted.Columns)
					{
						column.SortMode = DataGridViewColumnSortMode.Automatic;
					}
				}
			}
			// Counts come from the dictionaries, which hold one order for each row.
			gboxPendingOrders.HeaderItem.Text = "Pending Orders [" + PendingOrders.Count + "]";
			gboxCompleteOrders.HeaderItem.Text = "Completed Orders [" + _completeOrders.Count + "]";
		}
	}
}
