// Stand-in for the outside genetic-search library's population view: one strip per genome of
// the assigned search, best first, coloured by its error (green best, red worst, grey unscored).
// It redraws after each generation of the search.
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Modulus.Evo2
{
    public class Karyogram : Panel
    {
        public enum DisplayModel { Fitness }

        GeneticAlgorithm _ga;
        int _karyotypeHeight = 5;

        public Karyogram()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public DisplayModel DisplayType { get; set; }

        /// <summary>The height in pixels of one genome's strip.</summary>
        public int KaryotypeHeight
        {
            get { return _karyotypeHeight; }
            set { _karyotypeHeight = Math.Max(1, value); Invalidate(); }
        }

        public GeneticAlgorithm GA
        {
            get { return _ga; }
            set
            {
                if (_ga != null) _ga.GenerationCompleted -= GenerationCompleted;
                _ga = value;
                if (_ga != null) _ga.GenerationCompleted += GenerationCompleted;
                Invalidate();
            }
        }

        void GenerationCompleted(object sender, EventArgs e)
        {
            if (IsDisposed) return;
            Invalidate();
            Update();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_ga == null || _ga.Genomes.Count == 0) return;
            Genome[] genomes = _ga.Genomes.ToArray();
            double[] errors = genomes.Select(g => g.Error).Where(v => !double.IsNaN(v) && !double.IsInfinity(v)).ToArray();
            double min = errors.Length > 0 ? errors.Min() : 0, max = errors.Length > 0 ? errors.Max() : 0;
            int width = ClientSize.Width - 4, y = 2;
            if (width <= 0) return;
            foreach (Genome g in genomes)
            {
                if (y >= ClientSize.Height) break;
                Color colour;
                if (double.IsNaN(g.Error) || double.IsInfinity(g.Error)) colour = Color.Gray;
                else
                {
                    double t = max > min ? (g.Error - min) / (max - min) : 0;
                    colour = Color.FromArgb((int)(200 * t), (int)(170 * (1 - t)), 0);
                }
                using (var brush = new SolidBrush(colour))
                    e.Graphics.FillRectangle(brush, 2, y, width, _karyotypeHeight);
                y += _karyotypeHeight + 1;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _ga != null) _ga.GenerationCompleted -= GenerationCompleted;
            base.Dispose(disposing);
        }
    }
}
