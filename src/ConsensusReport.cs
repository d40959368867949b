/*
 * Runs each registered expert advisor over the chart's recent bars and collects the buy and sell
 * alerts they raise into per-advisor lists of bar dates. It then turns those lists into an RTF
 * report and an averaged ranking. RunConsensusReport resets the shared state (_consensus,
 * _signals, _cancel, _periods, _chart), drives the advisors, then calls GenerateReport. The alert
 * handlers pass each alert to AddAlert, which reads _chart, _buyAlert and _sellAlert. A progress
 * callback can set the shared cancel flag, which stops the advisor loop and makes AddAlert ignore
 * later alerts.
 */
using System;
using System.Collections.Generic;
using Modulus.TradeScript;

namespace GALNOTIA
{
	internal partial class ConsensusReport : IExpertAdvisorClient
	{
		#region members

		private static readonly System.Globalization.CultureInfo usCulture = new System.Globalization.CultureInfo("en-US");

		/// <summary>
		/// Called after each advisor finishes, with the advisor count and how many are done;
		/// setting initiateStop to true stops the run before the next advisor.
		/// </summary>
		public delegate void ProgressCallbackHandler(object sender, int totalPoints, int currentPoint, ref bool initiateStop);
		public ProgressCallbackHandler ProgressCallback;

		private int _periods = 0;
		private ctlChart _chart;
		private Alert _buyAlert;
		private Alert _sellAlert;

		private int _signals = 0;
		public int ResultCount
		{
			get
			{
				return _signals;
			}
		}
		
		/// <summary>
		/// Signals gathered for one advisor in one run; each date is the chart's text form of the
		/// alert bar's Julian date.
		/// </summary>
		class ExpertAdvisorConsensus
		{
			public ExpertAdvisor expertAdvisor;
			public List<string> buyDates = new List<string>();
			public List<string> sellDates = new List<string>();
			public int periods;
		}
		
		public List<ExpertAdvisor> _expertAdvisors = new List<ExpertAdvisor>();
		private List<ExpertAdvisorConsensus> _consensus = new List<ExpertAdvisorConsensus>();

		bool _cancel = false;

		#endregion

		#region report

		private void GenerateReport(int periods, ref string report, ref double ranking)
		{
			// Color table entries are 1 red for bearish, 2 green for bullish, 3 black and 4 gray
			// for headings, used by the \cf switches below.
			string rtfHeader = @"{\rtf1\ansi {\colortbl ;\red255\green0\blue0;\red0\green128\blue0;\red0\green0\blue0;\red95\green95\blue95;}";
			string rtf = rtfHeader;

			if (_consensus.Count == 0)
			{
				rtf = rtf + @"\b The selected expert advisors generated no signals within the past " + periods + @" bars. \b0 }";
				report = rtf;
				ranking = 0;
				return;
			}
			
			ranking = 0;
			
			foreach (ExpertAdvisorConsensus e in _consensus)
			{
				if (e.buyDates.Count == 0 && e.sellDates.Count == 0)
				{
					rtf = rtf + @"\b \cf4 The '" + e.expertAdvisor.Name + "' expert advisor generated no signals within the previous " + periods + @" bars. \cf0 \b0 \par \par";
				}
				else
				{
					// Measures agreement between the two sides: 3 buys and 1 sell give 1 - 1/3 ≈
					// 0.67, equal counts give 0, and one-sided lists give 1. The else branch
					// guarantees that Max is nonzero.
					double consensus = 1 - (double)Math.Min(e.buyDates.Count, e.sellDates.Count) / Math.Max(e.buyDates.Count, e.sellDates.Count);
					
					//give negative consensus for sell signals
					if (e.buyDates.Count < e.sellDates.Count) consensus *= -1;
					
					ranking += consensus;
					
					if (e.buyDates.Count == 1)
					{
						rtf = rtf + @"\b \cf4 The '" + e.expertAdvisor.Name + "' expert advisor generated " + e.buyDates.Count + " bullish signal";
					}
					else
					{
						rtf = rtf + @"\b \cf4 The '" + e.expertAdvisor.Name + "' expert advisor generated " + e.buyDates.Count + " bullish signals";
					}
					
					if (e.sellDates.Count == 1)
					{
						rtf = rtf + " and " + e.sellDates.Count + " bearish signal within the previous " + periods + @" bars: \cf0 \b0 \par \par";
					}
					else
					{
						rtf = rtf + " and " + e.sellDates.Count + " bearish signals within the previous " + periods + @" bars: \cf0 \b0 \par \par";
					}
					
					foreach (string backTestDate in e.buyDates)
					{
						rtf = rtf + @"\cf2 \b Bullish Signal \b0 \cf0 " + backTestDate + @" \par";
					}
					
					foreach (string backTestDate in e.sellDates)
					{
						rtf = rtf + @"\cf1 \b Bearish Signal \b0 \cf0 " + backTestDate + @" \par";
					}
					
					rtf = rtf + "_______________________________________________________ \\par \\par";
				}
			}
			
			rtf += "}";
			
			// Averages over every entry, and any entry with no signals adds 0; for example, +1 and
			// -0.33 average to 0.33.
			ranking = ranking / _consensus.Count;
			report = rtf;
		}

