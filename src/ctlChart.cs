/*
 * Loads price bars from a spreadsheet or CSV file into the StockChartX1 chart through spreadsheet
 * automation, rebuilding its panels and series, and lets the user switch price styles and add
 * indicator series. User-drawn horizontal and vertical lines live in the m_horzLines and
 * m_vertLines dictionaries keyed by name. The repaint methods remove each one from the chart and
 * draw it again from its entry, so the dictionaries, not the chart, hold each line's panel, value,
 * colour and thickness. Price series are found by the symbol plus ".open", ".high", ".low",
 * ".close" and ".volume", the names ImportFromExcel creates and ChangeStyle changes. AddIndicator
 * registers overbought and oversold lines whose keys carry the indicator series name, and
 * RepaintHorizontalLines later splits that name out to find the series' current panel in
 * m_SeriesNamesPanel.
 */
using Microsoft.Office.Interop.Excel;
using Modulus.TradeScript;
using Nevron.GraphicsCore;
using GALNOTIA.DataFeed;
using GALNOTIA.Forms;
using Newtonsoft.Json;
using AxPiCHARTLib;
using PiCHARTLib;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Text.RegularExpressions;
using System.Threading;
using Excel = Microsoft.Office.Interop.Excel;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using Ray;

namespace GALNOTIA
{
    public partial class ctlChart : UserControl, IDataSubscriber, IExpertAdvisorClient
    {
        #region Public Methods

