/*
 * A WinForms control that uses a genetic algorithm to search for buy and sell trading scripts and
 * backtests them on loaded price history. The Run button checks the symbol, periodicity, interval
 * and bar count. It then builds a TradeScriptGA around this control, loads history from the
 * DDFDataManager into the single shared Backtest, and starts the algorithm. RunBacktest runs one
 * buy/sell script pair on that Backtest, reads trade count, risk-to-reward and percent profit from
 * the report text, and shows a trimmed summary. The button caption ("&Run" or "&Stop") serves as
 * the running state, and the Stop flags are set by the button, AppendData and Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Modulus.TradeScript;
using static GALNOTIA.DataManager;
using GALNOTIA.DataFeed;
using Modulus.Evo2;
using System.Globalization;
using Modulus.Evo2.Interfaces;
using System.ComponentModel;
using System.Drawing;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;

namespace GALNOTIA
{
    public class ctlGeneticProgramming : UserControl, IDataSubscriber
    {
        /// <summary>
        /// Fixed US English culture for parsing numbers out of the backtest report, which uses a
        /// period as the decimal point.
        /// </summary>
        CultureInfo ciEnUs = new CultureInfo("en-us");
        // Readonly fields
        private readonly DDFDataManager m_ctlData;
        private readonly frmMain m_frmMain;

        // Public fields
        public bool Stop;
        /// <summary>
        /// Copied from the Backtest at the start of each RunBacktest call.
        /// </summary>
        public int RecordCount;

        // Private fields
        private List<BarData> m_bars = new List<BarData>();
        /// <summary>
        /// Recreated on every Run click, so each search starts from a fresh population. It stays
        /// null until the first Run.
        /// </summary>
        private TradeScriptGA ga;
        /// <summary>
        /// One Backtest instance is reused for every candidate. Its records are cleared and
        /// reloaded before each run.
        /// </summary>
        private Backtest oBacktest;

        // Designer fields
        private IContainer components = null;
        private NTextBox txtBuyScript;
        private NTextBox txtSellScript;
        private NButton cmdRun;
        public Karyogram karyogram1;
        public ErrorGraph errorGraph1;
        private NRichTextLabel lblReport;
        internal NUIPanel grpData;
        internal NTextBox txtInterval;
        internal NComboBox cboPeriodicity;
        internal NTextBox txtBars;
        internal NTextBox txtSymbol;
        private NButton cmdHelp;
        private NUIPanel geneticAlgoPanel;
        private Label label2;
        private Label label1;
        private Label label3;
        private Label label8;
        private Label label6;
        private Label label7;
        private Label label9;

        public ctlGeneticProgramming(frmMain main, DDFDataManager data)
        {
            
            m_ctlData = data;
            m_frmMain = main;
            InitializeComponent();
            oBacktest = new Backtest();
            oBacktest.License = "YOUR_TRADESCRIPT_LICENSE_KEY";
            oBacktest.OnScriptError += new EventHandler<ScriptErrorEventArgs>(oBacktest_OnScriptError);
        }
        void oBacktest_OnScriptError(object sender, ScriptErrorEventArgs e)
        {
            // Script errors whose description mentions no trades are ignored, so candidates that
            // never trade raise no dialog.
            if (e.Description.Contains("no trades")) return;
            // A script error ends a running search: later candidates built from the same
            // statements raise it again, and their message boxes would keep Stop out of reach.
            if (cmdRun.Text == "&Stop") cmdRun_Click(cmdRun, EventArgs.Empty);
            // When the engine has help text for the error, the user is offered it through a Yes/No
            // prompt. Otherwise a plain error box is shown.
            if (oBacktest.ScriptHelp != "")
            {
                if (MessageBox.Show("Your script generated an error:\r\n" + e.Description + "\r\nWould you like to view help regarding this error?", "Error:", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    MessageBox.Show(oBacktest.ScriptHelp, "Help", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else MessageBox.Show("Your script generated an error:\r\n" + e.Description, "Error:", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        /// <summary>
        /// All three outputs start at zero and stay zero when the backtest returns an empty string
        /// or the report has no "Trade Log:" section.
        /// </summary>
        public string RunBacktest(out int trades, out double riskToReward, out double profitPercent, string buyScript, string sellScript)
        {
            string result = String.Empty;
            trades = 0;
            riskToReward = 0;
            profitPercent = 0;

            RecordCount = oBacktest.RecordCount;
            // Both scripts are passed with two empty strings and a last argument of 0.00001. The
            // raw report text is returned to the caller unchanged.
            result = oBacktest.RunBacktest(buyScript, sellScript, "", "", 0.00001);
            if (String.IsNullOrEmpty(result)) return result;
            int tradeLogStart = result.IndexOf("Trade Log:");
            // A result of -1 means the section is missing. A result of 0 means there is no summary
            // before it. In both cases parsing is skipped and lblReport keeps its old text.
            if (tradeLogStart > 0)
            {
                string[] arReport = result.Substring(0, tradeLogStart - 1).Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                int.TryParse(arReport[1].Replace("Total number of trades: ", ""), out trades);
                double.TryParse(arReport[22].Replace("Risk to reward ratio: ", ""), NumberStyles.Float, ciEnUs, out riskToReward);
                // The "%" is stripped so "12.5%" parses as 12.5. The report writes a period as the
                // decimal point, so the numbers are read in US English whatever the machine's culture.
                double.TryParse(arReport[7].Replace("Percent profit: ", "").Replace("%", ""), NumberStyles.Float, ciEnUs, out profitPercent);
                
                string tempReport = arReport[0].Replace("Back tested from ", "") + "\r\n";
                for (int i = 1; i < arReport.Length; i++)
                {
                    switch (i)
                    {
                        case 2:
                        case 11:
                        case 15: continue;
                    }
                    if (i < 18) tempReport = tempReport + arReport[i] + "\r\n";
                }
                lblReport.Text = tempReport;
            }
            return result;
        }
        /// <summary>
        /// Splits a comma-separated header, ignoring commas inside double quotes. Reading starts at
        /// index 1, so the first character never reaches the first field.
        /// </summary>
        static string[] SplitHeader(string header)
        {
            List<string> parts = new List<string>();
            int start = 1;
            int i = 0;
            int count = 0;
            for (; i < header.Length; i++)
            {
                if (header[i] == '"') count++;
                // An even quote count means the comma lies outside quotes. For "a","b,c" the comma
                // at index 3 splits the header, the one inside "b,c" does not, and the result is a
                // and b,c with the quotes removed.
                if (header[i] == ',' && count % 2 == 0)
                {
                    string part = header.Substring(start, i - start).Trim();
                    start = i + 1;
                    parts.Add(part.Replace("\"", ""));
                }
            }
           
            // The text after the last comma becomes the final field.
            parts.Add(header.Substring(start, i - start).Trim().Replace("\"", ""));
            return parts.ToArray();
        }
        bool VerifyForm()
        {
          
            // The trimmed symbol is written back to the box, so later reads in AppendData see the
            // same text.
            txtSymbol.Text = txtSymbol.Text.Trim();
            // A non-empty symbol must resolve to a contract through the data manager before the
            // other fields are checked.
            if (txtSymbol.Text != "" && m_ctlData.ReturnContractGivenSymbol(txtSymbol.Text) == null)
            {
                MessageBox.Show("Trading Symbol does not exit.", "Charts");
                return false;
            }

            if (txtSymbol.Text == "")
            {
                txtSymbol.Focus();
                MessageBox.Show("Please enter a symbol", "Error:", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            if (cboPeriodicity.Text == "")
            {
                cboPeriodicity.Focus();
                MessageBox.Show("Please select a periodicity", "Error:", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }           
            uint parsed;
            // Parsing as uint rejects negative and non-numeric text before the range checks below.
            if (!uint.TryParse(txtBars.Text, out parsed))
            {
                txtBars.SelectAll();
                txtBars.Focus();
                MessageBox.Show("Please enter the number of bars", "Error:", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            if (!uint.TryParse(txtInterval.Text, out parsed))
            {
                txtInterval.SelectAll();
                txtInterval.Focus();
                MessageBox.Show("Please enter the interval", "Error:", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            int NoBars = 1;
            int BarSize = 0;

            try
            {
                // A value that parses as uint but exceeds int.MaxValue, such as 3000000000, makes
                // Convert.ToInt32 throw, and the catch reports it.
                NoBars = Convert.ToInt32(txtBars.Text);
                if (NoBars == 0) { MessageBox.Show("Bars cannot be zero.", "Charts"); return false; }
                if (NoBars < 0) { MessageBox.Show("Bars cannot be negative.", "Charts"); return false; }
                if (NoBars > 50000) { MessageBox.Show("Bar history cannot be greater than 50,000.", "Charts"); return false; }
            }
            catch { MessageBox.Show("Enter Valid number of Bars."); return false; }


            try
            {
                BarSize = Convert.ToInt32(txtInterval.Text);
                if (BarSize == 0) { MessageBox.Show("Intervals cannot be zero.", "Charts"); return false; }
                if (BarSize > 500) { MessageBox.Show("Intervals cannot be greater than 500.", "Charts"); return false; }
            }
            catch { MessageBox.Show("Enter Valid number of Intervals."); return false; }


            string msg = "";
            if (cboPeriodicity.Text == "Minute")
            {
                // For Minute and Hour the product of bars and interval is capped at 50,000. For
                // example, interval 15 with 4,000 bars gives 60,000, and the message offers 50000
                // / 15 = 3333 bars.
                if ((NoBars * BarSize) > 50000)
                {
                    msg = "For Bar size : " + BarSize + ", Maxmimum number of Bars possible : " + (50000 / BarSize);
                    // Invoke runs the message box on the control's own thread and waits for it
                    // before returning false.
                    this.Invoke(new MethodInvoker(() =>
                    {
                        MessageBox.Show(msg, "Chart");
                    }));

                    return false;
                }
            }
            else if (cboPeriodicity.Text == "Hour")
            {
                if ((NoBars * BarSize) > 50000)
                {
                    msg = "For Bar size : " + BarSize + ", Maxmimum number of Bars possible : " + (50000 / BarSize);
                    this.Invoke(new MethodInvoker(() =>
                    {
                        MessageBox.Show(msg, "Chart");
                    }));

                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Loads history for the form's selection into the given backtest target, replacing any
        /// records it already holds. Returns false when the run is cancelled or no data loaded.
        /// </summary>
        bool AppendData(IDataAppendAble dataAble)
        {
            // The form is checked again here, so this method is safe to call on its own.
            if (!VerifyForm()) return false;
            if (m_ctlData == null) return false;

            
            Periodicity periodicity;
            // Unlisted text falls back to minutes. The combo box only lists Minute and Hour.
            switch (cboPeriodicity.Text)
            {
                case "Minute": periodicity = Periodicity.Minutely; break;
                case "Hour": periodicity = Periodicity.Hourly; break;
                case "Day": periodicity = Periodicity.Daily; break;
                case "Week": periodicity = Periodicity.Weekly; break;
                default: periodicity = Periodicity.Minutely; break;
            }

            var activeDoc = frmMain.GInstance.m_DockManager.DocumentManager.ActiveDocument;

            var chartSelection = new ChartSelection
            {
                Periodicity = periodicity,
                Symbol = txtSymbol.Text,
                Interval = Convert.ToInt32(txtInterval.Text),
                Bars = Convert.ToInt32(txtBars.Text)
            };
            // Fewer than 50 bars are raised to 50, so a request for 10 bars loads 50.
            if (chartSelection.Bars < 50) chartSelection.Bars = 50;
            if (chartSelection.Bars > 1000)
            {
                // Declining the prompt marks the run as stopped and restores the Run caption. The
                // caller then returns without starting the algorithm.
                if (MessageBox.Show("It is recommended to use less than 1,000 records.\r\nWould you like to continue with the current selection?", "Error:", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                {
                    Stop = true;
                    ga.Stop = true;
                    cmdRun.Text = "&Run";
                    return false;
                }
            }

                m_bars = m_ctlData.GetHistory(txtSymbol.Text, this, chartSelection.Periodicity, chartSelection.Interval, chartSelection.Bars);
                // At least three bars are required. Otherwise the run is cancelled in the same way
                // as a declined prompt.
                if (m_bars == null || m_bars.Count < 3)
                {
                    MessageBox.Show("Couldn't load data.");
                    Stop = true;
                    ga.Stop = true;
                    cmdRun.Text = "&Run";
                    return false;
                }

                // Old records are cleared first so that bars are not appended twice across runs.
                dataAble.ClearRecords();
                foreach (var bar in m_bars)

                    dataAble.AppendRecord(bar.TradeDate, bar.OpenPrice, bar.HighPrice,
                                           bar.LowPrice, bar.ClosePrice, (long)bar.Volume);
                return true;
        }

        private void cmdRun_Click(object sender, EventArgs e)
        {
            // The caption decides the action: "&Run" starts a search, and any other caption stops
            // the current one.
            if (cmdRun.Text == "&Run")
            {
                if (!VerifyForm()) return;
                ga = new TradeScriptGA(this);
                errorGraph1.Values.Clear();
                karyogram1.GA = ga;
                ga.Stop = false;
                Stop = false;
                ga.LicenseKey = "YOUR_EVO2_LICENSE_KEY";
                ga.InbreedingDistance = 10;
                ga.PopulationSize = 75;
                // The population is built before any data is loaded. If no genomes result, the
                // click ends without changing the caption.
                ga.CreateGenomes();
                if (ga.Genomes.Count == 0) return;
                oBacktest.ClearRecords();
                if (!AppendData(oBacktest)) return;
                // The caption changes before ga.Run, so anything raised during the run, such as a
                // script error, sees the control as running and can stop it.
                cmdRun.Text = "&Stop";
                ga.Run();
            }
            else
            {
                cmdRun.Text = "&Run";
                Stop = true;
                // ga can still be null if Stop arrives before any run was created.
                if (ga != null) ga.Stop = true;
            }
        }
        /// <summary>
        /// Copies the given buy and sell scripts into the two script boxes.
        /// </summary>
        public void UpdateBestSystem(string buyScript, string sellScript)
        {

            txtBuyScript.Text = buyScript;
            txtSellScript.Text = sellScript;
        }

        public void ShowScripts(string buyScript, string sellScript)
        {
        }


       

        public IntPtr GetHandle()
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// BarUpdate, PriceUpdate and NewTimeStamp have empty bodies. Live data is not used here,
        /// and history comes only from GetHistory.
        /// </summary>
        public void BarUpdate(string Symbol, Periodicity BarType, int BarSize, BarData Bar, bool IsNewBar)
        {

        }

        public void PriceUpdate(string Symbol, DateTime TradeDate, double LastPrice, long Volume)
        {
            
        }

        public void NewTimeStamp(DateTime TimeStamp)
        {
            
        }
        private void cmdHelp_Click(object sender, EventArgs e)
        {
            m_frmMain.OpenURL(Application.StartupPath + "\\Res\\TradeScript.pdf", "TradeScript Help");

        }

        /// <summary>
        /// Stretches the script boxes, report, karyogram and graph to leave a 10-pixel margin at
        /// the right and bottom. For example, a width of 865 gives the graph 865 - 448 - 10 = 407.
        /// </summary>
        private void ctlGeneticProgramming_Resize(object sender, EventArgs e)
        {
            txtBuyScript.Width = Width - txtBuyScript.Left - 10;
            txtSellScript.Width = Width - txtSellScript.Left - 10;
            lblReport.Height = Height - lblReport.Top - 10;
            karyogram1.Height = Height - karyogram1.Top - 10;
            errorGraph1.Height = Height - errorGraph1.Top - 10;
            errorGraph1.Width = Width - errorGraph1.Left - 10;
            errorGraph1.Invalidate();
            karyogram1.Invalidate();

        }

        protected override void Dispose(bool disposing)
        {
            // Stop flags are raised before disposal so a running search is told to end.
            Stop = true;
            if (ga != null) ga.Stop = true;
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Applies one set of dark grey colours to a Nevron palette. Every styled control in
        /// InitializeComponent uses it.
        /// </summary>
        private static void ApplyDarkPalette(NPalette palette)
        {
            palette.Border = Color.FromArgb(51, 51, 51);
            palette.Caption = Color.FromArgb(11, 11, 11);
            palette.CaptionText = Color.FromArgb(204, 204, 204);
            palette.CheckedDark = Color.FromArgb(58, 58, 58);
            palette.CheckedLight = Color.FromArgb(80, 80, 80);
            palette.Control = Color.FromArgb(68, 68, 68);
            palette.ControlBorder = Color.FromArgb(51, 51, 51);
            palette.ControlDark = Color.FromArgb(34, 34, 34);
            palette.ControlLight = Color.FromArgb(68, 68, 68);
            palette.ControlText = Color.FromArgb(204, 204, 204);
            palette.Highlight = Color.FromArgb(80, 80, 80);
            palette.HighlightDark = Color.FromArgb(68, 68, 68);
            palette.HighlightLight = Color.FromArgb(80, 80, 80);
            palette.HighlightText = Color.FromArgb(255, 255, 255);
            palette.Menu = Color.FromArgb(51, 51, 51);
            palette.MenuText = Color.FromArgb(204, 204, 204);
            palette.PressedDark = Color.FromArgb(123, 123, 123);
            palette.PressedLight = Color.FromArgb(34, 34, 34);
            palette.SelectedBorder = Color.FromArgb(102, 102, 102);
            palette.Window = Color.FromArgb(51, 51, 51);
            palette.WindowText = Color.FromArgb(204, 204, 204);
        }

        /// <summary>
        /// Builds a transparent 9-point label with a fixed height of 23 at the given position.
        /// </summary>
        private static Label CreateLabel(string name, string text, int x, int y, int width, int tabIndex)
        {
            var label = new Label();
            label.BackColor = Color.Transparent;
            label.Font = new Font("Open Sans", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label.Location = new Point(x, y);
            label.Name = name;
            label.Size = new Size(width, 23);
            label.TabIndex = tabIndex;
            label.Text = text;
            return label;
        }

        /// <summary>
        /// Builds the layout. The karyogram sits in geneticAlgoPanel, which fills the control and
        /// is added last, so it lies beneath the controls added before it.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ctlGeneticProgramming));
            txtBuyScript = new NTextBox();
            txtSellScript = new NTextBox();
            cmdRun = new NButton();
            karyogram1 = new Karyogram();
            errorGraph1 = new ErrorGraph();
            lblReport = new NRichTextLabel();
            grpData = new NUIPanel();
            label8 = CreateLabel("label8", "Bar History", 170, 65, 75, 128);
            label6 = CreateLabel("label6", "Bar Interval", 170, 23, 75, 127);
            label7 = CreateLabel("label7", "Periodicity", 8, 65, 66, 126);
            label9 = CreateLabel("label9", "Symbol", 8, 23, 55, 125);
            txtInterval = new NTextBox();
            cboPeriodicity = new NComboBox();
            txtBars = new NTextBox();
            txtSymbol = new NTextBox();
            cmdHelp = new NButton();
            geneticAlgoPanel = new NUIPanel();
            label3 = CreateLabel("label3", "Data Source", 12, 19, 100, 122);
            label2 = CreateLabel("label2", "Best Sell Script", 365, 108, 100, 121);
            label1 = CreateLabel("label1", "Best Buy Script", 365, 38, 100, 120);
            ((ISupportInitialize)lblReport).BeginInit();
            grpData.SuspendLayout();
            geneticAlgoPanel.SuspendLayout();
            SuspendLayout();

            // txtBuyScript
            txtBuyScript.Location = new Point(465, 18);
            txtBuyScript.Multiline = true;
            txtBuyScript.Name = "txtBuyScript";
            ApplyDarkPalette(txtBuyScript.Palette);
            txtBuyScript.Size = new Size(366, 62);
            txtBuyScript.TabIndex = 2;

            // txtSellScript
            txtSellScript.Location = new Point(465, 88);
            txtSellScript.Multiline = true;
            txtSellScript.Name = "txtSellScript";
            ApplyDarkPalette(txtSellScript.Palette);
            txtSellScript.Size = new Size(366, 62);
            txtSellScript.TabIndex = 3;

            // cmdRun
            cmdRun.Border.Style = BorderStyle3D.Raised;
            cmdRun.Font = new Font("Open Sans", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cmdRun.Location = new Point(232, 155);
            cmdRun.Name = "cmdRun";
            ApplyDarkPalette(cmdRun.Palette);
            cmdRun.Size = new Size(100, 25);
            cmdRun.TabIndex = 0;
            cmdRun.Text = "&Run";
            cmdRun.UseVisualStyleBackColor = false;
            cmdRun.Click += new EventHandler(cmdRun_Click);

            // karyogram1
            karyogram1.BackColor = SystemColors.Control;
            karyogram1.BorderStyle = BorderStyle.FixedSingle;
            karyogram1.DisplayType = Karyogram.DisplayModel.Fitness;
            karyogram1.GA = null;
            karyogram1.KaryotypeHeight = 5;
            karyogram1.Location = new Point(291, 216);
            karyogram1.Margin = new Padding(0);
            karyogram1.Name = "karyogram1";
            karyogram1.Size = new Size(155, 337);
            karyogram1.TabIndex = 5;

            // errorGraph1
            errorGraph1.BackColor = SystemColors.Control;
            errorGraph1.Location = new Point(448, 217);
            errorGraph1.Margin = new Padding(0);
            errorGraph1.Name = "errorGraph1";
            errorGraph1.Size = new Size(417, 338);
            errorGraph1.TabIndex = 6;
            errorGraph1.Title = "";
            errorGraph1.Values = new List<List<double>>();

            // lblReport
            lblReport.BackColor = SystemColors.Control;
            lblReport.ForeColor = SystemColors.WindowText;
            lblReport.Location = new Point(9, 217);
            lblReport.Name = "lblReport";
            ApplyDarkPalette(lblReport.Palette);
            lblReport.ShadowInfo.Draw = false;
            lblReport.Size = new Size(280, 338);
            lblReport.TabIndex = 4;

            // grpData
            grpData.BackColor = Color.Transparent;
            grpData.Controls.Add(label8);
            grpData.Controls.Add(label6);
            grpData.Controls.Add(label7);
            grpData.Controls.Add(label9);
            grpData.Controls.Add(txtInterval);
            grpData.Controls.Add(cboPeriodicity);
            grpData.Controls.Add(txtBars);
            grpData.Controls.Add(txtSymbol);
            grpData.FillInfo.FillStyle = FillStyle.Gradient;
            grpData.Location = new Point(9, 39);
            grpData.Name = "grpData";
            ApplyDarkPalette(grpData.Palette);
            grpData.Size = new Size(338, 108);
            grpData.TabIndex = 146;

            // txtInterval
            txtInterval.Border.Style = BorderStyle3D.Flat;
            txtInterval.Font = new Font("Open Sans", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtInterval.Location = new Point(247, 22);
            txtInterval.Name = "txtInterval";
            ApplyDarkPalette(txtInterval.Palette);
            txtInterval.Size = new Size(76, 24);
            txtInterval.TabIndex = 1;

            // cboPeriodicity
            cboPeriodicity.Font = new Font("Open Sans", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cboPeriodicity.Items.AddRange(new object[]
            {
                new NListBoxItem("Minute", -1, false, 0, new Size(0, 0)),
                new NListBoxItem("Hour", -1, false, 0, new Size(0, 0))
            });
            cboPeriodicity.ListProperties.CheckBoxDataMember = "";
            cboPeriodicity.ListProperties.DataSource = null;
            cboPeriodicity.ListProperties.DisplayMember = "";
            cboPeriodicity.Location = new Point(75, 64);
            cboPeriodicity.Name = "cboPeriodicity";
            ApplyDarkPalette(cboPeriodicity.Palette);
            cboPeriodicity.Size = new Size(79, 25);
            cboPeriodicity.TabIndex = 2;

            // txtBars
            txtBars.Border.Style = BorderStyle3D.Flat;
            txtBars.Font = new Font("Open Sans", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtBars.Location = new Point(247, 64);
            txtBars.Name = "txtBars";
            ApplyDarkPalette(txtBars.Palette);
            txtBars.Size = new Size(76, 24);
            txtBars.TabIndex = 3;

            // txtSymbol
            txtSymbol.Border.Style = BorderStyle3D.Flat;
            txtSymbol.Font = new Font("Open Sans", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtSymbol.Location = new Point(75, 22);
            txtSymbol.Name = "txtSymbol";
            ApplyDarkPalette(txtSymbol.Palette);
            txtSymbol.Size = new Size(79, 24);
            txtSymbol.TabIndex = 0;

            // cmdHelp
            cmdHelp.Border.Style = BorderStyle3D.Raised;
            cmdHelp.Font = new Font("Open Sans", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            cmdHelp.Location = new Point(123, 155);
            cmdHelp.Name = "cmdHelp";
            ApplyDarkPalette(cmdHelp.Palette);
            cmdHelp.Size = new Size(100, 25);
            cmdHelp.TabIndex = 1;
            cmdHelp.Text = "Script Guide";
            cmdHelp.UseVisualStyleBackColor = false;
            cmdHelp.Click += new EventHandler(cmdHelp_Click);

            // geneticAlgoPanel
            geneticAlgoPanel.AutoScroll = true;
            geneticAlgoPanel.Controls.Add(label3);
            geneticAlgoPanel.Controls.Add(label2);
            geneticAlgoPanel.Controls.Add(label1);
            geneticAlgoPanel.Controls.Add(karyogram1);
            geneticAlgoPanel.Dock = DockStyle.Fill;
            geneticAlgoPanel.FillInfo.FillStyle = FillStyle.Gradient;
            geneticAlgoPanel.Location = new Point(0, 0);
            geneticAlgoPanel.Name = "geneticAlgoPanel";
            ApplyDarkPalette(geneticAlgoPanel.Palette);
            geneticAlgoPanel.Size = new Size(865, 555);
            geneticAlgoPanel.TabIndex = 150;
            geneticAlgoPanel.Text = "nuiPanel1";

            // ctlGeneticProgramming
            AutoScaleDimensions = new SizeF(6F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoScroll = true;
            BackColor = SystemColors.Control;
            Controls.Add(cmdHelp);
            Controls.Add(grpData);
            Controls.Add(lblReport);
            Controls.Add(errorGraph1);
            Controls.Add(cmdRun);
            Controls.Add(txtSellScript);
            Controls.Add(txtBuyScript);
            Controls.Add(geneticAlgoPanel);
            Font = new Font("Open Sans", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Name = "ctlGeneticProgramming";
            Size = new Size(686, 376);
            Resize += new EventHandler(ctlGeneticProgramming_Resize);
            ((ISupportInitialize)lblReport).EndInit();
            grpData.ResumeLayout(false);
            geneticAlgoPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

    }
}
