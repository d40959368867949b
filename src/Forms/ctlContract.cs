using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GALNOTIA.DataFeed;

namespace GALNOTIA.Forms
{
    /// <summary>
    /// The contract of one extra leg of a two- or three-leg order: a trading symbol box of the
    /// leg's exchange. SetContract fills it; picking or typing another symbol of that exchange
    /// makes that the leg's contract.
    /// </summary>
    public class ctlContract : UserControl
    {
        private readonly ComboBox cboLegSymbol;
        private string _exchange;

        public ctlContract()
        {
            cboLegSymbol = new ComboBox
            {
                Dock = DockStyle.Fill,
                Name = "cboLegSymbol",
                AutoCompleteMode = AutoCompleteMode.SuggestAppend,
                AutoCompleteSource = AutoCompleteSource.ListItems
            };
            cboLegSymbol.SelectedIndexChanged += cboLegSymbol_Changed;
            cboLegSymbol.Leave += cboLegSymbol_Changed;
            Controls.Add(cboLegSymbol);
            Size = new Size(200, 23);
        }

        /// <summary>Exchange, then token: the contracts the leg can be chosen from.</summary>
        public Dictionary<string, Dictionary<string, Contract>> Contracts { get; set; }

        /// <summary>The leg's contract, or null when none is chosen.</summary>
        public Contract ContractObj { get; private set; }

        /// <summary>The exchange whose trading symbols the box lists.</summary>
        public string Exchange
        {
            get { return _exchange; }
            set
            {
                if (_exchange == value) return;
                _exchange = value;
                cboLegSymbol.Items.Clear();
                if (_exchange != null && Contracts != null && Contracts.ContainsKey(_exchange))
                {
                    foreach (var item in Contracts[_exchange].Values)
                    {
                        if (item.StrTrdSymbol != null) cboLegSymbol.Items.Add(item.StrTrdSymbol);
                    }
                }
            }
        }

        /// <summary>Shows the contract and lists its exchange's symbols; null clears the leg.</summary>
        public void SetContract(Contract contract)
        {
            ContractObj = contract;
            if (contract == null)
            {
                cboLegSymbol.Text = "";
                return;
            }
            Exchange = contract.Exchange;
            cboLegSymbol.Text = contract.StrTrdSymbol;
        }

        private void cboLegSymbol_Changed(object sender, EventArgs e)
        {
            if (_exchange == null || Contracts == null || !Contracts.ContainsKey(_exchange)) return;
            if (ContractObj != null && ContractObj.StrTrdSymbol == cboLegSymbol.Text) return;
            ContractObj = null;
            foreach (var item in Contracts[_exchange].Values)
            {
                if (item.StrTrdSymbol == cboLegSymbol.Text)
                {
                    ContractObj = item;
                    break;
                }
            }
        }
    }
}