		#endregion
		
		#region MasterLiveConsensus implementation

		public class ConsensusReportResults
		{
			public double Ranking = 0;
			public string Report = "";
		}
		
		public ConsensusReportResults RunConsensusReport(ctlChart chart, int periods)
		{
			if (chart == null) return null;
			
			_chart = chart;
			_cancel = false;
			_periods = periods;

			_consensus.Clear();
			_signals = 0;
			
			int i = 0;
			
			foreach (ExpertAdvisor ea in _expertAdvisors)
			{
				if (_cancel) break;
				
				// Runs j from 0 through periods inclusive, so each advisor gets periods+1 calls.
				for (int j = 0; j < periods+1; j++)
				{
					AppendScriptData(ea, j, periods);
				}
				
				++i;
				
				if (ProgressCallback != null)
				{
					// Passing _cancel by reference lets the callback stop the run.
					ProgressCallback(this, _expertAdvisors.Count, i, ref _cancel);
				}
			}
			
			ConsensusReportResults results = new ConsensusReportResults();
			
			double ranking = 0;
			string report = "";

			GenerateReport(periods, ref report, ref ranking);
			results.Ranking = ranking;
			results.Report = report;
			return results;
		}

		public enum Side
		{
			Buy = 1,
			Sell = 2,
			None = 0
		}
		
		private void OnBuyAlert(string symbol, string alertName)
		{
			AddAlert(alertName, Side.Buy);
		}

		private void OnSellAlert(string symbol, string alertName)
		{
			AddAlert(alertName, Side.Sell);
		}
		
		private void AddAlert(string alertName, Side buySell)
		{
			if (_cancel) return;

			// Alerts whose name matches no registered advisor are dropped, so alert names must
			// equal advisor names.
			ExpertAdvisor ea = _expertAdvisors.Find(advisor => advisor.Name == alertName);
			if (ea == null) return;

			ExpertAdvisorConsensus consensus = _consensus.Find(entry => entry.expertAdvisor.Name == alertName);
			
			// Entries are created on an advisor's first alert, so advisors that never fire get no
			// entry and no line in the report.
			if (consensus == null)
			{
				if (buySell == Side.Buy)
				{
					consensus = new ExpertAdvisorConsensus
					{
						expertAdvisor = ea,
						periods = _periods
					};
					
					_consensus.Add(consensus);
				}
				else if (buySell == Side.Sell)
				{
					consensus = new ExpertAdvisorConsensus
					{
						expertAdvisor = ea,
						periods = _periods
					};
					
					_consensus.Add(consensus);
				}
			}
			
			double julianDate = 0;
			double open = 0;
			double high = 0;
			double low = 0;
			double close = 0;
			int volume = 0;

			if (buySell == Side.Buy)
			{
				// Reads the record at index RecordCount of the firing alert to get the signal
				// bar's Julian date.
				_buyAlert.GetRecordByIndex(_buyAlert.RecordCount, ref julianDate, ref open, ref high, ref low, ref close, ref volume);
				consensus.buyDates.Add(_chart.StockChartX1.FromJulianDate(julianDate));
			}
			else if (buySell == Side.Sell)
			{
				_sellAlert.GetRecordByIndex(_sellAlert.RecordCount, ref julianDate, ref open, ref high, ref low, ref close, ref volume);
				consensus.sellDates.Add(_chart.StockChartX1.FromJulianDate(julianDate));
			}

			// Counts every accepted alert across all advisors, exposed through ResultCount.
			_signals++;
		}

		#endregion

		#region IExpertAdvisorClient implementation

		public void ClearExpertAdvisors()
		{
			_expertAdvisors.Clear();
		}

		public void AddExpertAdvisor(ExpertAdvisor ea)
		{
			// Removing first keeps an advisor from being listed twice and moves it to the end.
			_expertAdvisors.Remove(ea);	
			_expertAdvisors.Add(ea);
		}

		public bool FindExpertAdvisor(string name)
		{
			ExpertAdvisor ea = _expertAdvisors.Find(advisor => advisor.Name == name);
			return ea != null;
		}
		
		#endregion
	}
}
