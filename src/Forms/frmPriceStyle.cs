/*
 * Reads a price style's settings off the chart, shows them in up to two text boxes, checks what
 * the user types and writes it back to the chart. GetInput picks the labels and starting values
 * for a style name and opens the dialog modally, and btnOK_Click uses the same style name to
 * decide which chart properties to set. Styles outside the four names open nothing. Values are
 * written and parsed with the current culture, so a comma-decimal locale shows and accepts "1,5".
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using AxPiCHARTLib;

namespace GALNOTIA
{
    /// <summary>
    /// Asks for the settings of the price styles that need them and applies them to the chart:
    /// box size and reversal (point and figure), box size (Renko), reversal amount (Kagi) and
    /// the number of lines (three line break).
    /// </summary>
    public partial class frmPriceStyle : Form
    {
        /// <summary>
        /// Set by GetInput before the dialog opens; btnOK_Click writes the new settings to this
        /// chart, so OK needs GetInput to have run first.
        /// </summary>
        private AxStockChartX _chart;
        /// <summary>
        /// Must be one of the exact strings in GetInput's switch, because btnOK_Click switches on
        /// it again to choose which chart properties to write.
        /// </summary>
        private string _style;

        public frmPriceStyle()
        {
            InitializeComponent();
        }

        /// <summary>Shows the settings of <paramref name="styleName"/> for the chart and applies them on OK.</summary>
        public void GetInput(AxStockChartX chart, string styleName)
        {
            _chart = chart;
            _style = styleName;
            Text = styleName;
            // A box size of 0 or less on the chart means none is set, so a value from the last
            // close is offered instead.
            var box = chart.PriceStyleBoxSize > 0 ? chart.PriceStyleBoxSize : DefaultBoxSize(chart);
            switch (styleName)
            {
                case "Point & Figure":
                    lblFirst.Text = "Box size";
                    txtFirst.Text = box.ToString("0.####", CultureInfo.CurrentCulture);
                    lblSecond.Text = "Reversal (boxes)";
                    // With no reversal set, three boxes are offered.
                    txtSecond.Text = (chart.PriceStyleReversal > 0 ? chart.PriceStyleReversal : 3).ToString("0", CultureInfo.CurrentCulture);
                    break;
                case "Renko":
                    lblFirst.Text = "Box size";
                    txtFirst.Text = box.ToString("0.####", CultureInfo.CurrentCulture);
                    break;
                case "Kagi":
                    lblFirst.Text = "Reversal amount";
                    // With no reversal amount set, Kagi offers the box size as its starting
                    // amount.
                    txtFirst.Text = (chart.PriceStyleReversal > 0 ? chart.PriceStyleReversal : box).ToString("0.####", CultureInfo.CurrentCulture);
                    break;
                case "Three Line Break":
                    lblFirst.Text = "Lines to break";
                    txtFirst.Text = chart.PriceStyleLines.ToString(CultureInfo.CurrentCulture);
                    break;
                default:
                    // Any other style name returns before ShowDialog, so nothing is shown and the
                    // chart is left as it was.
                    return;
            }
            // btnOK_Click reads txtSecond.Visible to decide whether the second value is needed, so
            // this line also sets which inputs get checked.
            lblSecond.Visible = txtSecond.Visible = styleName == "Point & Figure";
            // Blocks until the dialog closes; when OK is accepted, the chart has already been
            // updated by the time this returns.
            ShowDialog();
        }

        /// <summary>One percent of the last close, rounded to two decimals (at least 0.01).</summary>
        private static double DefaultBoxSize(AxStockChartX chart)
        {
            // Example: a close of 2345.60 gives 23.456, rounded to 23.46; a close of 0.4 gives
            // 0.004, rounded to 0, which is raised to 0.01.
            var close = chart.get_ValueByIndex(chart.Symbol + ".close", chart.RecordCount);
            if (close == AxStockChartX.NullValue || close <= 0) return 1;
            return Math.Max(0.01, Math.Round(close * 0.01, 2));
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            double first, second = 0;
            // The first value must be above 0. The second is checked only when it is shown and
            // must be at least 1. Any failure shows the message and returns without setting
            // DialogResult, so the dialog stays open for another try.
            if (!double.TryParse(txtFirst.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out first) || first <= 0 ||
                (txtSecond.Visible && (!double.TryParse(txtSecond.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out second) || second < 1)))
            {
                MessageBox.Show("Please enter a positive number.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            switch (_style)
            {
                case "Point & Figure":
                    _chart.PriceStyleBoxSize = first;
                    // Math.Round rounds to even, so 3.5 boxes becomes 4 and 2.5 becomes 2.
                    _chart.PriceStyleReversal = Math.Round(second);
                    break;
                case "Renko":
                    _chart.PriceStyleBoxSize = first;
                    break;
                case "Kagi":
                    _chart.PriceStyleReversal = first;
                    break;
                case "Three Line Break":
                    // This check comes on top of the positive test above. For example, 0.5 fails
                    // here because it is below 1, and 2.5 fails because it is not whole; only then
                    // is the int cast exact.
                    if (first < 1 || first != Math.Round(first))
                    {
                        MessageBox.Show("Please enter a whole number of lines.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }
                    _chart.PriceStyleLines = (int)first;
                    break;
            }
            // Redraws the chart with the new settings before the dialog closes.
            _chart.Update();
            // Setting DialogResult on a modal form closes it, and ShowDialog then returns OK.
            DialogResult = DialogResult.OK;
        }
    }
}
