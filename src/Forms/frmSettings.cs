/*
 * Copies the values on one tab of the settings form into the main window's shared AppSettings
 * object, writes that object to file and then reapplies it. The tab is chosen by its caption text,
 * and each caption has its own branch that fills one settings group. The "Chart Settings" branch
 * also pushes the new values straight into every open chart document and shows or hides the main
 * window's docking toolbars. Whatever branch ran, the same AppSettings instance is first written
 * by WriteToXmlFile and then applied by ApplyUserApplSettings, so the saved file and the live
 * state match. The only path that returns false is a rejected session-locking time on the General
 * tab, which leaves the file unwritten.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Windows.Forms;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using PiCHARTLib;
using Modulus.Evo2;

namespace GALNOTIA.Forms {
	public partial class frmSettings : Nevron.UI.WinForm.Controls.NForm {
		/// <summary>
		/// Tab captions are compared with exact, case-sensitive string equality. A caption that
		/// matches no branch copies nothing, yet the settings are still written and reapplied, and
		/// the method returns true.
		/// </summary>
		private bool UserSettingChanges(Nevron.UI.WinForm.Controls.NTabPage tab)
		{
			//## General
			if (tab.Text == "General") {
				// Minutes are read as ApplyUserApplSettings reads them. An empty or non-numeric
				// entry, like a value below 10, resets the box to 10 and returns false without
				// writing the file.
				double minutes;
				// With the invariant culture and NumberStyles.Float, "12.5" and "1e2" parse but
				// "12,5" does not. For example, "9" fails the minimum and the box is reset to
				// "10".
				if (!double.TryParse(SessionExpiryTextBox.Text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out minutes) || minutes < 10) {
					System.Windows.Forms.MessageBox.Show("Can not set system locking time below 10 minutes", Global.AppName);
					SessionExpiryTextBox.Text = "10";
					return false;
				} else {
					// The raw text is stored, not the parsed number. A valid entry such as "15.0"
					// is therefore kept exactly as typed.
					this._main.AppSettings.GeneralSettings.SessionExpiryTime = SessionExpiryTextBox.Text;
				}
				this._main.AppSettings.GeneralSettings.DeActivatePiLock = DeActivatePiLockCheckBox.Checked;
				this._main.AppSettings.GeneralSettings.ReconcilePrompt = ReconcilenCheckBox.Checked;
				this._main.AppSettings.GeneralSettings.AlertPrompt = PromptCheckBox.Checked;
				this._main.AppSettings.GeneralSettings.InQty = nInQtyRBtn.Checked;
				this._main.AppSettings.GeneralSettings.InLots = nInLotsRBtn.Checked;
				this._main.AppSettings.GeneralSettings.AuthorizeToResize = ResizeSnapQuoteCHB.Checked;
				this._main.AppSettings.GeneralSettings.InLots = nInLotsRBtn.Checked;
				// Font and Colour Settings
				this._main.AppSettings.GeneralSettings.Font = FontTextbox.Text;
				this._main.AppSettings.GeneralSettings.Size = FontSizeTextbox.Text;
				// Enum.Parse ignores case and accepts comma-separated flag names. "bold" gives
				// Bold, and "Bold, Italic" gives both flags. An empty or unknown name throws, and
				// nothing here catches it, so the settings are neither written nor applied.
				this._main.AppSettings.GeneralSettings.FontStyle = (System.Drawing.FontStyle)System.Enum.Parse(typeof(System.Drawing.FontStyle), FontStyleTextbox.Text.Trim(), true);
				// The stored font colour is the swatch text box's BackColor, not any text in the
				// box.
				this._main.AppSettings.GeneralSettings.Color = FontColourTextbox.BackColor;
				//## Sound Settings
			} else if (tab.Text == "Sound Alerts") {
				this._main.AppSettings.SoundSettings.Alerts = nCheckBoxAlerts.Checked;
				this._main.AppSettings.SoundSettings.ExpertAdvisor = nCheckBoxExpertAdvisor.Checked;
				this._main.AppSettings.SoundSettings.OrderEvent = nCheckBoxOrder.Checked;
				//## Market Watch
			} else if (tab.Text == "MarketWatch") {
				// The up and down price colours are read from the main window's UpPrice and
				// DownPrice, not from a control on this tab. Each colour is copied to both the
				// Global field and FontSettings, so both hold the same value.
				Global.MwupPrice = this._main.UpPrice;
				this._main.AppSettings.FontSettings.UpPriceColor = this._main.UpPrice;
				Global.MwdownPrice = this._main.DownPrice;
				this._main.AppSettings.FontSettings.DownPriceColor = this._main.DownPrice;
				// A null SelectedItem throws here. The item's text must also be an integer string;
				// "5" gives 5, while "5 min" makes Convert.ToInt32 throw. Neither case is caught.
				this._main.AppSettings.FontSettings.IntraDayinterval = System.Convert.ToInt32(cboIntradayInterval.GetItemText(cboIntradayInterval.SelectedItem.ToString()));
				this._main.AppSettings.FontSettings.SaveCharts = saveChartsCheckBox.Checked;
				this._main.AppSettings.FontSettings.Layout = saveLayoutCheckBox.Checked;
				this._main.AppSettings.FontSettings.MarketWatch = marketwatchSaveCheckBox.Checked;
				//## Market Indices
			} else if (tab.Text == "Market Indices") {
				this._main.AppSettings.MarketIndicesSettings.ShowMarketIndices = nCheckBoxMarketIndices.Checked;
				// The map stored is the form's _visibleMarketIndices field as it stands when the
				// tab is saved.
				this._main.AppSettings.MarketIndicesSettings.MarketIndicesMap = _visibleMarketIndices;
				//## Pibridge
			} else if (tab.Text == "Bridge") {
				// The first checked button wins, tested in this order: mock, semi-auto, fully
				// automated, two-way semi. If none is checked, Mode keeps its earlier value.
				if (nMockTradeBtn.Checked) {
					this._main.AppSettings.PiBridgeSetting.Mode = PiBridgeAccessType.MOCK;
				} else if (nLiveSemiAutoTradeBtn.Checked) {
					this._main.AppSettings.PiBridgeSetting.Mode = PiBridgeAccessType.SEMIAUTO;
				} else if (nLiveAutomatedTradeBtn.Checked) {
					this._main.AppSettings.PiBridgeSetting.Mode = PiBridgeAccessType.FULLYAUTO;
				} else if (nLiveSemiAuto2wayBtn.Checked) {
					this._main.AppSettings.PiBridgeSetting.Mode = PiBridgeAccessType.TWOWAYSEMI;
				}
				this._main.AppSettings.PiBridgeSetting.StartPiBridgeServerAutomatically = StartPiServer.Checked;
				//## Chart Settings
			} else if (tab.Text == "Chart Settings") {
				this._main.AppSettings.ChartColorSettings.SemilogScale = SemiLogCheckBox.Checked;
				this._main.AppSettings.ChartColorSettings.XGrid = XGridCheckBox.Checked;
				this._main.AppSettings.ChartColorSettings.YGrid = YGridCheckBox.Checked;
				this._main.AppSettings.ChartColorSettings.PanelSeparator = PanelSeparatorCheckBox.Checked;
				this._main.AppSettings.ChartColorSettings.ThreeDStyle = ThreeDStyleCheckBox.Checked;
				this._main.AppSettings.ChartColorSettings.DarvasBox = DarvasBoxCheckBox.Checked;
				this._main.AppSettings.ChartColorSettings.PanelVolume = VolumePanelCheckBox.Checked;
				this._main.AppSettings.ChartColorSettings.CrossHair = CrossHairCheckBox.Checked;
				this._main.AppSettings.ChartColorSettings.DataBox = DataBoxCheckBox.Checked;
				this._main.AppSettings.ChartColorSettings.DaySeparator = DaySeparatorCheckBox.Checked;
				this._main.AppSettings.ChartColorSettings.PivotLines = PivotCheckBox.Checked;
				this._main.AppSettings.ChartColorSettings.BasicPivot = rboBasicPivot.Checked;
				this._main.AppSettings.ChartColorSettings.CamarillaPivot = rboCamarillaPivot.Checked;
				this._main.AppSettings.ChartColorSettings.FibonacciPivot = rboFibonacciPivot.Checked;
				this._main.AppSettings.ChartColorSettings.WoodiesPivot = rboWoodiesPivot.Checked;
				this._main.AppSettings.ChartColorSettings.QuickOrderPanel = QuickOrderPanelCheckBox.Checked;
				this._main.AppSettings.ChartColorSettings.QloConfirm = CheckBoxDisConfirmMsg.Checked;
				this._main.AppSettings.ChartColorSettings.DefaultTemplate = CheckBoxDefTemplate.Checked;
				this._main.AppSettings.ChartColorSettings.TemplateAddress1 = textBoxTemplate1.Text;
				this._main.AppSettings.ChartColorSettings.TemplateAddress2 = textBoxTemplate2.Text;
				this._main.AppSettings.ChartColorSettings.TemplateAddress3 = textBoxTemplate3.Text;
				// What is saved is whether each template search button is currently enabled, not a
				// template choice.
				this._main.AppSettings.ChartColorSettings.EnableBtnSearch1 = btnSearch1.Enabled;
				this._main.AppSettings.ChartColorSettings.EnableBtnSearch2 = btnSearch2.Enabled;
				this._main.AppSettings.ChartColorSettings.EnableBtnSearch3 = btnSearch3.Enabled;
				this._main.AppSettings.ChartColorSettings.RboTemplate1 = rboTemplate1.Checked;
				this._main.AppSettings.ChartColorSettings.RboTemplate2 = rboTemplate2.Checked;
				this._main.AppSettings.ChartColorSettings.RboTemplate3 = rboTemplate3.Checked;
				this._main.AppSettings.ChartColorSettings.ToolColor = btnChartToolColor.Color;
				this._main.AppSettings.ChartColorSettings.UpTickColor = btnUpTickColor.Color;
				this._main.AppSettings.ChartColorSettings.DownTickColor = btnDownTickColor.Color;
				// Convert.ToInt32 throws on empty or non-integer combo text, for example "1.5".
				// The exception escapes the method before anything is written.
				this._main.AppSettings.ChartColorSettings.ThickChartTools = System.Convert.ToInt32(cboChartToolThick.Text);
				this._main.AppSettings.ChartColorSettings.FloatingToolbar = rboFloatingToolbar.Checked;
				this._main.AppSettings.ChartColorSettings.QuickLimitOrder = rboLimitOrder.Checked;
				// Runs only when the default-template box is ticked. The radio choice is first
				// settled: template 2 or 3 if checked, otherwise template 1 is forced on and
				// recorded. The stored flag then picks the one template applied, and the other two
				// flags are cleared.
				if (this._main.AppSettings.ChartColorSettings.DefaultTemplate == true) {
					if (rboTemplate2.Checked) {
						rboTemplate1.Checked = false;
						rboTemplate3.Checked = false;
					} else if (rboTemplate3.Checked) {
						rboTemplate1.Checked = false;
						rboTemplate2.Checked = false;
					} else {
						rboTemplate1.Checked = true;
						this._main.AppSettings.ChartColorSettings.RboTemplate1 = rboTemplate1.Checked;
					}
					if (this._main.AppSettings.ChartColorSettings.RboTemplate1 == true) {
						// When _btnSearchClick is set, the template is not applied and its text
						// box is left alone. The other two flags are still cleared. The single &
						// evaluates both bool operands, which changes nothing here.
						if (rboTemplate1.Checked == true & !this._btnSearchClick) {
							btnSearch1.Enabled = true;
							ApplyDefaultTemplate("rboTemplate1");
							this._main.AppSettings.ChartColorSettings.RboTemplate1 = rboTemplate1.Checked;
							// A box that holds exactly "Template1.sct" keeps it. Any other text is
							// replaced by _templateName, read after ApplyDefaultTemplate has run.
							textBoxTemplate1.Text = (textBoxTemplate1.Text == "Template1.sct") ? "Template1.sct" : this._templateName;
						}
						this._main.AppSettings.ChartColorSettings.RboTemplate2 = false;
						this._main.AppSettings.ChartColorSettings.RboTemplate3 = false;
					} else if (this._main.AppSettings.ChartColorSettings.RboTemplate2 == true) {
						if (rboTemplate2.Checked == true & !this._btnSearchClick) {
							btnSearch2.Enabled = true;
							ApplyDefaultTemplate("rboTemplate2");
							this._main.AppSettings.ChartColorSettings.RboTemplate2 = rboTemplate2.Checked;
							textBoxTemplate2.Text = (textBoxTemplate2.Text == "Template2.sct") ? "Template2.sct" : this._templateName;
						}
						this._main.AppSettings.ChartColorSettings.RboTemplate1 = false;
						this._main.AppSettings.ChartColorSettings.RboTemplate3 = false;
					} else if (this._main.AppSettings.ChartColorSettings.RboTemplate3 == true) {
						if (rboTemplate3.Checked == true & !this._btnSearchClick) {
							btnSearch3.Enabled = true;
							ApplyDefaultTemplate("rboTemplate3");
							this._main.AppSettings.ChartColorSettings.RboTemplate3 = rboTemplate3.Checked;
							textBoxTemplate3.Text = (textBoxTemplate3.Text == "Template3.sct") ? "Template3.sct" : this._templateName;
						}
						this._main.AppSettings.ChartColorSettings.RboTemplate1 = false;
						this._main.AppSettings.ChartColorSettings.RboTemplate2 = false;
					}
					//Defined default template applied
					//Inform Chart Window
					this._main.UpdateStyle(true);
				}
				// Every document whose client is named "ctlChart" is updated, except those titled
				// "Excel Chart". Colours, separators, grids, 3D style, Darvas boxes and tool
				// thickness are set on the chart control directly. Day separator, pivot and volume
				// are forced by setting the menu check to the opposite state and clicking it.
				foreach (Nevron.UI.WinForm.Controls.NUIDocument d in this._main.m_DocMan.Documents) {
					if (d.Client.Name == "ctlChart" && d.Text != "Excel Chart") {
						((ctlChart)(d.Client)).StockChartX1.LineColor = this._main.AppSettings.ChartColorSettings.ToolColor;
						((ctlChart)(d.Client)).StockChartX1.DownColor = this._main.AppSettings.ChartColorSettings.DownTickColor;
						((ctlChart)(d.Client)).StockChartX1.UpColor = this._main.AppSettings.ChartColorSettings.UpTickColor;
						//Separator
						((ctlChart)(d.Client)).StockChartX1.HorizontalSeparators = this._main.AppSettings.ChartColorSettings.PanelSeparator;
						//Grid
						((ctlChart)(d.Client)).StockChartX1.YGrid = this._main.AppSettings.ChartColorSettings.YGrid;
						((ctlChart)(d.Client)).StockChartX1.XGrid = this._main.AppSettings.ChartColorSettings.XGrid;
						//3D Effect
						((ctlChart)(d.Client)).StockChartX1.ThreeDStyle = this._main.AppSettings.ChartColorSettings.ThreeDStyle;
						//Darvas
						((ctlChart)(d.Client)).StockChartX1.DarvasBoxes = this._main.AppSettings.ChartColorSettings.DarvasBox;
						//Chart Tools Thickness
						((ctlChart)(d.Client)).StockChartX1.set_ObjectWeight(PiCHARTLib.ObjectType.otHTrendLine, this._vertkey, this._main.AppSettings.ChartColorSettings.ThickChartTools);
						((ctlChart)(d.Client)).RepaintHorizontalLines(true, false);
						((ctlChart)(d.Client)).RepaintVerticalLines(true);
						//Day Separator
						if (this._main.AppSettings.ChartColorSettings.DaySeparator == true) {
							((ctlChart)(d.Client)).mnuDaySeperator.Checked = false;
							((ctlChart)(d.Client)).mnuDaySeperator.PerformClick();
							((ctlChart)(d.Client)).EnableDaySep = true;
						} else {
							((ctlChart)(d.Client)).mnuDaySeperator.Checked = true;
							((ctlChart)(d.Client)).mnuDaySeperator.PerformClick();
							((ctlChart)(d.Client)).EnableDaySep = false;
						}
						//Pivot
						if (this._main.AppSettings.ChartColorSettings.PivotLines == true && this._main.AppSettings.ChartColorSettings.BasicPivot == true) {
							((ctlChart)(d.Client)).mnuBasicPivot.Checked = false;
							((ctlChart)(d.Client)).mnuBasicPivot.PerformClick();
							((ctlChart)(d.Client)).EnablePivot = true;
						} else if (this._main.AppSettings.ChartColorSettings.PivotLines == true && this._main.AppSettings.ChartColorSettings.CamarillaPivot == true) {
							((ctlChart)(d.Client)).mnuCamarillaPivot.Checked = false;
							((ctlChart)(d.Client)).mnuCamarillaPivot.PerformClick();
							((ctlChart)(d.Client)).EnablePivot = true;
						} else if (this._main.AppSettings.ChartColorSettings.PivotLines == true && this._main.AppSettings.ChartColorSettings.FibonacciPivot == true) {
							((ctlChart)(d.Client)).mnuFibonacciPivot.Checked = false;
							((ctlChart)(d.Client)).mnuFibonacciPivot.PerformClick();
							((ctlChart)(d.Client)).EnablePivot = true;
						} else if (this._main.AppSettings.ChartColorSettings.PivotLines == true && this._main.AppSettings.ChartColorSettings.WoodiesPivot == true) {
							((ctlChart)(d.Client)).mnuWoodiePivot.Checked = false;
							((ctlChart)(d.Client)).mnuWoodiePivot.PerformClick();
							((ctlChart)(d.Client)).EnablePivot = true;
						} else {
							((ctlChart)(d.Client)).RemovePivot();
							((ctlChart)(d.Client)).EnablePivot = false;
						}
						//CrossHair
						if (this._main.AppSettings.ChartColorSettings.CrossHair == true) {
							// Cross hair is handled differently: the menu item is clicked only
							// when its check differs from the wanted state, and the check mark is
							// then set by hand. Saving twice therefore does not toggle the cross
							// hair back off.
							if (!((ctlChart)(d.Client)).menuCrossHair.Checked) {
								((ctlChart)(d.Client)).menuCrossHair.PerformClick();
								((ctlChart)(d.Client)).menuCrossHair.Checked = true;
							}
							((ctlChart)(d.Client)).EnableCrosshair = true;
						} else {
							// Turning the cross hair off also re-enables zoom to selected region
							// and clears CrossHairs on the chart control. The caption and the flag
							// are reset even when the item was already unchecked.
							if (((ctlChart)(d.Client)).menuCrossHair.Checked) {
								((ctlChart)(d.Client)).menuCrossHair.PerformClick();
								((ctlChart)(d.Client)).menuCrossHair.Checked = false;
								((ctlChart)(d.Client)).mnuZoomSelectedRegion.Enabled = true;
							}
							((ctlChart)(d.Client)).menuCrossHair.Properties.Text = "Cross Hair";
							((ctlChart)(d.Client)).StockChartX1.CrossHairs = false;
							((ctlChart)(d.Client)).EnableCrosshair = false;
						}
						//DataBox
						if (this._main.AppSettings.ChartColorSettings.DataBox == true) {
							// The data box follows the same compare-then-click pattern. The OHLC
							// text label's visibility is changed only when a click actually
							// happens.
							if (!((ctlChart)(d.Client)).mnuOHLChover.Checked) {
								((ctlChart)(d.Client)).mnuOHLChover.PerformClick();
								((ctlChart)(d.Client)).mnuOHLChover.Checked = true;
								((ctlChart)(d.Client)).ohlcText.Visible = true;
							}
							((ctlChart)(d.Client)).EnableDatabox = true;
						} else {
							// The "Data Box" caption is restored only when the item was checked
							// before this save.
							if (((ctlChart)(d.Client)).mnuOHLChover.Checked) {
								((ctlChart)(d.Client)).mnuOHLChover.PerformClick();
								((ctlChart)(d.Client)).mnuOHLChover.Checked = false;
								((ctlChart)(d.Client)).mnuOHLChover.Properties.Text = "Data Box";
								((ctlChart)(d.Client)).ohlcText.Visible = false;
							}
							((ctlChart)(d.Client)).EnableDatabox = false;
						}
						//Panel Volume
						if (this._main.AppSettings.ChartColorSettings.PanelVolume == true) {
							((ctlChart)(d.Client)).mnuVolume.Checked = false;
							((ctlChart)(d.Client)).mnuVolume.PerformClick();
							((ctlChart)(d.Client)).EnableVolPanel = true;
						} else {
							((ctlChart)(d.Client)).mnuVolume.Checked = true;
							((ctlChart)(d.Client)).mnuVolume.PerformClick();
							((ctlChart)(d.Client)).EnableVolPanel = false;
						}
						//Chart Toolbar
						if (this._main.AppSettings.ChartColorSettings.FloatingToolbar == true) {
							((ctlChart)(d.Client)).UpdateChartIcon();
							((ctlChart)(d.Client)).PriceStyleName(((ctlChart)(d.Client)).Chartpricestyle);
							((ctlChart)(d.Client)).cboPriceStyleChart.SelectedIndex = ((ctlChart)(d.Client)).cboPriceStyleChart.FindStringExact(((ctlChart)(d.Client)).Chartpricestyle);
							// Split with an empty separator array splits on white space, so the
							// last word of the document title picks the label. "XYZ Daily" gives "
							// Day", "XYZ Weekly" gives " Wkl", and "XYZ Monthly" gives " Mo".
							if (d.Text.Split(new char[] { }).Last() == "Daily") {
								((ctlChart)(d.Client)).mnuMTFC.Properties.Text = " Day";
								((ctlChart)(d.Client)).ChangeMonthtoyearsettings(((ctlChart)(d.Client)).RangeMonths);
							} else if (d.Text.Split(new char[] { }).Last() == "Weekly") {
								((ctlChart)(d.Client)).mnuMTFC.Properties.Text = " Wkl";
								((ctlChart)(d.Client)).ChangeMonthtoyearsettings(((ctlChart)(d.Client)).RangeMonths);
							} else if (d.Text.Split(new char[] { }).Last() == "Monthly") {
								((ctlChart)(d.Client)).mnuMTFC.Properties.Text = " Mo";
								((ctlChart)(d.Client)).ChangeMonthtoyearsettings(((ctlChart)(d.Client)).RangeMonths);
							} else if (d.Text.Split(new char[] { }).Length >= 3) {
								// Any other title with at least three words is treated as
								// intraday. Its bar size comes from the chart's MfBarSize.
								int barsize = ((ctlChart)(d.Client)).MfBarSize;
								// A bar size of 0 falls back to the title. In "XYZ 15 Minute" the
								// second-to-last word "15" gives 15.
								if (barsize == 0) {
									// Convert.ToInt16 throws if that word is not a number. Runs of
									// spaces produce empty words and shift the index, and nothing
									// here catches the exception.
									barsize = System.Convert.ToInt16(d.Text.Split(new char[] { })[d.Text.Split(new char[] { }).Length-2]);
								}
								((ctlChart)(d.Client)).DisplayToolbarIntervalText(((ctlChart)(d.Client)).m_Periodicity, barsize);
								((ctlChart)(d.Client)).DisplayToolbarDaysMenusettings(((ctlChart)(d.Client)).RangeDays);
							}
							((ctlChart)(d.Client)).ChangeDaysMonthsRange(((ctlChart)(d.Client)).m_Periodicity);
							((ctlChart)(d.Client)).mnuViewToolBar.Properties.Visible = true;
							((ctlChart)(d.Client)).mnuViewToolBar.Checked = false;
							((ctlChart)(d.Client)).mnuViewToolBar.PerformClick();
						} else {
							((ctlChart)(d.Client)).mnuViewToolBar.Properties.Visible = false;
							((ctlChart)(d.Client)).mnuViewToolBar.Checked = true;
							((ctlChart)(d.Client)).mnuViewToolBar.PerformClick();
							// With the fixed toolbar, the button text being set belongs to the
							// main window and is shared by all charts. When several charts are
							// open, the last chart visited in this loop decides its final label.
							if (d.Text.Split(new char[] { }).Last() == "Daily") {
								// PadLeft(4) turns "Day" into " Day", which matches the floating
								// toolbar's label.
								this._main.cmdMTFCFixed.Properties.Text = "Day".PadLeft(4);
							} else {
								// Non-daily charts leave the fixed toolbar's interval text to the
								// main window's AdvancedChartToolbar.
								this._main.AdvancedChartToolbar();
							}
							// This is also shared main-window state, so the last chart in the loop
							// sets the fixed price-style name.
							this._main.PriceStyleNameFixed(((ctlChart)(d.Client)).Chartpricestyle);
						}
						//Quick Limit Order
						if (this._main.AppSettings.ChartColorSettings.QuickLimitOrder == false) {
							((ctlChart)(d.Client)).Quicklimitorderdisplay(false);
						} else if (this._main.AppSettings.ChartColorSettings.QuickLimitOrder == true) {
							((ctlChart)(d.Client)).Quicklimitorderdisplay(true);
						}
					}
				}
				// Runs once after the loop. Docking toolbars 5 and 2 are hidden for the floating
				// style and shown for the fixed style. EnableDisableMtfcnScripsearch is called in
				// both cases.
				if (this._main.AppSettings.ChartColorSettings.FloatingToolbar == true) {
					this._main.nDockingToolbar5.Visible = false;
					this._main.nDockingToolbar2.Visible = false;
					this._main.EnableDisableMtfcnScripsearch();
				} else {
					this._main.nDockingToolbar5.Visible = true;
					this._main.nDockingToolbar2.Visible = true;
					this._main.AdvancedChartToolbar();
					this._main.EnableDisableMtfcnScripsearch();
					// Runs after AdvancedChartToolbar and EnableDisableMtfcnScripsearch, so with
					// no chart document open these three fixed buttons stay disabled whatever
					// those calls set. Unlike the loop above, this count includes "Excel Chart"
					// documents.
					if (this._main.m_DockManager.DocumentManager.Documents.Count(document => (document.Client.Name == "ctlChart")) == 0) {
						this._main.cmdMTFCFixed.Enabled = false;
						this._main.cmdDayFixed.Enabled = false;
						this._main.cmdSearchScripFixed.Enabled = false;
					}
				}
				//## Order Window
			} else if (tab.Text == "Order Window") {
				// SelectedIndex is stored as is, so a combo with nothing selected stores -1.
				this._main.AppSettings.OrderSettings.ProducttypeFO = cboOrderFO.SelectedIndex;
				this._main.AppSettings.OrderSettings.ProducttypeCM = cboOrderCM.SelectedIndex;
				this._main.AppSettings.OrderSettings.Ordertype = cboOrdertype.SelectedIndex;
				this._main.AppSettings.OrderSettings.OrderQty = nOrderQtyBtn.Checked;
				this._main.AppSettings.OrderSettings.DefaultQty = nDefaultQtyBtn.Checked;
				this._main.AppSettings.OrderSettings.ConfirmOrder = ConfirmOrder.Checked;
				this._main.AppSettings.OrderSettings.TransactionPassword = TransactionPassCheckbox.Checked;
				try {
					if (nDisQTextBox.Text == "" || System.Convert.ToDouble(nDisQTextBox.Text) == 0) {
						this._main.AppSettings.OrderSettings.DisclosedQty = 0;
					} else if (System.Convert.ToDouble(nDisQTextBox.Text) < 10) {
						System.Windows.Forms.MessageBox.Show("Disclosed Quantity cannot be less than 10%");
					} else if (System.Convert.ToDouble(nDisQTextBox.Text) > 100) {
						nDisQTextBox.Text = "100";
						this._main.AppSettings.OrderSettings.DisclosedQty = System.Convert.ToDouble(nDisQTextBox.Text);
					} else {
						this._main.AppSettings.OrderSettings.DisclosedQty = System.Convert.ToDouble(nDisQTextBox.Text);
					}
				} catch {
					System.Windows.Forms.MessageBox.Show("Please enter details in correct format!");
				}
				// Each of the three try blocks is independent. A bad disclosed quantity does not
				// stop the multipliers from being saved, and a bad F&O multiplier does not stop
				// the cash-market one.
				try {
					// Empty or below 1 resets the multiplier to 1 and shows it in the box. A valid
					// multiplier is stored and every chart's quick order quantity is refreshed.
					if (nOrderQtyTextBoxFnO.Text == "" || System.Convert.ToDouble(nOrderQtyTextBoxFnO.Text) < 1) {
						System.Windows.Forms.MessageBox.Show("Multiplier should not be less than 1 or empty!", Global.AppName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
						nOrderQtyTextBoxFnO.Clear();
						this._main.AppSettings.OrderSettings.OrderQtyFnO = 1;
						nOrderQtyTextBoxFnO.Text = this._main.AppSettings.OrderSettings.OrderQtyFnO.ToString();
						nOrderQtyTextBoxFnO.Focus();
					} else {
						// Fractional multipliers are accepted, for example "2.5" stores 2.5.
						// QuickOrderQty is called on each chart only after the new value is
						// stored.
						this._main.AppSettings.OrderSettings.OrderQtyFnO = System.Convert.ToDouble(nOrderQtyTextBoxFnO.Text);
						foreach (Nevron.UI.WinForm.Controls.NUIDocument d in this._main.m_DocMan.Documents) {
							if (d.Client.Name == "ctlChart" && d.Text != "Excel Chart") {
								((ctlChart)(d.Client)).QuickOrderQty();
							}
						}
					}
				} catch {
					// Non-numeric multiplier text leaves OrderQtyFnO unchanged. The box keeps the
					// bad text and gets focus.
					System.Windows.Forms.MessageBox.Show("Please enter details in correct format!", Global.AppName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					nOrderQtyTextBoxFnO.Focus();
				}
				try {
					// This mirrors the F&O multiplier rules for OrderQtyCm: empty or below 1
					// resets to 1, and a valid value is stored and refreshes every chart's quick
					// order quantity.
					if (nOrderQtyTextBoxCM.Text == "" || System.Convert.ToDouble(nOrderQtyTextBoxCM.Text) < 1) {
						System.Windows.Forms.MessageBox.Show("Multiplier should not be less than 1 or empty!", Global.AppName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
						nOrderQtyTextBoxCM.Clear();
						this._main.AppSettings.OrderSettings.OrderQtyCm = 1;
						nOrderQtyTextBoxCM.Text = this._main.AppSettings.OrderSettings.OrderQtyCm.ToString();
						nOrderQtyTextBoxCM.Focus();
					} else {
						this._main.AppSettings.OrderSettings.OrderQtyCm = System.Convert.ToDouble(nOrderQtyTextBoxCM.Text);
						foreach (Nevron.UI.WinForm.Controls.NUIDocument d in this._main.m_DocMan.Documents) {
							if (d.Client.Name == "ctlChart" && d.Text != "Excel Chart") {
								((ctlChart)(d.Client)).QuickOrderQty();
							}
						}
					}
				} catch {
					System.Windows.Forms.MessageBox.Show("Please enter details in correct format!", Global.AppName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Exclamation);
					nOrderQtyTextBoxCM.Focus();
				}
			}
			// Reached for every tab, including unmatched captions and order inputs that were
			// rejected above. The file is written before the settings are applied, and both use
			// the same AppSettings instance the branches just changed.
			WriteToXmlFile(this._main.AppSettings);
			this._main.ApplyUserApplSettings(this._main.AppSettings, false);
			return true;
		}
	}
}
