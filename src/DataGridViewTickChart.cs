using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GALNOTIA
{
    /// <summary>
    /// A market-watch column whose cells draw a small line chart of the latest ticks.
    /// </summary>
    public class DataGridViewTickChartColumn : DataGridViewColumn
    {
        public DataGridViewTickChartColumn() : base(new DataGridViewTickChartCell())
        {
            SortMode = DataGridViewColumnSortMode.NotSortable;
            ReadOnly = true;
        }
    }

    /// <summary>
    /// A cell that keeps the last MaxRecordsOnChart prices it was given and draws them as a line
    /// scaled to the cell, lowest price at the bottom and highest at the top. The cell's value is
    /// the symbol it charts.
    /// </summary>
    public class DataGridViewTickChartCell : DataGridViewCell
    {
        public enum DisplayStyles
        {
            DarkTheme,
            Silver,
            SineWave,
            SineWaveFill
        }

        private List<double> _ticks = new List<double>();
        private DisplayStyles _style;
        private int _maxRecords = 50;

        public DataGridViewTickChartCell()
        {
            _style = DisplayStyles.Silver;
        }

        public DataGridViewTickChartCell(DisplayStyles style, string symbol)
        {
            _style = style;
            Value = symbol;
        }

        public override Type ValueType
        {
            get { return typeof(string); }
        }

        public override Type FormattedValueType
        {
            get { return typeof(string); }
        }

        /// <summary>How the chart is drawn: dark or silver back with a line, or a line alone with
        /// (SineWaveFill) or without (SineWave) the area under it filled.</summary>
        public DisplayStyles DisplayStyle
        {
            get { return _style; }
            set
            {
                _style = value;
                Redraw();
            }
        }

        /// <summary>How many of the latest ticks the chart shows; older ones are dropped.</summary>
        public int MaxRecordsOnChart
        {
            get { return _maxRecords; }
            set
            {
                _maxRecords = Math.Max(2, value);
                Trim();
                Redraw();
            }
        }

        /// <summary>Adds a tick at the right end of the chart.</summary>
        public void UpdateTickChart(double price)
        {
            _ticks.Add(price);
            Trim();
            Redraw();
        }

        private void Trim()
        {
            if (_ticks.Count > _maxRecords)
                _ticks.RemoveRange(0, _ticks.Count - _maxRecords);
        }

        private void Redraw()
        {
            if (DataGridView != null && RowIndex >= 0 && ColumnIndex >= 0 && !DataGridView.IsDisposed)
                DataGridView.InvalidateCell(ColumnIndex, RowIndex);
        }

        public override object Clone()
        {
            var cell = (DataGridViewTickChartCell)base.Clone();
            cell._style = _style;
            cell._maxRecords = _maxRecords;
            // A list of its own, whether the base copied the fields or made a new cell.
            cell._ticks = new List<double>(_ticks);
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            Color back, line;
            switch (_style)
            {
                case DisplayStyles.DarkTheme:
                    back = Color.FromArgb(34, 34, 34);
                    line = Color.LimeGreen;
                    break;
                case DisplayStyles.Silver:
                    back = Color.FromArgb(230, 230, 235);
                    line = Color.RoyalBlue;
                    break;
                default:
                    back = (cellState & DataGridViewElementStates.Selected) != 0 ? cellStyle.SelectionBackColor : cellStyle.BackColor;
                    line = _style == DisplayStyles.SineWaveFill ? Color.LimeGreen : Color.SteelBlue;
                    break;
            }
            if ((paintParts & DataGridViewPaintParts.Background) != 0)
            {
                using (var brush = new SolidBrush(back))
                    graphics.FillRectangle(brush, cellBounds);
            }
            if ((paintParts & DataGridViewPaintParts.Border) != 0)
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

            if (_ticks.Count < 2 || (paintParts & DataGridViewPaintParts.ContentForeground) == 0)
                return;
            Rectangle area = Rectangle.Inflate(cellBounds, -3, -3);
            if (area.Width < 2 || area.Height < 2)
                return;
            double low = double.MaxValue, high = double.MinValue;
            foreach (double tick in _ticks)
            {
                low = Math.Min(low, tick);
                high = Math.Max(high, tick);
            }
            double range = high - low;
            var points = new PointF[_ticks.Count];
            for (int i = 0; i < _ticks.Count; i++)
            {
                float x = area.Left + (float)i * (area.Width - 1) / (_ticks.Count - 1);
                // A flat series is drawn across the middle of the cell.
                float y = range <= 0 ? area.Top + area.Height / 2f
                    : area.Bottom - 1 - (float)((_ticks[i] - low) / range * (area.Height - 1));
                points[i] = new PointF(x, y);
            }
            GraphicsState state = graphics.Save();
            graphics.SetClip(cellBounds);
            graphics.SmoothingMode = SmoothingMode.AntiAlias;
            if (_style == DisplayStyles.SineWaveFill)
            {
                var fill = new PointF[points.Length + 2];
                points.CopyTo(fill, 0);
                fill[points.Length] = new PointF(points[points.Length - 1].X, area.Bottom);
                fill[points.Length + 1] = new PointF(points[0].X, area.Bottom);
                using (var brush = new SolidBrush(Color.FromArgb(90, line)))
                    graphics.FillPolygon(brush, fill);
            }
            using (var pen = new Pen(line, 1.5f))
                graphics.DrawLines(pen, points);
            graphics.Restore(state);
        }
    }
}
