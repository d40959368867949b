namespace GALNOTIA
{
    partial class ctlChart
    {
        private System.ComponentModel.IContainer components;
        internal AxPiCHARTLib.AxStockChartX StockChartX1;
        internal Nevron.UI.WinForm.Controls.NToolbar ToolbarChartMenu;
        internal Nevron.UI.WinForm.Controls.NCommand mnuViewScrip;
        internal Nevron.UI.WinForm.Controls.NCommand mnuMTFC;
        internal Nevron.UI.WinForm.Controls.NCommand mnuDay;
        internal Nevron.UI.WinForm.Controls.NCommand mnuPriceStyleChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuTechAnalysis;
        internal Nevron.UI.WinForm.Controls.NCommand mnuDrawCommand;
        internal Nevron.UI.WinForm.Controls.NCommand mnuExpand;
        internal Nevron.UI.WinForm.Controls.NCommand cmdEAs;
        internal Nevron.UI.WinForm.Controls.NCommand mnuTrendLineChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuEllipseChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuSpeedlinesChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuGannFanChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuFibArcsChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuFibRetraceChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuFibFanChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuFibTZChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuTironeChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuQuadLineChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuRaffRegChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuErrorChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuRectangleChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuFreehandDrawingChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuBuySymbolChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuSellSymbolChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuExitSymbolChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuTextChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuZoomInChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuZoomOutChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuScrollLeft;
        internal Nevron.UI.WinForm.Controls.NCommand mnuScrollRight;
        internal Nevron.UI.WinForm.Controls.NCommand mnuTemplateChart;
        internal Nevron.UI.WinForm.Controls.NCommand mnuRemoveDraw;
        internal Nevron.UI.WinForm.Controls.NContextMenu ctxChart;
        internal Nevron.UI.WinForm.Controls.NCommand menuCrossHair;
        internal Nevron.UI.WinForm.Controls.NCommand mnuOHLChover;
        internal Nevron.UI.WinForm.Controls.NCommand mnuZoomSelectedRegion;
        internal Nevron.UI.WinForm.Controls.NCommand mnucHorzLine;
        internal Nevron.UI.WinForm.Controls.NCommand mnuVertLine;
        internal Nevron.UI.WinForm.Controls.NCommand mnuDaySeperator;
        internal Nevron.UI.WinForm.Controls.NCommand mnuVolume;
        internal Nevron.UI.WinForm.Controls.NCommand mnuPivot;
        internal Nevron.UI.WinForm.Controls.NCommand mnuBasicPivot;
        internal Nevron.UI.WinForm.Controls.NCommand mnuCamarillaPivot;
        internal Nevron.UI.WinForm.Controls.NCommand mnuFibonacciPivot;
        internal Nevron.UI.WinForm.Controls.NCommand mnuWoodiePivot;
        internal Nevron.UI.WinForm.Controls.NCommand mnuViewToolBar;
        internal Nevron.UI.WinForm.Controls.NCommand mnuConsensusReport;
        internal System.Windows.Forms.ComboBox cboIntervalFrames;
        internal System.Windows.Forms.ComboBox cboDaysChart;
        internal System.Windows.Forms.ComboBox cboTechnicalAnalysis;
        internal System.Windows.Forms.ComboBox cboPriceStyleChart;
        internal System.Windows.Forms.Label ohlcText;
        internal Nevron.UI.WinForm.Controls.NUIPanel QuickOrderNPanel;
        private System.Windows.Forms.Label lblQuickQty;
        internal System.Windows.Forms.TextBox txtQuickQty;
        private System.Windows.Forms.Button btnQuickBuy;
        private System.Windows.Forms.Button btnQuickSell;
        private System.Windows.Forms.Timer timerRefresh;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.StockChartX1 = new AxPiCHARTLib.AxStockChartX();
            this.ToolbarChartMenu = new Nevron.UI.WinForm.Controls.NToolbar();
            this.mnuViewScrip = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuMTFC = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuDay = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuPriceStyleChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuTechAnalysis = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuDrawCommand = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuExpand = new Nevron.UI.WinForm.Controls.NCommand();
            this.cmdEAs = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuTrendLineChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuEllipseChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuSpeedlinesChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuGannFanChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuFibArcsChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuFibRetraceChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuFibFanChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuFibTZChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuTironeChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuQuadLineChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuRaffRegChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuErrorChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuRectangleChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuFreehandDrawingChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuBuySymbolChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuSellSymbolChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuExitSymbolChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuTextChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuZoomInChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuZoomOutChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuScrollLeft = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuScrollRight = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuTemplateChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuRemoveDraw = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctxChart = new Nevron.UI.WinForm.Controls.NContextMenu(this.components);
            this.menuCrossHair = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuOHLChover = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuZoomSelectedRegion = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnucHorzLine = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuVertLine = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuDaySeperator = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuVolume = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuPivot = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuBasicPivot = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuCamarillaPivot = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuFibonacciPivot = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuWoodiePivot = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuViewToolBar = new Nevron.UI.WinForm.Controls.NCommand();
            this.mnuConsensusReport = new Nevron.UI.WinForm.Controls.NCommand();
            this.cboIntervalFrames = new System.Windows.Forms.ComboBox();
            this.cboDaysChart = new System.Windows.Forms.ComboBox();
            this.cboTechnicalAnalysis = new System.Windows.Forms.ComboBox();
            this.cboPriceStyleChart = new System.Windows.Forms.ComboBox();
            this.ohlcText = new System.Windows.Forms.Label();
            this.QuickOrderNPanel = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.lblQuickQty = new System.Windows.Forms.Label();
            this.txtQuickQty = new System.Windows.Forms.TextBox();
            this.btnQuickBuy = new System.Windows.Forms.Button();
            this.btnQuickSell = new System.Windows.Forms.Button();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.StockChartX1)).BeginInit();
            this.QuickOrderNPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // StockChartX1
            // 
            this.StockChartX1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.StockChartX1.Location = new System.Drawing.Point(0, 25);
            this.StockChartX1.Name = "StockChartX1";
            this.StockChartX1.Size = new System.Drawing.Size(800, 475);
            this.StockChartX1.TabIndex = 0;
            this.StockChartX1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.StockChartX1_MouseDown);
            this.StockChartX1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.StockChartX1_MouseMove);
            this.StockChartX1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.StockChartX1_MouseUp);
            this.StockChartX1.Resize += new System.EventHandler(this.RepaintHorizAndVerticalLine);
            // 
            // ToolbarChartMenu
            // 
            this.ToolbarChartMenu.Dock = System.Windows.Forms.DockStyle.Top;
            this.ToolbarChartMenu.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.ToolbarChartMenu.Name = "ToolbarChartMenu";
            this.ToolbarChartMenu.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.mnuViewScrip,
            this.mnuMTFC,
            this.mnuDay,
            this.mnuPriceStyleChart,
            this.mnuTechAnalysis,
            this.cmdEAs,
            this.mnuDrawCommand,
            this.mnuExpand});
            this.mnuViewScrip.Properties.Text = "Scrip";
            this.mnuViewScrip.Properties.TooltipText = "Change scrip";
            this.mnuViewScrip.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuViewScrip_Click);
            this.mnuMTFC.Properties.Text = "   1M";
            this.mnuMTFC.Properties.TooltipText = "Interval";
            this.mnuMTFC.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuMTFC_Click);
            this.mnuDay.Properties.Text = "     1D";
            this.mnuDay.Properties.TooltipText = "Range";
            this.mnuDay.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuDay_Click);
            this.mnuPriceStyleChart.Properties.Text = "Candle";
            this.mnuPriceStyleChart.Properties.TooltipText = "Chart type";
            this.mnuPriceStyleChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuPriceStyleChart_Click);
            this.mnuTechAnalysis.Properties.Text = "Study";
            this.mnuTechAnalysis.Properties.TooltipText = "Add an indicator";
            this.mnuTechAnalysis.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuTechAnalysis_Click);
            this.cmdEAs.Properties.Text = "EAs";
            this.cmdEAs.Properties.TooltipText = "Expert advisors";
            this.cmdEAs.Visible = false;
            this.mnuDrawCommand.Properties.Text = "Draw";
            this.mnuDrawCommand.Properties.BeginGroup = true;
            this.mnuExpand.Properties.Text = ">>";
            this.mnuExpand.Properties.TooltipText = "Expand";
            this.mnuExpand.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuExpand_Click);
            this.mnuDrawCommand.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.mnuTrendLineChart,
            this.mnuEllipseChart,
            this.mnuSpeedlinesChart,
            this.mnuGannFanChart,
            this.mnuFibArcsChart,
            this.mnuFibRetraceChart,
            this.mnuFibFanChart,
            this.mnuFibTZChart,
            this.mnuTironeChart,
            this.mnuQuadLineChart,
            this.mnuRaffRegChart,
            this.mnuErrorChart,
            this.mnuRectangleChart,
            this.mnuFreehandDrawingChart,
            this.mnuBuySymbolChart,
            this.mnuSellSymbolChart,
            this.mnuExitSymbolChart,
            this.mnuTextChart,
            this.mnuZoomInChart,
            this.mnuZoomOutChart,
            this.mnuScrollLeft,
            this.mnuScrollRight,
            this.mnuTemplateChart,
            this.mnuRemoveDraw});
            this.mnuTrendLineChart.Properties.Text = "Trend Line";
            this.mnuTrendLineChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuTrendLineChart_Click);
            this.mnuEllipseChart.Properties.Text = "Ellipse";
            this.mnuEllipseChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuEllipseChart_Click);
            this.mnuSpeedlinesChart.Properties.Text = "Speed Lines";
            this.mnuSpeedlinesChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuSpeedlinesChart_Click);
            this.mnuGannFanChart.Properties.Text = "Gann Fan";
            this.mnuGannFanChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuGannFanChart_Click);
            this.mnuFibArcsChart.Properties.Text = "Fibonacci Arcs";
            this.mnuFibArcsChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuFibArcsChart_Click);
            this.mnuFibRetraceChart.Properties.Text = "Fibonacci Retracements";
            this.mnuFibRetraceChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuFibRetraceChart_Click);
            this.mnuFibFanChart.Properties.Text = "Fibonacci Fan";
            this.mnuFibFanChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuFibFanChart_Click);
            this.mnuFibTZChart.Properties.Text = "Fibonacci Time Zones";
            this.mnuFibTZChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuFibTZChart_Click);
            this.mnuTironeChart.Properties.Text = "Tirone Levels";
            this.mnuTironeChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuTironeChart_Click);
            this.mnuQuadLineChart.Properties.Text = "Quadrant Lines";
            this.mnuQuadLineChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuQuadLineChart_Click);
            this.mnuRaffRegChart.Properties.Text = "Raff Regression";
            this.mnuRaffRegChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuRaffRegChart_Click);
            this.mnuErrorChart.Properties.Text = "Error Channels";
            this.mnuErrorChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuErrorChart_Click);
            this.mnuRectangleChart.Properties.Text = "Rectangle";
            this.mnuRectangleChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuRectangleChart_Click);
            this.mnuFreehandDrawingChart.Properties.Text = "Freehand";
            this.mnuFreehandDrawingChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuFreehandDrawingChart_Click);
            this.mnuBuySymbolChart.Properties.Text = "Buy Symbol";
            this.mnuBuySymbolChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuBuySymbolChart_Click);
            this.mnuSellSymbolChart.Properties.Text = "Sell Symbol";
            this.mnuSellSymbolChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuSellSymbolChart_Click);
            this.mnuExitSymbolChart.Properties.Text = "Exit Symbol";
            this.mnuExitSymbolChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuExitSymbolChart_Click);
            this.mnuTextChart.Properties.Text = "Text";
            this.mnuTextChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuTextChart_Click);
            this.mnuZoomInChart.Properties.Text = "Zoom In";
            this.mnuZoomInChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuZoomInChart_Click);
            this.mnuZoomOutChart.Properties.Text = "Zoom Out";
            this.mnuZoomOutChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuZoomOutChart_Click);
            this.mnuScrollLeft.Properties.Text = "Scroll Left";
            this.mnuScrollLeft.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuScrollLeft_Click);
            this.mnuScrollRight.Properties.Text = "Scroll Right";
            this.mnuScrollRight.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuScrollRight_Click);
            this.mnuTemplateChart.Properties.Text = "Template";
            this.mnuTemplateChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuTemplateChart_Click);
            this.mnuRemoveDraw.Properties.Text = "Delete Drawings";
            this.mnuRemoveDraw.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuRemoveDraw_Click);
            // 
            // ctxChart
            // 
            this.ctxChart.Name = "ctxChart";
            this.ctxChart.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.menuCrossHair,
            this.mnuOHLChover,
            this.mnuZoomSelectedRegion,
            this.mnucHorzLine,
            this.mnuVertLine,
            this.mnuDaySeperator,
            this.mnuVolume,
            this.mnuPivot,
            this.mnuViewToolBar,
            this.mnuConsensusReport});
            this.menuCrossHair.Properties.Text = "Cross Hair";
            this.menuCrossHair.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.menuCrossHair_Click);
            this.mnuOHLChover.Properties.Text = "Data Box";
            this.mnuOHLChover.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuOHLChover_Click);
            this.mnuZoomSelectedRegion.Properties.Text = "Zoom Selected Region";
            this.mnuZoomSelectedRegion.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuZoomSelectedRegion_Click);
            this.mnucHorzLine.Properties.Text = "Horizontal Line";
            this.mnucHorzLine.Properties.BeginGroup = true;
            this.mnucHorzLine.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnucHorzLine_Click);
            this.mnuVertLine.Properties.Text = "Vertical Line";
            this.mnuVertLine.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnucVertLine_Click);
            this.mnuDaySeperator.Properties.Text = "Day Separator";
            this.mnuDaySeperator.Properties.BeginGroup = true;
            this.mnuDaySeperator.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuDaySeperator_Click);
            this.mnuVolume.Properties.Text = "Volume Panel";
            this.mnuVolume.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuVolume_Click);
            this.mnuPivot.Properties.Text = "Pivot Lines";
            this.mnuPivot.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.mnuBasicPivot,
            this.mnuCamarillaPivot,
            this.mnuFibonacciPivot,
            this.mnuWoodiePivot});
            this.mnuBasicPivot.Properties.Text = "Basic";
            this.mnuBasicPivot.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuBasicPivot_Click);
            this.mnuCamarillaPivot.Properties.Text = "Camarilla";
            this.mnuCamarillaPivot.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuCamarillaPivot_Click);
            this.mnuFibonacciPivot.Properties.Text = "Fibonacci";
            this.mnuFibonacciPivot.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuFibonacciPivot_Click);
            this.mnuWoodiePivot.Properties.Text = "Woodie";
            this.mnuWoodiePivot.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuWoodiePivot_Click);
            this.mnuViewToolBar.Properties.Text = "Toolbar";
            this.mnuViewToolBar.Properties.BeginGroup = true;
            this.mnuViewToolBar.Checked = true;
            this.mnuViewToolBar.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuViewToolBar_Click);
            this.mnuConsensusReport.Properties.Text = "Consensus Report...";
            this.mnuConsensusReport.Properties.BeginGroup = true;
            this.mnuConsensusReport.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.mnuConsensusReport_Click);
            // 
            // cboIntervalFrames
            // 
            this.cboIntervalFrames.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboIntervalFrames.Items.AddRange(new object[] {
            "1M",
            "2M",
            "3M",
            "5M",
            "10M",
            "15M",
            "30M",
            "1H",
            "2H",
            "3H",
            "Day",
            "Wkl",
            "Mo"});
            this.cboIntervalFrames.Location = new System.Drawing.Point(40, 27);
            this.cboIntervalFrames.Name = "cboIntervalFrames";
            this.cboIntervalFrames.Size = new System.Drawing.Size(60, 21);
            this.cboIntervalFrames.Visible = false;
            this.cboIntervalFrames.DropDownClosed += new System.EventHandler(this.cboIntervalFrames_DropDownClosed);
            this.cboIntervalFrames.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboDaysChart_KeyDown);
            // 
            // cboDaysChart
            // 
            this.cboDaysChart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDaysChart.Location = new System.Drawing.Point(90, 27);
            this.cboDaysChart.Name = "cboDaysChart";
            this.cboDaysChart.Size = new System.Drawing.Size(60, 21);
            this.cboDaysChart.Visible = false;
            this.cboDaysChart.DropDownClosed += new System.EventHandler(this.cboDaysChart_DropDownClosed);
            this.cboDaysChart.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cboDaysChart_KeyDown);
            // 
            // cboTechnicalAnalysis
            // 
            this.cboTechnicalAnalysis.Location = new System.Drawing.Point(190, 27);
            this.cboTechnicalAnalysis.Name = "cboTechnicalAnalysis";
            this.cboTechnicalAnalysis.Size = new System.Drawing.Size(180, 21);
            this.cboTechnicalAnalysis.Visible = false;
            this.cboTechnicalAnalysis.DropDownClosed += new System.EventHandler(this.cboTechnicalAnalysis_DropDownClosed);
            // 
            // cboPriceStyleChart
            // 
            this.cboPriceStyleChart.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPriceStyleChart.Items.AddRange(new object[] {
            "Line Chart",
            "Bar Chart",
            "Candle Chart",
            "Candle Volume",
            "EquiVolume",
            "EquiVolume Shadow",
            "Heikin Ashi",
            "Kagi",
            "Point & Figure",
            "Renko",
            "Three Line Break"});
            this.cboPriceStyleChart.Location = new System.Drawing.Point(140, 27);
            this.cboPriceStyleChart.Name = "cboPriceStyleChart";
            this.cboPriceStyleChart.Size = new System.Drawing.Size(130, 21);
            this.cboPriceStyleChart.Visible = false;
            this.cboPriceStyleChart.DropDownClosed += new System.EventHandler(this.cboPriceStyleChart_DropDownClosed);
            // 
            // ohlcText
            // 
            this.ohlcText.AutoSize = true;
            this.ohlcText.BackColor = System.Drawing.Color.Transparent;
            this.ohlcText.Location = new System.Drawing.Point(4, 30);
            this.ohlcText.Name = "ohlcText";
            this.ohlcText.Size = new System.Drawing.Size(0, 13);
            this.ohlcText.Visible = false;
            // 
            // QuickOrderNPanel
            // 
            this.QuickOrderNPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.QuickOrderNPanel.Controls.Add(this.lblQuickQty);
            this.QuickOrderNPanel.Controls.Add(this.txtQuickQty);
            this.QuickOrderNPanel.Controls.Add(this.btnQuickBuy);
            this.QuickOrderNPanel.Controls.Add(this.btnQuickSell);
            this.QuickOrderNPanel.Location = new System.Drawing.Point(560, 28);
            this.QuickOrderNPanel.Name = "QuickOrderNPanel";
            this.QuickOrderNPanel.Size = new System.Drawing.Size(170, 28);
            this.QuickOrderNPanel.Visible = false;
            this.lblQuickQty.AutoSize = true;
            this.lblQuickQty.Location = new System.Drawing.Point(2, 7);
            this.lblQuickQty.Name = "lblQuickQty";
            this.lblQuickQty.Size = new System.Drawing.Size(26, 13);
            this.lblQuickQty.Text = "Qty";
            this.txtQuickQty.Location = new System.Drawing.Point(30, 3);
            this.txtQuickQty.Name = "txtQuickQty";
            this.txtQuickQty.Size = new System.Drawing.Size(50, 20);
            this.txtQuickQty.Text = "1";
            this.btnQuickBuy.BackColor = System.Drawing.Color.RoyalBlue;
            this.btnQuickBuy.ForeColor = System.Drawing.Color.White;
            this.btnQuickBuy.Location = new System.Drawing.Point(84, 2);
            this.btnQuickBuy.Name = "btnQuickBuy";
            this.btnQuickBuy.Size = new System.Drawing.Size(40, 23);
            this.btnQuickBuy.Text = "Buy";
            this.btnQuickBuy.UseVisualStyleBackColor = false;
            this.btnQuickBuy.Click += new System.EventHandler(this.btnQuickBuy_Click);
            this.btnQuickSell.BackColor = System.Drawing.Color.Firebrick;
            this.btnQuickSell.ForeColor = System.Drawing.Color.White;
            this.btnQuickSell.Location = new System.Drawing.Point(126, 2);
            this.btnQuickSell.Name = "btnQuickSell";
            this.btnQuickSell.Size = new System.Drawing.Size(40, 23);
            this.btnQuickSell.Text = "Sell";
            this.btnQuickSell.UseVisualStyleBackColor = false;
            this.btnQuickSell.Click += new System.EventHandler(this.btnQuickSell_Click);
            // 
            // timerRefresh
            // 
            this.timerRefresh.Interval = 1000;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // ctlChart
            // 
            this.Controls.Add(this.cboIntervalFrames);
            this.Controls.Add(this.cboDaysChart);
            this.Controls.Add(this.cboTechnicalAnalysis);
            this.Controls.Add(this.cboPriceStyleChart);
            this.Controls.Add(this.ohlcText);
            this.Controls.Add(this.QuickOrderNPanel);
            this.Controls.Add(this.StockChartX1);
            this.Controls.Add(this.ToolbarChartMenu);
            this.Name = "ctlChart";
            this.Size = new System.Drawing.Size(800, 500);
            ((System.ComponentModel.ISupportInitialize)(this.StockChartX1)).EndInit();
            this.QuickOrderNPanel.ResumeLayout(false);
            this.QuickOrderNPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
