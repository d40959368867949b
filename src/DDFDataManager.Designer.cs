
namespace GALNOTIA
{
    partial class DDFDataManager
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SplitContainer1 = new System.Windows.Forms.SplitContainer();
            this.m_MenuToolbar = new Nevron.UI.WinForm.Controls.NDockingToolbar();
            this.cmdSave = new Nevron.UI.WinForm.Controls.NCommand();
            this.cmdOpen = new Nevron.UI.WinForm.Controls.NCommand();
            this.cmdChart = new Nevron.UI.WinForm.Controls.NCommand();
            this.btnSearch = new Nevron.UI.WinForm.Controls.NCommand();
            this.cmdAdd = new Nevron.UI.WinForm.Controls.NCommand();
            this.symPanel = new System.Windows.Forms.Panel();
            this.cboExng = new System.Windows.Forms.ComboBox();
            this.cboNormOrSpread = new System.Windows.Forms.ComboBox();
            this.cboInstName = new System.Windows.Forms.ComboBox();
            this.cboSymbol = new System.Windows.Forms.ComboBox();
            this.cboExpiry = new System.Windows.Forms.ComboBox();
            this.cboType = new System.Windows.Forms.ComboBox();
            this.cboStrike = new System.Windows.Forms.ComboBox();
            this.cboTrdSymbol = new System.Windows.Forms.ComboBox();
            this.m_MenuToolbar1 = new Nevron.UI.WinForm.Controls.NToolbar();
            this.dgvPrices = new Nevron.UI.WinForm.Controls.NDataGridView();
            this.TradingSymbol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ChangePercentage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Chart = new GALNOTIA.DataGridViewTickChartColumn();
            this.Last = new GALNOTIA.DataGridViewTextBoxColorColumn();
            this.BidSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Bid = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Ask = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AskSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LTQ = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Open = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.High = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Low = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PrevClose = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Volume = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OpenInterest = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Symbol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SeriesExpiry = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.StrikePrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AverageTradePrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TotalBidQty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TotalAskQty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExpiryDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InstrumentName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Exchange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UpperCktPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LowerCktPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Token = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Market = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OptionType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LotQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lastTradeDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lastTradeTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lastUpdateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.movingAvgPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.netChange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OutputWindow1 = new GALNOTIA.OutputWindow();
            this.m_ContextMenuStrip = new Nevron.UI.WinForm.Controls.NContextMenu(this.components);
            this.ctmBuy = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmSell = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmCoverOrder = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmCoverOrderBuy = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmCoverOrderSell = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmBracketOrder = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmBracketOrderBuy = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmBracketOrderSell = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmSpreadOrder = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmSpread2LegOrder = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmBuy2LegOrder = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmSell2LegOrder = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmSpread3LegOrder = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmBuy3LegOrder = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmSell3LegOrder = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmAfterMarketOrder = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmAfterMarketOrderBuy = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmAfterMarketOrderSell = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmOrderBook = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmTradeBook = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmPosition = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmDemat = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmAccounts = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmSnapQuote = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmScripProperty = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmCharts = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmBasicAlert = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmLinktoexcel = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmRemove = new Nevron.UI.WinForm.Controls.NCommand();
            this.m_ImgList = new System.Windows.Forms.ImageList(this.components);
            this.velviviaThemeImageList = new System.Windows.Forms.ImageList(this.components);
            this.defaultImageList = new System.Windows.Forms.ImageList(this.components);
            this.silverImageList = new System.Windows.Forms.ImageList(this.components);
            this.blueImageList = new System.Windows.Forms.ImageList(this.components);
            this.Timer1 = new System.Windows.Forms.Timer(this.components);
            this.tmrUpdate = new System.Windows.Forms.Timer(this.components);
            this.ToolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer1)).BeginInit();
            this.SplitContainer1.Panel1.SuspendLayout();
            this.SplitContainer1.Panel2.SuspendLayout();
            this.SplitContainer1.SuspendLayout();
            this.symPanel.SuspendLayout();
            this.dgvPrices.BeginInit();
            this.SuspendLayout();
            this.SplitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.SplitContainer1.Location = new System.Drawing.Point(0, 0);
            this.SplitContainer1.Name = "SplitContainer1";
            this.SplitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.SplitContainer1.Panel1.Controls.Add(this.dgvPrices);
            this.SplitContainer1.Panel1.Controls.Add(this.symPanel);
            this.SplitContainer1.Panel1.Controls.Add(this.m_MenuToolbar);
            this.SplitContainer1.Panel2.Controls.Add(this.OutputWindow1);
            this.SplitContainer1.Size = new System.Drawing.Size(1000, 560);
            this.SplitContainer1.SplitterDistance = 400;
            this.SplitContainer1.TabIndex = 0;
            this.SplitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.SplitContainer1_SplitterMoved);
            this.m_MenuToolbar.Enabled = false;
            this.m_MenuToolbar.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_MenuToolbar.ImageList = this.velviviaThemeImageList;
            this.m_MenuToolbar.Location = new System.Drawing.Point(0, 0);
            this.m_MenuToolbar.Name = "m_MenuToolbar";
            this.m_MenuToolbar.Size = new System.Drawing.Size(1000, 27);
            this.m_MenuToolbar.TabIndex = 0;
            this.m_MenuToolbar.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.cmdSave,
            this.cmdOpen,
            this.cmdChart,
            this.btnSearch});
            this.cmdSave.Properties.Text = "Save";
            this.cmdSave.Properties.TooltipText = "Save workspace";
            this.cmdSave.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.cmdSave_Click);
            this.cmdOpen.Properties.Text = "Open";
            this.cmdOpen.Properties.TooltipText = "Open saved workspace";
            this.cmdOpen.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.cmdOpen_Click);
            this.cmdChart.Properties.Text = "Chart";
            this.cmdChart.Properties.TooltipText = "Chart of the selected symbol";
            this.cmdChart.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.cmdChart_Click);
            this.btnSearch.Properties.Text = "Find";
            this.btnSearch.Properties.TooltipText = "Find symbol";
            this.btnSearch.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.btnSearch_Click);
            this.symPanel.Controls.Add(this.m_MenuToolbar1);
            this.symPanel.Controls.Add(this.cboTrdSymbol);
            this.symPanel.Controls.Add(this.cboStrike);
            this.symPanel.Controls.Add(this.cboType);
            this.symPanel.Controls.Add(this.cboExpiry);
            this.symPanel.Controls.Add(this.cboSymbol);
            this.symPanel.Controls.Add(this.cboInstName);
            this.symPanel.Controls.Add(this.cboNormOrSpread);
            this.symPanel.Controls.Add(this.cboExng);
            this.symPanel.Enabled = false;
            this.symPanel.Location = new System.Drawing.Point(215, 0);
            this.symPanel.Name = "symPanel";
            this.symPanel.Size = new System.Drawing.Size(781, 27);
            this.symPanel.TabIndex = 1;
            this.cboExng.DropDownWidth = 91;
            this.cboExng.FormattingEnabled = true;
            this.cboExng.Location = new System.Drawing.Point(0, 2);
            this.cboExng.Name = "cboExng";
            this.cboExng.Size = new System.Drawing.Size(60, 21);
            this.cboExng.TabIndex = 0;
            this.cboExng.SelectedIndexChanged += new System.EventHandler(this.cboExng_SelectedIndexChanged);
            this.cboNormOrSpread.DropDownWidth = 91;
            this.cboNormOrSpread.FormattingEnabled = true;
            this.cboNormOrSpread.Location = new System.Drawing.Point(62, 2);
            this.cboNormOrSpread.Name = "cboNormOrSpread";
            this.cboNormOrSpread.Size = new System.Drawing.Size(80, 21);
            this.cboNormOrSpread.TabIndex = 1;
            this.cboNormOrSpread.SelectedIndexChanged += new System.EventHandler(this.cboNormOrSpread_SelectedIndexChanged);
            this.cboInstName.DropDownWidth = 91;
            this.cboInstName.FormattingEnabled = true;
            this.cboInstName.Location = new System.Drawing.Point(144, 2);
            this.cboInstName.Name = "cboInstName";
            this.cboInstName.Size = new System.Drawing.Size(80, 21);
            this.cboInstName.TabIndex = 2;
            this.cboInstName.SelectedIndexChanged += new System.EventHandler(this.cboInstName_SelectedIndexChanged);
            this.cboSymbol.DropDownWidth = 110;
            this.cboSymbol.FormattingEnabled = true;
            this.cboSymbol.Location = new System.Drawing.Point(226, 2);
            this.cboSymbol.Name = "cboSymbol";
            this.cboSymbol.Size = new System.Drawing.Size(110, 21);
            this.cboSymbol.TabIndex = 3;
            this.cboSymbol.SelectedIndexChanged += new System.EventHandler(this.cboSymbol_SelectedIndexChanged);
            this.cboSymbol.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cboSymbol_KeyPress);
            this.cboExpiry.DropDownWidth = 91;
            this.cboExpiry.FormattingEnabled = true;
            this.cboExpiry.Location = new System.Drawing.Point(338, 2);
            this.cboExpiry.Name = "cboExpiry";
            this.cboExpiry.Size = new System.Drawing.Size(80, 21);
            this.cboExpiry.TabIndex = 4;
            this.cboExpiry.SelectedIndexChanged += new System.EventHandler(this.cboExpiry_SelectedIndexChanged);
            this.cboType.DropDownWidth = 91;
            this.cboType.FormattingEnabled = true;
            this.cboType.Items.AddRange(new object[] {
            "CE",
            "PE"});
            this.cboType.Location = new System.Drawing.Point(420, 2);
            this.cboType.Name = "cboType";
            this.cboType.Size = new System.Drawing.Size(50, 21);
            this.cboType.TabIndex = 5;
            this.cboType.SelectedIndexChanged += new System.EventHandler(this.cboType_SelectedIndexChanged);
            this.cboStrike.DropDownWidth = 91;
            this.cboStrike.FormattingEnabled = true;
            this.cboStrike.Location = new System.Drawing.Point(472, 2);
            this.cboStrike.Name = "cboStrike";
            this.cboStrike.Size = new System.Drawing.Size(75, 21);
            this.cboStrike.TabIndex = 6;
            this.cboStrike.SelectedIndexChanged += new System.EventHandler(this.cboStrike_SelectedIndexChanged);
            this.cboTrdSymbol.DropDownWidth = 170;
            this.cboTrdSymbol.FormattingEnabled = true;
            this.cboTrdSymbol.Location = new System.Drawing.Point(549, 2);
            this.cboTrdSymbol.Name = "cboTrdSymbol";
            this.cboTrdSymbol.Size = new System.Drawing.Size(170, 21);
            this.cboTrdSymbol.TabIndex = 7;
            this.m_MenuToolbar1.AutoSize = false;
            this.m_MenuToolbar1.Dock = System.Windows.Forms.DockStyle.None;
            this.m_MenuToolbar1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_MenuToolbar1.Location = new System.Drawing.Point(721, 0);
            this.m_MenuToolbar1.Name = "m_MenuToolbar1";
            this.m_MenuToolbar1.Size = new System.Drawing.Size(58, 27);
            this.m_MenuToolbar1.TabIndex = 8;
            this.m_MenuToolbar1.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.cmdAdd});
            this.cmdAdd.Properties.Text = "Add";
            this.cmdAdd.Properties.TooltipText = "Add the trading symbol (Enter)";
            this.cmdAdd.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.cmdAdd_Click);
            this.dgvPrices.AllowDrop = true;
            this.dgvPrices.AllowUserToAddRows = false;
            this.dgvPrices.AllowUserToDeleteRows = false;
            this.dgvPrices.AllowUserToOrderColumns = true;
            this.dgvPrices.AllowUserToResizeRows = false;
            this.dgvPrices.BackgroundColor = System.Drawing.Color.White;
            this.dgvPrices.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvPrices.ColumnHeadersHeight = 24;
            this.dgvPrices.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.TradingSymbol,
            this.ChangePercentage,
            this.Chart,
            this.Last,
            this.BidSize,
            this.Bid,
            this.Ask,
            this.AskSize,
            this.LTQ,
            this.Open,
            this.High,
            this.Low,
            this.PrevClose,
            this.Volume,
            this.OpenInterest,
            this.Symbol,
            this.SeriesExpiry,
            this.StrikePrice,
            this.AverageTradePrice,
            this.TotalBidQty,
            this.TotalAskQty,
            this.ExpiryDate,
            this.InstrumentName,
            this.Exchange,
            this.UpperCktPrice,
            this.LowerCktPrice,
            this.Token,
            this.Market,
            this.OptionType,
            this.LotQuantity,
            this.lastTradeDate,
            this.lastTradeTime,
            this.lastUpdateTime,
            this.movingAvgPrice,
            this.netChange});
            this.dgvPrices.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvPrices.Enabled = false;
            this.dgvPrices.Location = new System.Drawing.Point(0, 27);
            this.dgvPrices.MultiSelect = false;
            this.dgvPrices.Name = "dgvPrices";
            this.dgvPrices.ReadOnly = true;
            this.dgvPrices.RowHeadersVisible = false;
            this.dgvPrices.RowTemplate.Height = 22;
            this.dgvPrices.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvPrices.Size = new System.Drawing.Size(1000, 373);
            this.dgvPrices.TabIndex = 2;
            this.dgvPrices.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvPrices_CellClick);
            this.dgvPrices.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvPrices_CellDoubleClick);
            this.dgvPrices.SortCompare += new System.Windows.Forms.DataGridViewSortCompareEventHandler(this.dgvPrices_SortCompare);
            this.dgvPrices.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dgvPrices_KeyUp);
            this.TradingSymbol.HeaderText = "Trading symbol";
            this.TradingSymbol.Name = "TradingSymbol";
            this.TradingSymbol.ReadOnly = true;
            this.TradingSymbol.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.TradingSymbol.Width = 130;
            this.ChangePercentage.HeaderText = "% Change";
            this.ChangePercentage.Name = "ChangePercentage";
            this.ChangePercentage.ReadOnly = true;
            this.ChangePercentage.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.ChangePercentage.Width = 70;
            this.Chart.HeaderText = "Chart";
            this.Chart.Name = "Chart";
            this.Chart.ReadOnly = true;
            this.Chart.Width = 90;
            this.Last.HeaderText = "LTP";
            this.Last.Name = "Last";
            this.Last.ReadOnly = true;
            this.Last.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Last.Width = 80;
            this.BidSize.HeaderText = "Bid qty";
            this.BidSize.Name = "BidSize";
            this.BidSize.ReadOnly = true;
            this.BidSize.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.BidSize.Width = 70;
            this.Bid.HeaderText = "Bid";
            this.Bid.Name = "Bid";
            this.Bid.ReadOnly = true;
            this.Bid.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Bid.Width = 80;
            this.Ask.HeaderText = "Ask";
            this.Ask.Name = "Ask";
            this.Ask.ReadOnly = true;
            this.Ask.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Ask.Width = 80;
            this.AskSize.HeaderText = "Ask qty";
            this.AskSize.Name = "AskSize";
            this.AskSize.ReadOnly = true;
            this.AskSize.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.AskSize.Width = 70;
            this.LTQ.HeaderText = "LTQ";
            this.LTQ.Name = "LTQ";
            this.LTQ.ReadOnly = true;
            this.LTQ.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.LTQ.Width = 60;
            this.Open.HeaderText = "Open";
            this.Open.Name = "Open";
            this.Open.ReadOnly = true;
            this.Open.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Open.Width = 80;
            this.High.HeaderText = "High";
            this.High.Name = "High";
            this.High.ReadOnly = true;
            this.High.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.High.Width = 80;
            this.Low.HeaderText = "Low";
            this.Low.Name = "Low";
            this.Low.ReadOnly = true;
            this.Low.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Low.Width = 80;
            this.PrevClose.HeaderText = "Prev close";
            this.PrevClose.Name = "PrevClose";
            this.PrevClose.ReadOnly = true;
            this.PrevClose.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.PrevClose.Width = 80;
            this.Volume.HeaderText = "Volume";
            this.Volume.Name = "Volume";
            this.Volume.ReadOnly = true;
            this.Volume.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Volume.Width = 90;
            this.OpenInterest.HeaderText = "Open interest";
            this.OpenInterest.Name = "OpenInterest";
            this.OpenInterest.ReadOnly = true;
            this.OpenInterest.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.OpenInterest.Width = 90;
            this.Symbol.HeaderText = "Symbol";
            this.Symbol.Name = "Symbol";
            this.Symbol.ReadOnly = true;
            this.Symbol.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Symbol.Width = 100;
            this.SeriesExpiry.HeaderText = "Series/Expiry";
            this.SeriesExpiry.Name = "SeriesExpiry";
            this.SeriesExpiry.ReadOnly = true;
            this.SeriesExpiry.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.SeriesExpiry.Width = 90;
            this.StrikePrice.HeaderText = "Strike price";
            this.StrikePrice.Name = "StrikePrice";
            this.StrikePrice.ReadOnly = true;
            this.StrikePrice.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.StrikePrice.Width = 80;
            this.AverageTradePrice.HeaderText = "ATP";
            this.AverageTradePrice.Name = "AverageTradePrice";
            this.AverageTradePrice.ReadOnly = true;
            this.AverageTradePrice.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.AverageTradePrice.Width = 80;
            this.TotalBidQty.HeaderText = "Total bid qty";
            this.TotalBidQty.Name = "TotalBidQty";
            this.TotalBidQty.ReadOnly = true;
            this.TotalBidQty.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.TotalBidQty.Width = 90;
            this.TotalAskQty.HeaderText = "Total ask qty";
            this.TotalAskQty.Name = "TotalAskQty";
            this.TotalAskQty.ReadOnly = true;
            this.TotalAskQty.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.TotalAskQty.Width = 90;
            this.ExpiryDate.HeaderText = "Expiry date";
            this.ExpiryDate.Name = "ExpiryDate";
            this.ExpiryDate.ReadOnly = true;
            this.ExpiryDate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.ExpiryDate.Width = 90;
            this.InstrumentName.HeaderText = "Instrument name";
            this.InstrumentName.Name = "InstrumentName";
            this.InstrumentName.ReadOnly = true;
            this.InstrumentName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.InstrumentName.Width = 100;
            this.Exchange.HeaderText = "Exchange";
            this.Exchange.Name = "Exchange";
            this.Exchange.ReadOnly = true;
            this.Exchange.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Exchange.Width = 70;
            this.UpperCktPrice.HeaderText = "Upper circuit";
            this.UpperCktPrice.Name = "UpperCktPrice";
            this.UpperCktPrice.ReadOnly = true;
            this.UpperCktPrice.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.UpperCktPrice.Width = 85;
            this.LowerCktPrice.HeaderText = "Lower circuit";
            this.LowerCktPrice.Name = "LowerCktPrice";
            this.LowerCktPrice.ReadOnly = true;
            this.LowerCktPrice.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.LowerCktPrice.Width = 85;
            this.Token.HeaderText = "Token";
            this.Token.Name = "Token";
            this.Token.ReadOnly = true;
            this.Token.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Token.Visible = false;
            this.Token.Width = 70;
            this.Market.HeaderText = "Market type";
            this.Market.Name = "Market";
            this.Market.ReadOnly = true;
            this.Market.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Market.Width = 80;
            this.OptionType.HeaderText = "Option type";
            this.OptionType.Name = "OptionType";
            this.OptionType.ReadOnly = true;
            this.OptionType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.OptionType.Width = 75;
            this.LotQuantity.HeaderText = "Lot qty";
            this.LotQuantity.Name = "LotQuantity";
            this.LotQuantity.ReadOnly = true;
            this.LotQuantity.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.LotQuantity.Width = 65;
            this.lastTradeDate.HeaderText = "Last trade date";
            this.lastTradeDate.Name = "lastTradeDate";
            this.lastTradeDate.ReadOnly = true;
            this.lastTradeDate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.lastTradeDate.Width = 95;
            this.lastTradeTime.HeaderText = "Last trade time";
            this.lastTradeTime.Name = "lastTradeTime";
            this.lastTradeTime.ReadOnly = true;
            this.lastTradeTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.lastTradeTime.Width = 95;
            this.lastUpdateTime.HeaderText = "Time";
            this.lastUpdateTime.Name = "lastUpdateTime";
            this.lastUpdateTime.ReadOnly = true;
            this.lastUpdateTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.lastUpdateTime.Width = 130;
            this.movingAvgPrice.HeaderText = "Predictive price";
            this.movingAvgPrice.Name = "movingAvgPrice";
            this.movingAvgPrice.ReadOnly = true;
            this.movingAvgPrice.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.movingAvgPrice.Width = 100;
            this.netChange.HeaderText = "Net change";
            this.netChange.Name = "netChange";
            this.netChange.ReadOnly = true;
            this.netChange.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.netChange.Width = 80;
            this.OutputWindow1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.OutputWindow1.Location = new System.Drawing.Point(0, 0);
            this.OutputWindow1.Name = "OutputWindow1";
            this.OutputWindow1.Size = new System.Drawing.Size(880, 150);
            this.OutputWindow1.TabIndex = 0;
            this.OutputWindow1.HyperLinkClick += new System.EventHandler<Nevron.UI.WinForm.Controls.NHyperLinkEventArgs>(this.Content_HyperLinkClick);
            this.m_ContextMenuStrip.Name = "m_ContextMenuStrip";
            this.m_ContextMenuStrip.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.ctmBuy,
            this.ctmSell,
            this.ctmCoverOrder,
            this.ctmBracketOrder,
            this.ctmSpreadOrder,
            this.ctmAfterMarketOrder,
            this.ctmOrderBook,
            this.ctmTradeBook,
            this.ctmPosition,
            this.ctmDemat,
            this.ctmAccounts,
            this.ctmSnapQuote,
            this.ctmScripProperty,
            this.ctmCharts,
            this.ctmBasicAlert,
            this.ctmLinktoexcel,
            this.ctmRemove});
            this.ctmBuy.Properties.Text = "Buy";
            this.ctmBuy.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmBuy_Click);
            this.ctmSell.Properties.Text = "Sell";
            this.ctmSell.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmSell_Click);
            this.ctmCoverOrder.Properties.Text = "Cover Order";
            this.ctmCoverOrder.Properties.BeginGroup = true;
            this.ctmCoverOrder.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.ctmCoverOrderBuy,
            this.ctmCoverOrderSell});
            this.ctmCoverOrderBuy.Properties.Text = "Buy";
            this.ctmCoverOrderBuy.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmCoverOrderBuy_Click);
            this.ctmCoverOrderSell.Properties.Text = "Sell";
            this.ctmCoverOrderSell.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmCoverOrderSell_Click);
            this.ctmBracketOrder.Properties.Text = "Bracket Order";
            this.ctmBracketOrder.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.ctmBracketOrderBuy,
            this.ctmBracketOrderSell});
            this.ctmBracketOrderBuy.Properties.Text = "Buy";
            this.ctmBracketOrderBuy.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmBracketOrderBuy_Click);
            this.ctmBracketOrderSell.Properties.Text = "Sell";
            this.ctmBracketOrderSell.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmBracketOrderSell_Click);
            this.ctmSpreadOrder.Properties.Text = "Spread Order";
            this.ctmSpreadOrder.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.ctmSpread2LegOrder,
            this.ctmSpread3LegOrder});
            this.ctmSpread2LegOrder.Properties.Text = "2 Leg";
            this.ctmSpread2LegOrder.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.ctmBuy2LegOrder,
            this.ctmSell2LegOrder});
            this.ctmBuy2LegOrder.Properties.Text = "Buy";
            this.ctmBuy2LegOrder.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctm2LegOrderBuy_Click);
            this.ctmSell2LegOrder.Properties.Text = "Sell";
            this.ctmSell2LegOrder.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctm2LegOrderSell_Click);
            this.ctmSpread3LegOrder.Properties.Text = "3 Leg";
            this.ctmSpread3LegOrder.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.ctmBuy3LegOrder,
            this.ctmSell3LegOrder});
            this.ctmBuy3LegOrder.Properties.Text = "Buy";
            this.ctmBuy3LegOrder.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctm3LegOrderBuy_Click);
            this.ctmSell3LegOrder.Properties.Text = "Sell";
            this.ctmSell3LegOrder.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctm3LegOrderSell_Click);
            this.ctmAfterMarketOrder.Properties.Text = "After Market Order";
            this.ctmAfterMarketOrder.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] {
            this.ctmAfterMarketOrderBuy,
            this.ctmAfterMarketOrderSell});
            this.ctmAfterMarketOrderBuy.Properties.Text = "Buy";
            this.ctmAfterMarketOrderBuy.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmAfterMarketOrderBuy_Click);
            this.ctmAfterMarketOrderSell.Properties.Text = "Sell";
            this.ctmAfterMarketOrderSell.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmAfterMarketOrderSell_Click);
            this.ctmOrderBook.Properties.Text = "Order Book";
            this.ctmOrderBook.Properties.BeginGroup = true;
            this.ctmOrderBook.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmOrderBook_Click);
            this.ctmTradeBook.Properties.Text = "Trade Book";
            this.ctmTradeBook.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmTradeBook_Click);
            this.ctmPosition.Properties.Text = "Positions";
            this.ctmPosition.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmPosition_Click);
            this.ctmDemat.Properties.Text = "Demat Holdings";
            this.ctmDemat.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmDemat_Click);
            this.ctmAccounts.Properties.Text = "Cash Position";
            this.ctmAccounts.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmAccounts_Click);
            this.ctmSnapQuote.Properties.Text = "Snap Quote (F6)";
            this.ctmSnapQuote.Properties.BeginGroup = true;
            this.ctmSnapQuote.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmSnapQuote_Click);
            this.ctmScripProperty.Properties.Text = "Script Properties (Shift+F7)";
            this.ctmScripProperty.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmScripProperty_Click);
            this.ctmCharts.Properties.Text = "Chart (Shift+C)";
            this.ctmCharts.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmCharts_Click);
            this.ctmBasicAlert.Properties.Text = "Basic Alert";
            this.ctmBasicAlert.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmBasicAlert_Click);
            this.ctmLinktoexcel.Properties.Text = "Link to Excel (Ctrl+E)";
            this.ctmLinktoexcel.Properties.BeginGroup = true;
            this.ctmLinktoexcel.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmLinktoexcel_Click);
            this.ctmRemove.Properties.Text = "Remove (Del)";
            this.ctmRemove.Properties.BeginGroup = true;
            this.ctmRemove.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmRemove_Click);
            this.m_ImgList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.m_ImgList.ImageSize = new System.Drawing.Size(16, 16);
            this.velviviaThemeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.velviviaThemeImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.defaultImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.defaultImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.silverImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.silverImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.blueImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.blueImageList.ImageSize = new System.Drawing.Size(16, 16);
            this.Timer1.Interval = 1000;
            this.tmrUpdate.Interval = 500;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(34)))), ((int)(((byte)(34)))));
            this.Controls.Add(this.SplitContainer1);
            this.Name = "DDFDataManager";
            this.Size = new System.Drawing.Size(1000, 560);
            this.Load += new System.EventHandler(this.DDFDataManager_Load);
            this.Resize += new System.EventHandler(this.DDFDataManager_Resize);
            this.SplitContainer1.Panel1.ResumeLayout(false);
            this.SplitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SplitContainer1)).EndInit();
            this.SplitContainer1.ResumeLayout(false);
            this.symPanel.ResumeLayout(false);
            this.dgvPrices.EndInit();
            this.ResumeLayout(false);
        }
    }
}