        /// <summary>
        /// Asks for a file, opens it in the spreadsheet program and copies the first sheet's used
        /// range into the chart. Row 1 is a header, column 1 a date, columns 2 to 5 open, high, low
        /// and close, column 6 volume, and any further columns become custom series. With several
        /// files selected, only ofd.FileName, the first one, is read. Rows are appended oldest
        /// first whichever way the sheet is sorted, and once the try block is entered the finally
        /// block shuts the spreadsheet process down on every exit.
        /// </summary>
        public void ImportFromExcel()
        {
            // i is shared: it first counts custom columns while their panels are added, then walks
            // the sheet rows.
            int i;

            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "CSV files (*.csv)|*.csv|Excel Files|*.xls;*.xlsx;*.xlsm;*.cvs;";
            ofd.FilterIndex = 1;
            ofd.Multiselect = true;

            // Cancelling returns before the spreadsheet program is started, so nothing needs
            // releasing.
            if (ofd.ShowDialog() == DialogResult.Cancel) return;
            Microsoft.Office.Interop.Excel.Application objApp;
            objApp = new Microsoft.Office.Interop.Excel.Application();
            Workbook objBook = null;
            Range objSheetRange = null;
            try
            {
                objBook = objApp.Workbooks.Open(ofd.FileName);

                // The sheet goes into the _objWorksheet field, which is passed to each
                // getCellValue call below; interop collections are 1-based, so index 1 is the
                // first sheet.
                _objWorksheet = (Worksheet) objBook.Sheets[1];

                // UsedRange runs to the last used cell, so its row count includes the header row:
                // a header plus 250 bars gives 251 rows.
                objSheetRange = _objWorksheet.UsedRange;

                // get total number of rows and columns
                int rows = objSheetRange.Rows.Count;
                int columns = objSheetRange.Columns.Count;

                string symbol = ofd.SafeFileName;
                // The file name without extension becomes the symbol and series prefix, so
                // "INFY.csv" yields "INFY" and series such as "INFY.close".
                symbol = Path.GetFileNameWithoutExtension(symbol);
                StockChartX1.Symbol = symbol;

                // Symbols may carry a suffix after "~"; only the part before it is kept. Substring(0,
                // tildeIndex-1) also drops the character just before the "~", so "ABC_~1" becomes "ABC".
                // A "~" in the first position gives a length of -1, and Substring throws.
                var tildeIndex = StockChartX1.Symbol.IndexOf("~", StringComparison.Ordinal);
                if(tildeIndex > -1)
                {
                    StockChartX1.Symbol = StockChartX1.Symbol.Substring(0, tildeIndex-1);
                }

                // Both base values stay 1 and are passed unchanged to each getCellValue call,
                // together with the sheet row and column being read.
                int iCellRow = 1;
                int iCellCol = 1;

                // checking the columns: Date plus Open, High, Low and Close make at least five. A
                // refused sheet is let go, so the caller docks no empty chart.
                if (objSheetRange.Columns.Count < 5)
                {
                    _objWorksheet = null;
                    StockChartX1.Visible = false;
                    System.Windows.Forms.MessageBox.Show("Selection must be DateTime, Open, High, Low, Close, and optional volume.", "Invalid Selection", MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                    return;
                }
            
                // Controls are disabled and the chart is hidden while the series are rebuilt and
                // filled; both are restored after the rows are read.
                EnableControls(false);
                StockChartX1.Visible = false;
                // Clearing the earlier series first keeps the new symbol's series names from
                // meeting those of a previous load.
                StockChartX1.RemoveAllSeries();

                // add the main chart panel
                var panelIndex = StockChartX1.AddChartPanel();
                if (panelIndex == -1)
                {
                    return;
                }

                // add an open, high, low and close chart
                StockChartX1.AddSeries(StockChartX1.Symbol + ".open", SeriesType.stCandleStick, panelIndex);
                StockChartX1.AddSeries(StockChartX1.Symbol + ".high", SeriesType.stCandleStick, panelIndex);
                StockChartX1.AddSeries(StockChartX1.Symbol + ".low", SeriesType.stCandleStick, panelIndex);
                StockChartX1.AddSeries(StockChartX1.Symbol + ".close", SeriesType.stCandleStick, panelIndex);

                StockChartX1.set_SeriesColor(StockChartX1.Symbol + ".close", ColorTranslator.ToOle(Color.Green));

                // add a custom series for the volume (column 6, also when custom columns follow it)
                if (objSheetRange.Columns.Count >= 6)
                {
                    // With a sixth column, the volume gets its own panel, drawn with weight 3.
                    // set_PanelY1 then moves the Y1 coordinate of panel 1 to 80 percent of the
                    // control height, which is 400 pixels for a control 500 pixels high.
                    panelIndex = StockChartX1.AddChartPanel();
                    if (panelIndex == -1)
                    {
                        return;
                    }

                    StockChartX1.AddSeries(StockChartX1.Symbol + ".volume", SeriesType.stVolumeSeries, panelIndex);
                    Color volumeColor = ColorTranslator.FromHtml("#478BE3");
                    StockChartX1.set_SeriesColor(StockChartX1.Symbol + ".volume", ColorTranslator.ToOle(volumeColor));
                    StockChartX1.set_SeriesWeight(StockChartX1.Symbol + ".volume", 3);
                    StockChartX1.set_PanelY1(
                        1,
                        (int) (StockChartX1.Height * 0.8));
                }

                // Columns past the sixth become custom series. Eight columns give 2, added as
                // "Series 7" and "Series 8" to match the "Series " + j names that the row loops
                // append to. Five or six columns give -1 or 0, and the loop adds none.
                var customColumns = objSheetRange.Columns.Count - 6;

                // add any custom columns that exist
                for (i = 1; i <= customColumns; i++)
                {
                    panelIndex = StockChartX1.AddChartPanel();
                    if (panelIndex == -1)
                    {
                        return;
                    }
                    StockChartX1.AddSeries("Series " + (i + 6), SeriesType.stCustomSeries, panelIndex);
                }

                // Column 1 of each row is read first and sets julianDate, which the remaining
                // columns of that row reuse as their x value.
                double julianDate = 0.0;

                Cursor = Cursors.WaitCursor;
                m_frmMain.ShowStatus(string.Format("Importing {0}...", StockChartX1.Symbol), Color.Black);
                // DoEvents lets the status text and wait cursor show before the long, blocking
                // read.
                System.Windows.Forms.Application.DoEvents();

                // The first two data rows, 2 and 3, decide the order of the file. A later date in
                // row 3 means the sheet runs oldest first and is read top down; otherwise it is
                // read bottom up, so a sheet sorted either way reaches the chart in ascending
                // time. An unparsable date stays DateTime.MinValue, so with a single data row or
                // unreadable dates the bottom-up branch runs.
                DateTime.TryParse(getCellValue(_objWorksheet, iCellCol, iCellRow, 2, 1), out var dateTime1);
                DateTime dateTime2 = new DateTime();
                // Offset with both arguments missing shifts by no rows or columns, so these counts
                // equal those of the used range.
                if (objSheetRange.get_Offset(Type.Missing, Type.Missing).Rows.Count > 2)
                {
                    DateTime.TryParse(getCellValue(_objWorksheet, iCellCol, iCellRow, 3, 1), out dateTime2);
                }
                var lastRow = objSheetRange.get_Offset(Type.Missing, Type.Missing).Rows.Count;
                var lastColumn = objSheetRange.get_Offset(Type.Missing, Type.Missing).Columns.Count;

                if (dateTime2 > dateTime1)
                {
                    // Row 1 holds the headers, so data starts at row 2.
                    for (i = 2; i <= lastRow; i++)
                    {
                        for (int j = 1;
                            j <=
                            lastColumn;
                            j++)
                        {
                            if (j == 1)
                            {
                                // A cell that does not parse leaves date at DateTime.MinValue.
                                // Times with hour 0 are moved to noon before the Julian
                                // conversion, so a date-only cell becomes 12:00:00 of that day.
                                // Only the hour is tested, so an intraday bar at 00:30 also
                                // becomes 12:00:00.
                                DateTime.TryParse(getCellValue(_objWorksheet, iCellCol, iCellRow, i, 1), out var date);

                                int hour = date.Hour, minute = date.Minute, second = date.Second;

                                if (date.Hour == 0)
                                {
                                    hour = 12;
                                    minute = 0;
                                    second = 0;
                                }

                                julianDate = StockChartX1.ToJulianDate(date.Year, date.Month, date.Day, hour, minute,
                                    second);
                            }
                            else
                            {
                                double value;
                                // A value that does not parse is appended as 0, because TryParse
                                // sets its out value to 0 on failure.
                                double.TryParse(getCellValue(_objWorksheet, iCellCol, iCellRow, i, j), out value);

                                // The column number picks the series: columns 2 to 6 feed open,
                                // high, low, close and volume in that order.
                                switch (j)
                                {
                                    case 2:
                                        StockChartX1.AppendValue(StockChartX1.Symbol + ".open", julianDate, value);

                                        break;
                                    case 3:
                                        StockChartX1.AppendValue(StockChartX1.Symbol + ".high", julianDate, value);

                                        break;
                                    case 4:
                                        StockChartX1.AppendValue(StockChartX1.Symbol + ".low", julianDate, value);

                                        break;
                                    case 5:
                                        StockChartX1.AppendValue(StockChartX1.Symbol + ".close", julianDate, value);

                                        break;
                                    case 6:
                                        StockChartX1.AppendValue(StockChartX1.Symbol + ".volume", julianDate, value);

                                        break;
                                    default:
                                        // In custom columns, an empty cell is turned into
                                        // NullValue so the series shows a gap rather than a 0.
                                        if (string.IsNullOrEmpty(getCellValue(_objWorksheet, iCellCol, iCellRow, i, j)))
                                        {
                                            value = AxStockChartX.NullValue;
                                        }
                                        StockChartX1.AppendValue("Series " + j, julianDate, value);

                                        break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The per-row reading is the same as above, but it walks from the last row up
                    // to row 2, so a newest-first sheet is appended oldest first.
                    for (i = lastRow; i >= 2; i--)
                    {
                        for (int j = 1; j <= lastColumn; j++)
                        {
                            if (j == 1)
                            {
                                DateTime.TryParse(getCellValue(_objWorksheet, iCellCol, iCellRow, i, 1), out var date);

                                int hour = date.Hour, minute = date.Minute, second = date.Second;

                                if (date.Hour == 0)
                                {
                                    hour = 12;
                                    minute = 0;
                                    second = 0;
                                }

                                julianDate = StockChartX1.ToJulianDate(date.Year, date.Month, date.Day, hour, minute,
                                    second);
                            }
                            else
                            {
                                double value;
                                double.TryParse(getCellValue(_objWorksheet, iCellCol, iCellRow, i, j), out value);

                                switch (j)
                                {
                                    case 2:

                                        StockChartX1.AppendValue(StockChartX1.Symbol + ".open", julianDate, value);

                                        break;
                                    case 3:
                                        StockChartX1.AppendValue(StockChartX1.Symbol + ".high", julianDate, value);

                                        break;
                                    case 4:
                                        StockChartX1.AppendValue(StockChartX1.Symbol + ".low", julianDate, value);

                                        break;
                                    case 5:
                                        StockChartX1.AppendValue(StockChartX1.Symbol + ".close", julianDate, value);

                                        break;
                                    case 6:
                                        StockChartX1.AppendValue(StockChartX1.Symbol + ".volume", julianDate, value);

                                        break;
                                    default:
                                        if (string.IsNullOrEmpty(getCellValue(_objWorksheet, iCellCol, iCellRow, i, j)))
                                        {
                                            value = AxStockChartX.NullValue;
                                        }
                                        StockChartX1.AppendValue("Series " + j, julianDate, value);
                                        break;
                                }
                            }
                        }
                    }
                }

                m_frmMain.ShowStatus("");
                Cursor = Cursors.Arrow;
                EnableControls(true);

                // Colours and titles are applied once the data is in, and Update then redraws the
                // chart.
                StockChartX1.ThreeDStyle = false;
                StockChartX1.UpColor = m_frmMain.AppSettings.ChartColorSettings.UpTickColor;
                StockChartX1.DownColor = m_frmMain.AppSettings.ChartColorSettings.DownTickColor;
                StockChartX1.DisplayTitles = true;
                StockChartX1.Update();

                // A lowest low under 1, such as 0.5 or a 0 left by an unparsed cell, unchecks and
                // disables the semi-log option; otherwise the option is enabled again.
                if (StockChartX1.GetMinValue(StockChartX1.Symbol + ".low") < 1) {
                    m_frmSettings.SemiLogCheckBox.Checked = false;
                    m_frmSettings.SemiLogCheckBox.Enabled = false;
                }
                else m_frmSettings.SemiLogCheckBox.Enabled = true;

                StockChartX1.Visible = true;
                // m_Symbol keeps the imported symbol, and ChangeStyle uses it as the series prefix
                // when ChangeScripFlag is set.
                m_Symbol = StockChartX1.Symbol;

                // These are SW_SHOW, WM_SYSCOMMAND and SC_RESTORE. The window is shown if hidden,
                // restored if minimised, and then brought to the foreground.
                const int showWindowShow = 5;
                const int sysCommandMessage = 0x0112;
                const int restoreCommand = 0xF120;

                if (!UnmanagedMethods.IsWindowVisible(Handle))
                    UnmanagedMethods.ShowWindow(Handle, showWindowShow);
                if (UnmanagedMethods.IsIconic(Handle))
                    UnmanagedMethods.SendMessage(Handle, sysCommandMessage, restoreCommand, IntPtr.Zero);
                UnmanagedMethods.SetForegroundWindow(Handle); // Win32 stuff
            }
            finally
            {
                // However the import ends, the workbook is closed, the spreadsheet program quit and
                // each spreadsheet object taken released, the unnamed ones (cells, rows, sheets)
                // through a garbage collection, so no spreadsheet process stays behind.
                if (objBook != null) objBook.Close(false);
                objApp.Quit();
                foreach (object taken in new object[] { objSheetRange, _objWorksheet, objBook, objApp })
                    if (taken != null && Marshal.IsComObject(taken)) Marshal.FinalReleaseComObject(taken);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// Sets the price series to bar or candle drawing. When the active toolbar reports a line
        /// chart, it rebuilds the chart through ReSyncChart(true) instead. The prefix is m_Symbol
        /// when ChangeScripFlag is set, the contract's StrTrdSymbol when MultiframeFlag is set, and
        /// the chart's own symbol otherwise. PriceStyle is reset to psPrice first, so callers
        /// wanting another style must set it after this call.
        /// </summary>
        internal void ChangeStyle(bool BarStyle)
        {
            string series;
            if (ChangeScripFlag) series = m_Symbol;
            else if (MultiframeFlag) series = _contract.StrTrdSymbol;
            else series = StockChartX1.Symbol;
           
            StockChartX1.PriceStyle = PriceStyle.psPrice;
            var seriesType = BarStyle ? SeriesType.stBarSeries : SeriesType.stCandleStick;
            // With the floating toolbar, the check reads this control's own menu and combo box;
            // without it, the check reads the fixed controls on the main form. Either control
            // showing "Line" or "Line Chart" is enough.
            if ((m_frmMain.AppSettings.ChartColorSettings.FloatingToolbar && (mnuPriceStyleChart.Properties.Text == "Line" || cboPriceStyleChart.Text == "Line Chart")) ||
                (!m_frmMain.AppSettings.ChartColorSettings.FloatingToolbar && (m_frmMain.cmdChartTypeFixed.Properties.Text == "Line" || m_frmMain.cboPriceStyleChartFixed.Text == "Line Chart")))
            {
                ReSyncChart( true);
            }
            else
            {
                StockChartX1.set_SeriesType(series + ".open", seriesType);
                StockChartX1.set_SeriesType(series + ".high", seriesType);
                StockChartX1.set_SeriesType(series + ".low", seriesType);
                StockChartX1.set_SeriesType(series + ".close", seriesType);
                StockChartX1.Update();
            }
        }

        /// <summary>
        /// Applies the style named by a toolbar entry; text not listed changes nothing beyond the
        /// day-separator step. "Line Chart" and "Candle Chart" both call ChangeStyle(false), which
        /// itself detects a line selection from the toolbar.
        /// </summary>
        public void ChangePriceStyle(string hostedControlText)
        {
            if (m_Periodicity == DataManager.Periodicity.Minutely 
                || m_Periodicity== DataManager.Periodicity.Hourly)
            {
                // Minute and hour charts get the day separator menu enabled again; the special
                // styles further down call DisableDaySep.
                if (!mnuDaySeperator.Enabled)
                {
                    mnuDaySeperator.Enabled = true;
                }
            }

            switch (hostedControlText)
            {
                case "Line Chart":
                    ChangeStyle(false);
                    break;
                case "Bar Chart":
                    ChangeStyle(true);
                    break;
                case "Candle Chart":
                    ChangeStyle(false);
                    break;
                case "Point & Figure":
                    // ChangeStyle sets PriceStyle to psPrice, so it must run before the assignment
                    // here; the reverse order would undo the chosen style. Point & Figure, Renko,
                    // Kagi and Three Line Break then open frmPriceStyle for their input, passing
                    // the chart and the style name.
                    if (mnuPriceStyleChart.Properties.Text == "Line") ChangeStyle(false);
                    StockChartX1.PriceStyle = PriceStyle.psPointAndFigure;
                    DisableDaySep();
                    new frmPriceStyle().GetInput(StockChartX1, hostedControlText);
                    break;
                case "Renko":
                    if (mnuPriceStyleChart.Properties.Text == "Line") ChangeStyle(false);
                    StockChartX1.PriceStyle = PriceStyle.psRenko;
                    DisableDaySep();
                    new frmPriceStyle().GetInput(StockChartX1, hostedControlText);
                    break;
                case "Kagi":
                    if (mnuPriceStyleChart.Properties.Text == "Line") ChangeStyle(false);
                    StockChartX1.PriceStyle = PriceStyle.psKagi;
                    DisableDaySep();
                    new frmPriceStyle().GetInput(StockChartX1, hostedControlText);
                    break;
                case "Three Line Break":
                    if (mnuPriceStyleChart.Properties.Text == "Line") ChangeStyle(false);
                    StockChartX1.PriceStyle = PriceStyle.psThreeLineBreak;
                    DisableDaySep();
                    new frmPriceStyle().GetInput(StockChartX1, hostedControlText);
                    break;
                case "EquiVolume":
                    if (mnuPriceStyleChart.Properties.Text == "Line") ChangeStyle(false);
                    StockChartX1.PriceStyle = PriceStyle.psEquiVolume;
                    DisableDaySep();
                    break;
                case "EquiVolume Shadow":
                    if (mnuPriceStyleChart.Properties.Text == "Line") ChangeStyle(false);
                    StockChartX1.PriceStyle = PriceStyle.psEquiVolumeShadow;
                    DisableDaySep();
                    break;
                case "Candle Volume":
                    if (mnuPriceStyleChart.Properties.Text == "Line") ChangeStyle(false);
                    StockChartX1.PriceStyle = PriceStyle.psCandleVolume;
                    DisableDaySep();
                    break;
                case "Heikin Ashi":
                    if (mnuPriceStyleChart.Properties.Text == "Line") ChangeStyle(false);
                    StockChartX1.PriceStyle = PriceStyle.psHeikinAshi;
                    DisableDaySep();
                    break;
            }
        }

        /// <summary>
        /// Event handler that redraws both kinds of user line.
        /// </summary>
        private void RepaintHorizAndVerticalLine(object sender, EventArgs e)
        {
            RepaintHorizontalLines(false, false);
            RepaintVerticalLines();
        }

        /// <summary>
        /// Removes each stored horizontal line from the chart and draws it again from its
        /// dictionary entry, so the lines follow changes in panels, visible range and colour.
        /// fromSettings adds a 100 ms pause after each removal, so 20 lines cost about 2 seconds,
        /// and _mtfclicked adds one after each redraw. seriesRead tells the method that
        /// m_SeriesNamesPanel is already current.
        /// </summary>
        public void RepaintHorizontalLines(bool fromSettings = false, bool seriesRead = false)
        {
            var seriesFound = seriesRead;
            // The loop walks a copy, because entries whose indicator series is gone are removed
            // from m_horzLines inside it, which would break enumeration of the dictionary itself.
            foreach (var horzLine in m_horzLines.ToList())
            {
                StockChartX1.RemoveObject(ObjectType.otHTrendLine, horzLine.Key);
                if (fromSettings) Thread.Sleep(100);
                // Key tests run in order and the first match wins. Oscillator keys such as
                // "hlineoverbRSI 1" contain both "over" and "hline" and must reach the "over"
                // branch, so "over" is tested before "hline".
                if (horzLine.Key.Contains("pivot"))
                {
                    // Pivot lines start at _lastDayRecord and end at 1.2 times the last visible
                    // record, 600 for a last visible record of 500, so they run past the right
                    // edge. They are drawn in a fixed colour and are not selectable.
                    StockChartX1.DrawTrendLine(horzLine.Value.Panel, horzLine.Value.YValue, _lastDayRecord,
                        horzLine.Value.YValue, (int)(StockChartX1.LastVisibleRecord * 1.2), horzLine.Key);
                    var drawColor = ColorTranslator.FromHtml("#cd3700");
                    StockChartX1.set_ObjectColor(ObjectType.otHTrendLine, horzLine.Key, (uint)ColorTranslator.ToOle(drawColor));
                    StockChartX1.set_ObjectSelectable(ObjectType.otHTrendLine, horzLine.Key, false);
                    
                }
                else if (horzLine.Key.Contains("over"))
                {
                    // GetSeries refreshes m_SeriesNamesPanel at most once per call, and callers
                    // that have just done so pass seriesRead=true to skip it.
                    if (!seriesFound)
                    {
                        GetSeries();
                        seriesFound = true;
                    }
                    
                    // Splitting on "over" plus one word character leaves the indicator series
                    // name: "hlineoverbRSI 1" splits at "overb" into "hline" and "RSI 1". That
                    // name's current panel is looked up, so the line moves with its indicator when
                    // panels shift. A line whose series is no longer listed is dropped from the
                    // dictionary and not drawn.
                    var derivedPartOfTheHorzLine = System.Text.RegularExpressions.Regex.Split(horzLine.Key, @"over\w")[1];
                    if (m_SeriesNamesPanel.ContainsKey(derivedPartOfTheHorzLine))
                    {
                        m_horzLines[horzLine.Key].Panel = m_SeriesNamesPanel[derivedPartOfTheHorzLine];
                    }
                    else if(!m_SeriesNamesPanel.ContainsKey(derivedPartOfTheHorzLine))
                    {
                        m_horzLines.Remove(horzLine.Key);
                        continue;
                    }
                    StockChartX1.DrawTrendLine(horzLine.Value.Panel, horzLine.Value.YValue,
                        StockChartX1.FirstVisibleRecord,
                        horzLine.Value.YValue, (int) (StockChartX1.LastVisibleRecord * 1.2), horzLine.Key);
                    if (_mtfclicked) Thread.Sleep(100);
                    StockChartX1.set_ObjectSelectable(ObjectType.otHTrendLine, horzLine.Key, false);
                    
                    // Oscillator lines take the chart's fore colour instead of their stored
                    // colour, and are set not selectable.
                    Color penColor = StockChartX1.ForeColor;
                    int penThickness = horzLine.Value.thickness;

                    StockChartX1.set_ObjectColor(ObjectType.otHTrendLine, horzLine.Key,
                        (uint) ColorTranslator.ToOle(penColor));
                    StockChartX1.set_ObjectWeight(ObjectType.otHTrendLine, horzLine.Key,
                        penThickness);
                }
                else if (horzLine.Key.Contains("hline"))
                {
                    // Ordinary lines are selectable and keep the colour and thickness stored with
                    // them.
                    StockChartX1.DrawTrendLine(horzLine.Value.Panel, horzLine.Value.YValue,
                        StockChartX1.FirstVisibleRecord,
                        horzLine.Value.YValue, (int)(StockChartX1.LastVisibleRecord * 1.2), horzLine.Key);
                    if (_mtfclicked) Thread.Sleep(100);
                    StockChartX1.set_ObjectSelectable(ObjectType.otHTrendLine, horzLine.Key, true);

                    Color penColor = horzLine.Value.color;
                    int penThickness = horzLine.Value.thickness;

                    StockChartX1.set_ObjectColor(ObjectType.otHTrendLine, horzLine.Key,
                        (uint)ColorTranslator.ToOle(penColor));
                    StockChartX1.set_ObjectWeight(ObjectType.otHTrendLine, horzLine.Key,
                        penThickness);
                }
            }

            // Update is skipped when there are no lines, since nothing was removed or drawn.
            if (m_horzLines.Count > 0) StockChartX1.Update();
        }

        /// <summary>
        /// Draws a new selectable horizontal line on the current panel and records it in
        /// m_horzLines under "hline" plus the current tick count, the prefix that
        /// RepaintHorizontalLines matches on. The line spans from the first visible record to 1.2
        /// times the record count, so 1000 records end it at 1200.
        /// </summary>
        internal void DrawHorzLine(bool menutoolbar)
        {
            var newHorizLineKey = "hline" + DateTime.Now.Ticks;

            if (menutoolbar)
            {
                // From the menu/toolbar there is no click position, so the line is placed at the
                // value under the vertical middle of the current panel. Its tool colour and
                // thickness are stored with it, so repaints and the .hrz file keep them.
                var lastValue = StockChartX1.GetYValueByPixel(StockChartX1.get_PanelY2(StockChartX1.CurrentPanel) / 2);
                // A PanelY2 of 400 gives pixel row 200, and both ends of the line take the value
                // found there.
                StockChartX1.DrawTrendLine(StockChartX1.CurrentPanel, lastValue,
                    StockChartX1.FirstVisibleRecord,
                    lastValue, (int)(StockChartX1.RecordCount * 1.2), newHorizLineKey);
                
                m_horzLines[newHorizLineKey] = new HorzLine
                {
                    Panel = StockChartX1.CurrentPanel,
                    YValue = lastValue,
                    thickness = m_frmMain.AppSettings.ChartColorSettings.ThickChartTools,
                    color = m_frmMain.AppSettings.ChartColorSettings.ToolColor
                };

                Color penColor = m_frmMain.AppSettings.ChartColorSettings.ToolColor;
                StockChartX1.set_ObjectColor(ObjectType.otHTrendLine, newHorizLineKey,
                    (uint) ColorTranslator.ToOle(penColor));
                StockChartX1.set_ObjectSelectable(ObjectType.otHTrendLine, newHorizLineKey, true);
                StockChartX1.set_ObjectWeight(ObjectType.otHTrendLine, newHorizLineKey,
                    m_frmMain.AppSettings.ChartColorSettings.ThickChartTools);
            }
            else
            {
                // A context-menu click places the line at m_Value. Only this branch also records
                // the thickness and colour in ChartToolsThicknessDictionary and
                // ChartToolsColorDictionary, and Dictionary.Add throws on a key already present.
                var penThickness = m_frmMain.AppSettings.ChartColorSettings.ThickChartTools;
                var penColor = m_frmMain.AppSettings.ChartColorSettings.ToolColor;
                StockChartX1.DrawTrendLine(StockChartX1.CurrentPanel, m_Value,
                    StockChartX1.FirstVisibleRecord,
                    m_Value, (int) (StockChartX1.RecordCount * 1.2), newHorizLineKey);
                m_horzLines[newHorizLineKey] = new HorzLine
                {
                    Panel = StockChartX1.CurrentPanel,
                    YValue = m_Value,
                    thickness = penThickness,
                    color = penColor
                };
                StockChartX1.set_ObjectColor(ObjectType.otHTrendLine, newHorizLineKey,
                    (uint) ColorTranslator.ToOle(penColor));
                StockChartX1.set_ObjectSelectable(ObjectType.otHTrendLine, newHorizLineKey, true);
                StockChartX1.set_ObjectWeight(ObjectType.otHTrendLine, newHorizLineKey, penThickness);
                ChartToolsThicknessDictionary.Add(newHorizLineKey,
                    penThickness);
                ChartToolsColorDictionary.Add(newHorizLineKey,
                    penColor);
            }

            StockChartX1.Update();
        }

        /// <summary>
        /// Handler for the context-menu command; the line goes at m_Value through
        /// DrawHorzLine(false).
        /// </summary>
        private void mnucHorzLine_Click(object sender, CommandEventArgs e)
        {
            DrawHorzLine(false);
        }

        /// <summary>
        /// Removes and redraws each stored vertical line, drawn as a trend line with both ends at
        /// the same record and NullValue as y. "newsession" lines go on the last panel, PanelCount
        /// - 1, whatever panel is stored. Other lines use their stored panel, colour and thickness
        /// and are selectable. With themeApplied set, each removal is followed by a 100 ms pause
        /// and Update runs only if there are lines; without it, Update always runs.
        /// </summary>
        public void RepaintVerticalLines(bool themeApplied = false)
        {
            foreach (var vertLine in m_vertLines)
            {
                if (vertLine.Key.Contains("newsession"))
                {
                    var pCount = StockChartX1.PanelCount;
                    StockChartX1.RemoveObject(ObjectType.otHTrendLine, vertLine.Key);
                    StockChartX1.set_ObjectSelectable(ObjectType.otHTrendLine, vertLine.Key, false);
                    StockChartX1.DrawTrendLine(pCount -1, AxStockChartX.NullValue,
                        (int)vertLine.Value.XValue,
                        AxStockChartX.NullValue,
                        (int)vertLine.Value.XValue, vertLine.Key);
                }
                else
                {
                    StockChartX1.RemoveObject(ObjectType.otHTrendLine, vertLine.Key);
                    if (themeApplied) Thread.Sleep(100);
                    StockChartX1.DrawTrendLine(vertLine.Value.Panel, AxStockChartX.NullValue,
                        (int)vertLine.Value.XValue,
                        AxStockChartX.NullValue,
                        (int)vertLine.Value.XValue, vertLine.Key);

                    StockChartX1.set_ObjectSelectable(ObjectType.otHTrendLine, vertLine.Key, true);
                    Color penColor = vertLine.Value.color;
                    int penThickness = vertLine.Value.thickness;
                    StockChartX1.set_ObjectColor(ObjectType.otHTrendLine, vertLine.Key,
                        (uint)ColorTranslator.ToOle(penColor));
                    StockChartX1.set_ObjectWeight(ObjectType.otHTrendLine, vertLine.Key,
                        penThickness);
                }
            }

            if (themeApplied == false || (themeApplied && m_vertLines.Count > 0))
                StockChartX1.Update();
        }

        /// <summary>
        /// Draws a vertical line at record m_Record on the current panel, keyed "vline" plus the
        /// tick count, and stores it in m_vertLines for RepaintVerticalLines. It also records the
        /// thickness and colour in the chart-tool dictionaries, where Add throws on a repeated key.
        /// </summary>
        private void mnucVertLine_Click(object sender, CommandEventArgs e)
        {
            var newVerticalLineKey = "vline" + DateTime.Now.Ticks;

            var penColor = m_frmMain.AppSettings.ChartColorSettings.ToolColor;
            var penThickness = m_frmMain.AppSettings.ChartColorSettings.ThickChartTools;

            StockChartX1.DrawTrendLine(StockChartX1.CurrentPanel, AxStockChartX.NullValue,
                m_Record,
                AxStockChartX.NullValue,
                m_Record, newVerticalLineKey);
            m_vertLines[newVerticalLineKey] = new VertLine
            {
                Panel = StockChartX1.CurrentPanel,
                XValue = m_Record,
                thickness = penThickness,
                color = penColor
            };
            
            StockChartX1.set_ObjectColor(ObjectType.otHTrendLine, newVerticalLineKey,
                (uint)ColorTranslator.ToOle(penColor));
            StockChartX1.set_ObjectWeight(ObjectType.otHTrendLine, newVerticalLineKey,
                penThickness);
            ChartToolsThicknessDictionary.Add(newVerticalLineKey,
                penThickness);
            ChartToolsColorDictionary.Add(newVerticalLineKey,
                penColor);

            StockChartX1.Update();
        }

        
        /// <summary>
        /// Adds the indicator named by selectedIndicator as a series: on the price panel for
        /// overlays and on a new panel otherwise. The name must be a key of
        /// Global.IndicatorNameMapped, eachIndicatorCount and Global.IndicatorPiStockChartxMap, and
        /// the mapped value must parse as an Indicator, or the lookup or Enum.Parse throws. Nothing
        /// is added with fewer than 3 records.
        /// </summary>
        public void AddIndicator(string selectedIndicator)
        {
            _hidecnt = 0;
            _showcnt = 0;

            if (StockChartX1.RecordCount < 3)
            {
                return;
            }
            
            
            // Indicators are counted as series beyond the price series. Five are subtracted for
            // ordinary contracts and four for INDEX or a series containing "UND", so 12 series on
            // an ordinary contract count as 7 indicators.
            if (_contract.StrSeries != "INDEX" && !_contract.StrSeries.Contains("UND"))
            {
                IndicatorCount = GetSeries().Count - 5;
            }
            else
            {
                IndicatorCount = GetSeries().Count - 4;
            }
            // GetSeries has just refreshed m_SeriesNamesPanel, so seriesRead is true and the
            // repaint does not read the series again.
            RepaintHorizontalLines(false, true);
            // At 10 indicators the request is refused and both selection boxes are cleared.
            if (IndicatorCount >= (10))
            {
                MessageBox.Show("Maximum indicators added in the chart.", "Warning", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                _hidecnt = 0;
                _showcnt = 0;
                cboTechnicalAnalysis.SelectedItem = null;
                m_frmMain.cboTechnicalAnalysisFixed.SelectedItem = null;
                EnableMenuItems();
                return;
            }

            string indicator = selectedIndicator;

            string enteredIndicator = Global.IndicatorNameMapped[indicator];

            string addedIndicator = "";
            // The suffix is the indicator's use count plus 1, so a count of 0 gives " 1". In one
            // pass over addedIndicatorMap, a matching key bumps the number once more. When
            // m_frmMain.loadfromChart is set, the count is replaced by a random 10 to 9998, giving
            // suffixes 11 to 9999. A negative count leaves no suffix.
            int number = eachIndicatorCount[indicator];
            if (m_frmMain.loadfromChart)
            {
                Random r = new Random();
                number = r.Next(10, 9999);
            }

            if (number >= 0)
            {
                number++;
                addedIndicator = " " + number;
                foreach (var key in addedIndicatorMap.Keys)
                {
                    if (key.Equals(indicator + addedIndicator))
                    {
                        number++;
                        addedIndicator = " " + number;
                    }
                }
            }

            // addedIndicatorMap is keyed by the selected name plus suffix, while the chart series
            // uses the mapped name plus the same suffix.
            if (!addedIndicatorMap.ContainsKey(indicator + addedIndicator))
                addedIndicatorMap[indicator + addedIndicator] = indicator;

            int panelIndex;

            // Overlays go on panel 0, the price panel. Any other indicator asks for a new panel,
            // and a result of -1 is reported below as the maximum being reached.
            if (IsOverlay(indicator))
            {
                panelIndex = 0;
            }
            else
            {
                panelIndex = StockChartX1.AddChartPanel();
            }

            currentindicator = (enteredIndicator + addedIndicator);

            if (panelIndex > 0)
            {
                // Oscillators on their own panel get two horizontal lines, keyed "hlineoverb" and
                // "hlineovers" plus the series name, at value 0 in blue with thickness 1.
                // Oscillators are recognised by a substring of the mapped name.
                // RepaintHorizontalLines splits the series name back out of these keys to keep the
                // lines on the indicator's panel.
                if (enteredIndicator.Contains("RSI") ||
                    enteredIndicator.Contains("CCI") ||
                    enteredIndicator.Contains("STOCH") ||
                    enteredIndicator.Contains("WPR") ||
                    enteredIndicator.Contains("M FLOW") ||
                    enteredIndicator.Contains("INTRADAY MTM") ||
                    enteredIndicator.Contains("CHANDE MTM") ||
                    enteredIndicator.Contains("SCHAFF") ||
                    enteredIndicator.Contains("ULTIMATE")
                )
                {
                    m_horzLines["hlineoverb" + currentindicator] = new HorzLine
                    {
                        Panel = panelIndex,
                        YValue = 0,
                        thickness = 1,
                        color = Color.FromArgb(255, 71, 139, 227)
                    };
                    m_horzLines[("hlineovers" + currentindicator)] = new HorzLine
                    {
                        Panel = panelIndex,
                        YValue = 0,
                        thickness = 1,
                        color = Color.FromArgb(255, 71, 139, 227)
                    };
                }
            }

            if (panelIndex == -1)
            {
                MessageBox.Show("Maximum indicators added in the chart.", "Warning", MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                _hidecnt = 0;
                _showcnt = 0;
                cboTechnicalAnalysis.SelectedItem = null;
                m_frmMain.cboTechnicalAnalysisFixed.SelectedItem = null;
                EnableMenuItems();
                return;
            }

            StockChartX1.AddIndicatorSeries(
                (Indicator)Enum.Parse(typeof(Indicator), Global.IndicatorPiStockChartxMap[indicator]), enteredIndicator +
                addedIndicator, panelIndex, true);


            // With 15000 or more records, Latestcandle is called after the series is added.
            if (StockChartX1.RecordCount >= 15000) Latestcandle();

            _techAnalysis = false;
            cboTechnicalAnalysis.SelectedItem = null;
            cboTechnicalAnalysis.SelectedText = "";
            m_frmMain.cboTechnicalAnalysisFixed.SelectedItem = null;
            m_frmMain.cboTechnicalAnalysisFixed.SelectedText = "";
            // The count rises only after a successful add, so a refused request does not use up a
            // number.
            eachIndicatorCount[indicator]++;

            RepaintVerticalLines();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Tells whether an indicator is drawn over the price series. The test is a
        /// case-insensitive substring match under the current culture. So "Exponential Moving
        /// Average" matches "MOVING AVERAGE", any name containing "BANDS" counts, and the
        /// mixed-case entries match names in any case.
        /// </summary>
        private static bool IsOverlay(string name)
        {
            string[] overlayIndicator =
            {
                "PARABOLIC",
                "PSAR",
                "REGRESSION FORECAST",
                "INTERCEPT",
                "WEIGHTED CLOSE",
                "TYPICAL PRICE",
                "WEIGHTED PRICE",
                "MEDIAN PRICE",
                "SMOOTHING",
                "BOLLINGER",
                "MOVING AVERAGE",
                "BANDS",
                "Keltner Channel",
                "STARC",
                "Supertrend",
                "Donchian Channel",
                "Ichimoku Clouds"
            };

            return overlayIndicator.Any(overlay => name.IndexOf(overlay, StringComparison.CurrentCultureIgnoreCase) != -1);
        }
        #endregion
    }
}
