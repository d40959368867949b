/*
 * Handles the chart control's toolbar. It responds to a new interval pick by relabelling the
 * interval button and reloading the range list. It starts drawing tools on the chart component and
 * records each tool's colour and thickness by key in ChartToolsThicknessDictionary and
 * ChartToolsColorDictionary. It forwards toolbar clicks either to the main form's drawing menu
 * items or to local zoom, scroll and delete methods. It also switches the drawing commands between
 * a flat toolbar row and one dropdown, and enables or disables the toolbar through
 * DisableMenuItems and EnableMenuItems, which share the _quickorderVis flag.
 */
namespace GALNOTIA
{
    using GALNOTIA.DataFeed;
    using Modulus.TradeScript;
    using Nevron.UI.WinForm.Controls;
    using PiCHARTLib;
    using System;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Windows.Forms;
    using Ray;
    using Button = System.Windows.Forms.Button;
    using Timer = System.Windows.Forms.Timer;

    public partial class ctlChart : UserControl, IDataSubscriber, IExpertAdvisorClient
    {
        /// <summary>
        /// Runs when the interval dropdown closes. The combo is disabled and hidden while the new
        /// interval is applied. Then the button label and range list are set from the unit found in
        /// the selected text, and the toolbar is re-enabled.
        /// </summary>
        private void cboIntervalFrames_DropDownClosed(object sender, EventArgs e)
        {
            // Returns unless the main form's active document is a chart, so a dropdown closing in
            // any other context changes nothing, not even the menu enable state.
            if (m_frmMain.m_ActiveDocumentName != "ctlChart") return;
            cboIntervalFrames.Enabled = false;
            cboIntervalFrames.Visible = false;
            // Both sides are trimmed because button labels can carry leading padding (for example
            // "   5M"). Multiframetimecall therefore runs only when the interval really changes,
            // not when the same one is picked again.
            if (cboIntervalFrames.SelectedItem.ToString().Trim() != mnuMTFC.Properties.Text.Trim()) Multiframetimecall(cboIntervalFrames.SelectedItem.ToString().Trim());
            // Enabled is restored but Visible stays false, so the combo remains hidden after a
            // pick.
            cboIntervalFrames.Enabled = true;
            var interval = cboIntervalFrames.SelectedItem.ToString().Trim();
            // Splitting on runs of non-digits leaves the leading number in intervalParts[0]. For example,
            // "15M" gives ["15", ""] and intervalParts[0] is "15".
            var intervalParts = System.Text.RegularExpressions.Regex.Split(interval, @"\D+");
            // "Mo" must be tested before the "M"/"H" branch because any text containing "Mo" also
            // contains "M". In the other order a monthly pick would be labelled and ranged as
            // minutes.
            if (cboIntervalFrames.SelectedItem.ToString().Contains("Mo"))
            {
                // Monthly, weekly and daily picks all call ChangeMonthtoyear(RangeMonths) and load
                // ChartDailyMonths into cboDaysChart. Only the minute/hour branch uses RangeDays
                // and ChartMinHourDays.
                mnuMTFC.Properties.Text = " Mo";
                m_frmMain.ChangeMonthtoyear(RangeMonths);
                cboDaysChart.Items.Clear();
                cboDaysChart.Items.AddRange(ChartDailyMonths);
            }
            else if (cboIntervalFrames.SelectedItem.ToString().Contains("Wkl"))
            {
                mnuMTFC.Properties.Text = "Wkl";
                m_frmMain.ChangeMonthtoyear(RangeMonths);
                cboDaysChart.Items.Clear();
                cboDaysChart.Items.AddRange(ChartDailyMonths);
            }
            else if (cboIntervalFrames.SelectedItem.ToString().Contains("M") || cboIntervalFrames.SelectedItem.ToString().Contains("H"))
            {
                {
                    // Hour labels are always padded to width 5. Minute labels are padded only when
                    // the leading number is 5 or less. For example "15M" gives intervalParts[0] =
                    // "15", 15 > 5, so the label stays "15M", while "5M" gives 5, not > 5, so it
                    // becomes "   5M". Convert.ToInt16 needs the selected minute text to start
                    // with digits.
                    if (cboIntervalFrames.SelectedItem.ToString().Contains("H"))
                        mnuMTFC.Properties.Text = cboIntervalFrames.SelectedItem.ToString().PadLeft(5);
                    else
                        mnuMTFC.Properties.Text = Convert.ToInt16(intervalParts[0]) > 5 ? cboIntervalFrames.SelectedItem.ToString() : cboIntervalFrames.SelectedItem.ToString().PadLeft(5);
                }
                // Minute and hour intervals switch the main form's range menu to days and fill
                // cboDaysChart with the day ranges instead of the month ranges.
                m_frmMain.DisplayToolbarDaysMenu(RangeDays);
                cboDaysChart.Items.Clear();
                cboDaysChart.Items.AddRange(ChartMinHourDays);
            }
            else if (cboIntervalFrames.SelectedItem.ToString() == "Day")
            {
                mnuMTFC.Properties.Text = " Day";
                m_frmMain.ChangeMonthtoyear(RangeMonths);
                cboDaysChart.Items.Clear();
                cboDaysChart.Items.AddRange(ChartDailyMonths);
            }
            // Runs for every pick that passes the active-document guard, including one that
            // matched no branch, so a pick that passes the guard always ends with the toolbar
            // re-enabled.
            EnableMenuItems();
        }

