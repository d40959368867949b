// Stands in for the outside UI library's forms and controls, which cannot be had here. Each is the matching
// Windows Forms class; the look-only settings (palette, fill, border, shadow) are kept as plain values.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Nevron.UI;

namespace Nevron.UI.WinForm.Controls
{
    public enum FillStyle
    {
        Solid,
        Gradient
    }

    public class NFillInfo
    {
        public FillStyle FillStyle { get; set; }
        public bool Draw { get; set; } = true;
    }

    /// <summary>Shadow or stroke settings of a label.</summary>
    public class NDrawInfo
    {
        public bool Draw { get; set; }
    }

    public class NBorder
    {
        public BorderStyle3D Style { get; set; }
    }

    public class NScrollBarInfo
    {
        public bool Visible { get; set; } = true;
    }

    public class NForm : Form
    {
        public NPalette Palette { get; set; } = new NPalette();

        public void ApplyPalette(NPalette palette)
        {
            Palette = palette;
        }

        /// <summary>Whether the user can resize the form; false turns a sizable border into a fixed one.</summary>
        public bool Sizable
        {
            get { return FormBorderStyle == FormBorderStyle.Sizable || FormBorderStyle == FormBorderStyle.SizableToolWindow; }
            set
            {
                if (value != Sizable)
                    FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
            }
        }

        /// <summary>Whether the caption shows its close button.</summary>
        public bool CloseButton
        {
            get { return ControlBox; }
            set { ControlBox = value; }
        }
    }

    public class NButton : Button
    {
        public NBorder Border { get; } = new NBorder();
        public NPalette Palette { get; } = new NPalette();

        /// <summary>Raises Click when the button is enabled, also while its document is not on screen.</summary>
        public new void PerformClick()
        {
            if (Enabled)
                OnClick(EventArgs.Empty);
        }
    }

    public class NTextBox : TextBox
    {
        public NBorder Border { get; } = new NBorder();
        public NPalette Palette { get; } = new NPalette();
    }

    public class NRichTextBox : RichTextBox
    {
        public NBorder Border { get; } = new NBorder();
    }

    public class NCheckBox : CheckBox
    {
    }

    /// <summary>The list settings of a combo box; the data ones are the combo's own.</summary>
    public class NListProperties
    {
        private readonly ComboBox _combo;

        internal NListProperties(ComboBox combo)
        {
            _combo = combo;
        }

        public string CheckBoxDataMember { get; set; }

        public object DataSource
        {
            get { return _combo.DataSource; }
            set { _combo.DataSource = value; }
        }

        public string DisplayMember
        {
            get { return _combo.DisplayMember; }
            set { _combo.DisplayMember = value; }
        }

        public int ItemHeight
        {
            get { return _combo.ItemHeight; }
            set { _combo.ItemHeight = value; }
        }
    }

    public class NComboBox : ComboBox
    {
        public NComboBox()
        {
            ListProperties = new NListProperties(this);
        }

        /// <summary>Raised when the list has dropped down.</summary>
        public event EventHandler AfterDrop;

        /// <summary>Raised when the list has closed.</summary>
        public event EventHandler CloseDrop;

