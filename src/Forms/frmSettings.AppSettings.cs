/*
 * Declares the constructor half of the settings form and the plain classes that hold each group of
 * application settings with their starting defaults. AppSettings groups one reference per settings
 * area, and each area class is only public fields with initial values. The form keeps the main
 * window it was opened from, builds its controls and then sets its icon and title.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Nevron.UI;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;

namespace GALNOTIA.Forms
{
    public partial class frmSettings : NForm
    {
        #region Variables

        /// <summary>
        /// Static, so one map is shared by every instance of the form for the life of the process,
        /// not rebuilt per opening.
        /// </summary>
        private static Dictionary<string, List<string>> _visibleMarketIndices = new Dictionary<string, List<string>>();

        private frmMain _main;
        /// <summary>
        /// Key of the chart line whose weight follows the chart-tools thickness.
        /// </summary>
        private string _vertkey;
        /// <summary>
        /// Name of the template that ApplyDefaultTemplate last applied.
        /// </summary>
        private string _templateName;
        /// <summary>
        /// Set when the user picked a template file through a search button.
        /// </summary>
        private bool _btnSearchClick;
        /// <summary>
        /// True once Load has filled the controls from the settings.
        /// </summary>
        private bool _loaded;
        private bool _scripCountSetByCode;

        #endregion

        /// <summary>
        /// The main window passed in is kept in _main for the form's other methods to reach.
        /// </summary>
        public frmSettings(frmMain main)
        {
            _main = main;
            // Runs before the icon and title are set, so those assignments are not overwritten by
            // designer-generated values.
            InitializeComponent();
            // The existence check keeps ExtractAssociatedIcon from throwing on a missing file; in
            // that case the designer's icon stays.
            if (new System.IO.FileInfo(Global.IconPath).Exists)
            {
                this.Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            }
            this.Text = Global.AppName + " Settings";
        }
    }

    /// <summary>
    /// None of these fields has an initializer, so each group stays null until some code assigns
    /// it.
    /// </summary>
    public class AppSettings
    {
        internal GeneralSettings GeneralSettings;
        internal SoundSettings SoundSettings;
        internal FontSettings FontSettings;
        internal MarketIndicesSettings MarketIndicesSettings;
        internal PiBridgeSettings PiBridgeSetting;
        internal OrderSettings OrderSettings;
        internal ChartColorSettings ChartColorSettings;
    }

    /// <summary>
    /// Booleans without an initializer start as false; only the ones given here start true.
    /// </summary>
    internal class ChartColorSettings
    {
        public bool SemilogScale;
        public bool ThreeDStyle;
        public bool DarvasBox;
        public bool CrossHair;
        public bool DaySeparator;
        public bool PivotLines;
        public bool CamarillaPivot;
        public bool FibonacciPivot;
        public bool WoodiesPivot;
        public bool DefaultTemplate;
        public bool RboTemplate1;
        public bool RboTemplate2;
        public bool RboTemplate3;
        public bool EnableBtnSearch1;
        public bool EnableBtnSearch2;
        public bool EnableBtnSearch3;
        public bool FloatingToolbar;

        public Color UpTickColor = Color.LimeGreen;
        public Color DownTickColor = Color.Tomato;
        /// <summary>
        /// Alpha 255 makes the tool colour fully opaque.
        /// </summary>
        public Color ToolColor = Color.FromArgb(255, 71, 139, 227);

        public bool XGrid = true;
        public bool YGrid = true;
        public bool PanelSeparator = true;
        public bool DataBox = true;
        public bool BasicPivot = true;
        public bool QuickOrderPanel = true;

        public string TemplateAddress1 = "Template1";
        public string TemplateAddress2 = "Template2";
        public string TemplateAddress3 = "Template3";
        public bool QloConfirm = true;

        /// <summary>
        /// Starts at 2; the _vertkey line's weight follows this thickness.
        /// </summary>
        public int ThickChartTools = 2;
        public bool PanelVolume = true;
        public bool QuickLimitOrder = true;
    }

    internal class GeneralSettings
    {
        public bool ReconcilePrompt;
        public bool AlertPrompt;
        /// <summary>
        /// Kept as a string, not a number, so any code that uses it must parse it.
        /// </summary>
        public string SessionExpiryTime = "600";
        public bool InQty;
        public bool InLots;
        public string Font = "Open Sans";
        public string Size = "9";
        public Color Color = Color.Black;
        public FontStyle FontStyle;
        public bool DeActivatePiLock;
        public bool AuthorizeToResize;
    }

    internal class SoundSettings
    {
        public bool Alerts = true;
        public bool ExpertAdvisor = true;
        public bool OrderEvent = true;
    }

    internal class FontSettings
    {
        public bool SaveCharts;
        public bool MarketWatch;
        public bool Layout;
        public Color UpPriceColor = Color.LimeGreen;
        public Color DownPriceColor = Color.Tomato;
        public int IntraDayinterval = 1;
    }

    internal class MarketIndicesSettings
    {
        public bool ShowMarketIndices = true;

        /// <summary>
        /// Each new instance builds its own dictionary, starting with one index list per exchange
        /// key: "Nifty 50" under NSE and "SENSEX" under BSE.
        /// </summary>
        public Dictionary<string, List<string>> MarketIndicesMap = new Dictionary<string, List<string>>
        {
            {
                "NSE", new List<string>
                    {
                        "Nifty 50"
                    }
            },
            {
                "BSE", new List<string>
                    {
                        "SENSEX"
                    }
            }
        };
    }

    internal class PiBridgeSettings
    {
        /// <summary>
        /// Starts in SEMIAUTO mode, with the server set to start automatically.
        /// </summary>
        public PiBridgeAccessType Mode = PiBridgeAccessType.SEMIAUTO;
        public bool StartPiBridgeServerAutomatically = true;
    }

    /// <summary>
    /// The integer and double fields start at 0, and the booleans without initializers start as
    /// false, like the explicit false values below.
    /// </summary>
    internal class OrderSettings
    {
        public int ProducttypeFO;
        public int ProducttypeCM;
        public int Ordertype;
        public bool OrderQty = false;
        public double DisclosedQty;
        public bool DefaultQty;
        public bool ConfirmOrder;
        public bool TransactionPassword = false;
        public double OrderQtyFnO;
        public double OrderQtyCm;
    }
}
