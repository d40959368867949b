/*
 * Fetches the order list from the Ray API and copies the leg order indicator of each pending order
 * whose OMS order id matches the given one onto that id's entry in PendingOrders.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Security.Principal;
using Newtonsoft.Json;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using Ray;

namespace GALNOTIA.User_Controls
{
    public partial class OrderBook : UserControl
    {
        /// <summary>
        /// The method is async void, so callers cannot await it, and PendingOrders changes only
        /// after the reply arrives.
        /// </summary>
        private async void BOLegOrderFind(string omsOrderId)
        {
            // A failed request or a reply without a status ends the lookup, as an error reply
            // does.
            try
            {
                Dictionary<string, object> response = JsonConvert.DeserializeObject<Dictionary<string, object>>((await (RayApi.Instance(Global.data_server, Global.feed_server)).OrdersAsync()));
                dynamic legs = null;
                if (response.ContainsKey("errors")) return;
                // A success reply whose trimmed message is No Orders has no pending list to scan.
                if (((dynamic) response["status"]) == "success" && ((dynamic) response["message"]).Trim() == "No Orders")
                    return;
                // The pending_orders node goes through a JSON round trip, so the loop can index
                // each leg by field name.
                if (((dynamic) response["status"]) == "success" && ((dynamic) response["message"]).Trim() != "No Orders")
                    legs = Global.JsonDeserialize<object>((string) JsonConvert.SerializeObject(((dynamic) response["data"])["pending_orders"]));
                else if (((dynamic) response["status"]) == "error")
                    return;
                if (legs != null)
                {
                    foreach (var leg in legs)
                    {
                        // An exception from one leg is swallowed, and the loop goes on to the next
                        // leg.
                        try
                        {
                            if (leg["oms_order_id"] == omsOrderId && PendingOrders.Count > 0)
                            {
                                // Every matching leg writes here, so with duplicates the last one
                                // wins.
                                PendingOrders[omsOrderId].LegOrder = leg["leg_order_indicator"];
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
