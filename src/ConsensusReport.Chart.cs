using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Modulus.TradeScript;

namespace GALNOTIA
{
	internal partial class ConsensusReport
	{
		#region script data

		/// <summary>
		/// Feeds an expert advisor's buy and sell alerts the chart's bars for step j of a run over the
		/// last periods bars: step 0 loads the bars before that window without signalling, then each
		/// step adds the window's next bar (step periods adds the chart's last bar), and the alert
		/// whose script is true on that bar calls OnBuyAlert or OnSellAlert.
		/// </summary>
		private void AppendScriptData(ExpertAdvisor ea, int j, int periods)
		{
			if (_cancel) return;

			int recordCount = _chart.StockChartX1.RecordCount;
			// The chart's records are numbered from 1; this step adds record 'record'.
			int record = recordCount - periods + j;
			if (record < 1) return;

			if (j == 0 || _buyAlert == null || _sellAlert == null)
			{
				_buyAlert = new Alert();
				_sellAlert = new Alert();
				_buyAlert.AlertName = ea.Name;
				_sellAlert.AlertName = ea.Name;
				_buyAlert.Symbol = _chart.StockChartX1.Symbol;
				_sellAlert.Symbol = _chart.StockChartX1.Symbol;
				_buyAlert.AlertScript = ea.BuyScript;
				_sellAlert.AlertScript = ea.SellScript;

				// The bars before the window are loaded before the handlers are attached, so
				// they raise no alerts.
				for (int i = 1; i < record; i++)
				{
					AppendRecord(_buyAlert, i);
					AppendRecord(_sellAlert, i);
				}

				_buyAlert.OnAlert += OnBuyAlert;
				_sellAlert.OnAlert += OnSellAlert;
			}

			AppendRecord(_buyAlert, record);
			AppendRecord(_sellAlert, record);
		}

		private void AppendRecord(Alert alert, int record)
		{
			string symbol = _chart.StockChartX1.Symbol;
			double volume = _chart.StockChartX1.get_ValueByIndex(symbol + ".volume", record);
			if (volume == AxPiCHARTLib.AxStockChartX.NullValue) volume = 0;

			alert.AppendRecord(_chart.StockChartX1.get_JDateByIndex(record),
			                   _chart.StockChartX1.get_ValueByIndex(symbol + ".open", record),
			                   _chart.StockChartX1.get_ValueByIndex(symbol + ".high", record),
			                   _chart.StockChartX1.get_ValueByIndex(symbol + ".low", record),
			                   _chart.StockChartX1.get_ValueByIndex(symbol + ".close", record),
			                   (int)volume);
		}

		#endregion

		#region chart command

		/// <summary>
		/// The chart's "Consensus Report" command: runs the report over the chart's expert advisors
		/// for the number of bars the user gives and shows the ranking and the report. A chart with
		/// no advisors first gets the advisors saved through the advisors' service.
		/// </summary>
		internal static void ShowConsensusReport(ctlChart chart)
		{
			if (chart.StockChartX1.RecordCount < 2)
			{
				MessageBox.Show("The chart has no bars to run the expert advisors on.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			if (chart._expertAdvisors.Count == 0)
			{
				try
				{
					ExpertAdvisorIO io = new ExpertAdvisorIO();
					foreach (ExpertAdvisor listed in io.LoadExpertAdvisors().Values)
					{
						ExpertAdvisor ea = io.LoadExpertAdvisor(listed);
						if (ea != null) chart.AddExpertAdvisor(ea);
					}
				}
				catch (Exception exc)
				{
					MessageBox.Show(exc.Message, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
				if (chart._expertAdvisors.Count == 0)
				{
					MessageBox.Show("No expert advisors have been saved.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					return;
				}
			}

			int periods;
			string answer = Microsoft.VisualBasic.Interaction.InputBox("Number of bars to look back over:", "Consensus Report", "20");
			if (answer == "") return;
			if (!int.TryParse(answer, out periods) || periods < 1 || periods >= chart.StockChartX1.RecordCount)
			{
				MessageBox.Show("Enter a number of bars from 1 to " + (chart.StockChartX1.RecordCount - 1) + ".", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}

			ConsensusReport report = new ConsensusReport();
			foreach (ExpertAdvisor ea in chart._expertAdvisors) report.AddExpertAdvisor(ea);
			ConsensusReportResults results = report.RunConsensusReport(chart, periods);
			chart._consensusReportRan = true;

			string ranking = results.Ranking.ToString("0.00", CultureInfo.InvariantCulture) +
			                 (results.Ranking > 0 ? " (bullish)" : results.Ranking < 0 ? " (bearish)" : " (neutral)");
			Form form = new Form();
			form.Text = "Consensus Report: " + chart.StockChartX1.Symbol + ", ranking " + ranking;
			form.Size = new Size(640, 480);
			form.StartPosition = FormStartPosition.CenterParent;
			RichTextBox text = new RichTextBox();
			text.Dock = DockStyle.Fill;
			text.ReadOnly = true;
			text.Rtf = results.Report;
			form.Controls.Add(text);
			Label label = new Label();
			label.Dock = DockStyle.Top;
			label.Height = 24;
			label.TextAlign = ContentAlignment.MiddleLeft;
			label.Text = "Ranking over the last " + periods + " bars: " + ranking;
			form.Controls.Add(label);
			form.Show(chart.FindForm());
		}

		#endregion
	}
}
