/*
 * Fetches one order's history from the order API, tells the user about API errors, turns each
 * returned history entry into an OrderDetails and shows the list in a modal history dialog.
 * PopulateOrderHistory awaits the API call and parses the JSON reply into a dictionary. It then
 * either stops after a message box or builds the list and passes it to the dialog, along with the
 * caller's contract and rejection reason. Because the method is async void, callers cannot await
 * it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Newtonsoft.Json;
using GALNOTIA.DataFeed;

namespace GALNOTIA.User_Controls
{
    public partial class OrderBook : UserControl
    {
        private async void PopulateOrderHistory(string orderNumber, GALNOTIA.DataFeed.Contract contractDetail, string rejectedReason)
        {
            var input = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(await Ray.RayApi.Instance(Global.data_server, Global.feed_server).OrderHistoryAsync(orderNumber));

            dynamic data = null;

            // The "errors" key is checked before "status", so any reply that carries it ends here,
            // whatever its status says.
            if (input.ContainsKey("errors"))
            {
                var errorMessage = "Error occurred: ";
                var errors = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(input["errors"].ToString());
                if (errors.ContainsKey("detail"))
                {
                    errorMessage += errors["detail"];
                }

                MessageBox.Show(errorMessage, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (input["status"] == "success")
            {
                data = Global.JsonDeserialize<dynamic>(JsonConvert.SerializeObject(input["data"]));
            }
            else if (input["status"] == "error")
            {
                // The message is serialized to JSON text before the lower-cased search, so the
                // word is found even when the message is a nested object.
                if ((Convert.ToString(JsonConvert.SerializeObject(input["message"]))).ToLower().Contains("unauthorised"))
                {
                    MessageBox.Show("User id " + UserProfile.LoginId + " logged out,please relogin", Global.AppName);
                    // Exit ends the whole process, so the generic message box below is never
                    // reached for an unauthorised reply.
                    System.Environment.Exit(0);
                }


                MessageBox.Show(string.Format(" Orderhistory not fetched. Error reason : {0}.", JsonConvert.SerializeObject(input["message"])));

                return;
            }


            var orderDetails = new List<GALNOTIA.DataFeed.OrderDetails>();

            // Each entry is read by key through dynamic binding, so each property gets whatever
            // JSON type that key holds.
            foreach (var d in data)
            {
                GALNOTIA.DataFeed.OrderDetails order = new GALNOTIA.DataFeed.OrderDetails();
                order.Validity = d["validity"];
                order.TriggerPrice = d["trigger_price"];
                order.TransactionType = d["transaction_type"];
                order.SymbolName = d["trading_symbol"];
                order.ProductCode = d["product"];
                // TotalQty comes from quantity_to_fill and Price from price_to_fill, not from
                // fields with matching names.
                order.TotalQty = d["quantity_to_fill"];
                order.DisclosedQty = d["disclosed_quantity"];
                order.AveragePrice = d["average_price"];
                order.Exchange = d["exchange"];
                order.ExchangeUpdateTime = d["exchange_time"];
                order.NestRequestId = d["nest_request_id"];
                order.ExchangeOrderId = d["exchange_order_id"];
                order.NestOrderNumber = d["oms_order_id"];
                order.Status = d["order_status"];
                order.Price = d["price_to_fill"];

                orderDetails.Add(order);
            }

            // The using block disposes the dialog as soon as the modal ShowDialog call returns.
            using (var history = GALNOTIA.Forms.frmOrderHistoryForm.Instance(orderNumber, orderDetails, contractDetail, rejectedReason))
            {
                history.ShowDialog();
            }


        }
    }
}
