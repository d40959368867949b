/*
 * Declares the data shapes and shared static tables that the rest of the partial DDFDataManager
 * class works with: a per-instrument quote record, a history request result, string-keyed lookup
 * dictionaries, two lock objects, a simulated-symbol record and two delegate types for timestamp
 * and connection-status events. These members have no behaviour beyond field initialisers and
 * constructors, so any ordering or locking rules sit in the code that uses them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ddfplus;
using GALNOTIA;

using System.Timers;
using System.Runtime.CompilerServices;
using Microsoft.Office.Interop.Excel;
namespace GALNOTIA
{
	public partial class DDFDataManager : DataManager
	{
		/// <summary>
		/// Mutable per-instrument quote record with only public fields and an empty constructor;
		/// numeric fields start at zero and strings and OhlcBarData at null until a caller fills
		/// them.
		/// </summary>
		public class PriceUpdate
		{
			public string Key;
			public int Divisor;
			public string DivFormat;
			public int Precision;
            public DateTime TradeDateTime;
			public string TradingSymbol;
			public string StrSymbol;
			public double Price;
			public long Volume;
			public double Bid;
			public long BidSize;
			public double Ask;
			public long AskSize;
			public double OpenPrice;
			public double HighPrice;
			public double LowPrice;
			public double ClosePrice;
			public double PrevClose;
			public double LowPriceRange;
			public double HighPriceRange;
			public double AvgPrice;
			public int TotBuyQuan;
			public int TotSellQuan;
			public double CurrentOpenInterest;
			public double InitialOpenInterest;
			public int LastTradeQty;
			public double YearlyHigh;
			public double YearlyLow;
			public bool SystemWatch;
			public BarData OhlcBarData;
			public string Exchange;
			public int LotQuantity;
			public string IsinCode;
			public string OptionType;
            public string MarketType;
            public DateTime ExpiryDate;
			public string InstrumentName;
			/// <summary>
			/// Nullable, so an absent strike stays distinct from a strike of zero; it is kept
			/// alongside the string field Strike.
			/// </summary>
			public double? StrikePrice;
			public string Strike;
			public string SeriesExpiry;
			public string Symbol;  //this is the real ground symbol name which is in the format NSE:TCS-EQ
            /// <summary>
            /// Explicitly default(DateTime), which is DateTime.MinValue, the same value the field
            /// would get without an initialiser.
            /// </summary>
            public DateTime ExchangeTradeTime = new DateTime();
			public long QtyWindow = 0;
			public double MovingAvg = 0;
			public string Token;
            public bool AddedinMW;
			public PriceUpdate(){
			}
		}

		/// <summary>
		/// Data starts null and HasError false, so a caller must check Data for null as well as
		/// reading HasError.
		/// </summary>
		public class HistoryRequestAnswer{
			public List<BarData> Data;
			public bool HasError = false;
			public string ErrorMessage;
		}
		/// <summary>
		/// The three keys are pre-created with empty lists so indexer reads on them do not throw
		/// KeyNotFoundException; the field is not readonly, so the whole table can be replaced.
		/// </summary>
		public static Dictionary<string, List<string>> IndexExchangeList = new Dictionary<string, List<string>>{
			{"nse_cm", new List<string>{}},
			{"bse_cm", new List<string>{}},
			{"mcx_fo", new List<string>{}}
		};

	  	/// <summary>
	  	/// Static lock objects, shared by every DDFDataManager instance rather than per instance.
	  	/// </summary>
	  	private static readonly object _object = new object();
		private static readonly object _objectDatagridWrite = new object();
		/// <summary>
		/// readonly only fixes the dictionary reference; contents can still change, and Expiry and
		/// Strike below are not readonly at all.
		/// </summary>
		public static readonly Dictionary<string, List<string>> NormOrSpread = new Dictionary<string, List<string>>();
		public static readonly Dictionary<string, List<string>> InstName = new Dictionary<string, List<string>>();
		public static readonly Dictionary<string, List<string>> Symbols = new Dictionary<string, List<string>>();
		public static Dictionary<string,List<string>> Expiry= new Dictionary<string, List<string>>();
		public static Dictionary<string,List<string>> Strike = new Dictionary<string, List<string>>();
		public static readonly Dictionary<string, List<string>> TrdSymbols = new Dictionary<string, List<string>>();

		//Simulation

		private class SimulatedSymbol
		{
			public string Symbol; //NSE:RELIANCE-EQ
			public double LastSimPrice;
			public long LastSimVolume;
			public long VolSize;
			public long StartVolume;

			/// <summary>
			/// Only Symbol is set here; the price and volume fields start at zero.
			/// </summary>
			public SimulatedSymbol(string symbol){
				Symbol = symbol;
			}
		}

		#region "SHOW MOUSE CURSO"
		/// <summary>
		/// Delegate types whose signatures match the ddfplus timestamp and connection-status event
		/// handlers.
		/// </summary>
		private delegate void NewTimestampDelegate(object sender, ddfplus.Client.NewTimestampEventArgs e);
		private delegate void NewConnectionStatusDelegate(object sender, ddfplus.Net.StatusChangeEventArgs e);

		#endregion



	}
}
