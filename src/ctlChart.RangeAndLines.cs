/*
 * Lets the user pick the chart's visible range from a combo box and saves and restores the chart's
 * horizontal and vertical lines. When the range combo closes, its label is parsed into a count,
 * and year labels become months for daily, weekly and monthly charts. The code then calls
 * Dayschange only if the range changed, and the toolbar label is rewritten, either here or by the
 * main form. ReSyncChart builds a frame label and calls Multiframetimecall, gated by the
 * resyncchart flag that timerRefresh_Tick sets again. The line file holds '#'-separated records
 * that HorzvertlinesWrite produces and HorzvertlinesRead parses by field position.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using static GALNOTIA.DataManager;
using GALNOTIA.DataFeed;
using Nevron.GraphicsCore;
using Nevron.UI.WinForm.Controls;
namespace GALNOTIA
{
    public partial class ctlChart : UserControl, IDataSubscriber, IExpertAdvisorClient
    {
        /// <summary>
        /// Every path through this handler ends in EnableMenuItems, which reverses the
        /// DisableMenuItems call made when mnuDay_Click opened the floating combo.
        /// </summary>
        private void cboDaysChart_DropDownClosed(object sender, EventArgs e)
        {
            if (cboDaysChart.SelectedItem == null)
            {
                EnableMenuItems();
                return;
            }
            // Splits on runs of non-digits, so "2Y" gives rangeParts[0] = "2". "Intra" has no digits and
            // is handled separately as 0.
            var rangeParts = Regex.Split(cboDaysChart.SelectedItem.ToString().Trim(), @"\D+");

            // The check compares the untrimmed label, while the split above used the trimmed one.
            int daysOrMonths = cboDaysChart.SelectedItem.ToString() == "Intra"
                ? 0
                : Convert.ToInt32(rangeParts[0]);

            // Year labels become months for these periodicities, so "3Y" gives 3 and then 36.
            // Counts not listed in the switch pass through unchanged.
            if (m_Periodicity == DataManager.Periodicity.Daily || m_Periodicity == DataManager.Periodicity.Weekly ||
                m_Periodicity == DataManager.Periodicity.Monthly)
                switch (daysOrMonths)
                {
                    case 1:
                        daysOrMonths = 12;
                        break;

                    case 2:
                        daysOrMonths = 24;
                        break;

                    case 3:
                        daysOrMonths = 36;
                        break;

                    case 4:
                        daysOrMonths = 48;
                        break;

                    case 5:
                        daysOrMonths = 60;
                        break;

                    case 10:
                        daysOrMonths = 120;
                        break;
                }
            // Reselecting the label already shown on the toolbar skips the reload and only closes
            // the combo.
            if (mnuDay.Properties.Text.Trim() != cboDaysChart.SelectedItem.ToString())
            {
                Dayschange(daysOrMonths);
            }
            cboDaysChart.Visible = false;
            cboDaysChart.DroppedDown = false;

            // Minute and hour charts let the main form format the label as a day count. Other
            // periodicities show the chosen label padded here.
            if (m_Periodicity == DataManager.Periodicity.Minutely || m_Periodicity == DataManager.Periodicity.Hourly)
                m_frmMain.DisplayToolbarDaysMenu(daysOrMonths);
            else
            {
                // Only "10Y" reaches 120 here, so it gets width 6, the same as
                // ChangeMonthtoyearsettings. Shorter labels such as "5Y" become 60 and are padded
                // to width 8.
                mnuDay.Properties.Text = daysOrMonths < 100 ? cboDaysChart.SelectedItem.ToString().PadLeft(8) : cboDaysChart.SelectedItem.ToString().PadLeft(6);
            }
            EnableMenuItems();
        }

        private void cboDaysChart_KeyDown(object sender, KeyEventArgs e)
        {
            // Marks the arrow keys as handled so they do not step the selection. The range then
            // changes only through the dropdown click that raises DropDownClosed.
            if (e.KeyCode == Keys.Down || e.KeyCode == Keys.Up)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Builds the toolbar label from a day count. For example, 5 becomes "     5D", 25 becomes
        /// "   25D" and 150 becomes "150D". Zero shows "Intra".
        /// </summary>
        internal void DisplayToolbarDaysMenusettings(int dayval)
        {
            if (dayval < 10 && dayval != 0)
            {
                mnuDay.Properties.Text = dayval.ToString().PadLeft(6) + "D";
            }

            else if (dayval >= 10 && dayval < 100)
            {
                mnuDay.Properties.Text = dayval.ToString().PadLeft(5) + "D";
            }
            else if (dayval == 0)
            {
                mnuDay.Properties.Text = "Intra";
            }
            else if (dayval >= 100)
            {
                mnuDay.Properties.Text = dayval + "D";
            }
        }

        /// <summary>
        /// Turns a month count back into a year label using the same padding as
        /// cboDaysChart_DropDownClosed. Any count not listed falls back to the 1Y label.
        /// </summary>
        internal void ChangeMonthtoyearsettings(int monthval)
        {
            mnuDay.Properties.Text = "";
            switch (monthval)
            {
                case 12:
                    mnuDay.Properties.Text = " 1Y".PadLeft(8);
                    break;
                case 24:
                    mnuDay.Properties.Text = " 2Y".PadLeft(8);
                    break;
                case 36:
                    mnuDay.Properties.Text = " 3Y".PadLeft(8);
                    break;
                case 48:
                    mnuDay.Properties.Text = " 4Y".PadLeft(8);
                    break;
                case 60:
                    mnuDay.Properties.Text = " 5Y".PadLeft(8);
                    break;
                case 120:
                    mnuDay.Properties.Text = "10Y".PadLeft(6);
                    break;
                default:
                    mnuDay.Properties.Text = " 1Y".PadLeft(8);
                    break;
            }
        }

        /// <summary>
        /// With a floating toolbar, this chart's own combo opens, preselected with the current
        /// range label, and its other combos are hidden. Otherwise the main form's fixed-toolbar
        /// combo is used in the same way.
        /// </summary>
        private void mnuDay_Click(object sender, CommandEventArgs e)
        {
            if (m_frmMain.AppSettings.ChartColorSettings.FloatingToolbar)
            {
                cboIntervalFrames.Visible = false;
                cboTechnicalAnalysis.Visible = false;
                cboPriceStyleChart.Visible = false;
                cboDaysChart.Visible = true;
                cboDaysChart.DroppedDown = true;
                cboDaysChart.SelectedItem = mnuDay.Properties.Text.Trim();
                DisableMenuItems();
            }
            else
            {
                m_frmMain.cboIntervalFrameFixed.Visible = false;
                m_frmMain.cboTechnicalAnalysisFixed.Visible = false;
                m_frmMain.cboPriceStyleChartFixed.Visible = false;
                m_frmMain.cboDaysChartFixed.Visible = true;
                m_frmMain.cboDaysChartFixed.DroppedDown = true;
                m_frmMain.cboDaysChartFixed.SelectedItem = m_frmMain.cmdDayFixed.Properties.Text.Trim();
                m_frmMain.DisableToolBarItem();
            }
        }

        /// <summary>
        /// The frame label is the bar size plus "M" or "H" for minute and hour charts. MfBarSize
        /// replaces m_BarSize when it is nonzero, so a bar size of 5 on a minute chart gives "5M".
        /// Weekly, monthly and daily charts use fixed labels and ignore the size.
        /// </summary>
        internal void ReSyncChart(bool pricestyle = false)
        {
            string frame = m_BarSize + "";
            if (MfBarSize != 0)
            {
                frame = MfBarSize + "";
            }
            if (m_Periodicity == Periodicity.Minutely)
            {
                frame = frame + "M";
            }
            else if (m_Periodicity == Periodicity.Hourly)
            {
                frame = frame + "H";
            }
            else if (m_Periodicity == Periodicity.Weekly)
            {
                frame = "Wkl";
            }
            else if (m_Periodicity == Periodicity.Monthly)
            {
                frame = "Mo";
            }
            else
            {
                frame = "Day";
            }
            // Since | binds tighter than &&, this runs when resyncchart is set or pricestyle
            // forces it. The frame label is never empty at this point.
            if (!string.IsNullOrEmpty(frame) && resyncchart | pricestyle)
            {
                // Clearing the flag and starting the timer makes later calls without pricestyle do
                // nothing until timerRefresh_Tick sets the flag again.
                this.resyncchart = false;
                this.timerRefresh.Start();
                Multiframetimecall(frame);
            }
        }

        /// <summary>
        /// Sets the flag again once and stops the timer, so each resync opens one blocking
        /// interval.
        /// </summary>
        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            resyncchart = true;
            timerRefresh.Stop();
        }

        internal void HorzvertlinesWrite(string path)
        {

            // The StreamWriter constructor overwrites any existing file at the path.
            using (StreamWriter outputFile = new StreamWriter(path))
            {
                foreach (var k in m_horzLines.ToList())
                {
                    // Record layout is key#panel#value#colour#thickness. HorzvertlinesRead relies
                    // on these field positions. The colour is written as eight ARGB hex digits,
                    // which HorzvertlinesRead parses back as "#" + digits, named colours included.
                    outputFile.WriteLine(k.Key + "#" + k.Value.Panel + "#" + k.Value.YValue + "#" + k.Value.color.ToArgb().ToString("x8") + "#" + k.Value.thickness);
                }

                foreach (var k in m_vertLines.ToList())
                {
                    outputFile.WriteLine(k.Key + "#" + k.Value.Panel + "#" + k.Value.XValue + "#" + k.Value.color.ToArgb().ToString("x8") + "#" + k.Value.thickness);
                }

                // Entries for line keys are skipped because each line record already carries its
                // own colour and thickness.
                foreach (var k in ChartToolsColorDictionary.ToList())
                {
                    if (!k.Key.Contains("hline") && !k.Key.Contains("vline"))
                        outputFile.WriteLine("color#" + k.Key + "#" + k.Value.ToArgb().ToString("x8"));
                }

                foreach (var k in ChartToolsThicknessDictionary.ToList())
                {
                    if (!k.Key.Contains("hline") && !k.Key.Contains("vline"))
                        outputFile.WriteLine("thick#" + k.Key + "#" + k.Value);
                }

            }

        }

        internal void HorzvertlinesRead(string path)
        {
            if (!File.Exists(path))
            {
                return;
            }
            try
            {
                using (StreamReader inputFile = new StreamReader(path))
                {
                    string line;
                    while ((line = inputFile.ReadLine()) != null)
                    {

                        // Field positions follow the layouts written by HorzvertlinesWrite. Line
                        // records have five fields, while "color" and "thick" records have three.
                        string[] fields = Regex.Split(line, "#");
                        // Keys are matched by substring, and line keys are tested before "thick"
                        // and "color". A key that contains both "thick" and "hline" is therefore
                        // read as a line record.
                        if (fields[0].Contains("hline"))
                        {

                            // The tool dictionaries also get this line's colour and thickness
                            // under its key, so they agree with the restored line.
                            ChartToolsThicknessDictionary[fields[0]] = Convert.ToInt16(fields[4]);
                            ChartToolsColorDictionary[fields[0]] = ColorTranslator.FromHtml("#" + fields[3]);

                            m_horzLines[fields[0]] = new HorzLine()
                            {
                                Panel = Convert.ToInt16(fields[1]),
                                YValue = Convert.ToDouble(fields[2]),
                                color = ColorTranslator.FromHtml("#" + fields[3]),
                                thickness = Convert.ToInt16(fields[4])
                            };

                            // The chart is repainted after each line record, not once at the end
                            // of the file.
                            RepaintHorizontalLines(false, false);

                        }
                        else if (fields[0].Contains("vline"))
                        {

                            ChartToolsThicknessDictionary[fields[0]] = Convert.ToInt16(fields[4]);
                            ChartToolsColorDictionary[fields[0]] = ColorTranslator.FromHtml("#" + fields[3]);

                            m_vertLines[fields[0]] = new VertLine()
                            {
                                Panel = Convert.ToInt16(fields[1]),
                                XValue = Convert.ToDouble(fields[2]),
                                color = ColorTranslator.FromHtml("#" + fields[3]),
                                thickness = Convert.ToInt16(fields[4])
                            };
                            RepaintVerticalLines(false);
                        }
                        else if (fields[0].Contains("thick"))
                        {
                            // For "thick" and "color" records, field 1 is the tool key and field 2
                            // is the value.
                            ChartToolsThicknessDictionary[fields[1]] = Convert.ToInt16(fields[2]);
                        }
                        else if (fields[0].Contains("color"))
                        {
                            ChartToolsColorDictionary[fields[1]] = ColorTranslator.FromHtml("#" + fields[2]);
                        }
                    }
                }
            }
            catch
            {
            }
        }
    }
}
