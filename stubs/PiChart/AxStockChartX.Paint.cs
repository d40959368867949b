// Stands in for the drawing, mouse placement and printing of the ActiveX stock chart control that ctlChart
// hosts, which cannot be had here. Draws with GDI+: the price series as candles or bars, volume as columns,
// every other series as a line, and the objects (lines, line studies by their two anchor points, trade
// markers, texts). Printing goes through the print dialog.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.Globalization;
using System.Windows.Forms;
using PiCHARTLib;

namespace AxPiCHARTLib
{
    public partial class AxStockChartX
    {
        private const int ValueAxisWidth = 64;
        private const int DateAxisHeight = 20;

        private enum Placement { None, TrendLine, Study, Symbol, Text }

        private Placement _placing;
        private string _placingKey;
        private StudyType _placingStudy;
        private SymbolType _placingSymbol;
        private string _placingText;
        private bool _anchored;
        private int _anchorPanel, _anchorRecord, _endRecord;
        private double _anchorValue, _endValue;
        private Point _anchorPixel;
        private Point _mouse = new Point(-1, -1);
        private TextBox _textEditor;

        #region Placement by the user

        /// <summary>Lets the user place a trend line under a key: press and drag, or click its two ends.</summary>
        public void AddUserTrendLine(string key)
        {
            StartPlacement(Placement.TrendLine, key);
        }

        /// <summary>Lets the user place a line study under a key by its two anchor points.</summary>
        public void DrawLineStudy(StudyType study, string key)
        {
            StartPlacement(Placement.Study, key);
            _placingStudy = study;
        }

        /// <summary>Lets the user place a buy, sell or exit marker under a key with one click.</summary>
        public void AddUserSymbolObject(SymbolType symbol, string key, string text)
        {
            StartPlacement(Placement.Symbol, key);
            _placingSymbol = symbol;
            _placingText = text ?? "";
        }

        /// <summary>Lets the user click a place and type a text there, kept under a key.</summary>
        public void AddUserDefinedText(string key)
        {
            StartPlacement(Placement.Text, key);
        }

        private void StartPlacement(Placement kind, string key)
        {
            CancelPlacement();
            _placing = kind;
            _placingKey = key;
            _placingStudy = default(StudyType);
            _placingSymbol = default(SymbolType);
            _placingText = "";
            Cursor = Cursors.Cross;
        }

        private void CancelPlacement()
        {
            _placing = Placement.None;
            _anchored = false;
            Cursor = Cursors.Default;
            if (_textEditor != null)
            {
                var editor = _textEditor;
                _textEditor = null;
                Controls.Remove(editor);
                // The editor may be in one of its own event handlers, so it is disposed afterwards.
                if (IsHandleCreated) BeginInvoke((Action)editor.Dispose);
                else editor.Dispose();
            }
            Invalidate();
        }

        private void AddPlacedObject(ObjectType type, int panel, int x1, double y1, int x2, double y2, string text)
        {
            var obj = PlaceObject(type, _placingKey, panel, x1, y1, x2, y2);
            obj.OleColor = (uint)ColorTranslator.ToOle(LineColor);
            obj.Study = _placingStudy;
            obj.Symbol = _placingSymbol;
            obj.Text = text ?? "";
        }

        private void FinishTwoPointPlacement()
        {
            var type = _placing == Placement.TrendLine ? ObjectType.otHTrendLine : ObjectType.oblLineStudy;
            AddPlacedObject(type, _anchorPanel, _anchorRecord, _anchorValue, _endRecord, _endValue, "");
            CancelPlacement();
        }

