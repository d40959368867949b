using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using System.IO;
using System.Xml;
using Nevron.UI;

namespace GALNOTIA.Forms
{
    public partial class frmSettings : NForm
    {
        #region Other Function
        /// <summary>
        /// Every section of appSettings (GeneralSettings, FontSettings, SoundSettings,
        /// MarketIndicesSettings, PiBridgeSetting, OrderSettings, ChartColorSettings) must be
        /// assigned before this is called. The fields of AppSettings start as null, and reading a
        /// member of a null section throws a NullReferenceException.
        /// </summary>
        private void WriteToXmlFile(AppSettings appSettings)
        {
            // The path is fixed relative to the executable's folder. doc.Save at the end needs the
            // Res folder to exist there.
            string sFile = Application.StartupPath + "\\Res\\userSettings.xml";
            if (File.Exists(sFile))
            {
                // Clearing the attributes first lets Delete succeed even when the old file was
                // marked read-only. The file is then written fresh by doc.Save.
                File.SetAttributes(sFile, FileAttributes.Normal);
                File.Delete(sFile);
            }
            // A new document is built in memory and saved only at the end, so nothing reaches disk
            // until every element has been added.
            XmlDocument doc = new XmlDocument();
            // The single root element that all settings hang under. Readers find values by element
            // name alone, so the order of the children does not matter to them.
            XmlNode r = doc.CreateElement("userSettings");
            doc.AppendChild(r);

            XmlElement node1 = doc.CreateElement("sessionExpiryTime");
            // The session expiry is written exactly as stored, because it is already text; no
            // number check is made on the way out.
            node1.InnerText = appSettings.GeneralSettings.SessionExpiryTime;
            r.AppendChild(node1);

            XmlElement node2 = doc.CreateElement("DeActivatePiLockFlag");
            // Booleans are written as exactly "True" or "False". The restore readers compare with
            // == "True", so any other spelling would read back as false.
            node2.InnerText = appSettings.GeneralSettings.DeActivatePiLock ? "True" : "False";
            r.AppendChild(node2);

            XmlElement node3 = doc.CreateElement("reconcilePromptFlag");
            node3.InnerText = appSettings.GeneralSettings.ReconcilePrompt ? "True" : "False";
            r.AppendChild(node3);

            XmlElement node4 = doc.CreateElement("alertPromptFlag");
            node4.InnerText = appSettings.GeneralSettings.AlertPrompt ? "True" : "False";
            r.AppendChild(node4);

            XmlElement node5 = doc.CreateElement("InQty");
            node5.InnerText = appSettings.GeneralSettings.InQty ? "True" : "False";
            r.AppendChild(node5);

            XmlElement node6 = doc.CreateElement("InLots");
            node6.InnerText = appSettings.GeneralSettings.InLots ? "True" : "False";
            r.AppendChild(node6);

            // Save flags live in FontSettings even though they are shown on the MarketWatch page.
            XmlElement node7 = doc.CreateElement("saveChartsFlag");
            node7.InnerText = appSettings.FontSettings.SaveCharts ? "True" : "False";
            r.AppendChild(node7);

            XmlElement node8 = doc.CreateElement("SaveLayoutFlag");
            node8.InnerText = appSettings.FontSettings.Layout ? "True" : "False";
            r.AppendChild(node8);

            XmlElement node9 = doc.CreateElement("marketWatchFlag");
            node9.InnerText = appSettings.FontSettings.MarketWatch ? "True" : "False";
            r.AppendChild(node9);

            XmlElement node10 = doc.CreateElement("alerts");
            node10.InnerText = appSettings.SoundSettings.Alerts ? "True" : "False";
            r.AppendChild(node10);

            XmlElement node11 = doc.CreateElement("expertAdvisor");
            node11.InnerText = appSettings.SoundSettings.ExpertAdvisor ? "True" : "False";
            r.AppendChild(node11);

            XmlElement node12 = doc.CreateElement("orderEvent");
            node12.InnerText = appSettings.SoundSettings.OrderEvent ? "True" : "False";
            r.AppendChild(node12);

            XmlElement node13 = doc.CreateElement("UpPrice");
            // ColorTranslator.ToHtml gives a name or #RRGGBB string, which FromHtml reads back in
            // fontRestoreDefaultBtn_Click.
            node13.InnerText = ColorTranslator.ToHtml(appSettings.FontSettings.UpPriceColor);
            // Each element is appended right after it is filled, so the root's children follow the
            // order of this method.
            r.AppendChild(node13);

            XmlElement node14 = doc.CreateElement("DownPrice");
            node14.InnerText = ColorTranslator.ToHtml(appSettings.FontSettings.DownPriceColor);
            r.AppendChild(node14);

            XmlElement node15 = doc.CreateElement("IntraDayInterval");
            // The interval is an int, so its text is plain digits, e.g. 5 gives "5"; the reader
            // turns it back with Convert.ToInt32.
            node15.InnerText = Convert.ToString(appSettings.FontSettings.IntraDayinterval);
            r.AppendChild(node15);

            XmlElement node16 = doc.CreateElement("font");
            // Font name and size are written as text, unchanged from GeneralSettings.
            node16.InnerText = appSettings.GeneralSettings.Font;
            r.AppendChild(node16);

            XmlElement node17 = doc.CreateElement("fontSize");
            // Size is already a string, e.g. the starting value "9", so it is written without
            // conversion.
            node17.InnerText = appSettings.GeneralSettings.Size;
            r.AppendChild(node17);

            XmlElement node18 = doc.CreateElement("fontStyle");
            // The FontStyle enum becomes its name, e.g. FontStyle.Regular gives "Regular" and Bold
            // plus Italic gives "Bold, Italic".
            node18.InnerText = Convert.ToString(appSettings.GeneralSettings.FontStyle);
            r.AppendChild(node18);
            
            XmlElement node20 = doc.CreateElement("fontColor");
            // The font colour goes through the same ToHtml form as the price colours, so the
            // reader can use FromHtml on it.
            node20.InnerText = ColorTranslator.ToHtml(appSettings.GeneralSettings.Color);
            r.AppendChild(node20);

            XmlElement node21 = doc.CreateElement("showMarketIndices");
            // The show flag and the list of indices are separate elements, so hiding the indices
            // does not lose the list.
            node21.InnerText = appSettings.MarketIndicesSettings.ShowMarketIndices ? "True" : "False";
            r.AppendChild(node21);

            // Each index is written as "key:symbol," with a trailing comma, e.g. {"NSE":
            // ["NIFTY","BANK"]} gives "NSE:NIFTY,NSE:BANK,".
            XmlElement node22 = doc.CreateElement("MarketIndicesList");
            // indices collects every key:symbol pair in the map's enumeration order. Symbols under
            // one key stay in their list order.
            string indices = "";
            // Each outer entry is one exchange key. An exchange with an empty list adds nothing,
            // so it does not survive a save and reload.
            foreach (KeyValuePair<string, List<string>> item in appSettings.MarketIndicesSettings.MarketIndicesMap)
            {
                // Neither the key nor the symbol is escaped. The string is only split on ',' and
                // ':' when read back.
                foreach (string str in item.Value)
                    indices += item.Key + ":" + str + ",";
            }

            // An empty map is written as the literal "null". The reader splits it into one entry
            // with no ':', which it skips, so it comes back as an empty map.
            if (indices == "" )
                indices = "null";
            // The finished string becomes the element's text, e.g. the starting map gives
            // "NSE:Nifty 50,BSE:SENSEX,".
            node22.InnerText = indices;
            r.AppendChild(node22);

            XmlElement node25 = doc.CreateElement("PiBridgeMode");
            // The bridge mode is written as the enum's name, e.g. SEMIAUTO. That text is what
            // PiBridgeSettingsDefaultBtn_Click compares against.
            node25.InnerText = appSettings.PiBridgeSetting.Mode.ToString();
            r.AppendChild(node25);

            XmlElement node26 = doc.CreateElement("PiBridgeServer");
            // The auto-start flag uses the same True/False text as the other booleans.
            node26.InnerText = appSettings.PiBridgeSetting.StartPiBridgeServerAutomatically ? "True" : "False";
            r.AppendChild(node26); 

            XmlElement node27 = doc.CreateElement("ProducttypeFO");
            // The product types and order type are combo-box indexes. frmSettings_Load uses them
            // directly as SelectedIndex values.
            node27.InnerText = Convert.ToString(appSettings.OrderSettings.ProducttypeFO);
            r.AppendChild(node27);

            XmlElement node28 = doc.CreateElement("ProducttypeCM");
            node28.InnerText = Convert.ToString(appSettings.OrderSettings.ProducttypeCM);
            r.AppendChild(node28);

            XmlElement node29 = doc.CreateElement("Ordertype");
            node29.InnerText = Convert.ToString(appSettings.OrderSettings.Ordertype);
            r.AppendChild(node29);

            XmlElement node30 = doc.CreateElement("OrderQty");
            // OrderQty and DefaultQty are saved as two separate flags. The form derives one radio
            // from the other when it loads.
            node30.InnerText = appSettings.OrderSettings.OrderQty ? "True" : "False";
            r.AppendChild(node30);

            XmlElement node31 = doc.CreateElement("DefaultQty");
            node31.InnerText = appSettings.OrderSettings.DefaultQty ? "True" : "False";
            r.AppendChild(node31);

            XmlElement node32 = doc.CreateElement("DisQty");
            // The quantities are doubles. Convert.ToString uses the current culture, so the
            // decimal separator in the file follows the machine's regional settings, e.g. 2.5 may
            // be written "2,5".
            node32.InnerText = Convert.ToString(appSettings.OrderSettings.DisclosedQty);
            r.AppendChild(node32);

            XmlElement node33 = doc.CreateElement("OrderQtyFnO");
            node33.InnerText = Convert.ToString(appSettings.OrderSettings.OrderQtyFnO);
            r.AppendChild(node33);

            XmlElement node34 = doc.CreateElement("OrderQtyCM");
            // The cash-market quantity is written under "OrderQtyCM" from the OrderQtyCm field.
            node34.InnerText = Convert.ToString(appSettings.OrderSettings.OrderQtyCm);
            r.AppendChild(node34);

            XmlElement node35 = doc.CreateElement("ConfirmOrder");
            node35.InnerText = appSettings.OrderSettings.ConfirmOrder ? "True" : "False";
            r.AppendChild(node35);

            XmlElement node36 = doc.CreateElement("TransactionPassword");
            node36.InnerText = appSettings.OrderSettings.TransactionPassword ? "True" : "False";
            r.AppendChild(node36);

            XmlElement node37 = doc.CreateElement("SnapQuoteResizeAuthorization");
            // AuthorizeToResize is saved under the element name SnapQuoteResizeAuthorization.
            // generalRestoreDefaultBTN_Click reads it under that same name.
            node37.InnerText = appSettings.GeneralSettings.AuthorizeToResize ? "True" : "False";
            r.AppendChild(node37);

            XmlElement node38 = doc.CreateElement("UpTick");
            // Chart tick colours use the same ToHtml form as the market watch colours.
            node38.InnerText = ColorTranslator.ToHtml(appSettings.ChartColorSettings.UpTickColor);
            r.AppendChild(node38);

            XmlElement node39 = doc.CreateElement("DownTick");
            node39.InnerText = ColorTranslator.ToHtml(appSettings.ChartColorSettings.DownTickColor);
            r.AppendChild(node39);

            XmlElement node40 = doc.CreateElement("ToolColor");
            // ToolColor starts opaque, and ToHtml keeps only the red, green and blue parts.
            node40.InnerText = ColorTranslator.ToHtml(appSettings.ChartColorSettings.ToolColor);
            r.AppendChild(node40);

            XmlElement node41 = doc.CreateElement("SemilogFlag");
            // Chart flags follow, one element per ChartColorSettings boolean, all as True/False
            // text.
            node41.InnerText = appSettings.ChartColorSettings.SemilogScale ? "True" : "False";
            r.AppendChild(node41);

            XmlElement node42 = doc.CreateElement("XGridFlag");
            node42.InnerText = appSettings.ChartColorSettings.XGrid ? "True" : "False";
            r.AppendChild(node42);

            XmlElement node43 = doc.CreateElement("YGridFlag");
            node43.InnerText = appSettings.ChartColorSettings.YGrid ? "True" : "False";
            r.AppendChild(node43);

            XmlElement node44 = doc.CreateElement("PanelSepFlag");
            node44.InnerText = appSettings.ChartColorSettings.PanelSeparator ? "True" : "False";
            r.AppendChild(node44);

            XmlElement node45 = doc.CreateElement("ThreeDFlag");
            node45.InnerText = appSettings.ChartColorSettings.ThreeDStyle ? "True" : "False";
            r.AppendChild(node45);

            XmlElement node46 = doc.CreateElement("DarvasBoxFlag");
            node46.InnerText = appSettings.ChartColorSettings.DarvasBox ? "True" : "False";
            r.AppendChild(node46);

            XmlElement node47 = doc.CreateElement("CrossHairFlag");
            node47.InnerText = appSettings.ChartColorSettings.CrossHair ? "True" : "False";
            r.AppendChild(node47);

            XmlElement node48 = doc.CreateElement("DataBoxFlag");
            node48.InnerText = appSettings.ChartColorSettings.DataBox ? "True" : "False";
            r.AppendChild(node48);

            XmlElement node49 = doc.CreateElement("DaySeparatorFlag");
            node49.InnerText = appSettings.ChartColorSettings.DaySeparator ? "True" : "False";
            r.AppendChild(node49);

            XmlElement node50 = doc.CreateElement("PivotLinesFlag");
            node50.InnerText = appSettings.ChartColorSettings.PivotLines ? "True" : "False";
            r.AppendChild(node50);

            XmlElement node51 = doc.CreateElement("BasicPivotFlag");
            // The four pivot styles are stored as separate flags, matching the four radio buttons
            // they fill on load.
            node51.InnerText = appSettings.ChartColorSettings.BasicPivot ? "True" : "False";
            r.AppendChild(node51);

            XmlElement node52 = doc.CreateElement("CamarillaPivotFlag");
            node52.InnerText = appSettings.ChartColorSettings.CamarillaPivot ? "True" : "False";
            r.AppendChild(node52);

            XmlElement node53 = doc.CreateElement("FibonacciPivotFlag");
            node53.InnerText = appSettings.ChartColorSettings.FibonacciPivot ? "True" : "False";
            r.AppendChild(node53);

            XmlElement node54 = doc.CreateElement("WoodiesPivotFlag");
            node54.InnerText = appSettings.ChartColorSettings.WoodiesPivot ? "True" : "False";
            r.AppendChild(node54);

            XmlElement node55 = doc.CreateElement("QuickOrderPanelFlag");
            node55.InnerText = appSettings.ChartColorSettings.QuickOrderPanel ? "True" : "False";
            r.AppendChild(node55);

            XmlElement node56 = doc.CreateElement("ConfirmationQloFlag");
            node56.InnerText = appSettings.ChartColorSettings.QloConfirm ? "True" : "False";
            r.AppendChild(node56);

            XmlElement node57 = doc.CreateElement("DefaultTemplateFlag");
            // The template flags record which slot radio is chosen and which search buttons are
            // enabled.
            node57.InnerText = appSettings.ChartColorSettings.DefaultTemplate ? "True" : "False";
            r.AppendChild(node57);

            XmlElement node58 = doc.CreateElement("EnableBtnSearch3Flag");
            node58.InnerText = appSettings.ChartColorSettings.EnableBtnSearch3 ? "True" : "False";
            r.AppendChild(node58);

            XmlElement node59 = doc.CreateElement("EnableBtnSearch2Flag");
            node59.InnerText = appSettings.ChartColorSettings.EnableBtnSearch2 ? "True" : "False";
            r.AppendChild(node59);

            XmlElement node60 = doc.CreateElement("EnableBtnSearch1Flag");
            node60.InnerText = appSettings.ChartColorSettings.EnableBtnSearch1 ? "True" : "False";
            r.AppendChild(node60);

            XmlElement node61 = doc.CreateElement("RboTemplate1Flag");
            node61.InnerText = appSettings.ChartColorSettings.RboTemplate1 ? "True" : "False";
            r.AppendChild(node61);

            XmlElement node62 = doc.CreateElement("RboTemplate2Flag");
            node62.InnerText = appSettings.ChartColorSettings.RboTemplate2 ? "True" : "False";
            r.AppendChild(node62);

            XmlElement node63 = doc.CreateElement("RboTemplate3Flag");
            node63.InnerText = appSettings.ChartColorSettings.RboTemplate3 ? "True" : "False";
            r.AppendChild(node63);

            XmlElement node64 = doc.CreateElement("TemplateAddress1Flag");
            // Template addresses are written as they stand. That may be a bare name such as
            // "Template1" or a full path picked through a search button.
            node64.InnerText = appSettings.ChartColorSettings.TemplateAddress1;
            r.AppendChild(node64);

            XmlElement node65 = doc.CreateElement("TemplateAddress2Flag");
            node65.InnerText = appSettings.ChartColorSettings.TemplateAddress2;
            r.AppendChild(node65);

            XmlElement node66 = doc.CreateElement("TemplateAddress3Flag");
            node66.InnerText = appSettings.ChartColorSettings.TemplateAddress3;
            r.AppendChild(node66);

            XmlElement node67 = doc.CreateElement("ChartToolsThick");
            // The thickness is written as an int. On load the form selects the chart-tools combo
            // entry whose text matches it exactly.
            node67.InnerText = Convert.ToString(appSettings.ChartColorSettings.ThickChartTools);
            r.AppendChild(node67);

            XmlElement node68 = doc.CreateElement("FloatingToolbar");
            node68.InnerText = appSettings.ChartColorSettings.FloatingToolbar ? "True" : "False";
            r.AppendChild(node68);

            XmlElement node69 = doc.CreateElement("QLimit");
            node69.InnerText = appSettings.ChartColorSettings.QuickLimitOrder ? "True" : "False";
            r.AppendChild(node69);

            XmlElement node70 = doc.CreateElement("VolumePanelFlag");
            node70.InnerText = appSettings.ChartColorSettings.PanelVolume ? "True" : "False";
            r.AppendChild(node70);

            // XmlDocument.Save creates the file, since any earlier file was deleted above.
            doc.Save(sFile);
        }
        #endregion