        /// <summary>
        /// Sets the interval button label from a periodicity and a count, padded the same way as
        /// the dropdown handler so both produce the same label. For example, Minutely 3 gives "
        /// 3M", the same as "3M".PadLeft(5); Minutely 15 gives "15M"; Hourly 1 gives "   1H". Any
        /// other periodicity leaves the label unchanged.
        /// </summary>
        internal void DisplayToolbarIntervalText(DataManager.Periodicity mPeriodicity, int timeval)
        {
            switch (mPeriodicity)
            {
                case DataManager.Periodicity.Minutely:
                    mnuMTFC.Properties.Text = timeval > 5 ? timeval + "M" : timeval.ToString().PadLeft(4) + "M";
                    break;
                case DataManager.Periodicity.Hourly:
                    mnuMTFC.Properties.Text = timeval.ToString().PadLeft(4) + "H";
                    break;
            }
        }

        /// <summary>
        /// Starts placing the drawing tool chosen by toolCode (1 to 19) under the given key.
        /// The tool colour and line thickness are recorded per key so they can be looked up later.
        /// A toolCode outside 1 to 19 draws nothing, but the steps after the switch still run.
        /// </summary>
        internal void DrawobjectTool(string key, int toolCode)
        {
            // The configured thickness is read once, so the trend-line branch and the steps after
            // the switch record the same value.
            var objLineThickness = m_frmMain.AppSettings.ChartColorSettings.ThickChartTools;
            switch (toolCode)
            {
                case 1:
                    // If any step in the try throws, including AddUserTrendLine itself, the catch
                    // reapplies the tool colour and thickness and records the key. The
                    // dictionaries therefore get entries for this key even when adding the line
                    // fails.
                    try
                    {
                        StockChartX1.AddUserTrendLine(key);
                        StockChartX1.LineColor = m_frmMain.AppSettings.ChartColorSettings.ToolColor;
                        StockChartX1.GetYPixel(22, objLineThickness);
                        // The ContainsKey checks keep the first values recorded for a key; a
                        // second call with the same key changes neither dictionary.
                        if (!ChartToolsThicknessDictionary.ContainsKey(key)) ChartToolsThicknessDictionary.Add(key, objLineThickness);
                        if (!ChartToolsColorDictionary.ContainsKey(key)) ChartToolsColorDictionary.Add(key, StockChartX1.LineColor);
                    }
                    catch (Exception)
                    {
                        StockChartX1.LineColor = m_frmMain.AppSettings.ChartColorSettings.ToolColor;
                        StockChartX1.GetYPixel(22, objLineThickness);
                        if (!ChartToolsThicknessDictionary.ContainsKey(key)) ChartToolsThicknessDictionary.Add(key, objLineThickness);
                        if (!ChartToolsColorDictionary.ContainsKey(key)) ChartToolsColorDictionary.Add(key, StockChartX1.LineColor);
                    }
                    break;
                case 2:
                    // Codes 2 to 14 and 19 start an interactive line study of the mapped StudyType
                    // under the key. The colour and thickness for these codes are applied after
                    // the switch.
                    StockChartX1.DrawLineStudy(StudyType.ellipse, key);
                    break;
                case 3:
                    StockChartX1.DrawLineStudy(StudyType.speedLine, key);
                    break;
                case 4:
                    StockChartX1.DrawLineStudy(StudyType.gannFan, key);
                    break;
                case 5:
                    StockChartX1.DrawLineStudy(StudyType.fibonacciArcs, key);
                    break;
                case 6:
                    StockChartX1.DrawLineStudy(StudyType.FibonacciFan, key);
                    break;
                case 7:
                    StockChartX1.DrawLineStudy(StudyType.FibonacciRetracements, key);
                    break;
                case 8:
                    StockChartX1.DrawLineStudy(StudyType.FibonacciCircles, key);
                    break;
                case 9:
                    StockChartX1.DrawLineStudy(StudyType.timeCycles, key);
                    break;
                case 10:
                    StockChartX1.DrawLineStudy(StudyType.tironieLevels, key);
                    break;
                case 11:
                    StockChartX1.DrawLineStudy(StudyType.quadVector, key);
                    break;
                case 12:
                    StockChartX1.DrawLineStudy(StudyType.rafRegression, key);
                    break;
                case 13:
                    StockChartX1.DrawLineStudy(StudyType.errorChannel, key);
                    break;
                case 14:
                    StockChartX1.DrawLineStudy(StudyType.rectangle, key);
                    break;
                case 15:
                    // Codes 15 to 17 place a buy, sell or exit symbol object with empty text. Code
                    // 18 adds user text. The recording step below assigns thickness 1 only when
                    // the key contains "Buy", "Sell", "Exit" or "Text".
                    StockChartX1.AddUserSymbolObject(SymbolType.buyObj, key, "");
                    break;
                case 16:
                    StockChartX1.AddUserSymbolObject(SymbolType.sellObj, key, "");
                    break;
                case 17:
                    StockChartX1.AddUserSymbolObject(SymbolType.exitObj, key, "");
                    break;
                case 18:
                    StockChartX1.AddUserDefinedText(key);
                    break;
                case 19:
                    StockChartX1.DrawLineStudy(StudyType.freehand, key);
                    break;
            }
            // The trend line has already set its colour and recorded its key inside its own
            // branch, so it leaves here and skips the shared steps below.
            if (toolCode == 1) return;
            StockChartX1.LineColor = m_frmMain.AppSettings.ChartColorSettings.ToolColor;
            StockChartX1.GetYPixel(22, objLineThickness);
            // The split is decided by the key text, not by toolCode, and Contains is
            // case-sensitive. A key such as "Buy3" gets thickness 1 and no colour entry, while a
            // line-study key containing "Text" would be handled the same way.
            if (key.Contains("Buy") || key.Contains("Sell") || key.Contains("Exit") || key.Contains("Text"))
            {
                if (!ChartToolsThicknessDictionary.ContainsKey(key)) ChartToolsThicknessDictionary.Add(key, 1);
            }
            else
            {
                // Line studies record the configured thickness and the tool colour just set on the
                // chart, so both can later be looked up by key.
                if (!ChartToolsThicknessDictionary.ContainsKey(key)) ChartToolsThicknessDictionary.Add(key, objLineThickness);
                if (!ChartToolsColorDictionary.ContainsKey(key)) ChartToolsColorDictionary.Add(key, StockChartX1.LineColor);
            }
        }

