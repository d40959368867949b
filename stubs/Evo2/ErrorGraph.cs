// Stand-in for the outside genetic-search library's error chart: each list in Values is one
// line (value per generation), drawn on shared axes under the Title. The owner adds the values
// and calls Invalidate.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Modulus.Evo2
{
    public class ErrorGraph : Control
    {
        static readonly Color[] LineColours = { Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Purple, Color.Teal };
        List<List<double>> _values = new List<List<double>>();
        string _title = "";

        public ErrorGraph()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        /// <summary>The lines to draw; null is taken as no lines.</summary>
        public List<List<double>> Values
        {
            get { return _values; }
            set { _values = value ?? new List<List<double>>(); Invalidate(); }
        }

        public string Title
        {
            get { return _title; }
            set { _title = value ?? ""; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics gr = e.Graphics;
            int top = 6;
            using (var text = new SolidBrush(ForeColor))
            {
                if (_title != "")
                {
                    gr.DrawString(_title, Font, text, 4, top);
                    top += Font.Height + 4;
                }
                double[] all = _values.Where(l => l != null).SelectMany(l => l).Where(v => !double.IsNaN(v) && !double.IsInfinity(v)).ToArray();
                int points = _values.Where(l => l != null).Select(l => l.Count).DefaultIfEmpty(0).Max();
                double min = all.Length > 0 ? all.Min() : 0, max = all.Length > 0 ? all.Max() : 1;
                if (max <= min) { max = min + 1; }
                string maxText = max.ToString("0.####", CultureInfo.InvariantCulture);
                string minText = min.ToString("0.####", CultureInfo.InvariantCulture);
                int left = 8 + (int)Math.Max(gr.MeasureString(maxText, Font).Width, gr.MeasureString(minText, Font).Width);
                int bottom = ClientSize.Height - Font.Height - 8, right = ClientSize.Width - 8;
                if (right - left < 10 || bottom - top < 10) return;
                var plot = new Rectangle(left, top, right - left, bottom - top);
                using (var axis = new Pen(ForeColor))
                {
                    gr.DrawLine(axis, plot.Left, plot.Top, plot.Left, plot.Bottom);
                    gr.DrawLine(axis, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
                }
                gr.DrawString(maxText, Font, text, 4, plot.Top);
                gr.DrawString(minText, Font, text, 4, plot.Bottom - Font.Height);
                gr.DrawString(Math.Max(0, points - 1).ToString(CultureInfo.InvariantCulture), Font, text, plot.Right - 20, plot.Bottom + 2);
                gr.DrawString("0", Font, text, plot.Left, plot.Bottom + 2);

                for (int s = 0; s < _values.Count; s++)
                {
                    List<double> line = _values[s];
                    if (line == null || line.Count == 0) continue;
                    var pts = new List<PointF>();
                    for (int i = 0; i < line.Count; i++)
                    {
                        double v = line[i];
                        if (double.IsNaN(v) || double.IsInfinity(v)) continue;
                        float x = points > 1 ? plot.Left + (float)i * plot.Width / (points - 1) : plot.Left;
                        float y = plot.Bottom - (float)((v - min) / (max - min) * plot.Height);
                        pts.Add(new PointF(x, y));
                    }
                    using (var pen = new Pen(LineColours[s % LineColours.Length], 1.5f))
                    {
                        if (pts.Count > 1) gr.DrawLines(pen, pts.ToArray());
                        else if (pts.Count == 1) gr.DrawEllipse(pen, pts[0].X - 2, pts[0].Y - 2, 4, 4);
                    }
                }
            }
        }
    }
}
