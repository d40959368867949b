namespace GALNOTIA.User_Controls
{
    partial class ctlHoldings
    {
        /// <summary>
        /// Stops listening to the feed before the panel goes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            DeregisterEvents();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.footerPanel = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.btnSquareoff = new Nevron.UI.WinForm.Controls.NButton();
            this.headerPanel = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.cboOptFut = new Nevron.UI.WinForm.Controls.NComboBox();
            this.cboProductType = new Nevron.UI.WinForm.Controls.NComboBox();
            this.cboExchange = new Nevron.UI.WinForm.Controls.NComboBox();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.timer2 = new System.Windows.Forms.Timer(this.components);
            this.tradeBookNStatusBar = new Nevron.UI.WinForm.Controls.NStatusBar();
            this.txtBuyQty = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.txtBuyValue = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.txtSellQty = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.txtSellValue = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.txtNetQty = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.txtNetValue = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.txtM2M = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.positionConvButton = new Nevron.UI.WinForm.Controls.NButton();
            this.AdminPositionDataGridView = new Nevron.UI.WinForm.Controls.NDataGridView();
            this.HoldingContextMenuStrip = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.ctmSquareOff = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmWriteToExcel = new Nevron.UI.WinForm.Controls.NCommand();
            this.btnSquareOffAll = new Nevron.UI.WinForm.Controls.NButton();
            this.nComboBoxDayNetWise = new Nevron.UI.WinForm.Controls.NComboBox();
            this.dayWiseNetWiseLabel = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.productlabel = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.OptFutLabel = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.segmentLabel = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.priceLabel = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.qtyLabel = new Nevron.UI.WinForm.Controls.NRichTextLabel();
            this.txtQuantity = new Nevron.UI.WinForm.Controls.NTextBox();
            this.txtPrice = new Nevron.UI.WinForm.Controls.NTextBox();
            this.squareoffMarketPriceChb = new Nevron.UI.WinForm.Controls.NCheckBox();
            this.squareoffQuantityChb = new Nevron.UI.WinForm.Controls.NCheckBox();
            this.squareoffLTPChb = new Nevron.UI.WinForm.Controls.NCheckBox();
            this.btnPosition = new Nevron.UI.WinForm.Controls.NButton();
            this.btnFilter = new Nevron.UI.WinForm.Controls.NButton();
            this.lblErrorMessage = new System.Windows.Forms.Label();
            this.PosHoldType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExchangeSeg = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.accountId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.productType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tradingSymbol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Series = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExpiryDate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NetBuyQty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.overallBuyAvgPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NetSellQty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.overallSellAvgPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NetQty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LastTradedPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PreviousClose = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Bep = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.MarkToMarket = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.percChange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NetBuyValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NetSellValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NetValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UnRealizedM2M = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RealizedM2M = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CfBuyQty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.CfSellQty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.token = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.AdminPositionDataGridView)).BeginInit();
            this.headerPanel.SuspendLayout();
            this.footerPanel.SuspendLayout();
            this.SuspendLayout();
            this.dayWiseNetWiseLabel.Location = new System.Drawing.Point(5, 6);
            this.dayWiseNetWiseLabel.Name = "dayWiseNetWiseLabel";
            this.dayWiseNetWiseLabel.Size = new System.Drawing.Size(62, 15);
            this.dayWiseNetWiseLabel.TabIndex = 20;
            this.dayWiseNetWiseLabel.Text = "Positions";
            this.dayWiseNetWiseLabel.AutoSize = true;
            this.nComboBoxDayNetWise.Location = new System.Drawing.Point(70, 3);
            this.nComboBoxDayNetWise.Name = "nComboBoxDayNetWise";
            this.nComboBoxDayNetWise.Size = new System.Drawing.Size(90, 21);
            this.nComboBoxDayNetWise.TabIndex = 0;
            this.nComboBoxDayNetWise.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.nComboBoxDayNetWise.Items.AddRange(new object[] {"NetWise", "DayWise"});
            this.nComboBoxDayNetWise.SelectedIndexChanged += new System.EventHandler(this.nComboBoxDayNetWise_SelectedIndexChanged);
            this.btnPosition.Location = new System.Drawing.Point(165, 2);
            this.btnPosition.Name = "btnPosition";
            this.btnPosition.Size = new System.Drawing.Size(70, 24);
            this.btnPosition.TabIndex = 1;
            this.btnPosition.Text = "Refresh";
            this.btnPosition.UseVisualStyleBackColor = true;
            this.btnPosition.Click += new System.EventHandler(this.btnPosition_Click);
            this.positionConvButton.Location = new System.Drawing.Point(240, 2);
            this.positionConvButton.Name = "positionConvButton";
            this.positionConvButton.Size = new System.Drawing.Size(70, 24);
            this.positionConvButton.TabIndex = 2;
            this.positionConvButton.Text = "Convert";
            this.positionConvButton.UseVisualStyleBackColor = true;
            this.positionConvButton.Click += new System.EventHandler(this.positionConvButton_Click);
            this.qtyLabel.Location = new System.Drawing.Point(330, 6);
            this.qtyLabel.Name = "qtyLabel";
            this.qtyLabel.Size = new System.Drawing.Size(28, 15);
            this.qtyLabel.TabIndex = 21;
            this.qtyLabel.Text = "Qty";
            this.qtyLabel.AutoSize = true;
            this.txtQuantity.Location = new System.Drawing.Point(360, 3);
            this.txtQuantity.Name = "txtQuantity";
            this.txtQuantity.Size = new System.Drawing.Size(60, 20);
            this.txtQuantity.TabIndex = 3;
            this.txtQuantity.Text = "";
            this.txtQuantity.Enabled = false;
            this.txtQuantity.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtQuantity_KeyPress);
            this.squareoffQuantityChb.Location = new System.Drawing.Point(425, 3);
            this.squareoffQuantityChb.Name = "squareoffQuantityChb";
            this.squareoffQuantityChb.Size = new System.Drawing.Size(70, 20);
            this.squareoffQuantityChb.TabIndex = 4;
            this.squareoffQuantityChb.Text = "Full qty";
            this.squareoffQuantityChb.Checked = true;
            this.squareoffQuantityChb.CheckedChanged += new System.EventHandler(this.squareoffQuantityChb_CheckedChanged);
            this.priceLabel.Location = new System.Drawing.Point(500, 6);
            this.priceLabel.Name = "priceLabel";
            this.priceLabel.Size = new System.Drawing.Size(33, 15);
            this.priceLabel.TabIndex = 22;
            this.priceLabel.Text = "Price";
            this.priceLabel.AutoSize = true;
            this.txtPrice.Location = new System.Drawing.Point(535, 3);
            this.txtPrice.Name = "txtPrice";
            this.txtPrice.Size = new System.Drawing.Size(70, 20);
            this.txtPrice.TabIndex = 5;
            this.txtPrice.Text = "";
            this.txtPrice.Enabled = false;
            this.squareoffMarketPriceChb.Location = new System.Drawing.Point(610, 3);
            this.squareoffMarketPriceChb.Name = "squareoffMarketPriceChb";
            this.squareoffMarketPriceChb.Size = new System.Drawing.Size(80, 20);
            this.squareoffMarketPriceChb.TabIndex = 6;
            this.squareoffMarketPriceChb.Text = "At market";
            this.squareoffMarketPriceChb.Checked = true;
            this.squareoffMarketPriceChb.CheckedChanged += new System.EventHandler(this.squareoffMarketPriceChb_CheckedChanged);
            this.squareoffLTPChb.Location = new System.Drawing.Point(695, 3);
            this.squareoffLTPChb.Name = "squareoffLTPChb";
            this.squareoffLTPChb.Size = new System.Drawing.Size(70, 20);
            this.squareoffLTPChb.TabIndex = 7;
            this.squareoffLTPChb.Text = "At LTP";
            this.squareoffLTPChb.CheckedChanged += new System.EventHandler(this.squareoffLTPChb_CheckedChanged);
            this.btnSquareoff.Location = new System.Drawing.Point(770, 2);
            this.btnSquareoff.Name = "btnSquareoff";
            this.btnSquareoff.Size = new System.Drawing.Size(80, 24);
            this.btnSquareoff.TabIndex = 8;
            this.btnSquareoff.Text = "Square off";
            this.btnSquareoff.UseVisualStyleBackColor = true;
            this.btnSquareoff.Click += new System.EventHandler(this.btnSquareoff_Click);
            this.btnSquareOffAll.Location = new System.Drawing.Point(855, 2);
            this.btnSquareOffAll.Name = "btnSquareOffAll";
            this.btnSquareOffAll.Size = new System.Drawing.Size(95, 24);
            this.btnSquareOffAll.TabIndex = 9;
            this.btnSquareOffAll.Text = "Square off all";
            this.btnSquareOffAll.UseVisualStyleBackColor = true;
            this.btnSquareOffAll.Click += new System.EventHandler(this.btnSquareOffAll_Click);
            this.segmentLabel.Location = new System.Drawing.Point(5, 32);
            this.segmentLabel.Name = "segmentLabel";
            this.segmentLabel.Size = new System.Drawing.Size(52, 15);
            this.segmentLabel.TabIndex = 23;
            this.segmentLabel.Text = "Segment";
            this.segmentLabel.AutoSize = true;
            this.cboExchange.Location = new System.Drawing.Point(60, 29);
            this.cboExchange.Name = "cboExchange";
            this.cboExchange.Size = new System.Drawing.Size(75, 21);
            this.cboExchange.TabIndex = 10;
            this.cboExchange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.productlabel.Location = new System.Drawing.Point(140, 32);
            this.productlabel.Name = "productlabel";
            this.productlabel.Size = new System.Drawing.Size(48, 15);
            this.productlabel.TabIndex = 24;
            this.productlabel.Text = "Product";
            this.productlabel.AutoSize = true;
            this.cboProductType.Location = new System.Drawing.Point(190, 29);
            this.cboProductType.Name = "cboProductType";
            this.cboProductType.Size = new System.Drawing.Size(80, 21);
            this.cboProductType.TabIndex = 11;
            this.cboProductType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboProductType.Items.AddRange(new object[] {"ALL", "CNC", "MIS", "NRML", "CO", "BO"});
            this.OptFutLabel.Location = new System.Drawing.Point(276, 32);
            this.OptFutLabel.Name = "OptFutLabel";
            this.OptFutLabel.Size = new System.Drawing.Size(50, 15);
            this.OptFutLabel.TabIndex = 25;
            this.OptFutLabel.Text = "Opt/Fut";
            this.OptFutLabel.AutoSize = true;
            this.OptFutLabel.Visible = false;
            this.cboOptFut.Location = new System.Drawing.Point(330, 29);
            this.cboOptFut.Name = "cboOptFut";
            this.cboOptFut.Size = new System.Drawing.Size(75, 21);
            this.cboOptFut.TabIndex = 12;
            this.cboOptFut.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboOptFut.Items.AddRange(new object[] {"ALL", "OPT", "FUT"});
            this.cboOptFut.Visible = false;
            this.btnFilter.Location = new System.Drawing.Point(276, 29);
            this.btnFilter.Name = "btnFilter";
            this.btnFilter.Size = new System.Drawing.Size(60, 24);
            this.btnFilter.TabIndex = 13;
            this.btnFilter.Text = "Filter";
            this.btnFilter.UseVisualStyleBackColor = true;
            this.btnFilter.Click += new System.EventHandler(this.btnFilter_Click);
            this.lblErrorMessage.Location = new System.Drawing.Point(420, 33);
            this.lblErrorMessage.Name = "lblErrorMessage";
            this.lblErrorMessage.Size = new System.Drawing.Size(500, 15);
            this.lblErrorMessage.TabIndex = 26;
            this.lblErrorMessage.Text = "";
            this.lblErrorMessage.AutoSize = true;
            this.lblErrorMessage.ForeColor = System.Drawing.Color.Red;
            this.headerPanel.Controls.Add(this.dayWiseNetWiseLabel);
            this.headerPanel.Controls.Add(this.nComboBoxDayNetWise);
            this.headerPanel.Controls.Add(this.btnPosition);
            this.headerPanel.Controls.Add(this.positionConvButton);
            this.headerPanel.Controls.Add(this.qtyLabel);
            this.headerPanel.Controls.Add(this.txtQuantity);
            this.headerPanel.Controls.Add(this.squareoffQuantityChb);
            this.headerPanel.Controls.Add(this.priceLabel);
            this.headerPanel.Controls.Add(this.txtPrice);
            this.headerPanel.Controls.Add(this.squareoffMarketPriceChb);
            this.headerPanel.Controls.Add(this.squareoffLTPChb);
            this.headerPanel.Controls.Add(this.btnSquareoff);
            this.headerPanel.Controls.Add(this.btnSquareOffAll);
            this.headerPanel.Controls.Add(this.segmentLabel);
            this.headerPanel.Controls.Add(this.cboExchange);
            this.headerPanel.Controls.Add(this.productlabel);
            this.headerPanel.Controls.Add(this.cboProductType);
            this.headerPanel.Controls.Add(this.OptFutLabel);
            this.headerPanel.Controls.Add(this.cboOptFut);
            this.headerPanel.Controls.Add(this.btnFilter);
            this.headerPanel.Controls.Add(this.lblErrorMessage);
            this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.headerPanel.Location = new System.Drawing.Point(0, 0);
            this.headerPanel.Name = "headerPanel";
            this.headerPanel.Size = new System.Drawing.Size(1024, 56);
            this.headerPanel.TabIndex = 0;
            this.AdminPositionDataGridView.AllowUserToAddRows = false;
            this.AdminPositionDataGridView.AllowUserToDeleteRows = false;
            this.AdminPositionDataGridView.AllowUserToResizeRows = false;
            this.AdminPositionDataGridView.BackgroundColor = System.Drawing.Color.White;
            this.AdminPositionDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.AdminPositionDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.PosHoldType,
            this.ExchangeSeg,
            this.accountId,
            this.productType,
            this.tradingSymbol,
            this.Series,
            this.ExpiryDate,
            this.NetBuyQty,
            this.overallBuyAvgPrice,
            this.NetSellQty,
            this.overallSellAvgPrice,
            this.NetQty,
            this.LastTradedPrice,
            this.PreviousClose,
            this.Bep,
            this.MarkToMarket,
            this.percChange,
            this.NetBuyValue,
            this.NetSellValue,
            this.NetValue,
            this.UnRealizedM2M,
            this.RealizedM2M,
            this.CfBuyQty,
            this.CfSellQty,
            this.token});
            this.AdminPositionDataGridView.ContextMenuStrip = this.HoldingContextMenuStrip;
            this.AdminPositionDataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.AdminPositionDataGridView.Location = new System.Drawing.Point(0, 56);
            this.AdminPositionDataGridView.Name = "AdminPositionDataGridView";
            this.AdminPositionDataGridView.ReadOnly = true;
            this.AdminPositionDataGridView.RowHeadersVisible = false;
            this.AdminPositionDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.AdminPositionDataGridView.Size = new System.Drawing.Size(1024, 470);
            this.AdminPositionDataGridView.TabIndex = 1;
            this.AdminPositionDataGridView.SelectionChanged += new System.EventHandler(this.AdminPositionDataGridView_SelectionChanged);
            this.PosHoldType.HeaderText = "Holding Type";
            this.PosHoldType.Name = "PosHoldType";
            this.PosHoldType.Width = 70;
            this.ExchangeSeg.HeaderText = "Segment";
            this.ExchangeSeg.Name = "ExchangeSeg";
            this.ExchangeSeg.Width = 60;
            this.accountId.HeaderText = "Account ID";
            this.accountId.Name = "accountId";
            this.accountId.Width = 75;
            this.productType.HeaderText = "Product";
            this.productType.Name = "productType";
            this.productType.Width = 60;
            this.tradingSymbol.HeaderText = "Trading symbol";
            this.tradingSymbol.Name = "tradingSymbol";
            this.tradingSymbol.Width = 150;
            this.Series.HeaderText = "Series";
            this.Series.Name = "Series";
            this.Series.Width = 55;
            this.ExpiryDate.HeaderText = "Expiry";
            this.ExpiryDate.Name = "ExpiryDate";
            this.ExpiryDate.Width = 75;
            this.NetBuyQty.HeaderText = "Buy qty";
            this.NetBuyQty.Name = "NetBuyQty";
            this.NetBuyQty.Width = 65;
            this.overallBuyAvgPrice.HeaderText = "Avg buy price";
            this.overallBuyAvgPrice.Name = "overallBuyAvgPrice";
            this.overallBuyAvgPrice.Width = 85;
            this.NetSellQty.HeaderText = "Sell qty";
            this.NetSellQty.Name = "NetSellQty";
            this.NetSellQty.Width = 65;
            this.overallSellAvgPrice.HeaderText = "Avg sell price";
            this.overallSellAvgPrice.Name = "overallSellAvgPrice";
            this.overallSellAvgPrice.Width = 85;
            this.NetQty.HeaderText = "Net qty";
            this.NetQty.Name = "NetQty";
            this.NetQty.Width = 65;
            this.LastTradedPrice.HeaderText = "LTP";
            this.LastTradedPrice.Name = "LastTradedPrice";
            this.LastTradedPrice.Width = 75;
            this.PreviousClose.HeaderText = "Prev close";
            this.PreviousClose.Name = "PreviousClose";
            this.PreviousClose.Width = 75;
            this.Bep.HeaderText = "BEP";
            this.Bep.Name = "Bep";
            this.Bep.Width = 75;
            this.MarkToMarket.HeaderText = "MTM";
            this.MarkToMarket.Name = "MarkToMarket";
            this.MarkToMarket.Width = 85;
            this.percChange.HeaderText = "% change";
            this.percChange.Name = "percChange";
            this.percChange.Width = 65;
            this.NetBuyValue.HeaderText = "Buy value";
            this.NetBuyValue.Name = "NetBuyValue";
            this.NetBuyValue.Width = 90;
            this.NetSellValue.HeaderText = "Sell value";
            this.NetSellValue.Name = "NetSellValue";
            this.NetSellValue.Width = 90;
            this.NetValue.HeaderText = "Net value";
            this.NetValue.Name = "NetValue";
            this.NetValue.Width = 90;
            this.UnRealizedM2M.HeaderText = "Unrealized M2M";
            this.UnRealizedM2M.Name = "UnRealizedM2M";
            this.UnRealizedM2M.Width = 90;
            this.UnRealizedM2M.Visible = false;
            this.RealizedM2M.HeaderText = "Realized M2M";
            this.RealizedM2M.Name = "RealizedM2M";
            this.RealizedM2M.Width = 90;
            this.RealizedM2M.Visible = false;
            this.CfBuyQty.HeaderText = "CF buy qty";
            this.CfBuyQty.Name = "CfBuyQty";
            this.CfBuyQty.Width = 70;
            this.CfSellQty.HeaderText = "CF sell qty";
            this.CfSellQty.Name = "CfSellQty";
            this.CfSellQty.Width = 70;
            this.token.HeaderText = "Token";
            this.token.Name = "token";
            this.token.Width = 60;
            this.token.Visible = false;
            this.ctmSquareOff.Properties.Text = "Square off";
            this.ctmSquareOff.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmSquareOff_Click);
            this.ctmWriteToExcel.Properties.Text = "Write to Excel";
            this.ctmWriteToExcel.Click += new Nevron.UI.WinForm.Controls.CommandEventHandler(this.ctmWriteToExcel_Click);
            this.HoldingContextMenuStrip.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] { this.ctmSquareOff, this.ctmWriteToExcel });
            this.tradeBookNStatusBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tradeBookNStatusBar.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {this.txtBuyQty, this.txtBuyValue, this.txtSellQty, this.txtSellValue, this.txtNetQty, this.txtNetValue, this.txtM2M});
            this.tradeBookNStatusBar.Name = "tradeBookNStatusBar";
            this.tradeBookNStatusBar.SizingGrip = false;
            this.tradeBookNStatusBar.TabIndex = 0;
            this.txtBuyQty.AutoSize = false;
            this.txtBuyQty.Name = "txtBuyQty";
            this.txtBuyQty.Size = new System.Drawing.Size(120, 17);
            this.txtBuyQty.Text = "BQ : 0";
            this.txtBuyQty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtBuyValue.AutoSize = false;
            this.txtBuyValue.Name = "txtBuyValue";
            this.txtBuyValue.Size = new System.Drawing.Size(160, 17);
            this.txtBuyValue.Text = "BV : 0.00";
            this.txtBuyValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtSellQty.AutoSize = false;
            this.txtSellQty.Name = "txtSellQty";
            this.txtSellQty.Size = new System.Drawing.Size(120, 17);
            this.txtSellQty.Text = "SQ : 0";
            this.txtSellQty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtSellValue.AutoSize = false;
            this.txtSellValue.Name = "txtSellValue";
            this.txtSellValue.Size = new System.Drawing.Size(160, 17);
            this.txtSellValue.Text = "SV : 0.00";
            this.txtSellValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtNetQty.AutoSize = false;
            this.txtNetQty.Name = "txtNetQty";
            this.txtNetQty.Size = new System.Drawing.Size(120, 17);
            this.txtNetQty.Text = "NQ : 0";
            this.txtNetQty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtNetValue.AutoSize = false;
            this.txtNetValue.Name = "txtNetValue";
            this.txtNetValue.Size = new System.Drawing.Size(160, 17);
            this.txtNetValue.Text = "NV : 0.00";
            this.txtNetValue.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtM2M.AutoSize = false;
            this.txtM2M.Name = "txtM2M";
            this.txtM2M.Size = new System.Drawing.Size(160, 17);
            this.txtM2M.Text = "M2M : 0.00";
            this.txtM2M.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.footerPanel.Controls.Add(this.tradeBookNStatusBar);
            this.footerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.footerPanel.Location = new System.Drawing.Point(0, 526);
            this.footerPanel.Name = "footerPanel";
            this.footerPanel.Size = new System.Drawing.Size(1024, 24);
            this.footerPanel.TabIndex = 2;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            this.timer2.Interval = 2000;
            this.timer2.Tick += new System.EventHandler(this.timer2_Tick);
            this.Controls.Add(this.AdminPositionDataGridView);
            this.Controls.Add(this.footerPanel);
            this.Controls.Add(this.headerPanel);
            this.Name = "ctlHoldings";
            this.Size = new System.Drawing.Size(1024, 550);
            this.Load += new System.EventHandler(this.ctlHoldings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.AdminPositionDataGridView)).EndInit();
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.footerPanel.ResumeLayout(false);
            this.footerPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
