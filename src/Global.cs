/*
 * Holds the state the whole program shares as mutable static fields: the application and broker
 * names, server host names read from settings, session flags, and lookup maps for exchanges,
 * months and indicators. Every initializer runs once, when Global is first used, so the values
 * taken from Settings.Default and the clock stay as they were then until code assigns them. The
 * two indicator maps use the same menu names as keys, in the same order. As a result, a menu name
 * such as "Bollinger Bands" finds both its chart label "BOLLINGER" and its chart type
 * "BollingerBands". Keys are compared case-sensitively. UpdateApp compares AboutText with a
 * version string that it downloads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using GALNOTIA.Properties;
using Newtonsoft.Json;

namespace GALNOTIA
{
    /// <summary>
    /// Program-wide names, server addresses, maps and session state.
    /// </summary>
    public static class Global
    {
        /// <summary>
        /// JAN starts at 1, so a month number from DateTime.Month casts straight to its name:
        /// (Month)11 is NOV.
        /// </summary>
        public enum Month { JAN = 1, FEB, MAR, APR, MAY, JUN, JUL, AUG, SEP, OCT, NOV, DEC }

        public static string AppName = "GALNOTIA";
        /// <summary>
        /// The assembly version as a string. UpdateApp parses it back into a Version to compare
        /// with the server's answer.
        /// </summary>
        public static string AboutText = typeof(Global).Assembly.GetName().Version.ToString();
        public static string BrokerName = "velvivia";
        /// <summary>
        /// Static initializers run in textual order, so this field takes BrokerName's value once at
        /// startup. Changing BrokerName later does not change it.
        /// </summary>
        public static string _brokerId = BrokerName;
        public static string _registrationDetail = "";
        /// <summary>
        /// Built from Settings.Default.WinServer when the class is first used. Changing the setting
        /// or winser afterwards does not rebuild this link.
        /// </summary>
        public static string _piQALink = "http://" + Settings.Default.WinServer + "/qa/";
        /// <summary>
        /// Resolved against the folder the executable started from, not the current directory.
        /// </summary>
        public static string IconPath = Path.Combine(Application.StartupPath, "Res", "galnotia.ico");

        /// <summary>
        /// These host names are copied from the settings once, when the class is first used, and
        /// later code reads these fields rather than the settings.
        /// </summary>
        public static string data_server = Settings.Default.DataServer;
        public static string feed_server = Settings.Default.FeedServer;
        public static string winser = Settings.Default.WinServer;
        public static string ChartServer = Settings.Default.ChartServer;

        /// <summary>
        /// Holds the time Global was first touched until code assigns a newer one.
        /// </summary>
        public static DateTime LatestCurrentTime = DateTime.Now;
        /// <summary>
        /// UTC midnight on 1 January 1970. Adding a count of seconds to it gives a UTC DateTime;
        /// for example, AddSeconds(86400) gives 2 January.
        /// </summary>
        public static readonly DateTime UnixBaseTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public static readonly Version os_version = Environment.OSVersion.Version;

        /// <summary>Idle time in milliseconds after which the screen locks.</summary>
        public static uint Timeout = 30 * 60 * 1000;
        public static bool DownloadContract = true;
        public static int ScripCount = 500;
        public static bool InLotsFlag = false;
        public static bool DefaultMwPopout = false;
        /// <summary>
        /// Both colours start as default(Color), which is Color.Empty, until they are assigned.
        /// </summary>
        public static System.Drawing.Color MwupPrice;
        public static System.Drawing.Color MwdownPrice;

        /// <summary>
        /// Each of the six exchange names maps to itself, so a lookup succeeds only for these
        /// names, written in upper case.
        /// </summary>
        public static readonly Dictionary<string, string> ExchangeMap = new Dictionary<string, string>
        {
            { "NSE", "NSE" }, { "BSE", "BSE" }, { "NFO", "NFO" }, { "BFO", "BFO" }, { "MCX", "MCX" }, { "CDS", "CDS" }
        };
        /// <summary>
        /// Six exchanges map to integer codes; no entry uses 5. A name that is not listed has no
        /// code, so a plain indexer lookup throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<string, int> ExchangeCodeMap = new Dictionary<string, int>
        {
            { "NSE", 1 }, { "NFO", 2 }, { "CDS", 3 }, { "MCX", 4 }, { "BSE", 6 }, { "BFO", 7 }
        };
        /// <summary>
        /// Every exchange starts at 0. Readonly fixes only the reference, so code can still change
        /// the values per exchange.
        /// </summary>
        public static readonly Dictionary<string, int> ContractDownloadFlag = new Dictionary<string, int>
        {
            { "NSE", 0 }, { "BSE", 0 }, { "NFO", 0 }, { "BFO", 0 }, { "MCX", 0 }, { "CDS", 0 }
        };
        /// <summary>
        /// Starts empty; it holds long values keyed by name once code fills it.
        /// </summary>
        public static readonly Dictionary<string, long> IndexPrevClose = new Dictionary<string, long>();

        /// <summary>
        /// Six characters, '1' to '6', in order.
        /// </summary>
        public static readonly char[] BfoWeekExpiryMapping = { '1', '2', '3', '4', '5', '6' };
        /// <summary>
        /// January to September map to the digits '1' to '9', and October to December map to 'O',
        /// 'N' and 'D', so one character covers any month; for example, "NOV" gives 'N'. Keys are
        /// upper case, and "Nov" is not found.
        /// </summary>
        public static readonly Dictionary<string, char> BfoMonthMapping = new Dictionary<string, char>
        {
            { "JAN", '1' }, { "FEB", '2' }, { "MAR", '3' }, { "APR", '4' }, { "MAY", '5' }, { "JUN", '6' },
            { "JUL", '7' }, { "AUG", '8' }, { "SEP", '9' }, { "OCT", 'O' }, { "NOV", 'N' }, { "DEC", 'D' }
        };

        /// <summary>
        /// These column lists start empty and are filled by other code.
        /// </summary>
        public static List<string> OrderBookPendingColumnList = new List<string>();
        public static List<string> OrderBookCompletedColumnList = new List<string>();
        public static List<string> AdminPosColumnList = new List<string>();

        /// <summary>Indicator names as the menus show them, against the names the chart shows.</summary>
        public static readonly Dictionary<string, string> IndicatorNameMapped = new Dictionary<string, string>
        {
            { "Simple Moving Average", "SMA" },
            { "Exponential Moving Average", "EMA" },
            { "Weighted Moving Average", "WMA" },
            { "Triangular Moving Average", "TMA" },
            { "Variable Moving Average", "VMA" },
            { "Time Series Moving Average", "TSMA" },
            { "Volume Adjusted Moving Average", "VAMA" },
            { "Welles Wilder Smoothing", "WW SMOOTHING" },
            { "Bollinger Bands", "BOLLINGER" },
            { "Moving Average Envelope", "MA ENVELOPE" },
            { "High Low Bands", "HL BANDS" },
            { "Keltner Channel", "KELTNER" },
            { "STARC Bands", "STARC" },
            { "Donchian Channel", "DONCHIAN" },
            { "Supertrend", "SUPERTREND" },
            { "Ichimoku Clouds", "ICHIMOKU" },
            { "Parabolic SAR", "PSAR" },
            { "Linear Regression Forecast", "LR FORECAST" },
            { "Linear Regression Intercept", "LR INTERCEPT" },
            { "Linear Regression Slope", "LR SLOPE" },
            { "Linear Regression R-Squared", "LR R2" },
            { "Weighted Close", "WEIGHTED CLOSE" },
            { "Typical Price", "TYPICAL PRICE" },
            { "Weighted Price", "WEIGHTED PRICE" },
            { "Median Price", "MEDIAN PRICE" },
            { "Relative Strength Index", "RSI" },
            { "Commodity Channel Index", "CCI" },
            { "Stochastic Oscillator", "STOCH" },
            { "Stochastic Momentum Index", "STOCH MTM" },
            { "Williams %R", "WPR" },
            { "Money Flow Index", "M FLOW" },
            { "Intraday Momentum Index", "INTRADAY MTM" },
            { "Chande Momentum Oscillator", "CHANDE MTM" },
            { "Schaff Trend Cycle", "SCHAFF" },
            { "Ultimate Oscillator", "ULTIMATE" },
            { "MACD", "MACD" },
            { "MACD Histogram", "MACD HIST" },
            { "Momentum Oscillator", "MTM" },
            { "Price Rate of Change", "PRICE ROC" },
            { "Volume Rate of Change", "VOLUME ROC" },
            { "Price Oscillator", "PRICE OSC" },
            { "Volume Oscillator", "VOLUME OSC" },
            { "Detrended Price Oscillator", "DPO" },
            { "TRIX", "TRIX" },
            { "Average True Range", "ATR" },
            { "True Range", "TR" },
            { "Directional Movement System", "DMS" },
            { "Average Directional Index", "ADX" },
            { "Aroon", "AROON" },
            { "Aroon Oscillator", "AROON OSC" },
            { "On Balance Volume", "OBV" },
            { "Accumulation Distribution", "ACC DIST" },
            { "Chaikin Money Flow", "CMF" },
            { "Chaikin Volatility", "CHAIKIN VOL" },
            { "Mass Index", "MASS INDEX" },
            { "Ease of Movement", "EOM" },
            { "Negative Volume Index", "NVI" },
            { "Positive Volume Index", "PVI" },
            { "Price Volume Trend", "PVT" },
            { "Trade Volume Index", "TVI" },
            { "Standard Deviation", "STD DEV" },
            { "Historical Volatility", "HIST VOL" },
            { "Random Walk Index", "RWI" },
            { "Swing Index", "SWING" },
            { "Accumulative Swing Index", "ASI" },
            { "Vertical Horizontal Filter", "VHF" },
            { "Elder Ray", "ELDER RAY" }
        };
        /// <summary>Indicator names as the menus show them, against the chart control's indicator types.</summary>
        public static readonly Dictionary<string, string> IndicatorPiStockChartxMap = new Dictionary<string, string>
        {
            { "Simple Moving Average", "SimpleMovingAverage" },
            { "Exponential Moving Average", "ExponentialMovingAverage" },
            { "Weighted Moving Average", "WeightedMovingAverage" },
            { "Triangular Moving Average", "TriangularMovingAverage" },
            { "Variable Moving Average", "VariableMovingAverage" },
            { "Time Series Moving Average", "TimeSeriesMovingAverage" },
            { "Volume Adjusted Moving Average", "VolumeAdjustedMovingAverage" },
            { "Welles Wilder Smoothing", "WellesWilderSmoothing" },
            { "Bollinger Bands", "BollingerBands" },
            { "Moving Average Envelope", "MovingAverageEnvelope" },
            { "High Low Bands", "HighLowBands" },
            { "Keltner Channel", "KeltnerChannel" },
            { "STARC Bands", "StarcBands" },
            { "Donchian Channel", "DonchianChannel" },
            { "Supertrend", "Supertrend" },
            { "Ichimoku Clouds", "IchimokuClouds" },
            { "Parabolic SAR", "ParabolicSar" },
            { "Linear Regression Forecast", "LinearRegressionForecast" },
            { "Linear Regression Intercept", "LinearRegressionIntercept" },
            { "Linear Regression Slope", "LinearRegressionSlope" },
            { "Linear Regression R-Squared", "LinearRegressionRSquared" },
            { "Weighted Close", "WeightedClose" },
            { "Typical Price", "TypicalPrice" },
            { "Weighted Price", "WeightedPrice" },
            { "Median Price", "MedianPrice" },
            { "Relative Strength Index", "RelativeStrengthIndex" },
            { "Commodity Channel Index", "CommodityChannelIndex" },
            { "Stochastic Oscillator", "StochasticOscillator" },
            { "Stochastic Momentum Index", "StochasticMomentumIndex" },
            { "Williams %R", "WilliamsPercentR" },
            { "Money Flow Index", "MoneyFlowIndex" },
            { "Intraday Momentum Index", "IntradayMomentumIndex" },
            { "Chande Momentum Oscillator", "ChandeMomentumOscillator" },
            { "Schaff Trend Cycle", "SchaffTrendCycle" },
            { "Ultimate Oscillator", "UltimateOscillator" },
            { "MACD", "Macd" },
            { "MACD Histogram", "MacdHistogram" },
            { "Momentum Oscillator", "MomentumOscillator" },
            { "Price Rate of Change", "PriceRateOfChange" },
            { "Volume Rate of Change", "VolumeRateOfChange" },
            { "Price Oscillator", "PriceOscillator" },
            { "Volume Oscillator", "VolumeOscillator" },
            { "Detrended Price Oscillator", "DetrendedPriceOscillator" },
            { "TRIX", "Trix" },
            { "Average True Range", "AverageTrueRange" },
            { "True Range", "TrueRange" },
            { "Directional Movement System", "DirectionalMovementSystem" },
            { "Average Directional Index", "AverageDirectionalIndex" },
            { "Aroon", "Aroon" },
            { "Aroon Oscillator", "AroonOscillator" },
            { "On Balance Volume", "OnBalanceVolume" },
            { "Accumulation Distribution", "AccumulationDistribution" },
            { "Chaikin Money Flow", "ChaikinMoneyFlow" },
            { "Chaikin Volatility", "ChaikinVolatility" },
            { "Mass Index", "MassIndex" },
            { "Ease of Movement", "EaseOfMovement" },
            { "Negative Volume Index", "NegativeVolumeIndex" },
            { "Positive Volume Index", "PositiveVolumeIndex" },
            { "Price Volume Trend", "PriceVolumeTrend" },
            { "Trade Volume Index", "TradeVolumeIndex" },
            { "Standard Deviation", "StandardDeviation" },
            { "Historical Volatility", "HistoricalVolatility" },
            { "Random Walk Index", "RandomWalkIndex" },
            { "Swing Index", "SwingIndex" },
            { "Accumulative Swing Index", "AccumulativeSwingIndex" },
            { "Vertical Horizontal Filter", "VerticalHorizontalFilter" },
            { "Elder Ray", "ElderRay" }
        };

        /// <summary>
        /// A thin wrapper over JsonConvert.DeserializeObject with Json.NET's default settings.
        /// </summary>
        public static T JsonDeserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Asks the update server for the newest version; a manual check reports the answer.
        /// </summary>
        public static void UpdateApp(bool manual)
        {
            // Any failure is caught below, whether it comes from the download or from parsing
            // either version. An automatic check therefore never interrupts the user.
            try
            {
                string latest;
                using (var client = new WebClient())
                {
                    // Fetches a plain-text version from the WinServer host and trims it, so a
                    // trailing newline does not break parsing.
                    latest = client.DownloadString("http://" + winser + "/updater/version.txt").Trim();
                }
                if (new Version(latest) > new Version(AboutText))
                    MessageBox.Show("Version " + latest + " is available.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                else if (manual)
                    MessageBox.Show("You have the latest version.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception)
            {
                // A reply that is not a valid version also ends up here, so a manual check reports
                // it as an unreachable server as well.
                if (manual)
                    MessageBox.Show("Update server not reachable.", AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
