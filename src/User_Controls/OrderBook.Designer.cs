namespace GALNOTIA.User_Controls
{
    partial class OrderBook
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.dgvPending = new GALNOTIA.ExpandableDataGridView.TreeGridView();
            this.footerPanel = new Nevron.UI.WinForm.Controls.NUIPanel();
            this.btnCancel = new Nevron.UI.WinForm.Controls.NButton();
            this.btnModify = new Nevron.UI.WinForm.Controls.NButton();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dgvCompleted = new GALNOTIA.ExpandableDataGridView.TreeGridView();
            this.btnRefresh = new Nevron.UI.WinForm.Controls.NButton();
            this.gboxPendingOrders = new Nevron.UI.WinForm.Controls.NGrouper();
            this.gboxCompleteOrders = new Nevron.UI.WinForm.Controls.NGrouper();
            this.CancelAllButton = new Nevron.UI.WinForm.Controls.NButton();
            this.ExitButton = new Nevron.UI.WinForm.Controls.NButton();
            this.ctmChooseColumn = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.chooseColumnsToolStripMenuItem = new Nevron.UI.WinForm.Controls.NCommand();
            this.nStatusBar1 = new Nevron.UI.WinForm.Controls.NStatusBar();
            this.txtBuyQty = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.txtBuyVal = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.txtSellQty = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.txtSellVal = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.txtNetQty = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.txtNetVal = new Nevron.UI.WinForm.Controls.NStatusBarPanel();
            this.pendOrderCTMS = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.ctmOrderBookWriteToExcel = new Nevron.UI.WinForm.Controls.NCommand();
            this.ctmOrderBookHistoryDetail = new Nevron.UI.WinForm.Controls.NCommand();
            this.orderBookCompOrdersCTMS = new Nevron.UI.WinForm.Controls.NContextMenu();
            this.compOrderCtmWriteToExcel = new Nevron.UI.WinForm.Controls.NCommand();
            this.compOrderCtmHistoryDetail = new Nevron.UI.WinForm.Controls.NCommand();
            this.ToolTipButtonText = new System.Windows.Forms.ToolTip(this.components);
            this.btnFilterPending = new Nevron.UI.WinForm.Controls.NButton();
            this.btnFilterComplete = new Nevron.UI.WinForm.Controls.NButton();
            this.PExchange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PProductType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PTradingSymbol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.POrderType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PBuySell = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PTotalQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PPendingQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PDisclosedQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PTriggerPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PValidity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PStatus = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PRejectionReason = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PAveragePrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PUpdateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.POmsOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PExchangeOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PUserID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PClientId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Exchange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ProductType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TradingSymbol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OrderType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BuySell = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.InitialQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TotalQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TradedQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DisclosedQuantity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Price = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.TriggerPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Status = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Validity = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.RejectionReason = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.AveragePrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UpdateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OmsOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ExchangeOrderId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.UserId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ClientId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dgvPending)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCompleted)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.gboxPendingOrders.SuspendLayout();
            this.gboxCompleteOrders.SuspendLayout();
            this.footerPanel.SuspendLayout();
            this.SuspendLayout();
            this.timer1.Interval = 3000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            this.dgvPending.AllowUserToAddRows = false;
            this.dgvPending.AllowUserToDeleteRows = false;
            this.dgvPending.AllowUserToResizeRows = false;
            this.dgvPending.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvPending.BackgroundColor = System.Drawing.Color.White;
            this.dgvPending.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvPending.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.PExchange,
            this.PProductType,
            this.PTradingSymbol,
            this.POrderType,
            this.PBuySell,
            this.PTotalQuantity,
            this.PPendingQuantity,
            this.PDisclosedQuantity,
            this.PPrice,
            this.PTriggerPrice,
            this.PValidity,
            this.PStatus,
            this.PRejectionReason,
            this.PAveragePrice,
            this.PUpdateTime,
            this.POmsOrderId,
            this.PExchangeOrderId,
            this.PUserID,
            this.PClientId});
            this.dgvPending.Location = new System.Drawing.Point(3, 40);
            this.dgvPending.Name = "dgvPending";
            this.dgvPending.ReadOnly = true;
            this.dgvPending.RowHeadersVisible = false;
            this.dgvPending.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvPending.Size = new System.Drawing.Size(1018, 217);
            this.dgvPending.TabIndex = 1;
            this.dgvPending.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvPending_CellMouseDown);
            this.dgvPending.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvPending_ColumnHeaderMouseClick);
            this.dgvPending.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvPending_EditingControlShowing);
            this.dgvPending.Leave += new System.EventHandler(this.dgvPending_Leave);
            this.dgvPending.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dgvPending_MouseDoubleClick);
            this.PExchange.HeaderText = "Segment";
            this.PExchange.Name = "PExchange";
            this.PExchange.Width = 60;
            this.PProductType.HeaderText = "Product type";
            this.PProductType.Name = "PProductType";
            this.PProductType.Width = 75;
            this.PTradingSymbol.HeaderText = "Trading symbol";
            this.PTradingSymbol.Name = "PTradingSymbol";
            this.PTradingSymbol.Width = 140;
            this.POrderType.HeaderText = "Order type";
            this.POrderType.Name = "POrderType";
            this.POrderType.Width = 70;
            this.PBuySell.HeaderText = "Buy/Sell";
            this.PBuySell.Name = "PBuySell";
            this.PBuySell.Width = 55;
            this.PTotalQuantity.HeaderText = "Total qty";
            this.PTotalQuantity.Name = "PTotalQuantity";
            this.PTotalQuantity.Width = 70;
            this.PPendingQuantity.HeaderText = "Pending qty";
            this.PPendingQuantity.Name = "PPendingQuantity";
            this.PPendingQuantity.Width = 75;
            this.PDisclosedQuantity.HeaderText = "Disclosed qty";
            this.PDisclosedQuantity.Name = "PDisclosedQuantity";
            this.PDisclosedQuantity.Width = 80;
            this.PPrice.HeaderText = "Price";
            this.PPrice.Name = "PPrice";
            this.PPrice.Width = 75;
            this.PTriggerPrice.HeaderText = "Trigger price";
            this.PTriggerPrice.Name = "PTriggerPrice";
            this.PTriggerPrice.Width = 80;
            this.PValidity.HeaderText = "Validity";
            this.PValidity.Name = "PValidity";
            this.PValidity.Width = 55;
            this.PStatus.HeaderText = "Status";
            this.PStatus.Name = "PStatus";
            this.PStatus.Width = 100;
            this.PRejectionReason.HeaderText = "Rejection reason";
            this.PRejectionReason.Name = "PRejectionReason";
            this.PRejectionReason.Width = 160;
            this.PAveragePrice.HeaderText = "Average price";
            this.PAveragePrice.Name = "PAveragePrice";
            this.PAveragePrice.Width = 85;
            this.PUpdateTime.HeaderText = "Update time";
            this.PUpdateTime.Name = "PUpdateTime";
            this.PUpdateTime.Width = 130;
            this.POmsOrderId.HeaderText = "Oms order id";
            this.POmsOrderId.Name = "POmsOrderId";
            this.POmsOrderId.Width = 100;
            this.PExchangeOrderId.HeaderText = "Exchange order id";
            this.PExchangeOrderId.Name = "PExchangeOrderId";
            this.PExchangeOrderId.Width = 125;
            this.PUserID.HeaderText = "Userid";
            this.PUserID.Name = "PUserID";
            this.PUserID.Width = 70;
            this.PClientId.HeaderText = "Accountid";
            this.PClientId.Name = "PClientId";
            this.PClientId.Width = 70;
            this.dgvCompleted.AllowUserToAddRows = false;
            this.dgvCompleted.AllowUserToDeleteRows = false;
            this.dgvCompleted.AllowUserToResizeRows = false;
            this.dgvCompleted.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvCompleted.BackgroundColor = System.Drawing.Color.White;
            this.dgvCompleted.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvCompleted.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Exchange,
            this.ProductType,
            this.TradingSymbol,
            this.OrderType,
            this.BuySell,
            this.InitialQuantity,
            this.TotalQuantity,
            this.TradedQuantity,
            this.DisclosedQuantity,
            this.Price,
            this.TriggerPrice,
            this.Status,
            this.Validity,
            this.RejectionReason,
            this.AveragePrice,
            this.UpdateTime,
            this.OmsOrderId,
            this.ExchangeOrderId,
            this.UserId,
            this.ClientId});
            this.dgvCompleted.Location = new System.Drawing.Point(3, 40);
            this.dgvCompleted.Name = "dgvCompleted";
            this.dgvCompleted.ReadOnly = true;
            this.dgvCompleted.RowHeadersVisible = false;
            this.dgvCompleted.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvCompleted.Size = new System.Drawing.Size(1018, 217);
            this.dgvCompleted.TabIndex = 1;
            this.dgvCompleted.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvCompleted_CellMouseDown);
            this.dgvCompleted.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvCompleted_ColumnHeaderMouseClick);
            this.dgvCompleted.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvCompleted_EditingControlShowing);
            this.dgvCompleted.Leave += new System.EventHandler(this.dgvCompleted_Leave);
            this.dgvCompleted.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.dgvCompleted_MouseDoubleClick);
            this.Exchange.HeaderText = "Segment";
            this.Exchange.Name = "Exchange";
            this.Exchange.Width = 60;
            this.ProductType.HeaderText = "Product type";
            this.ProductType.Name = "ProductType";
            this.ProductType.Width = 75;
            this.TradingSymbol.HeaderText = "Trading symbol";
            this.TradingSymbol.Name = "TradingSymbol";
            this.TradingSymbol.Width = 140;
            this.OrderType.HeaderText = "Order type";
            this.OrderType.Name = "OrderType";
            this.OrderType.Width = 70;
            this.BuySell.HeaderText = "Buy/Sell";
            this.BuySell.Name = "BuySell";
            this.BuySell.Width = 55;
            this.InitialQuantity.HeaderText = "Quantity";
            this.InitialQuantity.Name = "InitialQuantity";
            this.InitialQuantity.Width = 65;
            this.TotalQuantity.HeaderText = "Total qty";
            this.TotalQuantity.Name = "TotalQuantity";
            this.TotalQuantity.Width = 65;
            this.TotalQuantity.Visible = false;
            this.TradedQuantity.HeaderText = "Traded qty";
            this.TradedQuantity.Name = "TradedQuantity";
            this.TradedQuantity.Width = 70;
            this.DisclosedQuantity.HeaderText = "Disclosed qty";
            this.DisclosedQuantity.Name = "DisclosedQuantity";
            this.DisclosedQuantity.Width = 80;
            this.Price.HeaderText = "Price";
            this.Price.Name = "Price";
            this.Price.Width = 75;
            this.TriggerPrice.HeaderText = "Trigger price";
            this.TriggerPrice.Name = "TriggerPrice";
            this.TriggerPrice.Width = 80;
            this.Status.HeaderText = "Status";
            this.Status.Name = "Status";
            this.Status.Width = 90;
            this.Validity.HeaderText = "Validity";
            this.Validity.Name = "Validity";
            this.Validity.Width = 55;
            this.RejectionReason.HeaderText = "Rejection reason";
            this.RejectionReason.Name = "RejectionReason";
            this.RejectionReason.Width = 200;
            this.AveragePrice.HeaderText = "Average price";
            this.AveragePrice.Name = "AveragePrice";
            this.AveragePrice.Width = 85;
            this.UpdateTime.HeaderText = "Update time";
            this.UpdateTime.Name = "UpdateTime";
            this.UpdateTime.Width = 130;
            this.OmsOrderId.HeaderText = "Oms order id";
            this.OmsOrderId.Name = "OmsOrderId";
            this.OmsOrderId.Width = 100;
            this.ExchangeOrderId.HeaderText = "Exchange order id";
            this.ExchangeOrderId.Name = "ExchangeOrderId";
            this.ExchangeOrderId.Width = 125;
            this.UserId.HeaderText = "Userid";
            this.UserId.Name = "UserId";
            this.UserId.Width = 70;
            this.ClientId.HeaderText = "Accountid";
            this.ClientId.Name = "ClientId";
            this.ClientId.Width = 70;
            this.gboxPendingOrders.Controls.Add(this.btnFilterPending);
            this.gboxPendingOrders.Controls.Add(this.dgvPending);
            this.gboxPendingOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gboxPendingOrders.Location = new System.Drawing.Point(0, 0);
            this.gboxPendingOrders.Name = "gboxPendingOrders";
            this.gboxPendingOrders.Size = new System.Drawing.Size(1024, 260);
            this.gboxPendingOrders.TabIndex = 0;
            this.gboxPendingOrders.TabStop = false;
            this.gboxPendingOrders.Text = "Pending Orders [0]";
            this.btnFilterPending.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFilterPending.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnFilterPending.Location = new System.Drawing.Point(946, 13);
            this.btnFilterPending.Name = "btnFilterPending";
            this.btnFilterPending.Size = new System.Drawing.Size(72, 24);
            this.btnFilterPending.TabIndex = 0;
            this.btnFilterPending.Text = "OFF";
            this.btnFilterPending.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnFilterPending.UseVisualStyleBackColor = true;
            this.btnFilterPending.Click += new System.EventHandler(this.btnFilterPending_Click);
            this.ToolTipButtonText.SetToolTip(this.btnFilterPending, "Filter rows");
            this.gboxCompleteOrders.Controls.Add(this.btnFilterComplete);
            this.gboxCompleteOrders.Controls.Add(this.dgvCompleted);
            this.gboxCompleteOrders.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gboxCompleteOrders.Location = new System.Drawing.Point(0, 0);
            this.gboxCompleteOrders.Name = "gboxCompleteOrders";
            this.gboxCompleteOrders.Size = new System.Drawing.Size(1024, 260);
            this.gboxCompleteOrders.TabIndex = 0;
            this.gboxCompleteOrders.TabStop = false;
            this.gboxCompleteOrders.Text = "Completed Orders [0]";
            this.btnFilterComplete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFilterComplete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnFilterComplete.Location = new System.Drawing.Point(946, 13);
            this.btnFilterComplete.Name = "btnFilterComplete";
            this.btnFilterComplete.Size = new System.Drawing.Size(72, 24);
            this.btnFilterComplete.TabIndex = 0;
            this.btnFilterComplete.Text = "OFF";
            this.btnFilterComplete.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnFilterComplete.UseVisualStyleBackColor = true;
            this.btnFilterComplete.Click += new System.EventHandler(this.btnFilterComplete_Click);
            this.ToolTipButtonText.SetToolTip(this.btnFilterComplete, "Filter rows");
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.gboxPendingOrders);
            this.splitContainer1.Panel2.Controls.Add(this.gboxCompleteOrders);
            this.splitContainer1.Size = new System.Drawing.Size(1024, 526);
            this.splitContainer1.SplitterDistance = 260;
            this.splitContainer1.TabIndex = 0;
            this.btnRefresh.Location = new System.Drawing.Point(6, 4);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(80, 26);
            this.btnRefresh.TabIndex = 0;
            this.btnRefresh.Text = "Refresh";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            this.ToolTipButtonText.SetToolTip(this.btnRefresh, "Fetch the orders again");
            this.btnModify.Location = new System.Drawing.Point(92, 4);
            this.btnModify.Name = "btnModify";
            this.btnModify.Size = new System.Drawing.Size(80, 26);
            this.btnModify.TabIndex = 1;
            this.btnModify.Text = "Modify";
            this.btnModify.UseVisualStyleBackColor = true;
            this.btnModify.Click += new System.EventHandler(this.btnModify_Click);
            this.ToolTipButtonText.SetToolTip(this.btnModify, "Modify the selected order (Shift+M)");
            this.btnCancel.Location = new System.Drawing.Point(178, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 26);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.ToolTipButtonText.SetToolTip(this.btnCancel, "Cancel the selected orders (Shift+K, Delete)");
            this.CancelAllButton.Location = new System.Drawing.Point(264, 4);
            this.CancelAllButton.Name = "CancelAllButton";
            this.CancelAllButton.Size = new System.Drawing.Size(80, 26);
            this.CancelAllButton.TabIndex = 3;
            this.CancelAllButton.Text = "Cancel All";
            this.CancelAllButton.UseVisualStyleBackColor = true;
            this.CancelAllButton.Click += new System.EventHandler(this.CancelAllButton_Click);
            this.ToolTipButtonText.SetToolTip(this.CancelAllButton, "Cancel every pending order (Shift+A)");
            this.ExitButton.Location = new System.Drawing.Point(350, 4);
            this.ExitButton.Name = "ExitButton";
            this.ExitButton.Size = new System.Drawing.Size(80, 26);
            this.ExitButton.TabIndex = 4;
            this.ExitButton.Text = "Exit";
            this.ExitButton.UseVisualStyleBackColor = true;
            this.ExitButton.Click += new System.EventHandler(this.ExitButton_Click);
            this.ToolTipButtonText.SetToolTip(this.ExitButton, "Exit the selected cover or bracket orders (Shift+E)");
            this.nStatusBar1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.nStatusBar1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {this.txtBuyQty, this.txtBuyVal, this.txtSellQty, this.txtSellVal, this.txtNetQty, this.txtNetVal});
            this.nStatusBar1.Name = "nStatusBar1";
            this.nStatusBar1.SizingGrip = false;
            this.nStatusBar1.TabIndex = 5;
            this.txtBuyQty.AutoSize = false;
            this.txtBuyQty.Name = "txtBuyQty";
            this.txtBuyQty.Size = new System.Drawing.Size(110, 17);
            this.txtBuyQty.Text = "BQ : 0";
            this.txtBuyQty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtBuyVal.AutoSize = false;
            this.txtBuyVal.Name = "txtBuyVal";
            this.txtBuyVal.Size = new System.Drawing.Size(160, 17);
            this.txtBuyVal.Text = "BV : 0.00";
            this.txtBuyVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtSellQty.AutoSize = false;
            this.txtSellQty.Name = "txtSellQty";
            this.txtSellQty.Size = new System.Drawing.Size(110, 17);
            this.txtSellQty.Text = "SQ : 0";
            this.txtSellQty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtSellVal.AutoSize = false;
            this.txtSellVal.Name = "txtSellVal";
            this.txtSellVal.Size = new System.Drawing.Size(160, 17);
            this.txtSellVal.Text = "SV : 0.00";
            this.txtSellVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtNetQty.AutoSize = false;
            this.txtNetQty.Name = "txtNetQty";
            this.txtNetQty.Size = new System.Drawing.Size(110, 17);
            this.txtNetQty.Text = "NQ : 0";
            this.txtNetQty.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtNetVal.AutoSize = false;
            this.txtNetVal.Name = "txtNetVal";
            this.txtNetVal.Size = new System.Drawing.Size(160, 17);
            this.txtNetVal.Text = "NV : 0.00";
            this.txtNetVal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.footerPanel.Controls.Add(this.nStatusBar1);
            this.footerPanel.Controls.Add(this.btnRefresh);
            this.footerPanel.Controls.Add(this.btnModify);
            this.footerPanel.Controls.Add(this.btnCancel);
            this.footerPanel.Controls.Add(this.CancelAllButton);
            this.footerPanel.Controls.Add(this.ExitButton);
            this.footerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.footerPanel.Location = new System.Drawing.Point(0, 526);
            this.footerPanel.Name = "footerPanel";
            this.footerPanel.Size = new System.Drawing.Size(1024, 58);
            this.footerPanel.TabIndex = 1;
            this.chooseColumnsToolStripMenuItem.Properties.Text = "Choose columns";
            this.ctmChooseColumn.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] { this.chooseColumnsToolStripMenuItem });
            this.ctmOrderBookHistoryDetail.Properties.Text = "Order history";
            this.ctmOrderBookWriteToExcel.Properties.Text = "Write to Excel";
            this.pendOrderCTMS.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] { this.ctmOrderBookHistoryDetail, this.ctmOrderBookWriteToExcel });
            this.compOrderCtmHistoryDetail.Properties.Text = "Order history";
            this.compOrderCtmWriteToExcel.Properties.Text = "Write to Excel";
            this.orderBookCompOrdersCTMS.Commands.AddRange(new Nevron.UI.WinForm.Controls.NCommand[] { this.compOrderCtmHistoryDetail, this.compOrderCtmWriteToExcel });
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.footerPanel);
            this.Name = "OrderBook";
            this.Size = new System.Drawing.Size(1024, 584);
            this.Load += new System.EventHandler(this.OrderBook_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dgvPending)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dgvCompleted)).EndInit();
            this.gboxPendingOrders.ResumeLayout(false);
            this.gboxCompleteOrders.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.footerPanel.ResumeLayout(false);
            this.footerPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