        private void StartTextEditor(int panel, int record, double value, Point at)
        {
            _anchorPanel = panel;
            _anchorRecord = record;
            _anchorValue = value;
            _textEditor = new TextBox { Location = at, Width = 160 };
            _textEditor.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter) CommitText();
                else if (e.KeyCode == Keys.Escape) CancelPlacement();
            };
            _textEditor.Leave += (s, e) => CommitText();
            Controls.Add(_textEditor);
            _textEditor.Focus();
        }

        private void CommitText()
        {
            if (_textEditor == null) return;
            var text = _textEditor.Text;
            if (text.Length > 0)
                AddPlacedObject(ObjectType.oblText, _anchorPanel, _anchorRecord, _anchorValue, _anchorRecord, _anchorValue, text);
            CancelPlacement();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // The panel is noted first, so that the program's own mouse handlers see it.
            var panel = PanelAtY(e.Y);
            if (panel >= 0) _currentPanel = (short)panel;
            base.OnMouseDown(e);
            Focus();
            if (e.Button != MouseButtons.Left || _placing == Placement.None || panel < 0 || _textEditor != null) return;

            var record = RecordAtX(e.X);
            var value = ValueAtY(panel, e.Y);
            switch (_placing)
            {
                case Placement.Symbol:
                    AddPlacedObject(ObjectType.oblChartSym, panel, record, value, record, value, _placingText);
                    CancelPlacement();
                    break;
                case Placement.Text:
                    StartTextEditor(panel, record, value, e.Location);
                    break;
                default:
                    if (!_anchored)
                    {
                        _anchored = true;
                        _anchorPanel = panel;
                        _anchorRecord = _endRecord = record;
                        _anchorValue = _endValue = value;
                        _anchorPixel = e.Location;
                    }
                    else
                    {
                        _endRecord = record;
                        _endValue = ValueAtY(_anchorPanel, e.Y);
                        FinishTwoPointPlacement();
                    }
                    break;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!_anchored) return;
            // A drag ends the line where the button is let go; a click waits for a second click.
            if (Math.Abs(e.X - _anchorPixel.X) > 3 || Math.Abs(e.Y - _anchorPixel.Y) > 3)
            {
                _endRecord = RecordAtX(e.X);
                _endValue = ValueAtY(_anchorPanel, e.Y);
                FinishTwoPointPlacement();
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            _mouse = e.Location;
            var panel = PanelAtY(e.Y);
            if (panel >= 0) _currentPanel = (short)panel;
            base.OnMouseMove(e);
            if (_anchored)
            {
                _endRecord = RecordAtX(e.X);
                _endValue = ValueAtY(_anchorPanel, e.Y);
            }
            if (_anchored || CrossHairs) Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _mouse = new Point(-1, -1);
            if (CrossHairs) Invalidate();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Escape && _placing != Placement.None) CancelPlacement();
        }

        #endregion

        #region Layout

        private Rectangle PlotArea
        {
            get
            {
                var size = ClientSize;
                return new Rectangle(0, 0, Math.Max(0, size.Width - ValueAxisWidth), Math.Max(0, size.Height - DateAxisHeight));
            }
        }

        private Rectangle PanelRect(int panel)
        {
            var plot = PlotArea;
            var top = (int)Math.Round(_panelTops[panel] * plot.Height);
            var bottom = (int)Math.Round((panel + 1 < _panelTops.Count ? _panelTops[panel + 1] : 1.0) * plot.Height);
            return new Rectangle(plot.Left, plot.Top + top, plot.Width, Math.Max(0, bottom - top));
        }

        private int PanelAtY(int y)
        {
            for (var i = 0; i < _panelTops.Count; i++)
            {
                var r = PanelRect(i);
                if (y >= r.Top && y < r.Bottom) return i;
            }
            return -1;
        }

        private double SlotWidth
        {
            get
            {
                var count = LastVisibleRecord - FirstVisibleRecord + 1;
                return (double)PlotArea.Width / Math.Max(1, count);
            }
        }

        private float XOfRecord(int record)
        {
            return (float)(PlotArea.Left + (record - FirstVisibleRecord + 0.5) * SlotWidth);
        }

        private int RecordAtX(int x)
        {
            return FirstVisibleRecord + (int)Math.Floor((x - PlotArea.Left) / SlotWidth);
        }

        /// <summary>The value range a panel shows: its series over the visible records, with a margin.</summary>
        private void PanelScale(int panel, out double min, out double max)
        {
            min = double.MaxValue;
            max = double.MinValue;
            var first = FirstVisibleRecord;
            var last = LastVisibleRecord;
            foreach (var s in _series)
            {
                if (s.Panel != panel) continue;
                if (s.Type == SeriesType.stVolumeSeries) min = Math.Min(min, 0);
                for (var r = first; r >= 1 && r <= last; r++)
                {
                    var v = s.Values[r - 1];
                    if (double.IsNaN(v)) continue;
                    min = Math.Min(min, v);
                    max = Math.Max(max, v);
                }
            }
            if (max < min)
            {
                foreach (var o in _objects)
                {
                    if (o.Panel != panel) continue;
                    foreach (var v in new[] { o.Y1, o.Y2 })
                    {
                        if (IsNull(v)) continue;
                        min = Math.Min(min, v);
                        max = Math.Max(max, v);
                    }
                }
            }
            if (max < min)
            {
                min = 0;
                max = 1;
            }
            if (max - min < 1e-9)
            {
                var pad = Math.Abs(max) * 0.01 + 1e-6;
                min -= pad;
                max += pad;
            }
            var margin = (max - min) * 0.05;
            min -= margin;
            max += margin;
        }

        private double YOfValue(int panel, double value)
        {
            PanelScale(panel, out var min, out var max);
            return YOfValue(PanelRect(panel), min, max, value);
        }

        private static double YOfValue(Rectangle rect, double min, double max, double value)
        {
            return rect.Top + (max - value) / (max - min) * rect.Height;
        }

        private double ValueAtY(int panel, int y)
        {
            if (panel < 0 || panel >= _panelTops.Count) return 0;
            PanelScale(panel, out var min, out var max);
            var rect = PanelRect(panel);
            if (rect.Height <= 0) return min;
            return max - (double)(y - rect.Top) / rect.Height * (max - min);
        }

        #endregion

        #region Drawing

        protected override void OnPaint(PaintEventArgs e)
        {
            Render(e.Graphics);
            base.OnPaint(e);
        }

        private void Render(Graphics g)
        {
            var client = new Rectangle(Point.Empty, ClientSize);
            if (client.Width <= 0 || client.Height <= 0) return;
            FillBackground(g, client);
            var plot = PlotArea;
            using (var fore = new Pen(ForeColor))
            using (var foreBrush = new SolidBrush(ForeColor))
            {
                g.DrawLine(fore, plot.Right, plot.Top, plot.Right, plot.Bottom);
                g.DrawLine(fore, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
                DrawDateAxis(g, plot, fore, foreBrush);
                for (var panel = 0; panel < _panelTops.Count; panel++)
                {
                    var rect = PanelRect(panel);
                    if (rect.Height <= 0 || rect.Width <= 0) continue;
                    PanelScale(panel, out var min, out var max);
                    DrawValueAxis(g, rect, min, max, fore, foreBrush);
                    var state = g.Save();
                    g.SetClip(rect);
                    DrawSeries(g, panel, rect, min, max);
                    DrawObjects(g, panel, rect, min, max);
                    g.Restore(state);
                    if (HorizontalSeparators && panel > 0) g.DrawLine(fore, rect.Left, rect.Top, rect.Right + ValueAxisWidth, rect.Top);
                    if (DisplayTitles) DrawTitles(g, panel, rect, foreBrush);
                }
                DrawPlacement(g);
                DrawCrossHairs(g, plot, fore);
            }
        }

        private void FillBackground(Graphics g, Rectangle client)
        {
            if (BackGradientTop.IsEmpty && BackGradientBottom.IsEmpty)
            {
                using (var back = new SolidBrush(BackColor)) g.FillRectangle(back, client);
                return;
            }
            var top = BackGradientTop.IsEmpty ? BackColor : BackGradientTop;
            var bottom = BackGradientBottom.IsEmpty ? BackColor : BackGradientBottom;
            using (var back = new LinearGradientBrush(client, top, bottom, LinearGradientMode.Vertical))
                g.FillRectangle(back, client);
        }

        private void DrawValueAxis(Graphics g, Rectangle rect, double min, double max, Pen fore, Brush foreBrush)
        {
            const int steps = 4;
            using (var grid = new Pen(Gridcolor) { DashStyle = DashStyle.Dot })
            {
                for (var i = 1; i < steps; i++)
                {
                    var value = min + (max - min) * i / steps;
                    var y = (float)YOfValue(rect, min, max, value);
                    if (YGrid) g.DrawLine(grid, rect.Left, y, rect.Right, y);
                    g.DrawLine(fore, rect.Right, y, rect.Right + 4, y);
                    g.DrawString(value.ToString("#,0.##", CultureInfo.CurrentCulture), Font, foreBrush, rect.Right + 6, y - Font.Height / 2f);
                }
            }
        }

        private void DrawDateAxis(Graphics g, Rectangle plot, Pen fore, Brush foreBrush)
        {
            var first = FirstVisibleRecord;
            var last = LastVisibleRecord;
            if (first < 1 || last < first) return;
            var intraday = false;
            for (var r = first + 1; r <= last && !intraday; r++)
                if (_dates[r - 1] - _dates[r - 2] < 0.99) intraday = true;
            var format = intraday ? "dd MMM HH:mm" : "dd MMM yy";
            var step = Math.Max(1, (int)Math.Ceiling(90 / SlotWidth));
            using (var grid = new Pen(Gridcolor) { DashStyle = DashStyle.Dot })
            {
                for (var r = first; r <= last; r += step)
                {
                    var x = XOfRecord(r);
                    if (XGrid) g.DrawLine(grid, x, plot.Top, x, plot.Bottom);
                    g.DrawLine(fore, x, plot.Bottom, x, plot.Bottom + 4);
                    var text = JulianToDateTime(_dates[r - 1]).ToString(format, CultureInfo.CurrentCulture);
                    g.DrawString(text, Font, foreBrush, x + 2, plot.Bottom + 3);
                }
            }
        }

        private void DrawTitles(Graphics g, int panel, Rectangle rect, Brush foreBrush)
        {
            var x = rect.Left + 4f;
            foreach (var s in _series)
            {
                if (s.Panel != panel || IsPricePart(s)) continue;
                var prices = IsPriceType(s.Type) && s.Name.EndsWith(".close", StringComparison.OrdinalIgnoreCase);
                var name = prices ? s.Name.Substring(0, s.Name.Length - 6) : s.Name;
                using (var brush = new SolidBrush(SeriesColor(s))) g.DrawString(name, Font, prices ? foreBrush : brush, x, rect.Top + 2);
                x += g.MeasureString(name, Font).Width + 8;
            }
        }

        private Color SeriesColor(Series s)
        {
            return s.HasColor ? ColorTranslator.FromOle(s.OleColor) : ForeColor;
        }

        // The open, high and low series of a price group are drawn with their close series.
        private bool IsPricePart(Series s)
        {
            var name = s.Name;
            foreach (var part in new[] { ".open", ".high", ".low" })
            {
                if (!name.EndsWith(part, StringComparison.OrdinalIgnoreCase)) continue;
                var close = FindSeries(name.Substring(0, name.Length - part.Length) + ".close");
                return close != null && close.Panel == s.Panel && IsPriceType(close.Type);
            }
            return false;
        }

        private static bool IsPriceType(SeriesType type)
        {
            return type == SeriesType.stCandleStick || type == SeriesType.stBarSeries;
        }

        private void DrawSeries(Graphics g, int panel, Rectangle rect, double min, double max)
        {
            var first = FirstVisibleRecord;
            var last = LastVisibleRecord;
            if (first < 1) return;
            var slot = SlotWidth;
            var body = (float)Math.Max(1, slot * 0.6);
            foreach (var s in _series)
            {
                if (s.Panel != panel || IsPricePart(s)) continue;
                if (IsPriceType(s.Type) && s.Name.EndsWith(".close", StringComparison.OrdinalIgnoreCase))
                {
                    var prefix = s.Name.Substring(0, s.Name.Length - 6);
                    DrawPrices(g, rect, min, max, s, FindSeries(prefix + ".open"), FindSeries(prefix + ".high"), FindSeries(prefix + ".low"), body);
                }
                else if (s.Type == SeriesType.stVolumeSeries)
                {
                    using (var brush = new SolidBrush(SeriesColor(s)))
                    {
                        var zero = (float)YOfValue(rect, min, max, Math.Max(min, 0));
                        for (var r = first; r <= last; r++)
                        {
                            var v = s.Values[r - 1];
                            if (double.IsNaN(v)) continue;
                            var y = (float)YOfValue(rect, min, max, v);
                            g.FillRectangle(brush, XOfRecord(r) - body / 2, Math.Min(y, zero), body, Math.Max(1, Math.Abs(zero - y)));
                        }
                    }
                }
                else
                {
                    using (var pen = new Pen(SeriesColor(s), Math.Max(1, s.Weight)))
                    {
                        PointF? previous = null;
                        for (var r = first; r <= last; r++)
                        {
                            var v = s.Values[r - 1];
                            if (double.IsNaN(v))
                            {
                                previous = null;
                                continue;
                            }
                            var point = new PointF(XOfRecord(r), (float)YOfValue(rect, min, max, v));
                            if (previous.HasValue) g.DrawLine(pen, previous.Value, point);
                            previous = point;
                        }
                    }
                }
            }
        }

        private void DrawPrices(Graphics g, Rectangle rect, double min, double max, Series close, Series open, Series high, Series low, float body)
        {
            var candles = close.Type == SeriesType.stCandleStick;
            using (var up = new Pen(UpColor))
            using (var down = new Pen(DownColor))
            using (var upBrush = new SolidBrush(UpColor))
            using (var downBrush = new SolidBrush(DownColor))
            {
                for (var r = FirstVisibleRecord; r <= LastVisibleRecord; r++)
                {
                    var c = close.Values[r - 1];
                    if (double.IsNaN(c)) continue;
                    var o = Value(open, r, c);
                    var h = Value(high, r, Math.Max(o, c));
                    var l = Value(low, r, Math.Min(o, c));
                    var rising = c >= o;
                    var pen = rising ? up : down;
                    var x = XOfRecord(r);
                    float yo = (float)YOfValue(rect, min, max, o), yc = (float)YOfValue(rect, min, max, c);
                    float yh = (float)YOfValue(rect, min, max, h), yl = (float)YOfValue(rect, min, max, l);
                    g.DrawLine(pen, x, yh, x, yl);
                    if (candles)
                    {
                        g.FillRectangle(rising ? upBrush : downBrush, x - body / 2, Math.Min(yo, yc), body, Math.Max(1, Math.Abs(yc - yo)));
                    }
                    else
                    {
                        g.DrawLine(pen, x - body / 2, yo, x, yo);
                        g.DrawLine(pen, x, yc, x + body / 2, yc);
                    }
                }
            }
        }

        private static double Value(Series series, int record, double fallback)
        {
            if (series == null) return fallback;
            var v = series.Values[record - 1];
            return double.IsNaN(v) ? fallback : v;
        }

        private void DrawObjects(Graphics g, int panel, Rectangle rect, double min, double max)
        {
            foreach (var o in _objects)
            {
                if (o.Panel != panel) continue;
                var color = ColorTranslator.FromOle(unchecked((int)o.OleColor));
                using (var pen = new Pen(color, Math.Max(1, o.Weight)))
                using (var brush = new SolidBrush(color))
                {
                    var x1 = XOfRecord(o.X1);
                    var x2 = XOfRecord(o.X2);
                    if (IsNull(o.Y1) && IsNull(o.Y2))
                    {
                        g.DrawLine(pen, x1, rect.Top, x1, rect.Bottom);
                        continue;
                    }
                    var y1 = (float)YOfValue(rect, min, max, IsNull(o.Y1) ? o.Y2 : o.Y1);
                    var y2 = (float)YOfValue(rect, min, max, IsNull(o.Y2) ? o.Y1 : o.Y2);
                    switch (o.Type)
                    {
                        case ObjectType.oblChartSym:
                            DrawMarker(g, o.Symbol, pen, brush, x1, y1, o.Text);
                            break;
                        case ObjectType.oblText:
                            g.DrawString(o.Text, Font, brush, x1, y1);
                            break;
                        case ObjectType.oblLineStudy when o.Study == StudyType.ellipse:
                            g.DrawEllipse(pen, Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
                            break;
                        case ObjectType.oblLineStudy when o.Study == StudyType.rectangle:
                            g.DrawRectangle(pen, Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
                            break;
                        default:
                            g.DrawLine(pen, x1, y1, x2, y2);
                            break;
                    }
                }
            }
        }

        private void DrawMarker(Graphics g, SymbolType symbol, Pen pen, Brush brush, float x, float y, string text)
        {
            const float size = 7;
            switch (symbol)
            {
                case SymbolType.buyObj:
                    g.FillPolygon(brush, new[] { new PointF(x, y), new PointF(x - size, y + 2 * size), new PointF(x + size, y + 2 * size) });
                    break;
                case SymbolType.sellObj:
                    g.FillPolygon(brush, new[] { new PointF(x, y), new PointF(x - size, y - 2 * size), new PointF(x + size, y - 2 * size) });
                    break;
                default:
                    g.DrawLine(pen, x - size, y - size, x + size, y + size);
                    g.DrawLine(pen, x - size, y + size, x + size, y - size);
                    break;
            }
            if (!string.IsNullOrEmpty(text)) g.DrawString(text, Font, brush, x + size + 2, y);
        }

        private void DrawPlacement(Graphics g)
        {
            if (!_anchored || _anchorPanel >= _panelTops.Count) return;
            var rect = PanelRect(_anchorPanel);
            PanelScale(_anchorPanel, out var min, out var max);
            float x1 = XOfRecord(_anchorRecord), x2 = XOfRecord(_endRecord);
            float y1 = (float)YOfValue(rect, min, max, _anchorValue), y2 = (float)YOfValue(rect, min, max, _endValue);
            using (var pen = new Pen(LineColor) { DashStyle = DashStyle.Dash })
            {
                if (_placing == Placement.Study && _placingStudy == StudyType.ellipse)
                    g.DrawEllipse(pen, Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
                else if (_placing == Placement.Study && _placingStudy == StudyType.rectangle)
                    g.DrawRectangle(pen, Math.Min(x1, x2), Math.Min(y1, y2), Math.Abs(x2 - x1), Math.Abs(y2 - y1));
                else
                    g.DrawLine(pen, x1, y1, x2, y2);
            }
        }

        private void DrawCrossHairs(Graphics g, Rectangle plot, Pen fore)
        {
            if (!CrossHairs || !plot.Contains(_mouse)) return;
            using (var pen = new Pen(ForeColor) { DashStyle = DashStyle.Dash })
            {
                g.DrawLine(pen, plot.Left, _mouse.Y, plot.Right, _mouse.Y);
                g.DrawLine(pen, _mouse.X, plot.Top, _mouse.X, plot.Bottom);
            }
        }

        #endregion

        #region Printing

        /// <summary>Prints the chart as it is shown, scaled to the page, after the print dialog.</summary>
        public void PrintChart()
        {
            var size = ClientSize;
            if (size.Width <= 0 || size.Height <= 0) return;
            using (var image = new Bitmap(size.Width, size.Height))
            using (var document = new PrintDocument())
            using (var dialog = new PrintDialog { Document = document, UseEXDialog = true })
            {
                using (var g = Graphics.FromImage(image)) Render(g);
                document.DocumentName = string.IsNullOrEmpty(Symbol) ? "Chart" : Symbol;
                document.DefaultPageSettings.Landscape = size.Width > size.Height;
                document.PrintPage += (s, e) =>
                {
                    var area = e.MarginBounds;
                    var scale = Math.Min((float)area.Width / image.Width, (float)area.Height / image.Height);
                    e.Graphics.DrawImage(image, area.Left, area.Top, image.Width * scale, image.Height * scale);
                };
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK) document.Print();
            }
        }

        #endregion
    }
}