        #region AdvancedSetting
        /// <summary>
        /// Pushes the new up-price colour to the main window at once, before Apply or OK. Only
        /// _main.UpPrice changes here; AppSettings.FontSettings is left as it is.
        /// </summary>
        private void btnColorUpPrice_ColorChanged(object sender, EventArgs e)
        {
            // The colour buttons fire while the form is loading. Changes are pushed to the main
            // window only after loading ends.
            if (!_loaded) return;
            // The colour is read back from the button rather than from the event arguments.
            _main.UpPrice = btnColorUpPrice.Color;
        }

        /// <summary>
        /// Mirror of the up-price handler for the down-price colour, with the same _loaded guard.
        /// </summary>
        private void btnColorDownPrice_ColorChanged(object sender, EventArgs e)
        {
            if (!_loaded) return;
            // Like the up colour, this reaches the main window at once and is not undone by
            // Cancel.
            _main.DownPrice = btnColorDownPrice.Color;
        }
        #endregion

        /// <summary>
        /// Sets how many scrips a market watch may hold. Index 0 is the option that needs 50 or
        /// fewer scrips across all market watches; the other index is the 50 option. _scripCountSetByCode marks a
        /// change the code made itself, so the warnings below are not shown twice.
        /// </summary>
        private void cboMwScripCount_SelectedIndexChanged(object sender, EventArgs e)
        {
            // While the form is still loading, a selection change comes from initialisation, not
            // from the user. Clear _scripCountSetByCode and skip all prompts.
            if (!_loaded)
            {
                // Each selection set during Load passes through here. This leaves the flag false
                // once the form becomes live.
                _scripCountSetByCode = false;
                return;
            }

            // Index 0 is checked against the count across all market watches, not just the one in
            // use.
            if (cboMwScripCount.SelectedIndex == 0)
            {
                // The limit counts scrips across all market watches, not just the active one. For
                // example, 30 + 25 = 55 scrips forces the combo back to index 1.
                if (_main.SymbolCountAcrossAllMw > 50)
                {
                    MessageBox.Show("More than 50 scrips are added across all MW, please maintain count of 50 scrips or less to avail this option.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Set _scripCountSetByCode before changing SelectedIndex. Changing the index fires this
                    // handler again, and a true _scripCountSetByCode stops the else-branch from showing its
                    // message for that change only; it is cleared once that change is done.
                    _scripCountSetByCode = true;
                    // Setting the index runs this handler again inside this one. By then _loaded
                    // is true and the index is 1, so the call reaches the else-if and is stopped
                    // by the flag set just above.
                    cboMwScripCount.SelectedIndex = 1;
                    // The flag is cleared at once, so the next change the user makes is treated as
                    // a real one.
                    _scripCountSetByCode = false;
                }
            }
            else if (_scripCountSetByCode == false)
            {
                // The scrip count cannot move to 250 while the Default market watch is popped out.
                // The text is put back to "50" and the user is told to close it first.
                if (Global.DefaultMwPopout)
                {
                    // The combo text is put back before the message, so the control already shows
                    // the allowed value while the message is open.
                    cboMwScripCount.Text = "50";
                    MessageBox.Show("Please close popped out Default MW to set the scrip count to 250.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                else
                {
                    // Moving to the larger count is allowed, with a warning about which watch
                    // keeps ticking.
                    MessageBox.Show("WARNING: Only active market watch will tick on adding scrips greater than 50.", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
        #region Restore Defaults Btn Click
        /// <summary>
        /// Restores only the general-section keys from Res\defaultSettings.xml. Other elements in
        /// the file are read past and ignored. Each value is applied to both the control and
        /// _main.AppSettings, then applied once at the end.
        /// </summary>
        private void generalRestoreDefaultBTN_Click(object sender, EventArgs e)
        {
            // Any answer other than Yes leaves the controls and settings untouched.
            if (MessageBox.Show("Do you want to restore default general settings?", Global.AppName, MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;

                // All the restore handlers read this same defaults file. Each one picks out only
                // its own elements.
                string sFile = Application.StartupPath + "\\Res\\defaultSettings.xml";

                // When the file is missing, nothing is changed and ApplyUserApplSettings is not
                // called.
                if (!File.Exists(sFile))
                {
                    MessageBox.Show("Default xml file missing", Global.AppName);
                    return;
                }

                using XmlTextReader xrd = new XmlTextReader(sFile);
                // Clearing the resolver stops the reader from fetching external entities or DTDs
                // named in the file.
                xrd.XmlResolver = null;
                 // currentElement starts as null, so text before the first element matches no key.
                 string currentElement = null;
                // currentElement tracks the last start or end tag seen. Text is matched against
                // the element it sits inside, and text after an end tag is matched against that
                // closed element's name.
                while (xrd.Read())
                {
                    // Node types other than Element, Text and EndElement, such as whitespace,
                    // comments and the XML declaration, fall through the switch and are ignored.
                    switch (xrd.NodeType)
                    {
                        // A start tag makes its name the current key for the text that follows.
                        case XmlNodeType.Element:
                        currentElement = xrd.Name;
                        break;
                        // Only text nodes carry values. Each known key copies the value into the
                        // control first, then reads the control back into AppSettings.
                        case XmlNodeType.Text:
                        if (currentElement == "sessionExpiryTime")
                        {
                            // The value is used as raw text. The key-press filter on this box does
                            // not apply to text set from code, so the file's value is shown
                            // unchecked.
                            SessionExpiryTextBox.Text = xrd.Value;
                            _main.AppSettings.GeneralSettings.SessionExpiryTime = SessionExpiryTextBox.Text;
                        }
                        else if (currentElement == "DeActivatePiLockFlag")
                        {
                            // Any value other than exactly "True" (case-sensitive) counts as
                            // unchecked.
                            DeActivatePiLockCheckBox.Checked = xrd.Value == "True" ? true : false;
                            // AppSettings takes the control's state, so the two always end up the
                            // same.
                            _main.AppSettings.GeneralSettings.DeActivatePiLock = DeActivatePiLockCheckBox.Checked;
                        }
                        else if (currentElement == "reconcilePromptFlag")
                        {
                            ReconcilenCheckBox.Checked = xrd.Value == "True" ? true : false;
                            // The reconcile prompt flag follows the same True-only rule.
                            _main.AppSettings.GeneralSettings.ReconcilePrompt = ReconcilenCheckBox.Checked;
                        }
                        else if (currentElement == "alertPromptFlag")
                        {
                            PromptCheckBox.Checked = xrd.Value == "True" ? true : false;
                            // The alert prompt flag follows the same True-only rule.
                            _main.AppSettings.GeneralSettings.AlertPrompt = PromptCheckBox.Checked;
                        }
                        else if (currentElement == "InLots")
                        {
                            // InLots and InQty are radio buttons. Whichever of them is read last
                            // decides the final checked state.
                            nInLotsRBtn.Checked = xrd.Value == "True" ? true : false;
                            // InLots is saved from the radio's state right after it is set.
                            _main.AppSettings.GeneralSettings.InLots = nInLotsRBtn.Checked;
                        }
                        else if (currentElement == "SnapQuoteResizeAuthorization")
                        {
                            ResizeSnapQuoteCHB.Checked = xrd.Value == "True" ? true : false;
                            // The snap quote resize flag is stored in AuthorizeToResize.
                            _main.AppSettings.GeneralSettings.AuthorizeToResize = ResizeSnapQuoteCHB.Checked;
                        }
                        else if (currentElement == "InQty")
                        {
                            nInQtyRBtn.Checked = xrd.Value == "True" ? true : false;
                            // InQty is handled after InLots only if it comes later in the file;
                            // the last one read sets the final state.
                            _main.AppSettings.GeneralSettings.InQty = nInQtyRBtn.Checked;
                        }
                        // Text under any other element name is skipped, so keys from other
                        // sections are not touched here.
                        break;
                        case XmlNodeType.EndElement:
                               // An end tag also sets the current key, so stray text after it is
                               // matched against the element just closed.
                               currentElement = xrd.Name;
                               break;

                    }
                }

                // Settings are applied once, after the whole file is read, with false passed as
                // the second argument.
                _main.ApplyUserApplSettings(_main.AppSettings, false);
                
        }  
        /// <summary>
        /// Restores only the three sound flags (alerts, expertAdvisor, orderEvent) from the
        /// defaults file.
        /// </summary>
        private void soundRestoreDefaultBTN_Click(object sender, EventArgs e)
        {
            // Same confirm, file check and streaming pattern as the general restore, limited to
            // the sound keys.
            if (MessageBox.Show("Do you want to restore default sound settings?", Global.AppName, MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;

                // The sound defaults come from the shared defaults file.
                string sFile = Application.StartupPath + "\\Res\\defaultSettings.xml";

                if (!File.Exists(sFile))
                {
                    // Reports the missing file and returns without changing anything.
                    MessageBox.Show("Default xml file missing", Global.AppName);
                    return;
                }

                using XmlTextReader xrd = new XmlTextReader(sFile);
                xrd.XmlResolver = null;
                string currentElement = null;
                // Read walks the whole file even after all three sound keys are found.
                while (xrd.Read())
                {
                    switch (xrd.NodeType)
                    {
                        case XmlNodeType.Element:
                        currentElement = xrd.Name;
                        break;

                        case XmlNodeType.Text:
                        // The three sound flags use the True-only rule.
                        if (currentElement == "alerts")
                        {
                            nCheckBoxAlerts.Checked = xrd.Value == "True" ? true : false;
                            // Each sound flag is stored in AppSettings right after its checkbox is
                            // set.
                            _main.AppSettings.SoundSettings.Alerts = nCheckBoxAlerts.Checked;
                        }
                        else if (currentElement == "expertAdvisor")
                        {
                            nCheckBoxExpertAdvisor.Checked = xrd.Value == "True" ? true : false;
                            _main.AppSettings.SoundSettings.ExpertAdvisor = nCheckBoxExpertAdvisor.Checked;
                        }
                        else if (currentElement == "orderEvent")
                        {
                            nCheckBoxOrder.Checked = xrd.Value == "True" ? true : false;
                            _main.AppSettings.SoundSettings.OrderEvent = nCheckBoxOrder.Checked;
                        }
                        // Text under other elements is ignored here.
                        break;
                        case XmlNodeType.EndElement:
                               // End tags update the current key the same way as in the other
                               // readers.
                               currentElement = xrd.Name;
                               break;

                    }
                }

                // Applied once after the whole file has been read, with false as the second
                // argument, as in the general restore.
                _main.ApplyUserApplSettings(_main.AppSettings, false);
            
        }
        /// <summary>
        /// Restores the market watch section: fonts, price colours, intraday interval and the save
        /// flags.
        /// </summary>
        private void fontRestoreDefaultBtn_Click(object sender, EventArgs e)
        {
            // This section spans two settings objects. The font values go to GeneralSettings and
            // the colours, interval and save flags go to FontSettings.
            if (MessageBox.Show("Do you want to restore default MarketWatch settings?", Global.AppName, MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;

                // Same defaults file as the other restore handlers.
                string sFile = Application.StartupPath + "\\Res\\defaultSettings.xml";

                if (!File.Exists(sFile))
                {
                    // A missing file is reported and the method returns.
                    MessageBox.Show("Default xml file missing", Global.AppName);
                    return;
                }

                using XmlTextReader xrd = new XmlTextReader(sFile);
                xrd.XmlResolver = null;
                string currentElement = null;
                // The reader goes through every node; only the MarketWatch keys below are acted
                // on.
                while (xrd.Read())
                {
                    switch (xrd.NodeType)
                    {
                        case XmlNodeType.Element:
                        currentElement = xrd.Name;
                        break;

                        case XmlNodeType.Text:
                        if (currentElement == "font")
                        {
                            // The font name is copied as text, with no check that the family is
                            // installed.
                            FontTextbox.Text = xrd.Value;
                            _main.AppSettings.GeneralSettings.Font = FontTextbox.Text;
                        }
                        else if (currentElement == "UpPrice")
                        {
                            // FromHtml throws on a value it cannot parse, which ends the restore
                            // before ApplyUserApplSettings runs.
                            _main.UpPrice = ColorTranslator.FromHtml(xrd.Value);
                            // The restored colour goes first to the main window, then to
                            // AppSettings, then to the colour button. All three end up holding the
                            // same value.
                            _main.AppSettings.FontSettings.UpPriceColor = _main.UpPrice;
                            btnColorUpPrice.Color = _main.AppSettings.FontSettings.UpPriceColor;
                        }
                        else if (currentElement == "DownPrice")
                        {
                            // Down-price colour, restored in the same three places and the same
                            // order as the up-price colour.
                            _main.DownPrice = ColorTranslator.FromHtml(xrd.Value);
                            _main.AppSettings.FontSettings.DownPriceColor = _main.DownPrice;
                            btnColorDownPrice.Color = _main.AppSettings.FontSettings.DownPriceColor;
                        }
                        else if (currentElement == "IntraDayInterval")
                        {
                            // Round-tripping through Convert.ToInt32 normalises the text, e.g.
                            // "05" shows as "5". A non-numeric value throws.
                            cboIntradayInterval.Text = Convert.ToInt32(xrd.Value).ToString();
                            // The int is parsed back from the combo text, so the setting and the
                            // display match, e.g. a file value of "05" stores 5.
                            _main.AppSettings.FontSettings.IntraDayinterval = Convert.ToInt32(cboIntradayInterval.Text);
                        }
                        else if (currentElement == "fontSize")
                        {
                            // The size stays text, the same as GeneralSettings.Size.
                            FontSizeTextbox.Text = xrd.Value;
                            _main.AppSettings.GeneralSettings.Size = FontSizeTextbox.Text;
                        }
                        else if (currentElement == "fontStyle")
                        {
                            // The style text is shown as read, then parsed into the enum just
                            // below. A name that is not a FontStyle member makes Enum.Parse throw.
                            FontStyleTextbox.Text = xrd.Value;
                            // Parsing ignores case, and it accepts a comma-separated combination
                            // such as "Bold, Italic", which is the form FontStyle.ToString()
                            // writes.
                            _main.AppSettings.GeneralSettings.FontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), FontStyleTextbox.Text, true);
                        }
                        else if (currentElement == "fontColor")
                        {
                            // The font colour lives in the text box's BackColor, not in its text.
                            FontColourTextbox.BackColor = ColorTranslator.FromHtml(xrd.Value);
                            // The colour is saved from the box's BackColor after it has been set.
                            _main.AppSettings.GeneralSettings.Color = FontColourTextbox.BackColor;
                        }
                        else if (currentElement == "saveChartsFlag")
                        {
                            saveChartsCheckBox.Checked = xrd.Value == "True" ? true : false;
                            // The save flags use the True-only rule, like the other checkboxes.
                            _main.AppSettings.FontSettings.SaveCharts = saveChartsCheckBox.Checked;
                        }
                        else if (currentElement == "SaveLayoutFlag")
                        {
                            saveLayoutCheckBox.Checked = xrd.Value == "True" ? true : false;
                            _main.AppSettings.FontSettings.Layout = saveLayoutCheckBox.Checked;
                        }
                        else if (currentElement == "marketWatchFlag")
                        {
                            marketwatchSaveCheckBox.Checked = xrd.Value == "True" ? true : false;
                            // The market watch save flag is stored in FontSettings.MarketWatch.
                            _main.AppSettings.FontSettings.MarketWatch = marketwatchSaveCheckBox.Checked;
                        }
                        break;
                        case XmlNodeType.EndElement:
                               currentElement = xrd.Name;
                               break;

                    }
                }

                // Applies the restored section once, after the file is fully read.
                _main.ApplyUserApplSettings( _main.AppSettings, false);
            
        }
        /// <summary>
        /// The button always asks before restoring.
        /// </summary>
        private void marketIndiRestoreDefaultBTN_Click(object sender, EventArgs e)
        {
            // Passes true so the user is asked before anything changes.
            Marketindicesrestore(true);
        }
        /// <summary>
        /// Restores visible market indices from the defaults file. The button passes messagebox =
        /// true to ask first; other callers can pass false to restore without the Yes/No prompt. A
        /// missing file is still reported either way.
        /// </summary>
        internal void Marketindicesrestore(bool messagebox = true)
        {
            // With false, the confirm step is skipped and the restore starts at once.
            if (messagebox)
            {
                if (MessageBox.Show("Do you want to restore default market indices settings?", Global.AppName, MessageBoxButtons.YesNo) != DialogResult.Yes)
                    return;
            }
            // Same defaults file as the other sections.
            string sFile = Application.StartupPath + "\\Res\\defaultSettings.xml";

            if (!File.Exists(sFile))
            {
                // This message shows even when messagebox is false.
                MessageBox.Show("Default xml file missing", Global.AppName);
                return;
            }

            using XmlTextReader xrd = new XmlTextReader(sFile);
            xrd.XmlResolver = null;
            string currentElement = null;
            // Streams the file, as in the other restore handlers.
            while (xrd.Read())
            {
                switch (xrd.NodeType)
                {
                    case XmlNodeType.Element:
                        currentElement = xrd.Name;
                        break;

                    case XmlNodeType.Text:
                        // Show flag, True-only rule.
                        if (currentElement == "showMarketIndices")
                        {
                            nCheckBoxMarketIndices.Checked = xrd.Value == "True" ? true : false;

                            // The show flag goes straight into AppSettings.
                            _main.AppSettings.MarketIndicesSettings.ShowMarketIndices = nCheckBoxMarketIndices.Checked;
                        }


                        // This is a separate if rather than an else-if, but the element names
                        // differ, so at most one branch runs per text node.
                        if (currentElement == "MarketIndicesList")
                        {
                            // Parses the "key:symbol," list written by WriteToXmlFile. The
                            // trailing comma gives an empty last part, and "null" gives a part
                            // with no ':'. Both have fewer than two pieces and are skipped. Parts
                            // after a second ':' are dropped.
                            var indicesList = xrd.Value.Split(',');
                            // A fresh map is built on each read, so indices from the current form
                            // state are not carried over.
                            var dic = new Dictionary<string, List<string>>();
                            foreach (var x in indicesList)
                            {
                                // For example "NSE:Nifty 50" splits into ["NSE","Nifty 50"]; an
                                // empty trailing part splits into [""] and is skipped.
                                var y = x.Split(':');
                                // Count() is the LINQ count of the split array.
                                if (y.Count() >= 2)
                                {
                                    // Several symbols under the same key are grouped into one
                                    // list, in file order.
                                    if (dic.ContainsKey(y[0])) dic[y[0]].Add(y[1]);
                                    else
                                        dic[y[0]] = new List<string>() { y[1] };
                                }
                            }

                            // The combo is cleared before it is refilled, so no entries from
                            // before the restore remain.
                            cboIndices.Items.Clear();
                            // The parsed map replaces _visibleMarketIndices outright rather than
                            // merging with it.
                            _visibleMarketIndices = dic;

                            // Each combo entry is "symbol,exchange", e.g. "Nifty 50,NSE". That is
                            // the reverse of the key:symbol order used in the file.
                            foreach (KeyValuePair<string, List<string>> item in _visibleMarketIndices)
                            {
                                foreach (var sym in item.Value)
                                    cboIndices.Items.Add(sym + "," + item.Key);
                            }

                            // Selects the first entry, or clears the text when the list is empty,
                            // so no stale selection is left showing.
                            if (cboIndices.Items.Count > 0)
                                cboIndices.SelectedIndex = 0;
                            else
                                cboIndices.ResetText();
                        }
                        break;
                    case XmlNodeType.EndElement:
                        currentElement = xrd.Name;
                        break;

                }
                _main.ApplyUserApplSettings(_main.AppSettings, false);
            }
        }
        /// <summary>
        /// Restores the bridge settings from the defaults file. Values other than "True" and
        /// "SEMIAUTO" leave the current control state as it is.
        /// </summary>
        private void PiBridgeSettingsDefaultBtn_Click(object sender, EventArgs e)
        {
            // The bridge restore uses the same confirm and file-check steps.
            if (MessageBox.Show("Do you want to restore default PiBridge settings?", Global.AppName, MessageBoxButtons.YesNo) != DialogResult.Yes)
                return;

            // Path to the shared defaults file.
            string sFile = Application.StartupPath + "\\Res\\defaultSettings.xml";

            if (!File.Exists(sFile))
            {
                // Reported the same way as in the other sections.
                MessageBox.Show("Default xml file missing", Global.AppName);
                return;
            }

            using XmlTextReader xrd = new XmlTextReader(sFile);
            // The resolver is cleared, as in the other readers.
            xrd.XmlResolver = null;
            string currentElement = null;
            // Streams every node; only the two bridge keys are used.
            while (xrd.Read())
            {
                switch (xrd.NodeType)
                {
                    case XmlNodeType.Element:
                        currentElement = xrd.Name;
                        break;
                    case XmlNodeType.Text:
                        // Auto-start flag of the bridge server.
                        if (currentElement == "PiBridgeServer")
                        {
                            // Only a "True" value changes the checkbox. The setting then takes
                            // whatever the checkbox already shows.
                            if (xrd.Value == "True")
                                StartPiServer.Checked = true;

                            // Runs even when the value was not "True", copying the checkbox's
                            // present state into the setting.
                            _main.AppSettings.PiBridgeSetting.StartPiBridgeServerAutomatically = StartPiServer.Checked;
                        }
                        else if (currentElement == "PiBridgeMode")
                        {
                            // Only SEMIAUTO is acted on. The mode is stored as the enum, matching
                            // the Mode.ToString() text that WriteToXmlFile writes.
                            if (xrd.Value == "SEMIAUTO")
                            {
                                // The SEMIAUTO radio is checked and the matching enum is stored,
                                // so the control and the setting agree.
                                nLiveSemiAutoTradeBtn.Checked = true;
                                _main.AppSettings.PiBridgeSetting.Mode = PiBridgeAccessType.SEMIAUTO;
                            }
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // End tags set the current key, as in the other readers.
                        currentElement = xrd.Name;
                        break;
                }
            }
            // Applied once after the read, with false as the second argument.
            _main.ApplyUserApplSettings(_main.AppSettings, false);
        }
        #endregion

        #region Form
        /// <summary>
        /// Shows the current settings on every page. The colour and scrip-count handlers act only
        /// once this has finished.
        /// </summary>
        private void frmSettings_Load(object sender, EventArgs e)
        {
            // Cleared first, so change events raised while the controls are filled below are
            // ignored by the colour handlers and only clear _scripCountSetByCode in the
            // scrip-count handler.
            _loaded = false;
            // All controls are filled from this one settings object on the main window.
            var settings = _main.AppSettings;
            //## General
            SessionExpiryTextBox.Text = settings.GeneralSettings.SessionExpiryTime;
            DeActivatePiLockCheckBox.Checked = settings.GeneralSettings.DeActivatePiLock;
            ReconcilenCheckBox.Checked = settings.GeneralSettings.ReconcilePrompt;
            PromptCheckBox.Checked = settings.GeneralSettings.AlertPrompt;
            nInLotsRBtn.Checked = settings.GeneralSettings.InLots;
            // The quantity radio is taken as the opposite of InLots, not from the stored InQty, so
            // the two radios always disagree on load.
            nInQtyRBtn.Checked = !settings.GeneralSettings.InLots;
            ResizeSnapQuoteCHB.Checked = settings.GeneralSettings.AuthorizeToResize;
            FontTextbox.Text = settings.GeneralSettings.Font;
            FontSizeTextbox.Text = settings.GeneralSettings.Size;
            // The style is shown as its enum name, e.g. "Bold, Italic". btnFont_Click and the
            // defaults restore both parse that form.
            FontStyleTextbox.Text = settings.GeneralSettings.FontStyle.ToString();
            // The font colour is kept in the box's background, as in the restore handler.
            FontColourTextbox.BackColor = settings.GeneralSettings.Color;
            //## Sound Alerts
            nCheckBoxAlerts.Checked = settings.SoundSettings.Alerts;
            nCheckBoxExpertAdvisor.Checked = settings.SoundSettings.ExpertAdvisor;
            // Sound checkboxes are copied one to one from SoundSettings.
            nCheckBoxOrder.Checked = settings.SoundSettings.OrderEvent;
            //## MarketWatch
            _main.UpPrice = settings.FontSettings.UpPriceColor;
            _main.DownPrice = settings.FontSettings.DownPriceColor;
            btnColorUpPrice.Color = settings.FontSettings.UpPriceColor;
            btnColorDownPrice.Color = settings.FontSettings.DownPriceColor;
            // The interval is matched as text against the combo's entries.
            var interval = settings.FontSettings.IntraDayinterval.ToString();
            // A stored interval missing from the list is added, e.g. 7 with entries 1, 5 and 15 is
            // appended, so the selection below finds it.
            if (cboIntradayInterval.FindStringExact(interval) < 0)
                cboIntradayInterval.Items.Add(interval);
            // Finds the entry again, now sure to exist, and selects it.
            cboIntradayInterval.SelectedIndex = cboIntradayInterval.FindStringExact(interval);
            // The choice is taken from Global.ScripCount, not from AppSettings, e.g. 50 gives
            // index 0 and 250 gives index 1.
            cboMwScripCount.SelectedIndex = Global.ScripCount <= 50 ? 0 : 1;
            saveChartsCheckBox.Checked = settings.FontSettings.SaveCharts;
            saveLayoutCheckBox.Checked = settings.FontSettings.Layout;
            // The three save flags fill their checkboxes from FontSettings.
            marketwatchSaveCheckBox.Checked = settings.FontSettings.MarketWatch;
            //## Market Indices
            nCheckBoxMarketIndices.Checked = settings.MarketIndicesSettings.ShowMarketIndices;
            // Copies the map with new lists, so edits made on the form do not change AppSettings
            // until the page is saved.
            _visibleMarketIndices = settings.MarketIndicesSettings.MarketIndicesMap.ToDictionary(x => x.Key, x => new List<string>(x.Value));
            // Any entries from an earlier load are cleared first.
            cboIndices.Items.Clear();
            // Entries are written as "symbol,exchange", the same form the restore handler uses.
            foreach (KeyValuePair<string, List<string>> item in _visibleMarketIndices)
            {
                foreach (var sym in item.Value)
                    cboIndices.Items.Add(sym + "," + item.Key);
            }
            // With no indices the combo keeps no selection. Unlike the restore path, its text is
            // not reset here.
            if (cboIndices.Items.Count > 0)
                cboIndices.SelectedIndex = 0;
            //## Bridge
            nMockTradeBtn.Checked = settings.PiBridgeSetting.Mode == PiBridgeAccessType.MOCK;
            nLiveSemiAutoTradeBtn.Checked = settings.PiBridgeSetting.Mode == PiBridgeAccessType.SEMIAUTO;
            nLiveAutomatedTradeBtn.Checked = settings.PiBridgeSetting.Mode == PiBridgeAccessType.FULLYAUTO;
            nLiveSemiAuto2wayBtn.Checked = settings.PiBridgeSetting.Mode == PiBridgeAccessType.TWOWAYSEMI;
            // The auto-start checkbox follows the stored flag.
            StartPiServer.Checked = settings.PiBridgeSetting.StartPiBridgeServerAutomatically;
            //## Chart Settings
            var chart = settings.ChartColorSettings;
            SemiLogCheckBox.Checked = chart.SemilogScale;
            XGridCheckBox.Checked = chart.XGrid;
            YGridCheckBox.Checked = chart.YGrid;
            PanelSeparatorCheckBox.Checked = chart.PanelSeparator;
            ThreeDStyleCheckBox.Checked = chart.ThreeDStyle;
            DarvasBoxCheckBox.Checked = chart.DarvasBox;
            VolumePanelCheckBox.Checked = chart.PanelVolume;
            CrossHairCheckBox.Checked = chart.CrossHair;
            DataBoxCheckBox.Checked = chart.DataBox;
            DaySeparatorCheckBox.Checked = chart.DaySeparator;
            PivotCheckBox.Checked = chart.PivotLines;
            // The pivot radios are set one by one from four separate flags, so the last true flag
            // set decides which radio stays checked.
            rboBasicPivot.Checked = chart.BasicPivot;
            rboCamarillaPivot.Checked = chart.CamarillaPivot;
            rboFibonacciPivot.Checked = chart.FibonacciPivot;
            rboWoodiesPivot.Checked = chart.WoodiesPivot;
            QuickOrderPanelCheckBox.Checked = chart.QuickOrderPanel;
            CheckBoxDisConfirmMsg.Checked = chart.QloConfirm;
            CheckBoxDefTemplate.Checked = chart.DefaultTemplate;
            // Each template box shows its stored name or path unchanged.
            textBoxTemplate1.Text = chart.TemplateAddress1;
            textBoxTemplate2.Text = chart.TemplateAddress2;
            textBoxTemplate3.Text = chart.TemplateAddress3;
            // The search buttons are enabled from the stored flags, not from which template radio
            // is checked.
            btnSearch1.Enabled = chart.EnableBtnSearch1;
            btnSearch2.Enabled = chart.EnableBtnSearch2;
            btnSearch3.Enabled = chart.EnableBtnSearch3;
            // The slot radios are set from their own stored flags.
            rboTemplate1.Checked = chart.RboTemplate1;
            rboTemplate2.Checked = chart.RboTemplate2;
            rboTemplate3.Checked = chart.RboTemplate3;
            btnChartToolColor.Color = chart.ToolColor;
            btnUpTickColor.Color = chart.UpTickColor;
            btnDownTickColor.Color = chart.DownTickColor;
            // Selects the combo entry whose text is the stored thickness, e.g. "2". A thickness
            // not in the list gives -1 and no selection.
            cboChartToolThick.SelectedIndex = cboChartToolThick.FindStringExact(chart.ThickChartTools.ToString());
            rboFloatingToolbar.Checked = chart.FloatingToolbar;
            // The toolbar pair is derived from one flag, so exactly one of the two is checked.
            rboFixedToolbar.Checked = !chart.FloatingToolbar;
            rboLimitOrder.Checked = chart.QuickLimitOrder;
            // The quick order pair works the same way, limit when QuickLimitOrder is true and
            // market otherwise.
            rboMarketOrder.Checked = !chart.QuickLimitOrder;
            //## Order Window
            var order = settings.OrderSettings;
            // A stored index past the end of the list becomes -1 (no selection), e.g. 5 with three
            // items.
            cboOrderFO.SelectedIndex = order.ProducttypeFO < cboOrderFO.Items.Count ? order.ProducttypeFO : -1;
            cboOrderCM.SelectedIndex = order.ProducttypeCM < cboOrderCM.Items.Count ? order.ProducttypeCM : -1;
            cboOrdertype.SelectedIndex = order.Ordertype < cboOrdertype.Items.Count ? order.Ordertype : -1;
            nOrderQtyBtn.Checked = order.OrderQty;
            // The default-quantity radio is the opposite of OrderQty. DefaultQty itself is not
            // read here.
            nDefaultQtyBtn.Checked = !order.OrderQty;
            ConfirmOrder.Checked = order.ConfirmOrder;
            TransactionPassCheckbox.Checked = order.TransactionPassword;
            // Numbers are shown with Convert.ToString, so the text follows the current culture,
            // the same way WriteToXmlFile writes them.
            nDisQTextBox.Text = Convert.ToString(order.DisclosedQty);
            nOrderQtyTextBoxFnO.Text = Convert.ToString(order.OrderQtyFnO);
            nOrderQtyTextBoxCM.Text = Convert.ToString(order.OrderQtyCm);

            // Any earlier template pick is forgotten, so a fresh load starts with no pending
            // search.
            _btnSearchClick = false;
            // Set last, so only changes made after every control is filled reach the colour and
            // scrip-count handlers.
            _loaded = true;
        }

        /// <summary>
        /// Saves and applies the page on show.
        /// </summary>
        private void btnApply_Click(object sender, EventArgs e)
        {
            // Apply saves only the selected page and leaves the form open, whatever the result.
            ApplySelectedPage();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // OK closes only when the save reports success, so a failed save keeps the form open.
            if (ApplySelectedPage())
                Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Cancel saves nothing, but colours already sent to _main by the colour handlers stay
            // as they are.
            Close();
        }

        private bool ApplySelectedPage()
        {
            // The selected tab is cast to NTabPage, and pages are told apart by their Text.
            var page = (NTabPage)tabSettings.SelectedTab;
            // The scrip count is a limit of this session's market watches; it is not written to
            // the settings file.
            if (page.Text == "MarketWatch" && cboMwScripCount.SelectedIndex >= 0)
                Global.ScripCount = Convert.ToInt32(cboMwScripCount.Text);
            // UserSettingChanges saves the given page; its bool result is passed back to the Apply
            // and OK buttons.
            var saved = UserSettingChanges(page);
            // The template-search flag is cleared after every attempt, whether or not the save
            // succeeded.
            _btnSearchClick = false;
            return saved;
        }

        /// <summary>
        /// Picks the market watch font; its name, size, style and colour go to the four boxes that
        /// the General page saves.
        /// </summary>
        private void btnFont_Click(object sender, EventArgs e)
        {
            // The dialog is disposed when the block ends; ShowColor lets it return a colour as
            // well.
            using (var dialog = new FontDialog { ShowColor = true })
            {
                // Text that does not parse as a number falls back to size 9, the default in
                // GeneralSettings, e.g. "abc" gives 9.
                float size;
                if (!float.TryParse(FontSizeTextbox.Text, out size)) size = 9;
                // A style name that does not parse, matched without regard to case, falls back to
                // Regular.
                FontStyle style;
                if (!Enum.TryParse(FontStyleTextbox.Text, true, out style)) style = FontStyle.Regular;
                // The dialog opens on the font the boxes describe now.
                dialog.Font = new Font(FontTextbox.Text, size, style);
                // The dialog's starting colour is the box's background colour.
                dialog.Color = FontColourTextbox.BackColor;
                // Cancelling leaves all four boxes unchanged.
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                // Only the boxes change here. Nothing is saved until the General page is applied.
                FontTextbox.Text = dialog.Font.Name;
                // The size is written back in points with the current culture, e.g. "9.75".
                FontSizeTextbox.Text = dialog.Font.SizeInPoints.ToString();
                // The style is stored as its enum name, the form the other readers parse.
                FontStyleTextbox.Text = dialog.Font.Style.ToString();
                // The chosen colour goes into the box's background, where the save path reads it.
                FontColourTextbox.BackColor = dialog.Color;
            }
        }

        /// <summary>
        /// Each search button passes its own slot's text box and radio.
        /// </summary>
        private void btnSearch1_Click(object sender, EventArgs e)
        {
            SearchTemplate(textBoxTemplate1, rboTemplate1);
        }

        /// <summary>
        /// Slot 2 uses its own text box and radio.
        /// </summary>
        private void btnSearch2_Click(object sender, EventArgs e)
        {
            SearchTemplate(textBoxTemplate2, rboTemplate2);
        }

        /// <summary>
        /// Slot 3 uses its own text box and radio.
        /// </summary>
        private void btnSearch3_Click(object sender, EventArgs e)
        {
            SearchTemplate(textBoxTemplate3, rboTemplate3);
        }

        /// <summary>
        /// Lets the user pick another template file for a slot and applies it at once, so the next
        /// Apply keeps the chosen file instead of applying the slot again.
        /// </summary>
        private void SearchTemplate(TextBox box, RadioButton radio)
        {
            // The dialog filter allows only .sct template files.
            string fileName = _main.OpenDialog("Chart Template|*.sct", "");
            // An empty or null result is taken as a cancel, and nothing changes.
            if (string.IsNullOrEmpty(fileName)) return;
            // The full chosen path goes into the slot's box. ApplyDefaultTemplate uses a rooted
            // path as it stands.
            box.Text = fileName;
            // The slot's radio is checked so that the chosen slot is the active one.
            radio.Checked = true;
            // Marks that a template has already been applied since the last Apply.
            _btnSearchClick = true;
            // The radio's Name picks which text box ApplyDefaultTemplate reads.
            ApplyDefaultTemplate(radio.Name);
        }

        /// <summary>
        /// Loads the template named in the slot of the given radio button into every open chart.
        /// A name without a folder is looked for in Res\Templates, with ".sct" added when it has no
        /// extension.
        /// </summary>
        private void ApplyDefaultTemplate(string radioName)
        {
            // Picks the slot's box by radio name. Any name other than the slot 2 and slot 3 radios
            // falls back to slot 1.
            var box = radioName == "rboTemplate2" ? textBoxTemplate2 : radioName == "rboTemplate3" ? textBoxTemplate3 : textBoxTemplate1;
            // The name is recorded before the file check, so it is set even when the template is
            // not found.
            _templateName = box.Text;
            // The box text is resolved below into a full path.
            var path = box.Text;
            // A relative name is placed under Res\Templates, e.g. "Template1" becomes
            // StartupPath\Res\Templates\Template1.
            if (!Path.IsPathRooted(path))
                path = Path.Combine(Application.StartupPath, "Res", "Templates", path);
            // ".sct" is added only when that path does not exist and has no extension, e.g.
            // Template1 becomes Template1.sct. A name such as "My.v2" already has an extension and
            // gets nothing added.
            if (!File.Exists(path) && Path.GetExtension(path) == "")
                path += ".sct";
            // If the file is still missing, the message shows the text the user typed, not the
            // resolved path.
            if (!File.Exists(path))
            {
                MessageBox.Show("Template " + box.Text + " not found.", Global.AppName);
                return;
            }
            // Goes through every document in the main window's document manager.
            foreach (NUIDocument d in _main.m_DocMan.Documents)
            {
                // Only chart documents whose client is named ctlChart are loaded, and the one
                // titled "Excel Chart" is skipped. Each gets the same template file.
                if (d.Client.Name == "ctlChart" && d.Text != "Excel Chart")
                    ((ctlChart)d.Client).StockChartX1.LoadGeneralTemplate(path);
            }
        }
        #endregion

        /// <summary>
        /// Keeps the session-expiry box limited to digits, backspace (0x8) and '.'. Any other key
        /// makes the box read-only for that one key press, so the character is not inserted. Each
        /// new key press first makes the box editable again.
        /// </summary>
        private void SessionExpiryTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Works with any TextBox that uses this handler; a sender of another type is ignored.
            var txt = sender as TextBox;
            if (txt == null) return;

            // Every key press starts by making the box editable again, so a key blocked earlier
            // does not keep it locked.
            txt.ReadOnly = false;

            // The read-only switch only blocks this key press. Text that is pasted in never raises
            // KeyPress, so it is not filtered here.
            if (!Char.IsDigit(e.KeyChar) && e.KeyChar != 0x8 && e.KeyChar != '.') txt.ReadOnly = true;
        }
    }
}
