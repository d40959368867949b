using System;
using System.Threading;
using System.Windows.Forms;

namespace GALNOTIA.User_Controls
{
    public partial class ctlPortfolio : UserControl
    {
        private static int _orderCounter;

        /// <summary>
        /// A new client order id: the time to the second (yyMMddHHmmss) and a three-digit running
        /// number, 15 characters in all, so ids stay apart within one second and survive the
        /// callers' cut to 15 characters.
        /// </summary>
        public static string CreateOrderId()
        {
            int number = Interlocked.Increment(ref _orderCounter) % 1000;
            return DateTime.Now.ToString("yyMMddHHmmss") + number.ToString("000");
        }
    }
}
