using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;

namespace GALNOTIA
{
    /// <summary>
    /// The output pane under the default market watch: one tab for exchange messages and one for
    /// order notices and alerts. The newest line is on top. A line that carries a web address is
    /// shown as a link; clicking it raises HyperLinkClick with that address.
    /// </summary>
    public class OutputWindow : UserControl
    {
        public enum OutputIcon
        {
            Info,
            Report,
            Warning
        }

        private static readonly Regex UrlPattern = new Regex(@"https?://\S+", RegexOptions.IgnoreCase);

        private readonly TabControl _tabs;
        private readonly ListView _exchangeList;
        private readonly ListView _ordersList;
        private readonly ImageList _icons;

        /// <summary>Raised when the user clicks a line that carries a web address.</summary>
        public event EventHandler<NHyperLinkEventArgs> HyperLinkClick;

        public OutputWindow()
        {
            _icons = new ImageList { ImageSize = new Size(16, 16), ColorDepth = ColorDepth.Depth32Bit };
            _icons.Images.Add(SystemIcons.Information.ToBitmap());
            _icons.Images.Add(SystemIcons.Error.ToBitmap());
            _icons.Images.Add(SystemIcons.Warning.ToBitmap());

            _exchangeList = CreateList("lstExchangeMessages");
            _ordersList = CreateList("lstOrdersAndAlerts");

            var exchangePage = new TabPage("Exchange Messages");
            exchangePage.Controls.Add(_exchangeList);
            var ordersPage = new TabPage("Orders and Alerts");
            ordersPage.Controls.Add(_ordersList);

            _tabs = new TabControl { Dock = DockStyle.Fill, Alignment = TabAlignment.Bottom };
            _tabs.TabPages.Add(exchangePage);
            _tabs.TabPages.Add(ordersPage);
            Controls.Add(_tabs);
            Size = new Size(600, 150);
        }

        private ListView CreateList(string name)
        {
            var list = new ListView
            {
                Name = name,
                Dock = DockStyle.Fill,
                View = View.Details,
                FullRowSelect = true,
                HeaderStyle = ColumnHeaderStyle.Nonclickable,
                SmallImageList = _icons,
                MultiSelect = false
            };
            list.Columns.Add("Time", 130);
            list.Columns.Add("Message", 1200);
            list.MouseClick += List_MouseClick;
            return list;
        }

        public void DisplayExchangeMessage(string message, OutputIcon icon)
        {
            Add(_exchangeList, message, icon, null, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), Color.Empty);
        }

        public void DisplayOrdersAndAlerts(string message, OutputIcon icon)
        {
            Add(_ordersList, message, icon, null, DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss"), Color.Empty);
        }

        /// <summary>
        /// An order or connection notice on the orders-and-alerts tab, with its own time text and
        /// colour; url, when given, makes the line a link to it.
        /// </summary>
        public void DisplayConnectionStatus(string message, OutputIcon icon, string url, string time, Color color)
        {
            Add(_ordersList, message, icon, url, time, color);
        }

        private void Add(ListView list, string message, OutputIcon icon, string url, string time, Color color)
        {
            if (IsDisposed)
                return;
            // Messages come from feed threads as well; the list is only touched on its own thread.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => Add(list, message, icon, url, time, color)));
                return;
            }
            if (string.IsNullOrEmpty(url) && message != null)
            {
                Match match = UrlPattern.Match(message);
                if (match.Success)
                    url = match.Value;
            }
            var item = new ListViewItem(time ?? "", (int)icon);
            item.SubItems.Add(message ?? "");
            item.Tag = string.IsNullOrEmpty(url) ? null : url;
            if (item.Tag != null)
            {
                item.ForeColor = Color.Blue;
                item.Font = new Font(list.Font, FontStyle.Underline);
            }
            else if (!color.IsEmpty)
            {
                item.ForeColor = color;
            }
            list.Items.Insert(0, item);
        }

        private void List_MouseClick(object sender, MouseEventArgs e)
        {
            var list = (ListView)sender;
            ListViewItem item = list.GetItemAt(e.X, e.Y);
            var url = item?.Tag as string;
            if (string.IsNullOrEmpty(url))
                return;
            HyperLinkClick?.Invoke(this, new NHyperLinkEventArgs(url));
        }
    }
}
