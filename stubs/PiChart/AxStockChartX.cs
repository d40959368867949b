// Stands in for the ActiveX stock chart control (and its Windows Forms host wrapper) that ctlChart shows as
// StockChartX1, which cannot be had here. A plain Windows Forms control: it keeps what the program gives it
// (series by name with values by Julian date, panels, objects by type and key with colour, weight and
// selectable flag, the visible record range) and answers what the program asks. Records are numbered from 1
// in date order. Indicator and line-study mathematics are not rebuilt: an indicator is a named series in its
// panel, and a line study is kept and drawn by its two anchor points. Drawing, mouse placement and printing
// are in AxStockChartX.Paint.cs, templates in AxStockChartX.Templates.cs.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using PiCHARTLib;

namespace AxPiCHARTLib
{
    public partial class AxStockChartX : Control, ISupportInitialize
    {
        /// <summary>The value that stands for "no value" in a series or a line end.</summary>
        public const double NullValue = -987654321;

        private const int MaxPanels = 20;

        // Julian day number of 1899-12-30 00:00, the base of DateTime's OLE dates.
        private const double JulianOfOleBase = 2415018.5;
        private static readonly DateTime OleBase = new DateTime(1899, 12, 30);

        private sealed class Series
        {
            public string Name;
            public SeriesType Type;
            public int Panel;
            public bool HasColor;
            public int OleColor;
            public int Weight = 1;
            public bool IsIndicator;
            public Indicator IndicatorType;
            public readonly List<double> Values = new List<double>();
        }

        private sealed class ChartObject
        {
            public ObjectType Type;
            public string Key;
            public int Panel;
            public int X1, X2;
            public double Y1, Y2;
            public uint OleColor;
            public int Weight = 1;
            public bool Selectable = true;
            public StudyType Study;
            public SymbolType Symbol;
            public string Text = "";
        }

        private readonly List<double> _dates = new List<double>();
        private readonly List<Series> _series = new List<Series>();
        private readonly List<double> _panelTops = new List<double>();
        private readonly List<ChartObject> _objects = new List<ChartObject>();

        private bool _rangeSet;
        private int _firstVisible, _lastVisible;
        private short _currentPanel;
        private string _symbol = "";

        public AxStockChartX()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            BackColor = Color.White;
            ForeColor = Color.Black;
        }

