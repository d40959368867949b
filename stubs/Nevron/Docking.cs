// Stands in for the outside UI library's docking (dock manager, document manager and documents), which cannot
// be had here. The documents are the pages of one TabControl that the dock manager puts in its form.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;

namespace Nevron.UI.WinForm.Controls
{
    /// <summary>A document: a tab page whose client control fills it.</summary>
    public class NUIDocument : TabPage
    {
        public NUIDocument(string text, int imageIndex, Control client) : base(text ?? "")
        {
            ImageIndex = imageIndex;
            Client = client;
            if (client != null)
            {
                client.Dock = DockStyle.Fill;
                Controls.Add(client);
            }
        }

        public Control Client { get; }

        /// <summary>The manager that shows the document, while it is shown.</summary>
        public NDocumentManager Manager { get; internal set; }

        /// <summary>Takes the document out of its manager. The client is kept, not disposed.</summary>
        public void Close()
        {
            Manager?.RemoveDocument(this);
        }
    }
}

namespace Nevron.UI.WinForm.Docking
{
    /// <summary>Puts the document area of its Form in place and gives its DocumentManager.</summary>
    public class NDockManager : Component
    {
        private Form _form;

        public NDockManager()
        {
            DocumentManager = new NDocumentManager();
        }

        public NDockManager(IContainer container) : this()
        {
            container?.Add(this);
        }

        public NDocumentManager DocumentManager { get; }

        /// <summary>
        /// The form whose remaining space, inside its docked bars, shows the documents. Setting it adds
        /// DocumentManager.Host to the form's Controls with Dock Fill, in front of the other docked controls.
        /// </summary>
        public Form Form
        {
            get { return _form; }
            set
            {
                if (_form == value)
                    return;
                _form?.Controls.Remove(DocumentManager.Host);
                _form = value;
                if (_form != null)
                {
                    _form.Controls.Add(DocumentManager.Host);
                    DocumentManager.Host.BringToFront();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                DocumentManager.Host.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>The open documents, shown as tabs. A right click on a tab offers to close it.</summary>
    public class NDocumentManager
    {
        private readonly TabControl _tabs;
        private readonly ContextMenuStrip _tabMenu;
        private NUIDocument _menuDocument;
        private NUIDocument _lastActive;

        public NDocumentManager()
        {
            _tabs = new TabControl { Dock = DockStyle.Fill, Name = "DocumentHost" };
            _tabs.SelectedIndexChanged += (s, e) => CheckActive();
            _tabMenu = new ContextMenuStrip();
            _tabMenu.Items.Add("Close", null, (s, e) => _menuDocument?.Close());
            _tabs.MouseUp += Tabs_MouseUp;
        }

        /// <summary>Raised when another document (or none) becomes the active one.</summary>
        public event EventHandler ActiveDocumentChanged;

        /// <summary>The control that shows the documents; NDockManager.Form places it.</summary>
        public TabControl Host
        {
            get { return _tabs; }
        }

        /// <summary>The open documents, in tab order (a copy, so it may be walked while documents change).</summary>
        public NUIDocument[] Documents
        {
            get { return _tabs.TabPages.OfType<NUIDocument>().ToArray(); }
        }

        public NUIDocument ActiveDocument
        {
            get { return _tabs.SelectedTab as NUIDocument; }
            set
            {
                if (value != null && _tabs.TabPages.Contains(value))
                {
                    _tabs.SelectedTab = value;
                    CheckActive();
                }
            }
        }

        /// <summary>Shows the document as a new tab and makes it the active one.</summary>
        public void AddDocument(NUIDocument document)
        {
            document.Manager = this;
            _tabs.TabPages.Add(document);
            _tabs.SelectedTab = document;
            CheckActive();
        }

        public void RemoveDocument(NUIDocument document)
        {
            if (!_tabs.TabPages.Contains(document))
                return;
            // The tab control fails when its selected last tab is removed, so another is selected first.
            if (_tabs.SelectedTab == document && _tabs.TabCount > 1)
                _tabs.SelectedIndex = _tabs.SelectedIndex == 0 ? 1 : _tabs.SelectedIndex - 1;
            _tabs.TabPages.Remove(document);
            document.Manager = null;
            CheckActive();
        }

        /// <summary>The first document with this text, or null.</summary>
        public NUIDocument GetDocumentByText(string text)
        {
            return Documents.FirstOrDefault(d => d.Text == text);
        }

        private void CheckActive()
        {
            var active = ActiveDocument;
            if (active == _lastActive)
                return;
            _lastActive = active;
            ActiveDocumentChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Tabs_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
                return;
            for (var i = 0; i < _tabs.TabCount; i++)
            {
                if (_tabs.GetTabRect(i).Contains(e.Location))
                {
                    _menuDocument = _tabs.TabPages[i] as NUIDocument;
                    _tabMenu.Show(_tabs, e.Location);
                    return;
                }
            }
        }
    }
}