        /// <summary>
        /// Each chart-toolbar drawing command runs the matching main form menu item through
        /// PerformClick. The main form's click handler then does the work, so the chart toolbar and
        /// the main menu follow one path.
        /// </summary>
        private void mnuTrendLineChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuTrendLine.PerformClick();
        }

        private void mnuEllipseChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuEllipse.PerformClick();
        }

        private void mnuSpeedlinesChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuSpeedLines.PerformClick();
        }

        private void mnuGannFanChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuGannFan.PerformClick();
        }

        private void mnuFibArcsChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuFibonacciArcs.PerformClick();
        }

        private void mnuFibRetraceChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuFibonacciRetracements.PerformClick();
        }

        private void mnuFibFanChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuFibonacciFan.PerformClick();
        }

        private void mnuFibTZChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuFibonacciTimeZones.PerformClick();
        }

        private void mnuTironeChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuTironeLevels.PerformClick();
        }

        private void mnuQuadLineChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuQuadrantLines.PerformClick();
        }

        private void mnuRaffRegChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuRaffRegression.PerformClick();
        }

        private void mnuErrorChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuErrorChannels.PerformClick();
        }

        private void mnuRectangleChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuRectangle.PerformClick();
        }

        private void mnuFreehandDrawingChart_Click(object sender, CommandEventArgs e)
        {
            m_frmMain.mnuFreehand.PerformClick();
        }

        /// <summary>
        /// Zoom, scroll and remove are handled inside this control rather than through the main
        /// form.
        /// </summary>
        private void mnuZoomInChart_Click(object sender, CommandEventArgs e)
        {
            ZoomIn();
        }

        private void mnuZoomOutChart_Click(object sender, CommandEventArgs e)
        {
            ZoomOut();
        }

        private void mnuScrollLeft_Click(object sender, CommandEventArgs e)
        {
            ScrollLeft();
        }

        private void mnuScrollRight_Click(object sender, CommandEventArgs e)
        {
            ScrollRight();
        }

        private void mnuRemoveDraw_Click(object sender, CommandEventArgs e)
        {
            DeleteDrawings(true);
        }

        /// <summary>
        /// expand true spreads every drawing command flat onto the toolbar. expand false folds them back
        /// under mnuDrawCommand. expander decides whether the "&gt;&gt;" button is shown after
        /// collapsing.
        /// </summary>
        private void ShowhideMenuItems(bool expand, bool expander = true)
        {

            // To expand, mnuExpand is first removed and mnuDrawCommand's children are cleared.
            // mnuDrawCommand is then swapped for the flat list, with mnuExpand appended last so
            // the "<<" button ends the row.
            if (expand)
            {

                mnuExpand.Properties.Text = "<<";
                mnuExpand.Properties.TooltipText = "Collapse";
                ToolbarChartMenu.Commands.Remove(mnuExpand);
                // Clearing the dropdown before adding the same commands to the toolbar keeps each
                // command in only one collection; the collapse branch moves them back.
                mnuDrawCommand.Commands.Clear();
                // BeginGroup starts a separated group at the trend line, zoom-in, scroll-left and
                // template commands, dividing the flat row into drawing tools, zoom, scroll and
                // template/remove sections. Collapsing clears these four flags.
                mnuTrendLineChart.Properties.BeginGroup = true;
                mnuZoomInChart.Properties.BeginGroup = true;
                mnuScrollLeft.Properties.BeginGroup = true;
                mnuTemplateChart.Properties.BeginGroup = true;

                // On the flat toolbar every command uses TextOnlyInMenus. Collapsing restores
                // ImageAndTextOnRibbon for the same set.
                mnuTrendLineChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuEllipseChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuSpeedlinesChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuGannFanChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuFibArcsChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuFibRetraceChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuFibFanChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuFibTZChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuTironeChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuQuadLineChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuRaffRegChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuErrorChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuRectangleChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuFreehandDrawingChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuBuySymbolChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuSellSymbolChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuExitSymbolChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuTextChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuZoomInChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuZoomOutChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuScrollLeft.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuScrollRight.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuTemplateChart.Properties.Style = CommandStyle.TextOnlyInMenus;
                mnuRemoveDraw.Properties.Style = CommandStyle.TextOnlyInMenus;

                ToolbarChartMenu.Commands.Remove(mnuDrawCommand);
                ToolbarChartMenu.Commands.AddRange(new[]
                {
                    mnuTrendLineChart, mnuEllipseChart, mnuSpeedlinesChart,
                    mnuGannFanChart, mnuFibArcsChart, mnuFibRetraceChart,
                    mnuFibFanChart, mnuFibTZChart, mnuTironeChart, mnuQuadLineChart,
                    mnuRaffRegChart, mnuErrorChart, mnuRectangleChart, mnuFreehandDrawingChart,
                    mnuBuySymbolChart, mnuSellSymbolChart, mnuExitSymbolChart,
                    mnuTextChart, mnuZoomInChart, mnuZoomOutChart, mnuScrollLeft,
                    mnuScrollRight, mnuTemplateChart, mnuRemoveDraw, mnuExpand
                });
            }
            else
            {
                // Each flat command and mnuExpand is removed one by one before mnuDrawCommand is
                // added back. Removing an item that is not on the toolbar is harmless here because
                // every removal is repeated regardless of the current layout.
                ToolbarChartMenu.Commands.Remove(mnuTrendLineChart);
                ToolbarChartMenu.Commands.Remove(mnuEllipseChart);
                ToolbarChartMenu.Commands.Remove(mnuSpeedlinesChart);
                ToolbarChartMenu.Commands.Remove(mnuGannFanChart);
                ToolbarChartMenu.Commands.Remove(mnuFibArcsChart);
                ToolbarChartMenu.Commands.Remove(mnuFibRetraceChart);
                ToolbarChartMenu.Commands.Remove(mnuFibFanChart);
                ToolbarChartMenu.Commands.Remove(mnuFibTZChart);
                ToolbarChartMenu.Commands.Remove(mnuTironeChart);
                ToolbarChartMenu.Commands.Remove(mnuQuadLineChart);
                ToolbarChartMenu.Commands.Remove(mnuRaffRegChart);
                ToolbarChartMenu.Commands.Remove(mnuErrorChart);
                ToolbarChartMenu.Commands.Remove(mnuRectangleChart);
                ToolbarChartMenu.Commands.Remove(mnuFreehandDrawingChart);
                ToolbarChartMenu.Commands.Remove(mnuBuySymbolChart);
                ToolbarChartMenu.Commands.Remove(mnuSellSymbolChart);
                ToolbarChartMenu.Commands.Remove(mnuExitSymbolChart);
                ToolbarChartMenu.Commands.Remove(mnuTextChart);
                ToolbarChartMenu.Commands.Remove(mnuZoomInChart);
                ToolbarChartMenu.Commands.Remove(mnuZoomOutChart);
                ToolbarChartMenu.Commands.Remove(mnuScrollLeft);
                ToolbarChartMenu.Commands.Remove(mnuScrollRight);
                ToolbarChartMenu.Commands.Remove(mnuTemplateChart);
                ToolbarChartMenu.Commands.Remove(mnuRemoveDraw);
                ToolbarChartMenu.Commands.Remove(mnuExpand);
                ToolbarChartMenu.Commands.AddRange(new[]
                {
                    mnuDrawCommand
                });
                // When expander is false the ">>" button is not re-added, so the collapsed toolbar
                // shows only mnuDrawCommand. Its text and tooltip are reset only when it is shown.
                if (expander)
                {

                    mnuExpand.Properties.Text = ">>";
                    mnuExpand.Properties.TooltipText = "Expand";
                    ToolbarChartMenu.Commands.AddRange(new[]
                {
                    mnuExpand
                });
                }
                mnuTrendLineChart.Properties.BeginGroup = false;
                mnuZoomInChart.Properties.BeginGroup = false;
                mnuScrollLeft.Properties.BeginGroup = false;
                mnuTemplateChart.Properties.BeginGroup = false;

                mnuTrendLineChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuEllipseChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuSpeedlinesChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuGannFanChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuFibArcsChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuFibRetraceChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuFibFanChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuFibTZChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuTironeChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuQuadLineChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuRaffRegChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuErrorChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuRectangleChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuFreehandDrawingChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuBuySymbolChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuSellSymbolChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuExitSymbolChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuTextChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuZoomInChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuZoomOutChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuScrollLeft.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuScrollRight.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuTemplateChart.Properties.Style = CommandStyle.ImageAndTextOnRibbon;
                mnuRemoveDraw.Properties.Style = CommandStyle.ImageAndTextOnRibbon;

                // The commands go back into the dropdown in the same order as the flat row, minus
                // mnuExpand.
                mnuDrawCommand.Commands.AddRange(new[]
                {
                    mnuTrendLineChart, mnuEllipseChart, mnuSpeedlinesChart,
                    mnuGannFanChart, mnuFibArcsChart, mnuFibRetraceChart,
                    mnuFibFanChart, mnuFibTZChart, mnuTironeChart, mnuQuadLineChart,
                    mnuRaffRegChart, mnuErrorChart, mnuRectangleChart, mnuFreehandDrawingChart,
                    mnuBuySymbolChart, mnuSellSymbolChart, mnuExitSymbolChart,
                    mnuTextChart, mnuZoomInChart, mnuZoomOutChart, mnuScrollLeft,
                    mnuScrollRight, mnuTemplateChart, mnuRemoveDraw
                });
            }

        }

        /// <summary>
        /// Turns off every toolbar command, including mnuTechAnalysis and mnuExpand, and hides the
        /// quick order panel. EnableMenuItems reverses this.
        /// </summary>
        private void DisableMenuItems()
        {
            mnuViewScrip.Enabled = false;
            mnuMTFC.Enabled = false;
            mnuDay.Enabled = false;
            mnuTechAnalysis.Enabled = false;
            mnuPriceStyleChart.Enabled = false;
            mnuTrendLineChart.Enabled = false;
            mnuEllipseChart.Enabled = false;
            mnuSpeedlinesChart.Enabled = false;
            mnuGannFanChart.Enabled = false;
            mnuFibArcsChart.Enabled = false;
            mnuFibFanChart.Enabled = false;
            mnuFibRetraceChart.Enabled = false;
            mnuFibTZChart.Enabled = false;
            mnuTironeChart.Enabled = false;
            mnuQuadLineChart.Enabled = false;
            mnuFreehandDrawingChart.Enabled = false;
            mnuRectangleChart.Enabled = false;
            mnuRaffRegChart.Enabled = false;
            mnuErrorChart.Enabled = false;
            mnuZoomInChart.Enabled = false;
            mnuZoomOutChart.Enabled = false;
            mnuScrollLeft.Enabled = false;
            mnuScrollRight.Enabled = false;
            mnuRemoveDraw.Enabled = false;
            mnuBuySymbolChart.Enabled = false;
            mnuSellSymbolChart.Enabled = false;
            mnuExitSymbolChart.Enabled = false;
            mnuTextChart.Enabled = false;
            mnuTemplateChart.Enabled = false;
            mnuDrawCommand.Enabled = false;
            mnuExpand.Enabled = false;

            // The flag is set only when the panel is visible. A second call while the panel is
            // already hidden leaves the flag as the first call set it, so EnableMenuItems can
            // still restore the panel.
            if (QuickOrderNPanel.Visible)
            {
                _quickorderVis = true;
                QuickOrderNPanel.Visible = false;
            }
        }

        private void EnableMenuItems()
        {
            // The view-scrip, interval, day and price-style commands are re-enabled only when no
            // consensus report has run, there are no expert advisors, cmdEAs is hidden, the chart
            // is neither an alert nor a backtest chart, and _data is empty. Otherwise they keep
            // their current state, so after DisableMenuItems they stay disabled.
            if (!_consensusReportRan && _expertAdvisors.Count < 1 && !(cmdEAs.Visible) && !Genalertchart && !Backtestchart && _data.Count < 1)
            {
                mnuViewScrip.Enabled = true;
                mnuMTFC.Enabled = true;
                mnuDay.Enabled = true;
                mnuPriceStyleChart.Enabled = true;
            }
            // The analysis, drawing, zoom, scroll, template and expand commands are re-enabled
            // unconditionally.
            mnuTechAnalysis.Enabled = true;
            mnuTrendLineChart.Enabled = true;
            mnuEllipseChart.Enabled = true;
            mnuSpeedlinesChart.Enabled = true;
            mnuGannFanChart.Enabled = true;
            mnuFibArcsChart.Enabled = true;
            mnuFibFanChart.Enabled = true;
            mnuFibRetraceChart.Enabled = true;
            mnuFibTZChart.Enabled = true;
            mnuTironeChart.Enabled = true;
            mnuQuadLineChart.Enabled = true;
            mnuFreehandDrawingChart.Enabled = true;
            mnuRectangleChart.Enabled = true;
            mnuRaffRegChart.Enabled = true;
            mnuErrorChart.Enabled = true;
            mnuZoomInChart.Enabled = true;
            mnuZoomOutChart.Enabled = true;
            mnuScrollLeft.Enabled = true;
            mnuScrollRight.Enabled = true;
            mnuRemoveDraw.Enabled = true;
            mnuBuySymbolChart.Enabled = true;
            mnuSellSymbolChart.Enabled = true;
            mnuExitSymbolChart.Enabled = true;
            mnuTextChart.Enabled = true;
            mnuTemplateChart.Enabled = true;
            mnuDrawCommand.Enabled = true;
            mnuExpand.Enabled = true;
            // The quick order panel is shown again only if DisableMenuItems had hidden it.
            // Clearing the flag afterwards means a later call will not show the panel unless
            // DisableMenuItems hides it again first.
            if (_quickorderVis) QuickOrderNPanel.Visible = true;
            _quickorderVis = false;
        }
    }
}
