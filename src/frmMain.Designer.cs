using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GALNOTIA.DataFeed;
using GALNOTIA.Forms;
using GALNOTIA.Properties;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using GALNOTIA.User_Controls;
using System.Linq;

namespace GALNOTIA
{
    public partial class frmMain : Nevron.UI.WinForm.Controls.NForm
    {
        private System.ComponentModel.IContainer components;
        public NDockManager m_DockManager;
        public NDocumentManager m_DocMan;
        internal NMenuBar m_MenuBar;
        internal NDockingToolbar nDockingToolbar2;
        internal NDockingToolbar nDockingToolbar3;
        internal NDockingToolbar nDockingToolbar5;
        internal ToolStripComboBox nExchangeCb;
        internal ToolStripComboBox nMarketStatusCb;
        internal ComboBox cboIntervalFrameFixed;
        internal ComboBox cboDaysChartFixed;
        internal ComboBox cboTechnicalAnalysisFixed;
        internal ComboBox cboPriceStyleChartFixed;
        internal NStatusBar nStatusBar1;
        internal NStatusBarPanel nStatusBarPanel1;
        internal NStatusBarPanel nStatusBarPanel2;
        internal NStatusBarPanel nStatusBarPanel3;
        internal NStatusBarPanel nStatusBarPanel4;
        internal NStatusBarPanel nStatusBarPanel5;
        internal System.Windows.Forms.Timer frmMainUpdateTimetimer;
        internal NCommand mnuFile;
        internal NCommand mnuFileLoadChart;
        internal NCommand mnuStyle;
        internal NCommand mnuGeneticProgramming;
        internal NCommand mnuScreeners;
        internal NCommand mnuSettings;
        internal NCommand mnuOrderSticker;
        internal NCommand mnuView;
        internal NCommand mnuDraw;
        internal NCommand mnuChartColors;
        internal NCommand mnuWorkspace;
        internal NCommand mnuOrders;
        internal NCommand mnuAlerts;
        internal NCommand mnuTools;
        internal NCommand mnuHelp;
        internal NCommand mnuFileSaveChart;
        internal NCommand mnuFileSaveTemplate;
        internal NCommand mnuFileImportExcel;
        internal NCommand mnuFileExport;
        internal NCommand mnuFilePiLock;
        internal NCommand mnuViewIndices;
        internal NCommand mnuMWGridLines;
        internal NCommand mnuText;
        internal NCommand mnuBuySymbol;
        internal NCommand mnuSellSymbol;
        internal NCommand mnuExitSymbol;
        internal NCommand mnuTrendLine;
        internal NCommand mnuEllipse;
        internal NCommand mnuSpeedLines;
        internal NCommand mnuGannFan;
        internal NCommand mnuFibonacciRetracements;
        internal NCommand mnuFibonacciArcs;
        internal NCommand mnuFibonacciFan;
        internal NCommand mnuFibonacciTimeZones;
        internal NCommand mnuTironeLevels;
        internal NCommand mnuQuadrantLines;
        internal NCommand mnuRaffRegression;
        internal NCommand mnuErrorChannels;
        internal NCommand mnuRectangle;
        internal NCommand mnuFreehand;
        internal NCommand mnuForeColor;
        internal NCommand mnuBackColor;
        internal NCommand mnuGridColor;
        internal NCommand mnuGradientTop;
        internal NCommand mnuGradientBottom;
        internal NCommand mnuPredefinedWorkSpace;
        internal NCommand mnuNSE;
        internal NCommand mnuBSE;
        internal NCommand mnuNifty50;
        internal NCommand mnuBankNifty;
        internal NCommand mnuNiftyMidCap50;
        internal NCommand mnuNiftyNext50;
        internal NCommand mnuNiftyEnergy;
        internal NCommand mnuNiftyfmcg;
        internal NCommand mnuNiftyAuto;
        internal NCommand mnuNiftyIT;
        internal NCommand mnuNiftyInfra;
        internal NCommand mnuNiftyMetal;
        internal NCommand mnuNiftyPharma;
        internal NCommand mnuNiftyRealty;
        internal NCommand mnuNiftyCommodities;
        internal NCommand mnuNiftyConsumption;
        internal NCommand mnuNiftyMedia;
        internal NCommand mnuNiftyMNC;
        internal NCommand mnuNiftyPSE;
        internal NCommand mnuNiftyPSUBank;
        internal NCommand mnuNiftyServSector;
        internal NCommand mnuBSEAuto;
        internal NCommand mnuBSEFMC;
        internal NCommand mnuBSEIT;
        internal NCommand mnuBSEMetal;
        internal NCommand mnuBSERealty;
        internal NCommand mnuBSEPower;
        internal NCommand mnuBSEOnG;
        internal NCommand mnuOrderbook;
        internal NCommand mnuTradebook;
        internal NCommand mnuRmsHoldings;
        internal NCommand mnuAccounts;
        internal NCommand mnuT1Holdings;
        internal NCommand mnuBracketOrderBuy;
        internal NCommand mnuBracketOrderSell;
        internal NCommand mnuGeneratedAlerts;
        internal NCommand mnuAlertManager;
        internal NCommand mnuExcelTrading;
        internal NCommand mnuExcel;
        internal NCommand mnuVelviviaRegDetails;
        internal NCommand mnuTradeQA;
        internal NCommand mnuCheckUpdates;
        internal NCommand cmdOrderBook;
        internal NCommand cmdTradeBook;
        internal NCommand cmdPositions;
        internal NCommand cmdCashPosition;
        internal NCommand cmdDematHoldings;
        internal NCommand cmdSearchScripFixed;
        internal NCommand cmdMTFCFixed;
        internal NCommand cmdDayFixed;
        internal NCommand cmdChartTypeFixed;
        internal NCommand cmdStudyFixed;
        internal NCommand cmdTemplate;
        internal NCommand cmdPrintChart;
        internal NCommand cmdImportExcel;
        internal NCommand cmdZoomIn;
        internal NCommand cmdZoomOut;
        internal NCommand cmdScrollLeft;
        internal NCommand cmdScrollRight;
        internal NCommand cmdTrendLine;
        internal NCommand cmdEllipse;
        internal NCommand cmdSpeedLines;
        internal NCommand cmdGannFan;
        internal NCommand cmdFibRetracements;
        internal NCommand cmdFibonacciArcs;
        internal NCommand cmdFibFan;
        internal NCommand cmdFibTimeZones;
        internal NCommand cmdTironeLevels;
        internal NCommand cmdQuadLines;
        internal NCommand cmdRaffRegression;
        internal NCommand cmdErrorChannel;
        internal NCommand cmdRectangle;
        internal NCommand cmdFreeHandDrawing;
        internal NCommand cmdHorzLineFixed;
        internal NCommand cmdVertLineFixed;
        internal NCommand cmdTextFixed;
        internal NCommand cmdBuySymbolFixed;
        internal NCommand cmdSellSymbolFixed;
        internal NCommand cmdExitSymbolFixed;
        internal NCommand cmdDelete;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_DockManager = new NDockManager(this.components);
            this.m_MenuBar = new NMenuBar();
            this.nDockingToolbar2 = new NDockingToolbar();
            this.nDockingToolbar3 = new NDockingToolbar();
            this.nDockingToolbar5 = new NDockingToolbar();
            this.nExchangeCb = new ToolStripComboBox();
            this.nMarketStatusCb = new ToolStripComboBox();
            this.cboIntervalFrameFixed = new ComboBox();
            this.cboDaysChartFixed = new ComboBox();
            this.cboTechnicalAnalysisFixed = new ComboBox();
            this.cboPriceStyleChartFixed = new ComboBox();
            this.nStatusBar1 = new NStatusBar();
            this.nStatusBarPanel1 = new NStatusBarPanel();
            this.nStatusBarPanel2 = new NStatusBarPanel();
            this.nStatusBarPanel3 = new NStatusBarPanel();
            this.nStatusBarPanel4 = new NStatusBarPanel();
            this.nStatusBarPanel5 = new NStatusBarPanel();
            this.frmMainUpdateTimetimer = new System.Windows.Forms.Timer(this.components);
            this.mnuFile = new NCommand();
            this.mnuFileLoadChart = new NCommand();
            this.mnuStyle = new NCommand();
            this.mnuGeneticProgramming = new NCommand();
            this.mnuScreeners = new NCommand();
            this.mnuSettings = new NCommand();
            this.mnuOrderSticker = new NCommand();
            this.mnuView = new NCommand();
            this.mnuDraw = new NCommand();
            this.mnuChartColors = new NCommand();
            this.mnuWorkspace = new NCommand();
            this.mnuOrders = new NCommand();
            this.mnuAlerts = new NCommand();
            this.mnuTools = new NCommand();
            this.mnuHelp = new NCommand();
            this.mnuFileSaveChart = new NCommand();
            this.mnuFileSaveTemplate = new NCommand();
            this.mnuFileImportExcel = new NCommand();
            this.mnuFileExport = new NCommand();
            this.mnuFilePiLock = new NCommand();
            this.mnuViewIndices = new NCommand();
            this.mnuMWGridLines = new NCommand();
            this.mnuText = new NCommand();
            this.mnuBuySymbol = new NCommand();
            this.mnuSellSymbol = new NCommand();
            this.mnuExitSymbol = new NCommand();
            this.mnuTrendLine = new NCommand();
            this.mnuEllipse = new NCommand();
            this.mnuSpeedLines = new NCommand();
            this.mnuGannFan = new NCommand();
            this.mnuFibonacciRetracements = new NCommand();
            this.mnuFibonacciArcs = new NCommand();
            this.mnuFibonacciFan = new NCommand();
            this.mnuFibonacciTimeZones = new NCommand();
            this.mnuTironeLevels = new NCommand();
            this.mnuQuadrantLines = new NCommand();
            this.mnuRaffRegression = new NCommand();
            this.mnuErrorChannels = new NCommand();
            this.mnuRectangle = new NCommand();
            this.mnuFreehand = new NCommand();
            this.mnuForeColor = new NCommand();
            this.mnuBackColor = new NCommand();
            this.mnuGridColor = new NCommand();
            this.mnuGradientTop = new NCommand();
            this.mnuGradientBottom = new NCommand();
            this.mnuPredefinedWorkSpace = new NCommand();
            this.mnuNSE = new NCommand();
            this.mnuBSE = new NCommand();
            this.mnuNifty50 = new NCommand();
            this.mnuBankNifty = new NCommand();
            this.mnuNiftyMidCap50 = new NCommand();
            this.mnuNiftyNext50 = new NCommand();
            this.mnuNiftyEnergy = new NCommand();
            this.mnuNiftyfmcg = new NCommand();
            this.mnuNiftyAuto = new NCommand();
            this.mnuNiftyIT = new NCommand();
            this.mnuNiftyInfra = new NCommand();
            this.mnuNiftyMetal = new NCommand();
            this.mnuNiftyPharma = new NCommand();
            this.mnuNiftyRealty = new NCommand();
            this.mnuNiftyCommodities = new NCommand();
            this.mnuNiftyConsumption = new NCommand();
            this.mnuNiftyMedia = new NCommand();
            this.mnuNiftyMNC = new NCommand();
            this.mnuNiftyPSE = new NCommand();
            this.mnuNiftyPSUBank = new NCommand();
            this.mnuNiftyServSector = new NCommand();
            this.mnuBSEAuto = new NCommand();
            this.mnuBSEFMC = new NCommand();
            this.mnuBSEIT = new NCommand();
            this.mnuBSEMetal = new NCommand();
            this.mnuBSERealty = new NCommand();
            this.mnuBSEPower = new NCommand();
            this.mnuBSEOnG = new NCommand();
            this.mnuOrderbook = new NCommand();
            this.mnuTradebook = new NCommand();
            this.mnuRmsHoldings = new NCommand();
            this.mnuAccounts = new NCommand();
            this.mnuT1Holdings = new NCommand();
            this.mnuBracketOrderBuy = new NCommand();
            this.mnuBracketOrderSell = new NCommand();
            this.mnuGeneratedAlerts = new NCommand();
            this.mnuAlertManager = new NCommand();
            this.mnuExcelTrading = new NCommand();
            this.mnuExcel = new NCommand();
            this.mnuVelviviaRegDetails = new NCommand();
            this.mnuTradeQA = new NCommand();
            this.mnuCheckUpdates = new NCommand();
            this.cmdOrderBook = new NCommand();
            this.cmdTradeBook = new NCommand();
            this.cmdPositions = new NCommand();
            this.cmdCashPosition = new NCommand();
            this.cmdDematHoldings = new NCommand();
            this.cmdSearchScripFixed = new NCommand();
            this.cmdMTFCFixed = new NCommand();
            this.cmdDayFixed = new NCommand();
            this.cmdChartTypeFixed = new NCommand();
            this.cmdStudyFixed = new NCommand();
            this.cmdTemplate = new NCommand();
            this.cmdPrintChart = new NCommand();
            this.cmdImportExcel = new NCommand();
            this.cmdZoomIn = new NCommand();
            this.cmdZoomOut = new NCommand();
            this.cmdScrollLeft = new NCommand();
            this.cmdScrollRight = new NCommand();
            this.cmdTrendLine = new NCommand();
            this.cmdEllipse = new NCommand();
            this.cmdSpeedLines = new NCommand();
            this.cmdGannFan = new NCommand();
            this.cmdFibRetracements = new NCommand();
            this.cmdFibonacciArcs = new NCommand();
            this.cmdFibFan = new NCommand();
            this.cmdFibTimeZones = new NCommand();
            this.cmdTironeLevels = new NCommand();
            this.cmdQuadLines = new NCommand();
            this.cmdRaffRegression = new NCommand();
            this.cmdErrorChannel = new NCommand();
            this.cmdRectangle = new NCommand();
            this.cmdFreeHandDrawing = new NCommand();
            this.cmdHorzLineFixed = new NCommand();
            this.cmdVertLineFixed = new NCommand();
            this.cmdTextFixed = new NCommand();
            this.cmdBuySymbolFixed = new NCommand();
            this.cmdSellSymbolFixed = new NCommand();
            this.cmdExitSymbolFixed = new NCommand();
            this.cmdDelete = new NCommand();
            this.SuspendLayout();
            this.mnuFile.Properties.Text = "&File";
            this.mnuFileLoadChart.Properties.Text = "Load Chart";
            this.mnuFileLoadChart.Click += new CommandEventHandler(this.mnuFileLoadChart_Click);
            this.mnuStyle.Properties.Text = "Style";
            this.mnuGeneticProgramming.Properties.Text = "Genetic Programming";
            this.mnuGeneticProgramming.Click += new CommandEventHandler(this.mnuGeneticProgramming_Click);
            this.mnuScreeners.Properties.Text = "Screeners";
            this.mnuScreeners.Click += new CommandEventHandler(this.mnuScreeners_Click);
            this.mnuSettings.Properties.Text = "Settings";
            this.mnuSettings.Click += new CommandEventHandler(this.mnuSettings_Click);
            this.mnuOrderSticker.Properties.Text = "Order Sticker";
            this.mnuOrderSticker.Click += new CommandEventHandler(this.mnuOrderSticker_Click);
            this.mnuView.Properties.Text = "&View";
            this.mnuDraw.Properties.Text = "&Draw";
            this.mnuChartColors.Properties.Text = "&Chart";
            this.mnuWorkspace.Properties.Text = "&Workspace";
            this.mnuOrders.Properties.Text = "&Orders";
            this.mnuAlerts.Properties.Text = "&Alerts";
            this.mnuTools.Properties.Text = "&Tools";
            this.mnuHelp.Properties.Text = "&Help";
            this.mnuFileSaveChart.Properties.Text = "Save Chart";
            this.mnuFileSaveChart.Click += new CommandEventHandler(this.mnuFileSaveChart_Click);
            this.mnuFileSaveTemplate.Properties.Text = "Save Template";
            this.mnuFileSaveTemplate.Click += new CommandEventHandler(this.mnuFileSaveTemplate_Click);
            this.mnuFileImportExcel.Properties.Text = "Import Excel Chart";
            this.mnuFileImportExcel.Properties.BeginGroup = true;
            this.mnuFileImportExcel.Click += new CommandEventHandler(this.mnuFileImportExcel_Click);
            this.mnuFileExport.Properties.Text = "Export Chart to Excel";
            this.mnuFileExport.Click += new CommandEventHandler(this.mnuFileExport_Click);
            this.mnuFilePiLock.Properties.Text = "Lock";
            this.mnuFilePiLock.Properties.BeginGroup = true;
            this.mnuFilePiLock.Click += new CommandEventHandler(this.mnuFilePiLock_Click);
            this.mnuViewIndices.Properties.Text = "Market Indices";
            this.mnuViewIndices.Click += new CommandEventHandler(this.mnuViewIndices_Click);
            this.mnuMWGridLines.Properties.Text = "Market Watch Grid Lines";
            this.mnuMWGridLines.Click += new CommandEventHandler(this.mnuMWGridLines_Click);
            this.mnuText.Properties.Text = "Text";
            this.mnuText.Click += new CommandEventHandler(this.mnuText_Click);
            this.mnuBuySymbol.Properties.Text = "Buy Symbol";
            this.mnuBuySymbol.Properties.BeginGroup = true;
            this.mnuBuySymbol.Click += new CommandEventHandler(this.mnuBuySymbol_Click);
            this.mnuSellSymbol.Properties.Text = "Sell Symbol";
            this.mnuSellSymbol.Click += new CommandEventHandler(this.mnuSellSymbol_Click);
            this.mnuExitSymbol.Properties.Text = "Exit Symbol";
            this.mnuExitSymbol.Click += new CommandEventHandler(this.mnuExitSymbol_Click);
            this.mnuTrendLine.Properties.Text = "Trend Line";
            this.mnuTrendLine.Properties.BeginGroup = true;
            this.mnuTrendLine.Click += new CommandEventHandler(this.mnuTrendLine_Click);
            this.mnuEllipse.Properties.Text = "Ellipse";
            this.mnuEllipse.Click += new CommandEventHandler(this.mnuEllipse_Click);
            this.mnuSpeedLines.Properties.Text = "Speed Lines";
            this.mnuSpeedLines.Click += new CommandEventHandler(this.mnuSpeedLines_Click);
            this.mnuGannFan.Properties.Text = "Gann Fan";
            this.mnuGannFan.Click += new CommandEventHandler(this.mnuGannFan_Click);
            this.mnuFibonacciRetracements.Properties.Text = "Fibonacci Retracements";
            this.mnuFibonacciRetracements.Click += new CommandEventHandler(this.mnuFibonacciRetracements_Click);
            this.mnuFibonacciArcs.Properties.Text = "Fibonacci Arcs";
            this.mnuFibonacciArcs.Click += new CommandEventHandler(this.mnuFibonacciArcs_Click);
            this.mnuFibonacciFan.Properties.Text = "Fibonacci Fan";
            this.mnuFibonacciFan.Click += new CommandEventHandler(this.mnuFibonacciFan_Click);
            this.mnuFibonacciTimeZones.Properties.Text = "Fibonacci Time Zones";
            this.mnuFibonacciTimeZones.Click += new CommandEventHandler(this.mnuFibonacciTimeZones_Click);
            this.mnuTironeLevels.Properties.Text = "Tirone Levels";
            this.mnuTironeLevels.Click += new CommandEventHandler(this.mnuTironeLevels_Click);
            this.mnuQuadrantLines.Properties.Text = "Quadrant Lines";
            this.mnuQuadrantLines.Click += new CommandEventHandler(this.mnuQuadrantLines_Click);
            this.mnuRaffRegression.Properties.Text = "Raff Regression";
            this.mnuRaffRegression.Click += new CommandEventHandler(this.mnuRaffRegression_Click);
            this.mnuErrorChannels.Properties.Text = "Error Channels";
            this.mnuErrorChannels.Click += new CommandEventHandler(this.mnuErrorChannels_Click);
            this.mnuRectangle.Properties.Text = "Rectangle";
            this.mnuRectangle.Click += new CommandEventHandler(this.mnuRectangle_Click);
            this.mnuFreehand.Properties.Text = "Freehand";
            this.mnuFreehand.Click += new CommandEventHandler(this.mnuFreehand_Click);
            this.mnuForeColor.Properties.Text = "Fore Color";
            this.mnuForeColor.Click += new CommandEventHandler(this.mnuForeColor_Click);
            this.mnuBackColor.Properties.Text = "Back Color";
            this.mnuBackColor.Click += new CommandEventHandler(this.mnuBackColor_Click);
            this.mnuGridColor.Properties.Text = "Grid Color";
            this.mnuGridColor.Click += new CommandEventHandler(this.mnuGridColor_Click);
            this.mnuGradientTop.Properties.Text = "Gradient Top";
            this.mnuGradientTop.Click += new CommandEventHandler(this.mnuGradientTop_Click);
            this.mnuGradientBottom.Properties.Text = "Gradient Bottom";
            this.mnuGradientBottom.Click += new CommandEventHandler(this.mnuGradientBottom_Click);
            this.mnuPredefinedWorkSpace.Properties.Text = "Predefined Workspace";
            this.mnuNSE.Properties.Text = "NSE";
            this.mnuBSE.Properties.Text = "BSE";
            this.mnuNifty50.Properties.Text = "Nifty 50";
            this.mnuNifty50.Click += new CommandEventHandler(this.mnuNifty50_Click);
            this.mnuBankNifty.Properties.Text = "Nifty Bank";
            this.mnuBankNifty.Click += new CommandEventHandler(this.mnuBankNifty_Click);
            this.mnuNiftyMidCap50.Properties.Text = "Nifty Midcap 50";
            this.mnuNiftyMidCap50.Click += new CommandEventHandler(this.mnuNiftyMidCap50_Click);
            this.mnuNiftyNext50.Properties.Text = "Nifty Next 50";
            this.mnuNiftyNext50.Click += new CommandEventHandler(this.mnuNiftyNext50_Click);
            this.mnuNiftyEnergy.Properties.Text = "Nifty Energy";
            this.mnuNiftyEnergy.Click += new CommandEventHandler(this.mnuNiftyEnergy_Click);
            this.mnuNiftyfmcg.Properties.Text = "Nifty FMCG";
            this.mnuNiftyfmcg.Click += new CommandEventHandler(this.mnuNiftyfmcg_Click);
            this.mnuNiftyAuto.Properties.Text = "Nifty Auto";
            this.mnuNiftyAuto.Click += new CommandEventHandler(this.mnuNiftyAuto_Click);
            this.mnuNiftyIT.Properties.Text = "Nifty IT";
            this.mnuNiftyIT.Click += new CommandEventHandler(this.mnuNiftyIT_Click);
            this.mnuNiftyInfra.Properties.Text = "Nifty Infra";
            this.mnuNiftyInfra.Click += new CommandEventHandler(this.mnuNiftyInfra_Click);
            this.mnuNiftyMetal.Properties.Text = "Nifty Metal";
            this.mnuNiftyMetal.Click += new CommandEventHandler(this.mnuNiftyMetal_Click);
            this.mnuNiftyPharma.Properties.Text = "Nifty Pharma";
            this.mnuNiftyPharma.Click += new CommandEventHandler(this.mnuNiftyPharma_Click);
            this.mnuNiftyRealty.Properties.Text = "Nifty Realty";
            this.mnuNiftyRealty.Click += new CommandEventHandler(this.mnuNiftyRealty_Click);
            this.mnuNiftyCommodities.Properties.Text = "Nifty Commodities";
            this.mnuNiftyCommodities.Click += new CommandEventHandler(this.mnuNiftyCommodities_Click);
            this.mnuNiftyConsumption.Properties.Text = "Nifty Consumption";
            this.mnuNiftyConsumption.Click += new CommandEventHandler(this.mnuNiftyConsumption_Click);
            this.mnuNiftyMedia.Properties.Text = "Nifty Media";
            this.mnuNiftyMedia.Click += new CommandEventHandler(this.mnuNiftyMedia_Click);
            this.mnuNiftyMNC.Properties.Text = "Nifty MNC";
            this.mnuNiftyMNC.Click += new CommandEventHandler(this.mnuNiftyMNC_Click);
            this.mnuNiftyPSE.Properties.Text = "Nifty PSE";
            this.mnuNiftyPSE.Click += new CommandEventHandler(this.mnuNiftyPSE_Click);
            this.mnuNiftyPSUBank.Properties.Text = "Nifty PSU Bank";
            this.mnuNiftyPSUBank.Click += new CommandEventHandler(this.mnuNiftyPSUBank_Click);
            this.mnuNiftyServSector.Properties.Text = "Nifty Services Sector";
            this.mnuNiftyServSector.Click += new CommandEventHandler(this.mnuNiftyServSector_Click);
            this.mnuBSEAuto.Properties.Text = "BSE Auto";
            this.mnuBSEAuto.Click += new CommandEventHandler(this.mnuBSEAuto_Click);
            this.mnuBSEFMC.Properties.Text = "BSE FMCG";
            this.mnuBSEFMC.Click += new CommandEventHandler(this.mnuBSEFMC_Click);
            this.mnuBSEIT.Properties.Text = "BSE IT";
            this.mnuBSEIT.Click += new CommandEventHandler(this.mnuBSEIT_Click);
            this.mnuBSEMetal.Properties.Text = "BSE Metal";
            this.mnuBSEMetal.Click += new CommandEventHandler(this.mnuBSEMetal_Click);
            this.mnuBSERealty.Properties.Text = "BSE Realty";
            this.mnuBSERealty.Click += new CommandEventHandler(this.mnuBSERealty_Click);
            this.mnuBSEPower.Properties.Text = "BSE Power";
            this.mnuBSEPower.Click += new CommandEventHandler(this.mnuBSEPower_Click);
            this.mnuBSEOnG.Properties.Text = "BSE Oil && Gas";
            this.mnuBSEOnG.Click += new CommandEventHandler(this.mnuBSEOnG_Click);
            this.mnuOrderbook.Properties.Text = "Order Book";
            this.mnuOrderbook.Click += new CommandEventHandler(this.mnuOrderbook_Click);
            this.mnuTradebook.Properties.Text = "Trade Book";
            this.mnuRmsHoldings.Properties.Text = "Positions";
            this.mnuRmsHoldings.Click += new CommandEventHandler(this.mnuRmsHoldings_Click);
            this.mnuAccounts.Properties.Text = "Cash Position";
            this.mnuT1Holdings.Properties.Text = "Demat Holdings";
            this.mnuBracketOrderBuy.Properties.Text = "Bracket Order Buy";
            this.mnuBracketOrderBuy.Properties.BeginGroup = true;
            this.mnuBracketOrderBuy.Click += new CommandEventHandler(this.mnuBracketOrderBuy_Click);
            this.mnuBracketOrderSell.Properties.Text = "Bracket Order Sell";
            this.mnuBracketOrderSell.Click += new CommandEventHandler(this.mnuBracketOrderSell_Click);
            this.mnuGeneratedAlerts.Properties.Text = "Generated Alerts";
            this.mnuGeneratedAlerts.Click += new CommandEventHandler(this.mnuGeneratedAlerts_Click);
            this.mnuAlertManager.Properties.Text = "Alert Manager";
            this.mnuAlertManager.Click += new CommandEventHandler(this.mnuAlertManager_Click);
            this.mnuExcelTrading.Properties.Text = "Excel Trading";
            this.mnuExcel.Properties.Text = "Export Chart to Excel";
            this.mnuExcel.Click += new CommandEventHandler(this.mnuExcel_Click);
            this.mnuVelviviaRegDetails.Properties.Text = "Registration Details";
            this.mnuVelviviaRegDetails.Click += new CommandEventHandler(this.mnuVelviviaRegDetails_Click);
            this.mnuTradeQA.Properties.Text = "Q && A";
            this.mnuTradeQA.Click += new CommandEventHandler(this.mnuTradeQA_Click);
            this.mnuCheckUpdates.Properties.Text = "Check for Updates";
            this.mnuCheckUpdates.Click += new CommandEventHandler(this.mnuCheckUpdates_Click);
            this.cmdOrderBook.Properties.Text = "Order Book";
            this.cmdOrderBook.Click += new CommandEventHandler(this.cmdOrderBook_Click);
            this.cmdTradeBook.Properties.Text = "Trade Book";
            this.cmdTradeBook.Click += new CommandEventHandler(this.cmdTradeBook_Click);
            this.cmdPositions.Properties.Text = "Positions";
            this.cmdPositions.Click += new CommandEventHandler(this.cmdPositions_Click);
            this.cmdCashPosition.Properties.Text = "Cash";
            this.cmdCashPosition.Click += new CommandEventHandler(this.cmdCashPosition_Click);
            this.cmdDematHoldings.Properties.Text = "Demat";
            this.cmdDematHoldings.Click += new CommandEventHandler(this.cmdDematHoldings_Click);
            this.cmdSearchScripFixed.Properties.Text = "Scrip";
            this.cmdSearchScripFixed.Click += new CommandEventHandler(this.cmdSearchScripFixed_Click);
            this.cmdMTFCFixed.Properties.Text = "  1M";
            this.cmdMTFCFixed.Click += new CommandEventHandler(this.cmdMTFCFixed_Click);
            this.cmdDayFixed.Properties.Text = "   1D";
            this.cmdDayFixed.Click += new CommandEventHandler(this.cmdDayFixed_Click);
            this.cmdChartTypeFixed.Properties.Text = "Candle";
            this.cmdChartTypeFixed.Click += new CommandEventHandler(this.cmdChartTypeFixed_Click);
            this.cmdStudyFixed.Properties.Text = "Study";
            this.cmdStudyFixed.Click += new CommandEventHandler(this.cmdStudyFixed_Click);
            this.cmdTemplate.Properties.Text = "Template";
            this.cmdTemplate.Properties.BeginGroup = true;
            this.cmdTemplate.Click += new CommandEventHandler(this.cmdTemplate_Click);
            this.cmdPrintChart.Properties.Text = "Print";
            this.cmdPrintChart.Click += new CommandEventHandler(this.cmdPrintChart_Click);
            this.cmdImportExcel.Properties.Text = "Excel";
            this.cmdImportExcel.Click += new CommandEventHandler(this.cmdImportExcel_Click);
            this.cmdZoomIn.Properties.Text = "Zoom In";
            this.cmdZoomIn.Properties.BeginGroup = true;
            this.cmdZoomOut.Properties.Text = "Zoom Out";
            this.cmdScrollLeft.Properties.Text = "<<";
            this.cmdScrollRight.Properties.Text = ">>";
            this.cmdTrendLine.Properties.Text = "Trend";
            this.cmdTrendLine.Click += new CommandEventHandler(this.mnuTrendLine_Click);
            this.cmdEllipse.Properties.Text = "Ellipse";
            this.cmdEllipse.Click += new CommandEventHandler(this.mnuEllipse_Click);
            this.cmdSpeedLines.Properties.Text = "Speed";
            this.cmdSpeedLines.Click += new CommandEventHandler(this.mnuSpeedLines_Click);
            this.cmdGannFan.Properties.Text = "Gann";
            this.cmdGannFan.Click += new CommandEventHandler(this.mnuGannFan_Click);
            this.cmdFibRetracements.Properties.Text = "Fib Ret";
            this.cmdFibRetracements.Click += new CommandEventHandler(this.mnuFibonacciRetracements_Click);
            this.cmdFibonacciArcs.Properties.Text = "Fib Arc";
            this.cmdFibonacciArcs.Click += new CommandEventHandler(this.mnuFibonacciArcs_Click);
            this.cmdFibFan.Properties.Text = "Fib Fan";
            this.cmdFibFan.Click += new CommandEventHandler(this.mnuFibonacciFan_Click);
            this.cmdFibTimeZones.Properties.Text = "Fib TZ";
            this.cmdFibTimeZones.Click += new CommandEventHandler(this.mnuFibonacciTimeZones_Click);
            this.cmdTironeLevels.Properties.Text = "Tirone";
            this.cmdTironeLevels.Click += new CommandEventHandler(this.mnuTironeLevels_Click);
            this.cmdQuadLines.Properties.Text = "Quad";
            this.cmdQuadLines.Click += new CommandEventHandler(this.mnuQuadrantLines_Click);
            this.cmdRaffRegression.Properties.Text = "Raff";
            this.cmdRaffRegression.Click += new CommandEventHandler(this.mnuRaffRegression_Click);
            this.cmdErrorChannel.Properties.Text = "Err Ch";
            this.cmdErrorChannel.Click += new CommandEventHandler(this.mnuErrorChannels_Click);
            this.cmdRectangle.Properties.Text = "Rect";
            this.cmdRectangle.Click += new CommandEventHandler(this.mnuRectangle_Click);
            this.cmdFreeHandDrawing.Properties.Text = "Free";
            this.cmdFreeHandDrawing.Click += new CommandEventHandler(this.mnuFreehand_Click);
            this.cmdHorzLineFixed.Properties.Text = "H Line";
            this.cmdHorzLineFixed.Properties.BeginGroup = true;
            this.cmdHorzLineFixed.Click += new CommandEventHandler(this.cmdHorzLineFixed_Click);
            this.cmdVertLineFixed.Properties.Text = "V Line";
            this.cmdVertLineFixed.Click += new CommandEventHandler(this.cmdVertLineFixed_Click);
            this.cmdTextFixed.Properties.Text = "Text";
            this.cmdTextFixed.Properties.BeginGroup = true;
            this.cmdTextFixed.Click += new CommandEventHandler(this.cmdTextFixed_Click);
            this.cmdBuySymbolFixed.Properties.Text = "Buy";
            this.cmdBuySymbolFixed.Click += new CommandEventHandler(this.mnuBuySymbol_Click);
            this.cmdSellSymbolFixed.Properties.Text = "Sell";
            this.cmdSellSymbolFixed.Click += new CommandEventHandler(this.mnuSellSymbol_Click);
            this.cmdExitSymbolFixed.Properties.Text = "Exit";
            this.cmdExitSymbolFixed.Click += new CommandEventHandler(this.mnuExitSymbol_Click);
            this.cmdDelete.Properties.Text = "Delete";
            this.cmdDelete.Properties.BeginGroup = true;
            this.m_MenuBar.Commands.AddRange(new NCommand[] { this.mnuFile, this.mnuView, this.mnuDraw, this.mnuChartColors, this.mnuWorkspace, this.mnuOrders, this.mnuAlerts, this.mnuTools, this.mnuHelp });
            this.mnuFile.Commands.AddRange(new NCommand[] { this.mnuFileLoadChart, this.mnuFileSaveChart, this.mnuFileSaveTemplate, this.mnuFileImportExcel, this.mnuFileExport, this.mnuFilePiLock });
            this.mnuView.Commands.AddRange(new NCommand[] { this.mnuViewIndices, this.mnuMWGridLines, this.mnuStyle });
            foreach (string style in new[] { "DarkTheme", "Office2007Blue", "Office2007Silver", "WindowsDefault", "WindowsVista" })
            {
                var mnuStyleItem = new NCommand();
                mnuStyleItem.Properties.Text = style;
                mnuStyleItem.Click += new CommandEventHandler(this.mnuStyleItem_Click);
                this.mnuStyle.Commands.Add(mnuStyleItem);
            }
            this.mnuDraw.Commands.AddRange(new NCommand[] { this.mnuText, this.mnuBuySymbol, this.mnuSellSymbol, this.mnuExitSymbol, this.mnuTrendLine, this.mnuEllipse, this.mnuSpeedLines, this.mnuGannFan, this.mnuFibonacciRetracements, this.mnuFibonacciArcs, this.mnuFibonacciFan, this.mnuFibonacciTimeZones, this.mnuTironeLevels, this.mnuQuadrantLines, this.mnuRaffRegression, this.mnuErrorChannels, this.mnuRectangle, this.mnuFreehand });
            this.mnuChartColors.Commands.AddRange(new NCommand[] { this.mnuForeColor, this.mnuBackColor, this.mnuGridColor, this.mnuGradientTop, this.mnuGradientBottom });
            this.mnuWorkspace.Commands.AddRange(new NCommand[] { this.mnuPredefinedWorkSpace });
            this.mnuPredefinedWorkSpace.Commands.AddRange(new NCommand[] { this.mnuNSE, this.mnuBSE });
            this.mnuNSE.Commands.AddRange(new NCommand[] { this.mnuNifty50, this.mnuBankNifty, this.mnuNiftyMidCap50, this.mnuNiftyNext50, this.mnuNiftyEnergy, this.mnuNiftyfmcg, this.mnuNiftyAuto, this.mnuNiftyIT, this.mnuNiftyInfra, this.mnuNiftyMetal, this.mnuNiftyPharma, this.mnuNiftyRealty, this.mnuNiftyCommodities, this.mnuNiftyConsumption, this.mnuNiftyMedia, this.mnuNiftyMNC, this.mnuNiftyPSE, this.mnuNiftyPSUBank, this.mnuNiftyServSector });
            this.mnuBSE.Commands.AddRange(new NCommand[] { this.mnuBSEAuto, this.mnuBSEFMC, this.mnuBSEIT, this.mnuBSEMetal, this.mnuBSERealty, this.mnuBSEPower, this.mnuBSEOnG });
            this.mnuOrders.Commands.AddRange(new NCommand[] { this.mnuOrderbook, this.mnuTradebook, this.mnuRmsHoldings, this.mnuAccounts, this.mnuT1Holdings, this.mnuBracketOrderBuy, this.mnuBracketOrderSell, this.mnuOrderSticker });
            this.mnuAlerts.Commands.AddRange(new NCommand[] { this.mnuGeneratedAlerts, this.mnuAlertManager });
            this.mnuTools.Commands.AddRange(new NCommand[] { this.mnuSettings, this.mnuScreeners, this.mnuGeneticProgramming, this.mnuExcelTrading, this.mnuExcel });
            this.mnuHelp.Commands.AddRange(new NCommand[] { this.mnuVelviviaRegDetails, this.mnuTradeQA, this.mnuCheckUpdates });
            this.nDockingToolbar3.Commands.AddRange(new NCommand[] { this.cmdOrderBook, this.cmdTradeBook, this.cmdPositions, this.cmdCashPosition, this.cmdDematHoldings });
            this.nDockingToolbar5.Commands.AddRange(new NCommand[] { this.cmdSearchScripFixed, this.cmdMTFCFixed, this.cmdDayFixed, this.cmdChartTypeFixed, this.cmdStudyFixed, this.cmdTemplate, this.cmdPrintChart, this.cmdImportExcel, this.cmdZoomIn, this.cmdZoomOut, this.cmdScrollLeft, this.cmdScrollRight });
            this.nDockingToolbar2.Commands.AddRange(new NCommand[] { this.cmdTrendLine, this.cmdEllipse, this.cmdSpeedLines, this.cmdGannFan, this.cmdFibRetracements, this.cmdFibonacciArcs, this.cmdFibFan, this.cmdFibTimeZones, this.cmdTironeLevels, this.cmdQuadLines, this.cmdRaffRegression, this.cmdErrorChannel, this.cmdRectangle, this.cmdFreeHandDrawing, this.cmdHorzLineFixed, this.cmdVertLineFixed, this.cmdTextFixed, this.cmdBuySymbolFixed, this.cmdSellSymbolFixed, this.cmdExitSymbolFixed, this.cmdDelete });
            this.m_MenuBar.Name = "m_MenuBar";
            this.m_MenuBar.Enabled = false;
            this.nDockingToolbar3.Name = "nDockingToolbar3";
            this.nDockingToolbar3.Enabled = false;
            this.nExchangeCb.Name = "nExchangeCb";
            this.nExchangeCb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nExchangeCb.Enabled = false;
            this.nExchangeCb.SelectedIndexChanged += new System.EventHandler(this.nExchangeCb_SelectedIndexChanged);
            this.nMarketStatusCb.Name = "nMarketStatusCb";
            this.nMarketStatusCb.DropDownStyle = ComboBoxStyle.DropDownList;
            this.nMarketStatusCb.Size = new System.Drawing.Size(200, 23);
            this.nMarketStatusCb.Enabled = false;
            this.nDockingToolbar3.Items.Add(new ToolStripSeparator());
            this.nDockingToolbar3.Items.Add(this.nExchangeCb);
            this.nDockingToolbar3.Items.Add(this.nMarketStatusCb);
            this.nDockingToolbar5.Name = "nDockingToolbar5";
            this.nDockingToolbar5.Visible = false;
            this.nDockingToolbar2.Name = "nDockingToolbar2";
            this.nDockingToolbar2.Visible = false;
            this.cboIntervalFrameFixed.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboIntervalFrameFixed.Items.AddRange(new object[] { "1M", "2M", "3M", "5M", "10M", "15M", "30M", "1H", "2H", "3H", "Day", "Wkl", "Mo" });
            this.cboIntervalFrameFixed.Location = new System.Drawing.Point(472, 27);
            this.cboIntervalFrameFixed.Name = "cboIntervalFrameFixed";
            this.cboIntervalFrameFixed.Size = new System.Drawing.Size(60, 23);
            this.cboIntervalFrameFixed.Visible = false;
            this.cboIntervalFrameFixed.DropDownClosed += new System.EventHandler(this.cboIntervalFrameFixed_DropDownClosed);
            this.cboIntervalFrameFixed.KeyDown += new KeyEventHandler(this.cboIntervalFrameFixed_KeyDown);
            this.cboDaysChartFixed.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboDaysChartFixed.Location = new System.Drawing.Point(536, 24);
            this.cboDaysChartFixed.Name = "cboDaysChartFixed";
            this.cboDaysChartFixed.Size = new System.Drawing.Size(60, 23);
            this.cboDaysChartFixed.Visible = false;
            this.cboDaysChartFixed.DropDownClosed += new System.EventHandler(this.cboDaysChartFixed_DropDownClosed);
            this.cboPriceStyleChartFixed.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboPriceStyleChartFixed.Items.AddRange(new object[] { "Line Chart", "Bar Chart", "Candle Chart", "Candle Volume", "EquiVolume", "EquiVolume Shadow", "Heikin Ashi", "Kagi", "Point & Figure", "Renko", "Three Line Break" });
            this.cboPriceStyleChartFixed.Location = new System.Drawing.Point(591, 27);
            this.cboPriceStyleChartFixed.Name = "cboPriceStyleChartFixed";
            this.cboPriceStyleChartFixed.Size = new System.Drawing.Size(130, 23);
            this.cboPriceStyleChartFixed.Visible = false;
            this.cboPriceStyleChartFixed.DropDownClosed += new System.EventHandler(this.cboPriceStyleChartFixed_DropDownClosed);
            this.cboTechnicalAnalysisFixed.Location = new System.Drawing.Point(654, 27);
            this.cboTechnicalAnalysisFixed.Name = "cboTechnicalAnalysisFixed";
            this.cboTechnicalAnalysisFixed.Size = new System.Drawing.Size(180, 23);
            this.cboTechnicalAnalysisFixed.Visible = false;
            this.cboTechnicalAnalysisFixed.DropDownClosed += new System.EventHandler(this.cboTechnicalAnalysisFixed_DropDownClosed);
            this.nStatusBar1.Items.AddRange(new ToolStripItem[] { this.nStatusBarPanel1, this.nStatusBarPanel2, this.nStatusBarPanel3, this.nStatusBarPanel4, this.nStatusBarPanel5 });
            this.nStatusBar1.Name = "nStatusBar1";
            this.nStatusBar1.DoubleClick += new System.EventHandler(this.nStatusBar1_DoubleClick);
            this.nStatusBarPanel1.Spring = true;
            this.nStatusBarPanel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.frmMainUpdateTimetimer.Interval = 1000;
            this.frmMainUpdateTimetimer.Tick += new System.EventHandler(this.frmMainUpdateTimetimer_Tick);
            this.ClientSize = new System.Drawing.Size(1280, 760);
            this.Controls.Add(this.cboIntervalFrameFixed);
            this.Controls.Add(this.cboDaysChartFixed);
            this.Controls.Add(this.cboPriceStyleChartFixed);
            this.Controls.Add(this.cboTechnicalAnalysisFixed);
            this.Controls.Add(this.nDockingToolbar2);
            this.Controls.Add(this.nDockingToolbar5);
            this.Controls.Add(this.nDockingToolbar3);
            this.Controls.Add(this.m_MenuBar);
            this.Controls.Add(this.nStatusBar1);
            this.m_DockManager.Form = this;
            this.MainMenuStrip = this.m_MenuBar;
            this.Name = "frmMain";
            this.Text = "GALNOTIA";
            this.WindowState = FormWindowState.Maximized;
            this.Activated += new System.EventHandler(this.frmMain_Activated);
            this.MouseUp += new MouseEventHandler(this.frmMain_MouseUp);
            this.Load += new System.EventHandler(this.frmMain_Load);
            this.FormClosing += new FormClosingEventHandler(this.frmMain_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public static frmMain GInstance;
        public static Nevron.UI.NPalette NevronPalette;
        public static string ClientID = "";
        public static string ClientPassword = "";
        public static string AdminLicenseKey = "";
        public static string LicenseKey = "";

        public string Password;
        public int Count;
        public string Status;
        public bool sessionInvalidFlag;
        public bool exityesOrNo;
        public frmUserInactiveReLogin reLogin;
        public AppSettings AppSettings;
        public string m_Style = Settings.Default.Style;
        public Color UpPrice;
        public Color DownPrice;
        public string[] OrderBookPendingVisible;
        public string[] OrderBookCompletedVisible;
        public string[] AdminPosColumnVisible;

        public DDFDataManager m_ctlData;
        public ctlChart m_ActiveChart;
        public NUIDocument m_ActiveDocument;
        public string m_ActiveDocumentName = "";
        public Dictionary<string, DDFDataManager> _ddfUserMktWtchDictionary = new Dictionary<string, DDFDataManager>();
        public Dictionary<string, Dictionary<string, Contract>> ContractDictionary = new Dictionary<string, Dictionary<string, Contract>>();
        public Dictionary<string, int> SymbolAcrossAllMktWtchDictionary = new Dictionary<string, int>();
        public readonly ConcurrentDictionary<string, DDFDataManager.PriceUpdate> m_priceUpdates = new ConcurrentDictionary<string, DDFDataManager.PriceUpdate>();
        public Dictionary<string, List<string>> ExchangeStatus = new Dictionary<string, List<string>>();
        public List<SnapQuoteAvgPrice> _SnapQuoteAvgPriceList = new List<SnapQuoteAvgPrice>();
        public int SymbolCountAcrossAllMw;
        public string activeMarketWatch = "Default";
        public string[] _defaultWorkSpaceNames = new string[0];
        public bool DefaultWorkspace;
        public bool SplashscreenLoad;
        public bool LoadComplete;
        public int CountSession;
        public bool WindowSwitchFlag;
        public bool FindSymbolAdd;
        public bool ColumnClickChart;
        public bool MasterExcelLoaded;
        public bool bracketorder = true;
        public ctlAlertManager ctlAlertManager;

        internal bool loadfromChart;
        private bool savecharttodisk;
        private string[] _titleWords;
        private string[] _timeParts;
        private string _drawingpath;
        private string _pathNamedrawing;
        private string _fileName;
        private string _savefolder = Path.Combine(Application.StartupPath, "Res", "Charts");
        private string templateFileName;
        private string _lastdumpdate;
        private string _prevdumpdate;
        private DateTime ChartCurrentMarketFetchDate;
        private DateTime ChartPreviousMarketFetchDate;
        private Stopwatch _currentTimeStopwatch;
        private DateTime _serverTimefetched;
        private string _timeDisplayed;
        private string _dateDisplayed;
        private string _exchangeAll
        {
            get { return string.Join(" ", UserProfile.Exchanges); }
        }

        public frmMain()
        {
            InitializeComponent();
            m_DocMan = m_DockManager.DocumentManager;
            m_DocMan.ActiveDocumentChanged += m_DocMan_ActiveDocumentChanged;
            ApplyUserApplSettings(ReadUserSettings(Application.StartupPath + "\\Res\\userSettings.xml"), true);
            Application.AddMessageFilter(new InputWatcher(this));
            DataApi.MarketDataUpdate += DataApi_MarketDataUpdate;
            HookChartToolbar();
        }

        /// <summary>The feed hub that carries ticks, order updates and trade updates to the windows.</summary>
        public RayCallBack DataApi
        {
            get { return RayCallBack.Instance(); }
        }

        public AppSettings UserApplicationSettings
        {
            get { return AppSettings; }
        }

        /// <summary>
        /// Starts the clock and the remote configuration, then the first market watch, which loads
        /// the profile and contracts and enables the window when it is done.
        /// </summary>
        private void frmMain_Load(object sender, EventArgs e)
        {
            Enabled = false;
            ReadStartupConfiguration();
            frmMainUpdateTimetimer.Start();
            m_ctlData = new DDFDataManager { isdefaultmw = true };
            _ddfUserMktWtchDictionary["Default"] = m_ctlData;
            m_DockManager.DocumentManager.AddDocument(new NUIDocument("Default MW", -1, m_ctlData));
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!sessionInvalidFlag && Status == null)
                exityesOrNo = MessageBox.Show("Do you want to exit " + Global.AppName + "?", Global.AppName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
            else
                exityesOrNo = true;
            e.Cancel = !exityesOrNo;
        }

        /// <summary>Applies the chosen window style and keeps it for the next start.</summary>
        private void mnuStyleItem_Click(object sender, CommandEventArgs e)
        {
            m_Style = e.Command.Properties.Text;
            Settings.Default.Style = m_Style;
            Settings.Default.Save();
            UpdateStyle(false);
        }

        private void mnuMWGridLines_Click(object sender, CommandEventArgs e)
        {
            mnuMWGridLines.Checked = !mnuMWGridLines.Checked;
            UpdateStyle(false);
        }

        private void mnuViewIndices_Click(object sender, CommandEventArgs e)
        {
            var indicesWindow = frmMarketIndices.Instance(this, m_ctlData);
            mnuViewIndices.Checked = !indicesWindow.Visible;
            if (!mnuViewIndices.Checked)
            {
                indicesWindow.Hide();
                return;
            }
            if (UserApplicationSettings != null)
                frmMarketIndices.MIndex = UserApplicationSettings.MarketIndicesSettings.MarketIndicesMap;
            indicesWindow.Show();
            indicesWindow.SubscribeIndex();
        }

        private void m_DocMan_ActiveDocumentChanged(object sender, EventArgs e)
        {
            m_ActiveDocument = m_DocMan.ActiveDocument;
            m_ActiveChart = m_ActiveDocument == null ? null : m_ActiveDocument.Client as ctlChart;
            m_ActiveDocumentName = m_ActiveDocument == null || m_ActiveDocument.Client == null ? "" : m_ActiveDocument.Client.Name;
            DDFDataManager marketWatch;
            if (m_ActiveDocument != null && m_ActiveDocument.Text.EndsWith(" MW") && _ddfUserMktWtchDictionary.TryGetValue(m_ActiveDocument.Text.Substring(0, m_ActiveDocument.Text.Length - 3), out marketWatch))
            {
                m_ctlData = marketWatch;
                activeMarketWatch = m_ActiveDocument.Text.Substring(0, m_ActiveDocument.Text.Length - 3);
            }
        }

        private void DataApi_MarketDataUpdate(DDFDataManager.PriceUpdate update)
        {
            m_priceUpdates[update.Exchange + "_" + update.Token] = update;
        }

        private void nExchangeCb_SelectedIndexChanged(object sender, EventArgs e)
        {
            nMarketStatusCb.Items.Clear();
            List<string> statuses;
            if (nExchangeCb.SelectedItem != null && ExchangeStatus.TryGetValue(nExchangeCb.SelectedItem.ToString(), out statuses))
                nMarketStatusCb.Items.AddRange(statuses.ToArray());
            if (nMarketStatusCb.Items.Count > 0)
                nMarketStatusCb.SelectedIndex = 0;
        }

        public void UpdateMarketStatus(string exchange, string status)
        {
            ExchangeStatus[exchange] = new List<string> { status };
            if (!nExchangeCb.Items.Contains(exchange))
                nExchangeCb.Items.Add(exchange);
            nExchangeCb_SelectedIndexChanged(nExchangeCb, EventArgs.Empty);
        }

        public void ShowStatus(string text)
        {
            ShowStatus(text, Color.Black);
        }

        public void ShowStatus(string text, Color color)
        {
            nStatusBarPanel1.ForeColor = color;
            nStatusBarPanel1.Text = text;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        private DateTime _lastInput = DateTime.Now;

        /// <summary>Milliseconds since the user last used the keyboard or mouse.</summary>
        public uint GetIdleTime()
        {
            try
            {
                var info = new LASTINPUTINFO { cbSize = (uint)Marshal.SizeOf(typeof(LASTINPUTINFO)) };
                if (GetLastInputInfo(ref info))
                    return (uint)Environment.TickCount - info.dwTime;
            }
            catch (Exception)
            {
            }
            return (uint)(DateTime.Now - _lastInput).TotalMilliseconds;
        }

        public string OpenDialog()
        {
            return OpenDialog("All files|*.*", "");
        }

        public string OpenDialog(string filter, string fileName)
        {
            using (var dialog = new OpenFileDialog { Filter = filter, FileName = fileName })
            {
                return dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : "";
            }
        }

        public string SaveDialog(string filter, string fileName)
        {
            using (var dialog = new SaveFileDialog { Filter = filter, FileName = fileName })
            {
                templateFileName = dialog.ShowDialog(this) == DialogResult.OK ? dialog.FileName : "";
                return templateFileName;
            }
        }

        /// <summary>Deletes the saved window layout.</summary>
        public void Clearlayout()
        {
            if (File.Exists("Layout"))
                File.Delete("Layout");
        }

        /// <summary>Stops listening to the feed hub before the program closes.</summary>
        public void ClearEvent()
        {
            DataApi.MarketDataUpdate -= DataApi_MarketDataUpdate;
        }

        public void CloseApplication()
        {
            sessionInvalidFlag = true;
            Close();
        }

        public void OpenURL(string url, string title)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception)
            {
                MessageBox.Show("Unable to open " + title + ".", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void mnuAlertManager_Click(object sender, CommandEventArgs e)
        {
            mnuAlertManager.Enabled = false;
            ctlAlertManager = ctlAlertManager.GetInstance(this, m_ctlData);
            ctlAlertManager.Dock = DockStyle.Fill;
            bool documentFound = false;
            NUIDocument document = null;
            foreach (NUIDocument doc in m_DocMan.Documents.Where(doc => doc.Text == "Alert Manager"))
                {
                    document = doc;
                    documentFound = true;
                    break;
                }
                if (documentFound)
                {
                    m_DocMan.ActiveDocument = document;
                    mnuAlertManager.Enabled = true;
                    return;
                }
                NUIDocument alertManagerDoc = new NUIDocument("Alert Manager", -1, ctlAlertManager);
                m_DockManager.DocumentManager.AddDocument(alertManagerDoc);
            mnuAlertManager.Enabled = true;
        }
        private void nStatusBar1_DoubleClick(object sender, EventArgs e)
        {
        }

        

        public void DisplayExcelTrading()
        {
            if (!MasterExcelLoaded)
            {
                DirectoryInfo di = new DirectoryInfo(Application.StartupPath + @"\ExcelTrading");
                    var workbooks = di.GetFiles("*.xls*");
                    foreach (FileInfo fi in workbooks)
                    {
                   
                            NCommand mnuWorkbook = new NCommand();
                            mnuWorkbook.Properties.Text = fi.Name;
                            mnuWorkbook.Click += new CommandEventHandler(mnuExcelTradingItem_Click);
                            mnuExcelTrading.Commands.Add(mnuWorkbook);
                           
                    }
                MasterExcelLoaded = true;
            }
        }

        private void mnuExcelTradingItem_Click(object sender, CommandEventArgs e)
        {
            string dataFile;
            DirectoryInfo di = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + @"\ExcelTrading");
            dataFile = di + @"\" + sender.ToString();
            FileInfo workbook = new FileInfo(dataFile);
            if(workbook.Exists)
            {
                if (Convert.ToInt16(this.m_ctlData.excelVersion()) == 0)
                {
                    MessageBox.Show("Excel application not found,please install Excel and try again!", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    System.Diagnostics.Process.Start(dataFile);
                }
            }
        }
        #region Release Resources
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);


        }
        #endregion


    }
}
