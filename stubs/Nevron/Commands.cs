// Stands in for the outside UI library's commands, menus, toolbars and context menus, which cannot be had
// here. A command owns one ToolStripMenuItem; the bars that hold commands are ToolStrips that show those items.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Nevron.UI.WinForm.Controls
{
    public delegate void CommandEventHandler(object sender, CommandEventArgs e);

    public class CommandEventArgs : EventArgs
    {
        public CommandEventArgs(NCommand command)
        {
            Command = command;
        }

        public NCommand Command { get; }
    }

    public enum CommandStyle
    {
        Default,
        TextOnlyInMenus,
        ImageAndTextOnRibbon
    }

    /// <summary>The look of a command: text, tooltip, group break, style, image.</summary>
    public class NCommandProperties
    {
        private readonly NCommand _owner;
        private string _text = "";
        private bool _beginGroup;

        internal NCommandProperties(NCommand owner)
        {
            _owner = owner;
        }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value ?? "";
                _owner.Item.Text = _text;
            }
        }

        public string TooltipText
        {
            get { return _owner.Item.ToolTipText; }
            set { _owner.Item.ToolTipText = value; }
        }

        public bool Visible
        {
            get { return _owner.Visible; }
            set { _owner.Visible = value; }
        }

        /// <summary>A separator is shown before the command when it is not the first of its bar or menu.</summary>
        public bool BeginGroup
        {
            get { return _beginGroup; }
            set
            {
                _beginGroup = value;
                _owner.Owner?.Sync();
            }
        }

        public CommandStyle Style { get; set; }

        /// <summary>Index in the ImageList of the toolbar that shows the command.</summary>
        public int ImageIndex
        {
            get { return _owner.Item.ImageIndex; }
            set { _owner.Item.ImageIndex = value; }
        }
    }

    /// <summary>A menu or toolbar command. Item is what WinForms shows; clicking it raises Click.</summary>
    [ToolboxItem(false)]
    public class NCommand : Component
    {
        private bool _enabled = true;
        private bool _visible = true;

        public NCommand()
        {
            Item = new ToolStripMenuItem();
            Item.Click += (s, e) => OnClick(new CommandEventArgs(this));
            Properties = new NCommandProperties(this);
            Commands = new NCommandCollection(Item.DropDownItems);
        }

        public NCommand(IContainer container) : this()
        {
            container?.Add(this);
        }

        public event CommandEventHandler Click;

        /// <summary>The WinForms item that shows the command in its bar, menu or context menu.</summary>
        [Browsable(false)]
        public ToolStripMenuItem Item { get; }

        public NCommandProperties Properties { get; }

        /// <summary>Sub-commands, shown as the drop-down of this command.</summary>
        public NCommandCollection Commands { get; }

        /// <summary>The collection that shows this command (the last one it was added to).</summary>
        internal NCommandCollection Owner { get; set; }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                Item.Enabled = value;
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                _visible = value;
                Item.Available = value;
            }
        }

        public bool Checked
        {
            get { return Item.Checked; }
            set { Item.Checked = value; }
        }

        /// <summary>Raises Click as a user click would; a disabled command does nothing.</summary>
        public void PerformClick()
        {
            if (_enabled)
                OnClick(new CommandEventArgs(this));
        }

        protected virtual void OnClick(CommandEventArgs e)
        {
            Click?.Invoke(this, e);
        }

        public override string ToString()
        {
            return Properties.Text;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Item.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// The commands of a bar, menu or command. Each change puts the commands' items, in order and with a
    /// separator before each BeginGroup command, at the front of the WinForms item list it serves; other
    /// items in that list are left where they are.
    /// </summary>
    public class NCommandCollection : Collection<NCommand>
    {
        private readonly ToolStripItemCollection _items;
        private readonly List<ToolStripItem> _shown = new List<ToolStripItem>();

        internal NCommandCollection(ToolStripItemCollection items)
        {
            _items = items;
        }

        public void AddRange(IEnumerable<NCommand> commands)
        {
            foreach (var command in commands)
                Add(command);
        }

        protected override void InsertItem(int index, NCommand item)
        {
            base.InsertItem(index, item);
            Take(item);
        }

        protected override void SetItem(int index, NCommand item)
        {
            Release(this[index]);
            base.SetItem(index, item);
            Take(item);
        }

        private void Take(NCommand command)
        {
            var before = command.Owner;
            command.Owner = this;
            Sync();
            // The collection that showed it before drops it (and its separator) from view.
            if (before != null && before != this)
                before.Sync();
        }

        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            Release(item);
            Sync();
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
                Release(item);
            base.ClearItems();
            Sync();
        }

        private void Release(NCommand command)
        {
            if (command.Owner == this && !Contains(command))
                command.Owner = null;
        }

        internal void Sync()
        {
            foreach (var shown in _shown)
            {
                if (_items.Contains(shown))
                    _items.Remove(shown);
            }
            _shown.Clear();
            var at = 0;
            foreach (var command in this)
            {
                // A command added to another collection since is shown there, not here.
                if (command.Owner != this)
                    continue;
                if (command.Properties.BeginGroup && at > 0)
                {
                    var separator = new ToolStripSeparator();
                    _items.Insert(at++, separator);
                    _shown.Add(separator);
                }
                _items.Insert(at++, command.Item);
                _shown.Add(command.Item);
            }
        }
    }

    /// <summary>A toolbar of commands. Put it on a form or control like any ToolStrip (Dock Top by default).</summary>
    public class NToolbar : ToolStrip
    {
        public NToolbar()
        {
            Commands = new NCommandCollection(Items);
        }

        public NCommandCollection Commands { get; }
    }

    /// <summary>A toolbar docked at an edge of its form or control.</summary>
    public class NDockingToolbar : NToolbar
    {
    }

    /// <summary>The main menu bar of a form: top-level commands whose Commands are their drop-downs.</summary>
    public class NMenuBar : MenuStrip
    {
        public NMenuBar()
        {
            Commands = new NCommandCollection(Items);
        }

        public NCommandCollection Commands { get; }
    }

    /// <summary>A pop-up menu of commands.</summary>
    public class NContextMenu : ContextMenuStrip
    {
        public NContextMenu()
        {
            Commands = new NCommandCollection(Items);
        }

        public NContextMenu(IContainer container) : base(container)
        {
            Commands = new NCommandCollection(Items);
        }

        public NCommandCollection Commands { get; }

        /// <summary>Shows the menu for the control at a point in screen coordinates (e.g. Cursor.Position).</summary>
        public new void Show(Control control, Point screenLocation)
        {
            if (control == null)
                Show(screenLocation);
            else
                base.Show(control, control.PointToClient(screenLocation));
        }
    }
}