        // A designer half may bracket its settings with these, as it does for any hosted control.
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        #region Look

        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value ?? ""; }
        }

        public PriceStyle PriceStyle { get; set; } = PriceStyle.psPrice;
        public bool ThreeDStyle { get; set; }
        public bool DisplayTitles { get; set; } = true;
        public bool CrossHairs { get; set; }
        public bool DarvasBoxes { get; set; }
        public bool HorizontalSeparators { get; set; } = true;
        public bool XGrid { get; set; } = true;
        public bool YGrid { get; set; } = true;

        public Color UpColor { get; set; } = Color.Green;
        public Color DownColor { get; set; } = Color.Red;
        /// <summary>Colour given to the next drawing the user places.</summary>
        public Color LineColor { get; set; } = Color.Blue;
        public Color Gridcolor { get; set; } = Color.Gainsboro;
        public Color BackGradientTop { get; set; } = Color.Empty;
        public Color BackGradientBottom { get; set; } = Color.Empty;

        public Color ChartForeColor
        {
            get { return ForeColor; }
            set { ForeColor = value; }
        }

        public Color ChartBackColor
        {
            get { return BackColor; }
            set { BackColor = value; }
        }

        /// <summary>Repaints the chart with what it holds now.</summary>
        public new void Update()
        {
            Invalidate();
            base.Update();
        }

        #endregion

        #region Dates

        public double ToJulianDate(int year, int month, int day, int hour, int minute, int second)
        {
            var date = new DateTime(year, month, day, hour, minute, second);
            return JulianOfOleBase + (double)(date.Ticks - OleBase.Ticks) / TimeSpan.TicksPerDay;
        }

        public string FromJulianDate(double julianDate)
        {
            return JulianToDateTime(julianDate).ToString(CultureInfo.CurrentCulture);
        }

        private static DateTime JulianToDateTime(double julianDate)
        {
            var seconds = Math.Round((julianDate - JulianOfOleBase) * 86400.0);
            var ticks = OleBase.Ticks + seconds * TimeSpan.TicksPerSecond;
            if (ticks < DateTime.MinValue.Ticks) return DateTime.MinValue;
            if (ticks > DateTime.MaxValue.Ticks) return DateTime.MaxValue;
            return new DateTime((long)ticks);
        }

        #endregion

        #region Panels

        public int PanelCount
        {
            get { return _panelTops.Count; }
        }

        /// <summary>The panel under the mouse when it last moved or was pressed on the chart.</summary>
        public short CurrentPanel
        {
            get { return _currentPanel; }
        }

        /// <summary>Adds a panel at the bottom and returns its index, or -1 when no more panels fit.</summary>
        public int AddChartPanel()
        {
            if (_panelTops.Count >= MaxPanels) return -1;
            _panelTops.Add(0);
            // The first panel gets four shares of the height, every other panel one.
            var shares = 4.0 + (_panelTops.Count - 1);
            _panelTops[0] = 0;
            for (var i = 1; i < _panelTops.Count; i++) _panelTops[i] = (4.0 + (i - 1)) / shares;
            Invalidate();
            return _panelTops.Count - 1;
        }

        /// <summary>Moves the top of a panel (and the bottom of the one above it) to a pixel row.</summary>
        public void set_PanelY1(int panel, int pixel)
        {
            var height = PlotArea.Height;
            if (panel <= 0 || panel >= _panelTops.Count || height <= 0) return;
            var above = _panelTops[panel - 1] + 0.02;
            var below = (panel + 1 < _panelTops.Count ? _panelTops[panel + 1] : 1.0) - 0.02;
            _panelTops[panel] = Math.Max(above, Math.Min(below, (double)pixel / height));
            Invalidate();
        }

        /// <summary>Returns the pixel row of a panel's bottom edge.</summary>
        public int get_PanelY2(int panel)
        {
            if (panel < 0 || panel >= _panelTops.Count) return 0;
            return PanelRect(panel).Bottom;
        }

        #endregion

        #region Series and records

        public int RecordCount
        {
            get { return _dates.Count; }
        }

        public int FirstVisibleRecord
        {
            get
            {
                if (_dates.Count == 0) return 0;
                return _rangeSet ? Math.Max(1, Math.Min(_firstVisible, _dates.Count)) : 1;
            }
            set
            {
                if (!_rangeSet) _lastVisible = _dates.Count;
                _firstVisible = value;
                _rangeSet = true;
                Invalidate();
            }
        }

        public int LastVisibleRecord
        {
            get
            {
                if (_dates.Count == 0) return 0;
                return _rangeSet ? Math.Max(FirstVisibleRecord, Math.Min(_lastVisible, _dates.Count)) : _dates.Count;
            }
            set
            {
                if (!_rangeSet) _firstVisible = 1;
                _lastVisible = value;
                _rangeSet = true;
                Invalidate();
            }
        }

        /// <summary>Removes every series, panel, record and drawing.</summary>
        public void RemoveAllSeries()
        {
            _series.Clear();
            _panelTops.Clear();
            _dates.Clear();
            _objects.Clear();
            _rangeSet = false;
            _currentPanel = 0;
            CancelPlacement();
            Invalidate();
        }

        public void AddSeries(string name, SeriesType type, int panel)
        {
            var series = FindSeries(name);
            if (series == null)
            {
                series = new Series { Name = name };
                for (var i = 0; i < _dates.Count; i++) series.Values.Add(double.NaN);
                _series.Add(series);
            }
            series.Type = type;
            series.Panel = panel;
            Invalidate();
        }

        /// <summary>Adds an indicator as a named series in its panel. Its values are not computed here.</summary>
        public void AddIndicatorSeries(Indicator indicator, string key, int panel, bool userParams)
        {
            AddSeries(key, SeriesType.stCustomSeries, panel);
            var series = FindSeries(key);
            series.IsIndicator = true;
            series.IndicatorType = indicator;
        }

        public void set_SeriesColor(string name, int oleColor)
        {
            var series = FindSeries(name);
            if (series == null) return;
            series.HasColor = true;
            series.OleColor = oleColor;
            Invalidate();
        }

        public void set_SeriesWeight(string name, int weight)
        {
            var series = FindSeries(name);
            if (series == null) return;
            series.Weight = weight;
            Invalidate();
        }

        public void set_SeriesType(string name, SeriesType type)
        {
            var series = FindSeries(name);
            if (series == null) return;
            series.Type = type;
            Invalidate();
        }

        /// <summary>
        /// Sets a series' value at a date. A date the chart does not hold yet becomes a new record, in date
        /// order; NullValue leaves the record empty in that series. A name the chart does not hold is ignored.
        /// </summary>
        public void AppendValue(string name, double julianDate, double value)
        {
            var series = FindSeries(name);
            if (series == null) return;
            var index = _dates.BinarySearch(julianDate);
            if (index < 0)
            {
                index = ~index;
                var followsEnd = _rangeSet && index == _dates.Count && _lastVisible >= _dates.Count;
                _dates.Insert(index, julianDate);
                foreach (var s in _series) s.Values.Insert(index, double.NaN);
                if (followsEnd)
                {
                    _firstVisible++;
                    _lastVisible++;
                }
            }
            series.Values[index] = IsNull(value) ? double.NaN : value;
        }

        /// <summary>The lowest value of a series over all records (0 when it holds none).</summary>
        public double GetMinValue(string name)
        {
            var series = FindSeries(name);
            if (series == null) return 0;
            var min = double.NaN;
            foreach (var v in series.Values)
                if (!double.IsNaN(v) && (double.IsNaN(min) || v < min)) min = v;
            return double.IsNaN(min) ? 0 : min;
        }

        /// <summary>A series' value at a record (1 to RecordCount); NullValue when it has none there.</summary>
        public double get_ValueByIndex(string name, int record)
        {
            var series = FindSeries(name);
            if (series == null || record < 1 || record > series.Values.Count) return NullValue;
            var value = series.Values[record - 1];
            return double.IsNaN(value) ? NullValue : value;
        }

        /// <summary>The Julian date of a record (1 to RecordCount).</summary>
        public double get_JDateByIndex(int record)
        {
            if (record < 1 || record > _dates.Count) return NullValue;
            return _dates[record - 1];
        }

        /// <summary>How many series the chart holds (price series and indicators).</summary>
        public int SeriesCount
        {
            get { return _series.Count; }
        }

        /// <summary>The name of the series at an index (0 to SeriesCount - 1).</summary>
        public string get_SeriesName(int index)
        {
            return index >= 0 && index < _series.Count ? _series[index].Name : "";
        }

        /// <summary>The panel of a series, or -1 when the chart does not hold it.</summary>
        public int get_SeriesPanel(string name)
        {
            var series = FindSeries(name);
            return series == null ? -1 : series.Panel;
        }

        /// <summary>
        /// Removes a series. A panel other than the first that is left without series goes too, with
        /// its drawings; the panels below move up.
        /// </summary>
        public void RemoveSeries(string name)
        {
            var series = FindSeries(name);
            if (series == null) return;
            _series.Remove(series);
            var panel = series.Panel;
            if (panel > 0 && panel < _panelTops.Count && !_series.Exists(s => s.Panel == panel))
            {
                _panelTops.RemoveAt(panel);
                _objects.RemoveAll(o => o.Panel == panel);
                foreach (var s in _series)
                    if (s.Panel > panel) s.Panel--;
                foreach (var o in _objects)
                    if (o.Panel > panel) o.Panel--;
                var shares = 4.0 + (_panelTops.Count - 1);
                for (var i = 1; i < _panelTops.Count; i++) _panelTops[i] = (4.0 + (i - 1)) / shares;
                if (_currentPanel >= _panelTops.Count) _currentPanel = (short)Math.Max(0, _panelTops.Count - 1);
            }
            Invalidate();
        }

        private Series FindSeries(string name)
        {
            if (name == null) return null;
            foreach (var s in _series)
                if (string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }

        private static bool IsNull(double value)
        {
            return double.IsNaN(value) || value == NullValue;
        }

        #endregion

        #region Objects

        /// <summary>
        /// Draws (or redraws) a line under a key, from (x1Record, y1) to (x2Record, y2) in a panel. NullValue as
        /// both values gives a vertical line at x1Record across the panel.
        /// </summary>
        public void DrawTrendLine(int panel, double y1, int x1Record, double y2, int x2Record, string key)
        {
            PlaceObject(ObjectType.otHTrendLine, key, panel, x1Record, y1, x2Record, y2);
            Invalidate();
        }

        public void RemoveObject(ObjectType type, string key)
        {
            var obj = FindObject(type, key);
            if (obj == null) return;
            _objects.Remove(obj);
            Invalidate();
        }

        public void set_ObjectColor(ObjectType type, string key, uint oleColor)
        {
            var obj = FindObject(type, key);
            if (obj == null) return;
            obj.OleColor = oleColor;
            Invalidate();
        }

        public void set_ObjectWeight(ObjectType type, string key, int weight)
        {
            var obj = FindObject(type, key);
            if (obj == null) return;
            obj.Weight = weight;
            Invalidate();
        }

        public void set_ObjectSelectable(ObjectType type, string key, bool selectable)
        {
            var obj = FindObject(type, key);
            if (obj == null) return;
            obj.Selectable = selectable;
        }

        public int GetObjectCount(ObjectType type)
        {
            var count = 0;
            foreach (var o in _objects)
                if (o.Type == type) count++;
            return count;
        }

        /// <summary>The record an object ends at, or -1 when the chart holds no such object.</summary>
        public int GetObjectEndRecord(ObjectType type, string key)
        {
            var obj = FindObject(type, key);
            return obj == null ? -1 : obj.X2;
        }

        private ChartObject FindObject(ObjectType type, string key)
        {
            foreach (var o in _objects)
                if (o.Type == type && string.Equals(o.Key, key, StringComparison.Ordinal)) return o;
            return null;
        }

        /// <summary>The object under a type and key, added in the fore colour when there is none, moved to the given points.</summary>
        private ChartObject PlaceObject(ObjectType type, string key, int panel, int x1, double y1, int x2, double y2)
        {
            var obj = FindObject(type, key);
            if (obj == null)
            {
                obj = new ChartObject { Type = type, Key = key, OleColor = (uint)ColorTranslator.ToOle(ForeColor) };
                _objects.Add(obj);
            }
            obj.Panel = panel;
            obj.X1 = x1;
            obj.Y1 = y1;
            obj.X2 = x2;
            obj.Y2 = y2;
            return obj;
        }

        #endregion

        #region Pixels and values

        /// <summary>The value at a pixel row of the current panel.</summary>
        public double GetYValueByPixel(int pixel)
        {
            return ValueAtY(_currentPanel, pixel);
        }

        /// <summary>The pixel row of a value in a panel (-1 for a panel the chart does not have).</summary>
        public int GetYPixel(int panel, double value)
        {
            if (panel < 0 || panel >= _panelTops.Count) return -1;
            return (int)Math.Round(YOfValue(panel, value));
        }

        /// <summary>The record (1 to RecordCount) under a pixel column, or 0 when the chart holds none.</summary>
        public int GetRecordByPixel(int pixel)
        {
            if (_dates.Count == 0) return 0;
            return Math.Max(1, Math.Min(_dates.Count, RecordAtX(pixel)));
        }

        /// <summary>Box size of the point and figure and Renko styles (0: worked out from the prices).</summary>
        public double PriceStyleBoxSize { get; set; }

        /// <summary>Reversal of the point and figure style (boxes) and of the Kagi style (price).</summary>
        public double PriceStyleReversal { get; set; }

        /// <summary>Number of lines the three line break style breaks.</summary>
        public int PriceStyleLines { get; set; } = 3;

        #endregion
    }
}
