/*
 * Builds a flat button for each palette colour at construction, with the colour stored in its Tag,
 * and a click on a button previews that colour. GetColor sets the starting colour, shows the
 * window modally and returns the picked colour only on OK. Cancelling or closing returns the
 * starting colour. The More button opens the system colour dialog, set to the current choice.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GALNOTIA
{
    /// <summary>
    /// Picks a colour for the chart (fore, back, grid, gradient): a palette of swatches, a custom
    /// colour from the system dialog, and a preview of the choice.
    /// </summary>
    public partial class frmColor : Form
    {
        /// <summary>
        /// Seven rows of eight colours, 56 in all. Each swatch is 24 pixels plus a 2-pixel margin
        /// on each side, so eight fit across the 232-pixel panel and seven rows fit in its
        /// 200-pixel height.
        /// </summary>
        private static readonly Color[] Palette =
        {
            Color.White, Color.WhiteSmoke, Color.Gainsboro, Color.Silver, Color.Gray, Color.DimGray, Color.DarkSlateGray, Color.Black,
            Color.MistyRose, Color.LightPink, Color.Salmon, Color.Tomato, Color.Red, Color.Firebrick, Color.DarkRed, Color.Maroon,
            Color.LemonChiffon, Color.Khaki, Color.Gold, Color.Orange, Color.DarkOrange, Color.Chocolate, Color.SaddleBrown, Color.Olive,
            Color.Honeydew, Color.PaleGreen, Color.LimeGreen, Color.Lime, Color.Green, Color.SeaGreen, Color.DarkGreen, Color.DarkOliveGreen,
            Color.Azure, Color.LightCyan, Color.PaleTurquoise, Color.Aqua, Color.DarkTurquoise, Color.Teal, Color.CadetBlue, Color.SteelBlue,
            Color.AliceBlue, Color.LightSkyBlue, Color.DeepSkyBlue, Color.DodgerBlue, Color.RoyalBlue, Color.Blue, Color.Navy, Color.MidnightBlue,
            Color.Lavender, Color.Thistle, Color.Plum, Color.Violet, Color.Orchid, Color.MediumPurple, Color.Purple, Color.Indigo
        };

        /// <summary>
        /// The current choice, returned by GetColor on OK; it is set only through SetColor, so the
        /// preview stays in step.
        /// </summary>
        private Color _color;

        public frmColor()
        {
            InitializeComponent();
            foreach (var color in Palette)
            {
                var swatch = new Button
                {
                    BackColor = color,
                    FlatStyle = FlatStyle.Flat,
                    Size = new Size(24, 24),
                    Margin = new Padding(2),
                    Tag = color
                };
                swatch.FlatAppearance.BorderColor = Color.DimGray;
                // Hovering a swatch shows its colour's name.
                toolTip.SetToolTip(swatch, color.Name);
                swatch.Click += swatch_Click;
                swatch.DoubleClick += (s, e) => DialogResult = DialogResult.OK;
                swatchPanel.Controls.Add(swatch);
            }
        }

        /// <summary>The colour the user picks, starting from <paramref name="initial"/>; the initial colour when cancelled.</summary>
        public Color GetColor(Color initial)
        {
            SetColor(initial);
            // OK comes from the OK button's DialogResult or from Enter through AcceptButton.
            return ShowDialog() == DialogResult.OK ? _color : initial;
        }

        private void SetColor(Color color)
        {
            _color = color;
            // An empty colour has nothing to show, so the preview falls back to the control colour
            // and the label reads (none).
            previewPanel.BackColor = color.IsEmpty ? SystemColors.Control : color;
            // Named colours show their name and others their HTML form; for example, a custom
            // colour with RGB 18, 52, 86 shows as #123456.
            lblColorName.Text = color.IsEmpty ? "(none)" : color.IsNamedColor ? color.Name : ColorTranslator.ToHtml(color);
        }

        private void swatch_Click(object sender, EventArgs e)
        {
            SetColor((Color)((Button)sender).Tag);
        }

        private void btnMore_Click(object sender, EventArgs e)
        {
            // Opens on the current choice; if the system dialog is cancelled, the choice is left
            // unchanged.
            using (var dialog = new ColorDialog { Color = _color, FullOpen = true })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK) SetColor(dialog.Color);
            }
        }
    }
}
