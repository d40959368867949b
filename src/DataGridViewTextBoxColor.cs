using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace GALNOTIA
{
    /// <summary>
    /// A text column whose cells colour a number by its last move.
    /// </summary>
    public class DataGridViewTextBoxColorColumn : DataGridViewColumn
    {
        public DataGridViewTextBoxColorColumn() : base(new DataGridViewTextBoxColorCell())
        {
        }
    }

    /// <summary>
    /// A text cell that shows its number in the up-price colour when it rose with the last new
    /// value and in the down-price colour when it fell (colours from the settings). A first value
    /// takes its colour from its sign; text that is not a number keeps the grid's colour.
    /// </summary>
    public class DataGridViewTextBoxColorCell : DataGridViewTextBoxCell
    {
        private int _direction;

        /// <summary>1 after a rise, -1 after a fall, 0 when unchanged or not a number.</summary>
        public int Direction
        {
            get { return _direction; }
        }

        public override object Clone()
        {
            var cell = (DataGridViewTextBoxColorCell)base.Clone();
            cell._direction = _direction;
            return cell;
        }

        protected override bool SetValue(int rowIndex, object value)
        {
            double? before = ToNumber(GetValue(rowIndex));
            double? after = ToNumber(value);
            if (after == null)
                _direction = 0;
            else if (before == null)
                _direction = Math.Sign(after.Value);
            else if (after.Value != before.Value)
                _direction = after.Value > before.Value ? 1 : -1;
            return base.SetValue(rowIndex, value);
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            if (_direction != 0)
            {
                cellStyle = new DataGridViewCellStyle(cellStyle);
                Color color = _direction > 0 ? UpColor() : DownColor();
                cellStyle.ForeColor = color;
                cellStyle.SelectionForeColor = color;
            }
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts);
        }

        private static Color UpColor()
        {
            frmMain main = frmMain.GInstance;
            return main != null && main.AppSettings != null && main.AppSettings.FontSettings != null
                ? main.AppSettings.FontSettings.UpPriceColor : Color.LimeGreen;
        }

        private static Color DownColor()
        {
            frmMain main = frmMain.GInstance;
            return main != null && main.AppSettings != null && main.AppSettings.FontSettings != null
                ? main.AppSettings.FontSettings.DownPriceColor : Color.Tomato;
        }

        private static double? ToNumber(object value)
        {
            if (value == null)
                return null;
            if (value is double || value is int || value is long || value is float || value is decimal)
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            double number;
            return double.TryParse(value.ToString(), NumberStyles.Any, CultureInfo.CurrentCulture, out number) ? number : (double?)null;
        }
    }
}
