/*
 * Runs the main window's file, drawing-tool and chart-toolbar commands against the active chart,
 * m_ActiveChart; nearly every handler returns at once when no chart is active. Charts open through
 * CreateNewChart, which holds m_ctlData.chartInitiated at 0 while it runs, so
 * LoadChartFileFromDisk does not start then. When LoadChartFileFromDisk sets loadfromChart, the
 * new chart is refilled by RestoreSavedChart. The "LD_" branch of SaveTemplateAndDrawings writes
 * the files that RestoreSavedChart reads: a .sct general template per bar size with the
 * added-indicator names appended, plus a per-contract object template and .hrz lines file.
 * ChartToolbarState enables the fixed toolbar commands only while a chart is active, and the
 * active-document change hooked in HookChartToolbar calls it on every switch.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AxPiCHARTLib;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using PiCHARTLib;
using Modulus.TradeScript;
using DataManager = GALNOTIA.DataManager;

namespace GALNOTIA
{
	public partial class frmMain : NForm
	{
		#region

		/// <summary>
		/// This function Loads Saved chart from disk
		/// </summary>
		private void LoadChartFileFromDisk()
		{

			// chartInitiated is 0 for the whole of a CreateNewChart run, because its finally block
			// sets it back to 1. A load asked for during chart creation is therefore ignored
			// rather than started on top of it.
			if (m_ctlData.chartInitiated == 0)
				return;

			String fileName = OpenDialog();
			if (!File.Exists(fileName))
				return;

		
			// The fields are read from the end because the whole path is split, so underscores in
			// folder names only add leading fields. For a file ending "Minutely_5_3_SYM_EXCH.xyz"
			// the parse gives periodicity Minutely, interval 5, days 3, symbol SYM and exchange
			// EXCH.
			var nameFields = fileName.Split(Convert.ToChar("_"));
			int last = nameFields.Length - 1;
			// Names with fewer than six fields are turned away before any parsing, with the same
			// message that a parse failure gets in the catch block.
			if (nameFields.Length < 6)
			{
				MessageBox.Show("Version of the saved chart is old/improper, please save a new chart and load it from disk.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				return;
			}
			try
			{
				var chartSelection = new ChartSelection();
				// Convert throws on a non-numeric field, and Remove throws when the last field is
				// shorter than four characters; either case ends in the catch below.
				chartSelection.Days = Convert.ToInt32(nameFields[last - 2]);
				chartSelection.Interval = Convert.ToInt16(nameFields[last - 3]);
				chartSelection.Symbol = nameFields[last - 1];
				// Remove drops the last four characters, a dot and a three-letter extension, so
				// "EXCH.xyz" leaves "EXCH".
				chartSelection.Exchange = nameFields[last].Remove(nameFields[last].Length - 4);
				// There is no default case, so a periodicity name other than these five leaves
				// Periodicity at whatever a new ChartSelection holds.
				switch (nameFields[last - 4])
				{
					case "Minutely":
						chartSelection.Periodicity = DataManager.Periodicity.Minutely;
						break;
					case "Hourly":
						chartSelection.Periodicity = DataManager.Periodicity.Hourly;
						break;
					case "Daily":
						chartSelection.Periodicity = DataManager.Periodicity.Daily;
						break;
					case "Weekly":
						chartSelection.Periodicity = DataManager.Periodicity.Weekly;
						break;
					case "Monthly":
						chartSelection.Periodicity = DataManager.Periodicity.Monthly;
						break;
				}

				// Set while CreateNewChart runs so that chart creation can tell it is restoring from
				// disk; cleared however it ends, so later new charts are not taken as restored.
				loadfromChart = true;
				CreateNewChart(chartSelection);
                loadfromChart = false; 
			}
			catch
			{
				loadfromChart = false;
				MessageBox.Show("Version of the saved chart is old/improper, please save a new chart and load it from disk.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// This function saves chart to disk
		/// </summary>
		private void mnuFileSaveChart_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null)
				return;

			// The flag is read by SaveTemplateAndDrawings to choose the "LD_" save branch. The
			// two chart flags are cleared so the multiframe and change-scrip branches, which are
			// checked first, are not taken.
			savecharttodisk = true;
			m_ActiveChart.ChangeScripFlag = false;
			m_ActiveChart.MultiframeFlag = false;
			m_ActiveChart.SaveChart("");
			// The flag is cleared right after SaveChart, so saves made later by other paths do not
			// fall into the disk branch.
			savecharttodisk = false;
		}

		private void cmdPrintChart_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null)
				return;

			m_ActiveChart.StockChartX1.PrintChart();
		}

		/// <summary>
		/// Every drawing handler below calls this first. When the crosshair item is checked,
		/// crosshairDrawing is set before PerformClick, so the item's click handler runs with that
		/// flag already true. m_UserEditing is set whether or not the crosshair was on.
		/// </summary>
		internal void HandleDrawingsCrosshair()
		{
			if (m_ActiveChart == null) return;
			if (m_ActiveChart.menuCrossHair.Checked)
			{
				m_ActiveChart.crosshairDrawing = true;
				m_ActiveChart.menuCrossHair.PerformClick();
			}
			m_ActiveChart.m_UserEditing = true;

		}
		#endregion


		#region  File Event Handlers
		/// <summary>
		/// Text and the buy, sell and exit markers leave DrawingLineStudy untouched, unlike the
		/// line studies. The key takes DateTime.Now.Ticks, which counts 100-nanosecond units, so
		/// clicks made at different moments give different keys.
		/// </summary>
		private void mnuText_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();
			var key = "Text" + DateTime.Now.Ticks;
			m_ActiveChart.DrawobjectTool(key, 18);
			m_ActiveChart.StockChartX1.Focus();
		}
		private void mnuBuySymbol_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();

			// The marker is numbered by how many chart-symbol objects already exist, so with two
			// on the chart the new key is "Buy 2". Buy, sell and exit all count the same
			// oblChartSym objects.
			var key = "Buy " + Convert.ToString(m_ActiveChart.StockChartX1.GetObjectCount(ObjectType.oblChartSym));
			m_ActiveChart.DrawobjectTool(key, 15);
		}
		private void mnuSellSymbol_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();

			// This uses the same shared count as the buy marker, so a sell placed after two buys
			// is keyed "Sell 2".
			var key = "Sell " + Convert.ToString(m_ActiveChart.StockChartX1.GetObjectCount(ObjectType.oblChartSym));
			m_ActiveChart.DrawobjectTool(key, 16);
		}
		private void mnuExitSymbol_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();

			var key = "Exit " + Convert.ToString(m_ActiveChart.StockChartX1.GetObjectCount(ObjectType.oblChartSym));
			m_ActiveChart.DrawobjectTool(key, 17);
		}
		/// <summary>
		/// Each line study sets DrawingLineStudy before DrawobjectTool and keys the object by its
		/// tool name plus Ticks. The code passed picks the tool: 1 trend line, 2 ellipse, 3 speed
		/// lines, 4 Gann fan, 5 Fibonacci arcs, 6 Fibonacci fan, 7 retracements, 9 time zones, 10
		/// Tirone levels, 11 quadrant lines, 12 Raff regression, 13 error channels, 14 rectangle
		/// and 19 freehand.
		/// </summary>
		private void mnuTrendLine_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();
			m_ActiveChart.DrawingLineStudy = true;
			var key = "Trendline" + DateTime.Now.Ticks;
			m_ActiveChart.DrawobjectTool(key, 1);
		}
		private void mnuEllipse_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;

			HandleDrawingsCrosshair();

			m_ActiveChart.DrawingLineStudy = true;
			var key = "Ellipse" + DateTime.Now.Ticks;
			m_ActiveChart.DrawobjectTool(key, 2);

		}
		private void mnuSpeedLines_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();

			m_ActiveChart.DrawingLineStudy = true;
			var key = "SpeedLines" + DateTime.Now.Ticks;
			m_ActiveChart.DrawobjectTool(key, 3);
		}
		private void mnuGannFan_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();

			m_ActiveChart.DrawingLineStudy = true;

			var key = "GannFan" + DateTime.Now.Ticks;
			m_ActiveChart.DrawobjectTool(key, 4);
		}
		private void mnuFibonacciRetracements_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();
			m_ActiveChart.DrawingLineStudy = true;
			var key = "FibonacciRetracement" + DateTime.Now.Ticks;
			// DrawobjectTool draws Fibonacci retracements for code 7 (6 is the fan).
			m_ActiveChart.DrawobjectTool(key, 7);
		}
		private void mnuFibonacciArcs_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();
			m_ActiveChart.DrawingLineStudy = true;
			var key = "FibonacciArcs" + DateTime.Now.Ticks;
			m_ActiveChart.DrawobjectTool(key, 5);

		}
		private void mnuFibonacciFan_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();

			m_ActiveChart.DrawingLineStudy = true;
			var key = "FibonacciFan" + DateTime.Now.Ticks;
			m_ActiveChart.DrawobjectTool(key, 6);
		}
		private void mnuFibonacciTimeZones_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();

			m_ActiveChart.DrawingLineStudy = true;

			var key = "FibonacciTimeZones" + DateTime.Now.Ticks;
			// Time zones are the time-cycle study, code 9 (8 draws Fibonacci circles).
			m_ActiveChart.DrawobjectTool(key, 9);

		}
		private void mnuTironeLevels_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();
			m_ActiveChart.DrawingLineStudy = true;
			var key = "TironeLevels" + DateTime.Now.Ticks;
			m_ActiveChart.DrawobjectTool(key, 10);
		}
		private void mnuQuadrantLines_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();

			m_ActiveChart.DrawingLineStudy = true;
			var key = "QaudrantLines" + DateTime.Now.Ticks;
			m_ActiveChart.DrawobjectTool(key, 11);
		}
		private void mnuRaffRegression_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();

			m_ActiveChart.DrawingLineStudy = true;
			var key = "RaffRegression" + DateTime.Now.Ticks;
			m_ActiveChart.DrawobjectTool(key, 12);
		}
		private void mnuErrorChannels_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();

			m_ActiveChart.DrawingLineStudy = true;
			var key = "ErrorChannels" + DateTime.Now.Ticks;
			m_ActiveChart.DrawobjectTool(key, 13);
		}
		private void mnuRectangle_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();
			m_ActiveChart.DrawingLineStudy = true;
			var key = "Rectangle" + DateTime.Now.Ticks;
			m_ActiveChart.DrawobjectTool(key, 14);
		}
		private void mnuFreehand_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			HandleDrawingsCrosshair();

			m_ActiveChart.DrawingLineStudy = true;
			var key = "FreehandDrawings" + DateTime.Now.Ticks;
			m_ActiveChart.DrawobjectTool(key, 19);
		}



		/// <summary>
		/// File, Export and the Excel command both end in the same ExportToExcel call on the active
		/// chart.
		/// </summary>
		private void mnuFileExport_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			m_ActiveChart.ExportToExcel();
		}



		private void mnuExcel_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			m_ActiveChart.ExportToExcel();
		}

		/// <summary>
		/// The chart control is built first and is docked only when its _objWorksheet is non-null;
		/// otherwise it is never added to the dock manager. The document title "Excel Chart" is
		/// what ChartToolbarState checks before it turns off the interval, range and scrip
		/// commands.
		/// </summary>
		private void mnuFileImportExcel_Click(object sender, CommandEventArgs e)
		{
			if (m_ctlData == null) return;

			var chart = new ctlChart(this, m_ctlData, "Excel Chart", true);

			if (chart._objWorksheet != null)
			{
				chart.Dock = DockStyle.Fill;
				chart.QuickOrderNPanel.Visible = false;

				var doc = new NUIDocument("Excel Chart", -1, chart);
				m_DockManager.DocumentManager.AddDocument(doc);
				// This back-link is what CreateNewChart uses to bring the chart's document
				// forward.
				chart.document = doc;
			}
		}

		/// <summary>
		/// This works like File, Import Excel, except that the quick-order panel is left visible.
		/// </summary>
		private void cmdImportExcel_Click(object sender, CommandEventArgs e)
		{

			if (m_ctlData == null) return;

			var chart = new ctlChart(this, m_ctlData, "Excel Chart", true);

			if (chart._objWorksheet != null)
			{
				chart.Dock = DockStyle.Fill;

				var doc = new NUIDocument("Excel Chart", -1, chart);
				m_DockManager.DocumentManager.AddDocument(doc);
				chart.document = doc;
			}
		

		}

		/// <summary>
		/// The fixed toolbar commands replay the active chart's own menu items through
		/// PerformClick, so they run exactly the handlers of the chart's menu.
		/// </summary>
		private void cmdSearchScripFixed_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			m_ActiveChart.mnuViewScrip.PerformClick();
		}

		private void cmdMTFCFixed_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			m_ActiveChart.mnuMTFC.PerformClick();
		}

		private void cmdStudyFixed_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			m_ActiveChart.mnuTechAnalysis.PerformClick();
		}

		private void cmdChartTypeFixed_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			m_ActiveChart.mnuPriceStyleChart.PerformClick();
		}

		private void cmdHorzLineFixed_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			// The horizontal line calls DrawHorzLine(true) directly, while the vertical line below
			// goes through the chart's menu item.
			m_ActiveChart.DrawHorzLine(true);

		}
		private void cmdVertLineFixed_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			m_ActiveChart.mnuVertLine.PerformClick();

		}
		#endregion
		#region toolbar Methods


		/// <summary>
		/// Disable and Enable switch the same set of commands. cmdPrintChart is not among them;
		/// ChartToolbarState sets it next to these calls.
		/// </summary>
		internal void DisableToolBarItem()
		{
			cmdSearchScripFixed.Enabled = false;
			cmdMTFCFixed.Enabled = false;
			cmdDayFixed.Enabled = false;
			cmdStudyFixed.Enabled = false;
			cmdChartTypeFixed.Enabled = false;

			cmdTrendLine.Enabled = false;
			cmdEllipse.Enabled = false;
			cmdSpeedLines.Enabled = false;
			cmdGannFan.Enabled = false;
			cmdFibFan.Enabled = false;
			cmdFibRetracements.Enabled = false;
			cmdFibTimeZones.Enabled = false;
			cmdFibonacciArcs.Enabled = false;
			cmdTironeLevels.Enabled = false;
			cmdQuadLines.Enabled = false;
			cmdFreeHandDrawing.Enabled = false;
			cmdRaffRegression.Enabled = false;
			cmdRectangle.Enabled = false;
			cmdErrorChannel.Enabled = false;

			cmdBuySymbolFixed.Enabled = false;
			cmdSellSymbolFixed.Enabled = false;
			cmdExitSymbolFixed.Enabled = false;
			cmdTextFixed.Enabled = false;

			cmdScrollLeft.Enabled = false;
			cmdScrollRight.Enabled = false;
			cmdZoomIn.Enabled = false;
			cmdZoomOut.Enabled = false;
			cmdTemplate.Enabled = false;
			cmdDelete.Enabled = false;
		}
		internal void EnableToolBarItem()
		{

			cmdSearchScripFixed.Enabled = true;
			cmdMTFCFixed.Enabled = true;
			cmdDayFixed.Enabled = true;
			cmdStudyFixed.Enabled = true;
			cmdChartTypeFixed.Enabled = true;

			cmdTrendLine.Enabled = true;
			cmdEllipse.Enabled = true;
			cmdSpeedLines.Enabled = true;
			cmdGannFan.Enabled = true;
			cmdFibFan.Enabled = true;
			cmdFibRetracements.Enabled = true;
			cmdFibTimeZones.Enabled = true;
			cmdFibonacciArcs.Enabled = true;
			cmdTironeLevels.Enabled = true;
			cmdQuadLines.Enabled = true;
			cmdFreeHandDrawing.Enabled = true;
			cmdRaffRegression.Enabled = true;
			cmdRectangle.Enabled = true;
			cmdErrorChannel.Enabled = true;

			cmdBuySymbolFixed.Enabled = true;
			cmdSellSymbolFixed.Enabled = true;
			cmdExitSymbolFixed.Enabled = true;
			cmdTextFixed.Enabled = true;

			cmdScrollLeft.Enabled = true;
			cmdScrollRight.Enabled = true;
			cmdZoomIn.Enabled = true;
			cmdZoomOut.Enabled = true;
			cmdTemplate.Enabled = true;
			cmdDelete.Enabled = true;

		}
		#endregion


		private void cboPriceStyles_Click(object sender, CommandEventArgs e)
		{

		}
		private void cboIndicators_Click(object sender, CommandEventArgs e)
		{
		}
		/// <summary>
		/// Sets _drawingpath to Res\Drawings under the startup folder, plus a folder named after
		/// the chart's TimeNow. "/" and ":" are removed from TimeNow's text, then the first two
		/// whitespace pieces are joined with "_", so "a/b/c d:e:f" becomes "abc_def". If the text
		/// has fewer than two pieces the indexing throws, and SaveTemplateAndDrawings catches it.
		/// </summary>
		private void SetDrawingPath()
		{
			NUIDocument doc = m_DockManager.DocumentManager.ActiveDocument;
			// Split() with no arguments splits on whitespace. The second word of the title is used
			// as the bar-size part of existing-folder multiframe names.
			_titleWords = doc.Text.Split();
			var datetime = m_ActiveChart.TimeNow.ToString();
			datetime = datetime.Replace("/", "");
			datetime = datetime.Replace(":", "");
			_timeParts = datetime.Split();

			_drawingpath = Application.StartupPath + "\\Res\\Drawings\\" + _timeParts[0] + "_" + _timeParts[1];


	  }
		/// <summary>
		/// Saves the active chart's general template (.sct), object template and
		/// horizontal/vertical lines file (.hrz). Multiframe comes first, then change-scrip, then
		/// save-to-disk. It then appends the added indicator list to whichever .sct path ended up
		/// in _fileName. A failure is shown to the user.
		/// </summary>
		internal void SaveTemplateAndDrawings()
		{
			if (m_ActiveChart == null) return;
			try
			{

				String MasterDrawpath="";

				// Multiframe files go in the time-named folder. The general and object templates
				// are named MF_<exchange>_<token>_<bar size>, while the .hrz lines file drops the
				// bar size, so every frame of one contract shares it.
				if (m_ActiveChart.MultiframeFlag)
				{
					SetDrawingPath();
					if (!Directory.Exists(_drawingpath))
					{


						Directory.CreateDirectory(_drawingpath);
						// Only a newly created folder takes the bar size from m_BarSize. In an
						// existing folder it comes from _titleWords[1], the second word of the
						// active document's title.
						_pathNamedrawing = _drawingpath + "\\MF_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token+"_"+ m_ActiveChart.m_BarSize;
						MasterDrawpath = _drawingpath + "\\MF_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token;
						m_ActiveChart.StockChartX1.SaveGeneralTemplate(_pathNamedrawing + ".sct");
						_fileName = _pathNamedrawing + ".sct";
						m_ActiveChart.HorzvertlinesWrite(MasterDrawpath + ".hrz");
						if (string.IsNullOrEmpty(_pathNamedrawing)) return;
						m_ActiveChart.StockChartX1.SaveObjectTemplate(_pathNamedrawing);

					}
					else
					{
						

						_pathNamedrawing = _drawingpath + "\\MF_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token + "_" + _titleWords[1];
						MasterDrawpath = _drawingpath + "\\MF_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token;
						m_ActiveChart.HorzvertlinesWrite(MasterDrawpath + ".hrz");
						if (string.IsNullOrEmpty(_pathNamedrawing)) return;
						if (File.Exists(_pathNamedrawing))
						{
							m_ActiveChart.StockChartX1.SaveObjectTemplate(_pathNamedrawing);
						}
						else
						{
							
							m_ActiveChart.StockChartX1.SaveObjectTemplate(_pathNamedrawing);
						}
						if (File.Exists(_pathNamedrawing + ".sct"))
						{
							m_ActiveChart.StockChartX1.SaveGeneralTemplate(_pathNamedrawing + ".sct");
							_fileName = _pathNamedrawing + ".sct";

						}
						else
						{
							m_ActiveChart.StockChartX1.SaveGeneralTemplate(_pathNamedrawing + ".sct");
							_fileName = _pathNamedrawing + ".sct";
						}

					}

				}
				else if(m_ActiveChart.ChangeScripFlag)
				{
					// Change-scrip writes one Template.sct in the time-named folder and puts the
					// object template and lines under SC_<exchange>_<token>. A second save into
					// the same folder writes Template.sct again.
					SetDrawingPath();
					if (!Directory.Exists(_drawingpath))
					{

						Directory.CreateDirectory(_drawingpath);
						m_ActiveChart.StockChartX1.SaveGeneralTemplate(_drawingpath + "\\Template.sct");
						_fileName = _drawingpath + "\\Template.sct";
						_pathNamedrawing = _drawingpath + "\\SC_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token;
						MasterDrawpath = _pathNamedrawing;
						m_ActiveChart.HorzvertlinesWrite(MasterDrawpath + ".hrz");
						if (string.IsNullOrEmpty(_pathNamedrawing)) return;
						m_ActiveChart.StockChartX1.SaveObjectTemplate(_pathNamedrawing);
					}
					else
					{

						m_ActiveChart.StockChartX1.SaveGeneralTemplate(_drawingpath + "\\Template.sct");
						_fileName = _drawingpath + "\\Template.sct";

						_pathNamedrawing = _drawingpath + "\\SC_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token;
						MasterDrawpath = _pathNamedrawing;
						m_ActiveChart.HorzvertlinesWrite(MasterDrawpath + ".hrz");
						if (string.IsNullOrEmpty(_pathNamedrawing)) return;
						if (File.Exists(_pathNamedrawing))
						{
							m_ActiveChart.StockChartX1.SaveObjectTemplate(_pathNamedrawing);
						}
						else
						{
							m_ActiveChart.StockChartX1.SaveObjectTemplate(_pathNamedrawing);
						}

					}
				}
				else if(savecharttodisk)
				{
					// These names match what RestoreSavedChart reads: the object template is
					// LD_<exchange>_<token> with no extension, and the lines file is that name
					// plus .hrz. The general template adds "_", the bar size and .sct; MfBarSize
					// wins when it is non-zero, so MfBarSize 15 gives LD_X_T_15.sct whatever
					// m_BarSize is.
					MasterDrawpath = _savefolder + "\\LD_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token;
                    if (m_ActiveChart.MfBarSize == 0)
                        _pathNamedrawing = _savefolder + "\\LD_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token +"_"+ m_ActiveChart.m_BarSize;
                    else
                        _pathNamedrawing = _savefolder + "\\LD_" + m_ActiveChart._contract.Exchange + "_" + m_ActiveChart._contract.Token+"_"+ m_ActiveChart.MfBarSize;
					// The save folder is created on the first save. After that, the same three
					// files are written into it.
					if (!Directory.Exists(_savefolder))
					{
						Directory.CreateDirectory(_savefolder);
						m_ActiveChart.StockChartX1.SaveGeneralTemplate(_pathNamedrawing + ".sct");
						
						_fileName = _pathNamedrawing + ".sct";
						m_ActiveChart.HorzvertlinesWrite(MasterDrawpath + ".hrz");
						if (string.IsNullOrEmpty(_pathNamedrawing)) return;
						m_ActiveChart.StockChartX1.SaveObjectTemplate(MasterDrawpath);

					}
					else
					{
						m_ActiveChart.HorzvertlinesWrite(MasterDrawpath + ".hrz");
						if (string.IsNullOrEmpty(_pathNamedrawing)) return;
						if (File.Exists(MasterDrawpath))
						{
							m_ActiveChart.StockChartX1.SaveObjectTemplate(MasterDrawpath);
						}
						else
						{
							m_ActiveChart.StockChartX1.SaveObjectTemplate(MasterDrawpath);
						}
						if (File.Exists(_pathNamedrawing + ".sct"))
						{
							m_ActiveChart.StockChartX1.SaveGeneralTemplate(_pathNamedrawing + ".sct");

							_fileName = _pathNamedrawing + ".sct";
						}
						else
						{
							m_ActiveChart.StockChartX1.SaveGeneralTemplate(_pathNamedrawing + ".sct");
							
							_fileName = _pathNamedrawing +".sct";
						}


						
						
					}

				}  
				// AppendText creates the file if it is missing. The block is written only when
				// addedIndicatorMap has entries, so a chart with none gets no
				// AddedIndicatorInTemplate section. With keys "RSI 1" and "MACD 2", the file gains
				// a blank line, the marker line, then those two lines, which RestoreSavedChart
				// reads back.
				using (StreamWriter templateFile = File.AppendText(_fileName))
				{
					string filetext = "\r\n";
					filetext += "AddedIndicatorInTemplate\r\n";
					var addedIndicatorlist = new List<string>();
					if (m_ActiveChart.addedIndicatorMap.Count != 0)
					{
						foreach (var key in m_ActiveChart.addedIndicatorMap.Keys)
						{
							addedIndicatorlist.Add(key); 
						}
						for (int i = 0; i < addedIndicatorlist.Count; i++)
						{
							filetext = filetext + addedIndicatorlist[i] + "\r\n";
						}
						templateFile.Write(filetext);
						templateFile.Close();
					}
									  
				}
			 

			}
			catch(Exception ex)
			{
				MessageBox.Show("Unable to save the chart's template and drawings: " + ex.Message, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>
		/// The indicator list is appended to templateFileName, which is copied into _fileName here.
		/// It does not go to a local holding the dialog result passed to SaveGeneralTemplate.
		/// </summary>
		private void mnuFileSaveTemplate_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			try
			{
				m_ActiveChart.StockChartX1.SaveGeneralTemplate(SaveDialog("Chart Template|*.sct", ""));
				_fileName = templateFileName;
				if (string.IsNullOrEmpty(_fileName)) return;
				// The object template and lines are saved only when GetObjectEndRecord for
				// oblNetEarning and "key" is above zero. They go under Res\Data\Draw beneath the
				// startup folder, keeping the template's file name, so "...\Templates\my.sct"
				// gives Draw\my.sct and Draw\my.sct.hrz.
				if (m_ActiveChart.StockChartX1.GetObjectEndRecord(ObjectType.oblNetEarning, "key") > 0)
				{
					var pathParts = _fileName.Split('\\');
					int last = (pathParts.Length - 1);
					var path = Application.StartupPath + "\\Res\\Data\\Draw\\" + pathParts[last];
					if (!Directory.Exists(Application.StartupPath + "\\Res\\Data\\Draw\\"))
					{
						Directory.CreateDirectory(Application.StartupPath + "\\Res\\Data\\Draw\\");
					}
					if (string.IsNullOrEmpty(path)) return;
					m_ActiveChart.StockChartX1.SaveObjectTemplate(path);
					m_ActiveChart.HorzvertlinesWrite(path + ".hrz");
				}
				// This appends the same marker and indicator-key block that
				// SaveTemplateAndDrawings writes.
				using (StreamWriter templateFile = File.AppendText(_fileName))
				{
					string filetext = "\r\n";
					filetext += "AddedIndicatorInTemplate\r\n";
					var addedIndicatorlist = new List<string>();
					if (m_ActiveChart.addedIndicatorMap.Count != 0)
					{
						foreach (var key in m_ActiveChart.addedIndicatorMap.Keys)
						{
							addedIndicatorlist.Add(key);
						}
						for (int i = 0; i < addedIndicatorlist.Count; i++)
						{
							filetext = filetext + addedIndicatorlist[i] + "\r\n";
						}
						templateFile.Write(filetext);
						templateFile.Close();
					}

				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Unable to save the template: " + ex.Message, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}


		/// <summary>
		///  This function loads the saved templates from disk
		/// </summary>
		private void cmdTemplate_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			// Only the general template is loaded here; no object template or .hrz lines are read,
			// unlike RestoreSavedChart.
			string fileName = OpenDialog("Chart Template|*.sct", "");
			if (string.IsNullOrEmpty(fileName)) return;
			m_ActiveChart.StockChartX1.LoadGeneralTemplate(fileName);
		}

		#region Charts


		/// <summary>
		/// Opens a chart of a market-watch row: one-minute bars over one day. An open chart of the
		/// same symbol and interval is brought forward instead.
		/// </summary>
		internal void CreateNewChart(string exchange, string symbol)
		{
			// ColumnClickChart is cleared before any check, so even a call that opens nothing
			// resets it.
			ColumnClickChart = false;
			if (m_ctlData == null || string.IsNullOrEmpty(exchange) || string.IsNullOrEmpty(symbol)) return;
			if (m_ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, symbol) == null)
			{
				ShowStatus("Unknown symbol " + exchange + " " + symbol, Color.Red);
				return;
			}
			// The market-watch chart uses one-minute bars over one day. Bars is not set here, so
			// the other overload works it out with BarsForRange.
			CreateNewChart(new ChartSelection
			{
				Symbol = symbol,
				Exchange = exchange,
				Periodicity = DataManager.Periodicity.Minutely,
				Interval = 1,
				Days = 1
			});
		}

		/// <summary>
		/// Opens (or brings forward) the chart a selection describes. Bars not given are worked out
		/// from the days (minute and hour charts) or months of the selection. A chart loaded from
		/// disk gets its indicators, drawings and lines back.
		/// </summary>
		internal void CreateNewChart(ChartSelection selection)
		{
			if (m_ctlData == null || selection == null) return;
			// The finally block returns chartInitiated to 1 on every exit, including the early
			// return when GetChart gives null and any exception.
			m_ctlData.chartInitiated = 0;
			try
			{
				var intraday = selection.Periodicity == DataManager.Periodicity.Minutely || selection.Periodicity == DataManager.Periodicity.Hourly ||
				               selection.Periodicity == DataManager.Periodicity.Secondly;
				// For charts that are not intraday, Days counts months (see RangeMonths below). A
				// value of 0 becomes 12, so a Weekly selection with Days 0 shows twelve months.
				if (!intraday && selection.Days == 0) selection.Days = 12;
				if (selection.Bars <= 0)
					selection.Bars = ctlChart.BarsForRange(this, selection.Exchange, selection.Periodicity, selection.Interval, selection.Days);
				// The docked charts are listed before GetChart runs. A chart GetChart returns that
				// was already docked is only brought forward; setting the range, the icon and the
				// restore apply just to one that was not open.
				var opened = m_DockManager.DocumentManager.Documents.Select(d => d.Client).ToList();
				var chart = m_ctlData.GetChart(selection, false);
				if (chart == null) return;
				if (!opened.Contains(chart))
				{
					if (intraday) chart.RangeDays = selection.Days;
					else chart.RangeMonths = selection.Days;
					chart.UpdateChartIcon();
					// Only LoadChartFileFromDisk sets loadfromChart, and only around its call into
					// this method.
					if (loadfromChart) RestoreSavedChart(chart);
				}
				if (chart.document != null) m_DocMan.ActiveDocument = chart.document;
				// This runs even when the active document did not change, so the toolbars always
				// reflect the chart just chosen.
				ChartToolbarState();
			}
			finally
			{
				m_ctlData.chartInitiated = 1;
			}
		}

		/// <summary>
		/// Puts back what "Save Chart" kept for the chart's contract in the save folder: the
		/// indicators listed in its template, its drawings and its horizontal and vertical lines.
		/// </summary>
		private void RestoreSavedChart(ctlChart chart)
		{
			var master = _savefolder + "\\LD_" + chart._contract.Exchange + "_" + chart._contract.Token;
			// The bar size is chosen the same way as in the LD_ save branch: MfBarSize unless it
			// is 0. For exchange X, token T, m_BarSize 5 and MfBarSize 0, the template read is
			// LD_X_T_5.sct.
			var template = master + "_" + (chart.MfBarSize == 0 ? chart.m_BarSize : chart.MfBarSize) + ".sct";
			if (File.Exists(template))
			{
				var lines = File.ReadAllLines(template);
				// FindIndex gives -1 when there is no marker line, and the block >= 0 test in the
				// loop condition then skips the loop. Each non-blank line after the marker keeps
				// only the text before its last space, so "Moving Average 2" gives "Moving
				// Average". A key with no inner space is kept whole, and names not in
				// IndicatorNameMapped are skipped.
				var block = Array.FindIndex(lines, l => l.Trim() == "AddedIndicatorInTemplate");
				for (var i = block + 1; block >= 0 && i < lines.Length; i++)
				{
					var key = lines[i].Trim();
					if (key.Length == 0) continue;
					var cut = key.LastIndexOf(' ');
					var indicator = cut > 0 ? key.Substring(0, cut) : key;
					if (Global.IndicatorNameMapped.ContainsKey(indicator)) chart.AddIndicator(indicator);
				}
			}
			// The object template is loaded only when its file exists. HorzvertlinesRead is called
			// whether or not the .hrz file exists, and Update redraws after all three steps.
			if (File.Exists(master)) chart.StockChartX1.LoadObjectTemplate(master);
			chart.HorzvertlinesRead(master + ".hrz");
			chart.StockChartX1.Update();
		}

		/// <summary>File, Load Chart: opens a chart saved to disk.</summary>
		private void mnuFileLoadChart_Click(object sender, CommandEventArgs e)
		{
			LoadChartFileFromDisk();
		}

		/// <summary>
		/// Follows the active document with the fixed chart toolbars: their labels show the active
		/// chart's interval, range and style, and their commands are enabled only while a chart is
		/// active. The commands of the fixed toolbar are wired here too. Called once, by the
		/// constructor.
		/// </summary>
		internal void HookChartToolbar()
		{
			m_DocMan.ActiveDocumentChanged += (s, e) => ChartToolbarState();
			cmdZoomIn.Click += cmdZoomIn_Click;
			cmdZoomOut.Click += cmdZoomOut_Click;
			cmdScrollLeft.Click += cmdScrollLeft_Click;
			cmdScrollRight.Click += cmdScrollRight_Click;
			cmdDelete.Click += cmdDelete_Click;
			// The picker is filled from IndicatorNameMapped only when empty, so it offers the same
			// names RestoreSavedChart accepts, each once.
			if (cboTechnicalAnalysisFixed.Items.Count == 0)
				cboTechnicalAnalysisFixed.Items.AddRange(Global.IndicatorNameMapped.Keys.Cast<object>().ToArray());
			// The study picker gives the toolbar back once its pick is applied (or dropped).
			cboTechnicalAnalysisFixed.DropDownClosed += (s, e) =>
			{
				// The picker is hidden first, even with no active chart, so it never stays over
				// the toolbar after closing.
				cboTechnicalAnalysisFixed.Visible = false;
				if (m_ActiveChart == null) return;
				EnableToolBarItem();
				EnableDisableMtfcnScripsearch();
			};
		}

		/// <summary>Shows the fixed chart toolbars (unless the chart's own floating toolbar is chosen) and fits them to the active chart.</summary>
		internal void ChartToolbarState()
		{
			var floating = AppSettings.ChartColorSettings.FloatingToolbar;
			nDockingToolbar5.Visible = !floating;
			nDockingToolbar2.Visible = !floating;
			// All four fixed pickers are hidden on every call, so a picker opened for one chart
			// does not stay open after a document switch.
			cboIntervalFrameFixed.Visible = false;
			cboDaysChartFixed.Visible = false;
			cboPriceStyleChartFixed.Visible = false;
			cboTechnicalAnalysisFixed.Visible = false;
			if (m_ActiveChart == null)
			{
				DisableToolBarItem();
				cmdPrintChart.Enabled = false;
				return;
			}
			EnableToolBarItem();
			cmdPrintChart.Enabled = true;
			// The labels are filled only when the fixed toolbars are shown. With the floating
			// toolbar chosen, the chart's own icon and labels are refreshed through
			// UpdateChartIcon instead.
			if (!floating)
			{
				AdvancedChartToolbar();
				PriceStyleNameFixed(m_ActiveChart.Chartpricestyle);
			}
			else
			{
				m_ActiveChart.UpdateChartIcon();
			}
			// This runs after EnableToolBarItem, so any command it turns off stays off; the Excel
			// check comes after it for the same reason.
			EnableDisableMtfcnScripsearch();
			// A chart of a file has no interval, range or scrip to switch.
			if (m_ActiveDocument != null && m_ActiveDocument.Text == "Excel Chart")
			{
				cmdMTFCFixed.Enabled = false;
				cmdDayFixed.Enabled = false;
				cmdSearchScripFixed.Enabled = false;
			}
		}

		private void cmdZoomIn_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			m_ActiveChart.ZoomIn();
		}

		private void cmdZoomOut_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			m_ActiveChart.ZoomOut();
		}

		private void cmdScrollLeft_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			m_ActiveChart.ScrollLeft();
		}

		private void cmdScrollRight_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			m_ActiveChart.ScrollRight();
		}

		private void cmdDelete_Click(object sender, CommandEventArgs e)
		{
			if (m_ActiveChart == null) return;
			m_ActiveChart.DeleteDrawings(true);
		}

		#endregion

		/// <summary>
		/// Docks the genetic search for trading scripts, or brings its document forward when it is
		/// already open.
		/// </summary>
		private void mnuGeneticProgramming_Click(object sender, CommandEventArgs e)
		{
			if (m_ctlData == null) return;
			// A factory lambda is passed rather than a control, so this method itself never builds
			// a ctlGeneticProgramming; ShowDocument decides whether one is made.
			ShowDocument("Genetic Programming", () => new ctlGeneticProgramming(this, m_ctlData));
		}
	}
}
