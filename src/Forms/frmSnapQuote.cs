using System.Collections.Generic;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using GALNOTIA.LogicParser;
using GALNOTIA.DataFeed;
using GALNOTIA.Functions;
using DdfParser;
using DDFDataManager;
using Ray;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Web;
namespace GALNOTIA.Forms
{
    public partial class frmSnapQuote : NForm
    {
        /// <summary>
        /// Static, so every frmSnapQuote instance shares these positions. The outer key selects an
        /// inner dictionary of Position values, which is keyed by string.
        /// </summary>
        private static Dictionary<string, Dictionary<string, Position>> _positionDictionary = new Dictionary<string, Dictionary<string, Position>>();

    }
}
