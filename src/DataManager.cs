using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using Newtonsoft.Json.Linq;
using Ray;

namespace GALNOTIA
{
    /// <summary>
    /// Base of the market watch: bar and periodicity types, the watches that keep a symbol's
    /// feed alive for charts and other subscribers, history and the log files.
    /// </summary>
    public class DataManager : UserControl
    {
        public enum Periodicity { Secondly, Minutely, Hourly, Daily, Weekly, Monthly }

        /// <summary>One bar of a price series.</summary>
        [Serializable]
        public class BarData
        {
            public DateTime TradeDate;
            public double OpenPrice;
            public double HighPrice;
            public double LowPrice;
            public double ClosePrice;
            public double Volume;
        }

        /// <summary>A subscriber's watch on a symbol ("EXCHANGE_TOKEN").</summary>
        public class Watch
        {
            public string Symbol;
            public IDataSubscriber Subscriber;
        }

        public readonly List<Watch> m_WatchList = new List<Watch>();

        /// <summary>
        /// The latest <paramref name="bars"/> bars of a trading symbol from the broker, oldest first.
        /// A subscriber gets a watch on the symbol, so its live prices reach it carrying on from
        /// the last bar. Null when the symbol is unknown or the broker answers with an error.
        /// </summary>
        public List<BarData> GetHistory(string symbol, IDataSubscriber subscriber, Periodicity periodicity, int interval, int bars)
        {
            var main = frmMain.GInstance;
            if (main == null || string.IsNullOrEmpty(symbol) || bars < 1) return null;
            interval = Math.Max(1, interval);
            var contract = main.ContractDictionary.Values.ToList().SelectMany(exchange => exchange.Values.ToList())
                .FirstOrDefault(c => string.Equals(c.StrTrdSymbol, symbol, StringComparison.OrdinalIgnoreCase));
            if (contract == null) return null;

            // Far enough back for the bars asked for; the broker keeps the latest ones.
            TimeSpan length;
            switch (periodicity)
            {
                case Periodicity.Secondly: length = TimeSpan.FromSeconds(interval); break;
                case Periodicity.Minutely: length = TimeSpan.FromMinutes(interval); break;
                case Periodicity.Hourly: length = TimeSpan.FromHours(interval); break;
                case Periodicity.Daily: length = TimeSpan.FromDays(interval); break;
                case Periodicity.Weekly: length = TimeSpan.FromDays(7 * interval); break;
                default: length = TimeSpan.FromDays(31 * interval); break;
            }
            var to = DateTime.Now;
            var from = to - TimeSpan.FromTicks(Math.Min(length.Ticks * (bars + 1L), (to - new DateTime(2000, 1, 1)).Ticks));
            string answer;
            try
            {
                answer = RayApi.Instance(Global.data_server, Global.feed_server)
                    .HistoryAsync(contract.Exchange, contract.Token, periodicity.ToString(), interval, from, to).Result;
            }
            catch (Exception ex)
            {
                LogFile("History " + contract.Exchange + " " + symbol + ": " + ex.Message, "History");
                return null;
            }
            var json = JObject.Parse(answer);
            if ((string)json["status"] != "success")
            {
                LogFile("History " + contract.Exchange + " " + symbol + ": " + (string)json["message"], "History");
                return null;
            }
            var list = new List<BarData>();
            foreach (var bar in (JArray)json["data"])
            {
                list.Add(new BarData
                {
                    TradeDate = bar.Value<DateTime>("time"),
                    OpenPrice = bar.Value<double>("open"),
                    HighPrice = bar.Value<double>("high"),
                    LowPrice = bar.Value<double>("low"),
                    ClosePrice = bar.Value<double>("close"),
                    Volume = bar.Value<double>("volume")
                });
            }
            if (list.Count > bars) list.RemoveRange(0, list.Count - bars);

            if (subscriber != null)
            {
                var exchangeToken = contract.Exchange + "_" + contract.Token;
                if (!m_WatchList.Any(w => w.Symbol == exchangeToken && w.Subscriber == subscriber))
                    m_WatchList.Add(new Watch { Symbol = exchangeToken, Subscriber = subscriber });
                main.DataApi.AddWatch(contract.StrTrdSymbol, subscriber, periodicity, interval, list.LastOrDefault());
            }
            return list;
        }

        /// <summary>
        /// Appends a line to Res\Logs\&lt;fileName&gt;_&lt;date&gt;.txt.
        /// </summary>
        public static void LogFile(string text, string fileName)
        {
            try
            {
                string folder = Path.Combine(Application.StartupPath, "Res", "Logs");
                Directory.CreateDirectory(folder);
                File.AppendAllText(Path.Combine(folder, fileName + "_" + DateTime.Now.ToString("yyyyMMdd") + ".txt"), text + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