        public NListProperties ListProperties { get; }
        public NPalette Palette { get; } = new NPalette();

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            AfterDrop?.Invoke(this, e);
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            base.OnDropDownClosed(e);
            CloseDrop?.Invoke(this, e);
        }
    }

    /// <summary>An item of a list or combo box; it shows as its text.</summary>
    public class NListBoxItem
    {
        public NListBoxItem(string text, int imageIndex, bool isChecked, object tag, Size size)
        {
            Text = text;
            ImageIndex = imageIndex;
            Checked = isChecked;
            Tag = tag;
            Size = size;
        }

        public string Text { get; set; }
        public int ImageIndex { get; set; }
        public bool Checked { get; set; }
        public object Tag { get; set; }
        public Size Size { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }

    public class NUIPanel : Panel
    {
        public NFillInfo FillInfo { get; } = new NFillInfo();
        public NPalette Palette { get; } = new NPalette();
        public new NScrollBarInfo VScroll { get; } = new NScrollBarInfo();
    }

    public class NLabelItemStyle
    {
        public NThemeFontInfo FontInfo { get; set; }
    }

    public class NLabelItem
    {
        public NLabelItemStyle Style { get; } = new NLabelItemStyle();
    }

    public class NRichTextLabel : Label, ISupportInitialize
    {
        public NFillInfo FillInfo { get; } = new NFillInfo();
        public NDrawInfo ShadowInfo { get; } = new NDrawInfo();
        public NDrawInfo StrokeInfo { get; } = new NDrawInfo();
        public NLabelItem Item { get; } = new NLabelItem();
        public NPalette Palette { get; } = new NPalette();

        /// <summary>Whether the label sizes itself to its text.</summary>
        public bool SizeToContent
        {
            get { return AutoSize; }
            set { AutoSize = value; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>The header of a group box.</summary>
    public class NGrouperHeader
    {
        private readonly Control _owner;

        internal NGrouperHeader(Control owner)
        {
            _owner = owner;
        }

        public string Text
        {
            get { return _owner.Text; }
            set { _owner.Text = value; }
        }
    }

    public class NGrouper : GroupBox
    {
        public NGrouper()
        {
            HeaderItem = new NGrouperHeader(this);
        }

        public NGrouperHeader HeaderItem { get; }
    }

    public class NTabPage : TabPage
    {
    }

    /// <summary>A button that holds a colour, shows it, and lets the user pick another with the colour dialog.</summary>
    public class NColorButton : Button
    {
        private Color _color = Color.Black;

        public NColorButton()
        {
            BackColor = _color;
        }

        public event EventHandler ColorChanged;

        public Color Color
        {
            get { return _color; }
            set
            {
                if (_color == value) return;
                _color = value;
                BackColor = value;
                ColorChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            using (var dialog = new ColorDialog { Color = _color, FullOpen = true })
            {
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK)
                    Color = dialog.Color;
            }
        }
    }

    public class NDataGridView : DataGridView
    {
        public void BeginInit()
        {
            ((ISupportInitialize)this).BeginInit();
        }

        public void EndInit()
        {
            ((ISupportInitialize)this).EndInit();
        }

        /// <summary>
        /// Putting a cell in a row (row.Cells["Last"] = cell) replaces the cell of that column. Mono's
        /// cell collection inserts it instead, which moves every later cell one column on; the cell
        /// it displaced is taken out again here, so each column keeps one cell.
        /// </summary>
        protected override void OnRowsAdded(DataGridViewRowsAddedEventArgs e)
        {
            for (int i = e.RowIndex; i < e.RowIndex + e.RowCount && i < Rows.Count; i++)
            {
                DataGridViewCellCollection cells = Rows[i].Cells;
                cells.CollectionChanged -= Cells_CollectionChanged;
                cells.CollectionChanged += Cells_CollectionChanged;
            }
            base.OnRowsAdded(e);
        }

        /// <summary>
        /// In a single-select grid, selecting a row from code (row.Selected = true) deselects the
        /// row selected before, as Windows Forms on Windows does; Mono would keep both selected.
        /// </summary>
        protected override void SetSelectedRowCore(int rowIndex, bool selected)
        {
            if (selected && !MultiSelect)
            {
                var others = new System.Collections.Generic.List<int>();
                foreach (DataGridViewRow row in SelectedRows)
                {
                    if (row.Index != rowIndex)
                        others.Add(row.Index);
                }
                foreach (int other in others)
                    base.SetSelectedRowCore(other, false);
            }
            base.SetSelectedRowCore(rowIndex, selected);
        }

        private void Cells_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            var cells = sender as DataGridViewCellCollection;
            if (cells == null || e.Action != CollectionChangeAction.Add || cells.Count <= Columns.Count)
                return;
            int at = cells.IndexOf((DataGridViewCell)e.Element);
            if (at >= 0 && at + 1 < cells.Count)
                cells.RemoveAt(at + 1);
        }
    }

    /// <summary>A status bar; its panels are NStatusBarPanels added to Items.</summary>
    public class NStatusBar : StatusStrip
    {
    }

    public class NStatusBarPanel : ToolStripStatusLabel
    {
        private Icon _icon;

        /// <summary>The icon shown before the panel's text.</summary>
        public Icon Icon
        {
            get { return _icon; }
            set
            {
                _icon = value;
                Image = value?.ToBitmap();
            }
        }
    }

    public class NHyperLinkEventArgs : EventArgs
    {
        public NHyperLinkEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }
}
