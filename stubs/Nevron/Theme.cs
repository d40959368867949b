// Stands in for the outside UI library's look settings (palette, theme font, 3D border style), which cannot be
// had here. They are kept as plain settable values; nothing is drawn from them.
using System.Drawing;

namespace Nevron.UI
{
    /// <summary>The colours of a control or form.</summary>
    public class NPalette
    {
        public Color Border { get; set; }
        public Color Caption { get; set; }
        public Color CaptionText { get; set; }
        public Color CheckedDark { get; set; }
        public Color CheckedLight { get; set; }
        public Color Control { get; set; }
        public Color ControlBorder { get; set; }
        public Color ControlDark { get; set; }
        public Color ControlLight { get; set; }
        public Color ControlText { get; set; }
        public Color Highlight { get; set; }
        public Color HighlightDark { get; set; }
        public Color HighlightLight { get; set; }
        public Color HighlightText { get; set; }
        public Color Menu { get; set; }
        public Color MenuText { get; set; }
        public Color PressedDark { get; set; }
        public Color PressedLight { get; set; }
        public Color SelectedBorder { get; set; }
        public Color Window { get; set; }
        public Color WindowText { get; set; }
    }

    public class NThemeFontInfo
    {
        public NThemeFontInfo(string name, float size, Nevron.GraphicsCore.FontStyleEx style)
        {
            Name = name;
            Size = size;
            Style = style;
        }

        public string Name { get; set; }
        public float Size { get; set; }
        public Nevron.GraphicsCore.FontStyleEx Style { get; set; }
    }

    public enum BorderStyle3D
    {
        Flat,
        Raised,
        Etched
    }
}

namespace Nevron.GraphicsCore
{
    public enum FontStyleEx
    {
        Regular
    }
}
