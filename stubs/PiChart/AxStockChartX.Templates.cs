// Stands in for the template files of the ActiveX stock chart control that ctlChart hosts, which cannot be
// had here. A general template is a text file of tab-separated lines holding the look, the panels and the
// series (names, kinds, colours, weights; not their values); an object template holds the drawings. Lines
// the reader does not know are skipped, and reading stops at the "AddedIndicatorInTemplate" block that the
// program appends to a saved template.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using PiCHARTLib;

namespace AxPiCHARTLib
{
    public partial class AxStockChartX
    {
        private const string GeneralTemplateHeader = "#chart-template 1";
        private const string ObjectTemplateHeader = "#chart-objects 1";
        private const string AppendedIndicatorsMarker = "AddedIndicatorInTemplate";

        private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

        public void SaveGeneralTemplate(string path)
        {
            if (string.IsNullOrEmpty(path)) return;
            var lines = new List<string>
            {
                GeneralTemplateHeader,
                Line("Symbol", Symbol),
                Line("PriceStyle", PriceStyle.ToString()),
                Line("ThreeDStyle", ThreeDStyle), Line("DisplayTitles", DisplayTitles), Line("CrossHairs", CrossHairs),
                Line("DarvasBoxes", DarvasBoxes), Line("HorizontalSeparators", HorizontalSeparators),
                Line("XGrid", XGrid), Line("YGrid", YGrid),
                Line("UpColor", ColorText(UpColor)), Line("DownColor", ColorText(DownColor)),
                Line("LineColor", ColorText(LineColor)), Line("Gridcolor", ColorText(Gridcolor)),
                Line("ChartForeColor", ColorText(ChartForeColor)), Line("ChartBackColor", ColorText(ChartBackColor)),
                Line("BackGradientTop", ColorText(BackGradientTop)), Line("BackGradientBottom", ColorText(BackGradientBottom))
            };
            foreach (var top in _panelTops) lines.Add(Line("Panel", top.ToString("R", Invariant)));
            foreach (var s in _series)
                lines.Add(Line("Series", Escape(s.Name), s.Type.ToString(), s.Panel.ToString(Invariant),
                    s.HasColor ? s.OleColor.ToString(Invariant) : "", s.Weight.ToString(Invariant),
                    s.IsIndicator ? s.IndicatorType.ToString() : ""));
            File.WriteAllLines(path, lines);
        }

        /// <summary>
        /// Applies a general template: the look, the panel layout, and the series it names (added empty where the
        /// chart lacks them). Series named after the template's symbol are applied to the chart's own symbol.
        /// </summary>
        public void LoadGeneralTemplate(string path)
        {
            var templateSymbol = "";
            var panelTops = new List<double>();
            foreach (var line in ReadTemplate(path, GeneralTemplateHeader))
            {
                var f = line.Split('\t');
                if (f.Length < 2) continue;
                switch (f[0])
                {
                    case "Symbol": templateSymbol = f[1]; break;
                    case "PriceStyle": if (Enum.TryParse(f[1], out PriceStyle style)) PriceStyle = style; break;
                    case "ThreeDStyle": ThreeDStyle = f[1] == "1"; break;
                    case "DisplayTitles": DisplayTitles = f[1] == "1"; break;
                    case "CrossHairs": CrossHairs = f[1] == "1"; break;
                    case "DarvasBoxes": DarvasBoxes = f[1] == "1"; break;
                    case "HorizontalSeparators": HorizontalSeparators = f[1] == "1"; break;
                    case "XGrid": XGrid = f[1] == "1"; break;
                    case "YGrid": YGrid = f[1] == "1"; break;
                    case "UpColor": UpColor = ParseColor(f[1]); break;
                    case "DownColor": DownColor = ParseColor(f[1]); break;
                    case "LineColor": LineColor = ParseColor(f[1]); break;
                    case "Gridcolor": Gridcolor = ParseColor(f[1]); break;
                    case "ChartForeColor": ChartForeColor = ParseColor(f[1]); break;
                    case "ChartBackColor": ChartBackColor = ParseColor(f[1]); break;
                    case "BackGradientTop": BackGradientTop = ParseColor(f[1]); break;
                    case "BackGradientBottom": BackGradientBottom = ParseColor(f[1]); break;
                    case "Panel":
                        if (double.TryParse(f[1], NumberStyles.Float, Invariant, out var top)) panelTops.Add(top);
                        break;
                    case "Series":
                        if (f.Length >= 7) ApplyTemplateSeries(f, templateSymbol, panelTops);
                        break;
                }
            }
            if (panelTops.Count > 0 && panelTops.Count == _panelTops.Count)
                for (var i = 1; i < panelTops.Count; i++) _panelTops[i] = panelTops[i];
            Invalidate();
        }

        private void ApplyTemplateSeries(string[] f, string templateSymbol, List<double> panelTops)
        {
            var name = Unescape(f[1]);
            if (templateSymbol.Length > 0 && Symbol.Length > 0 && name.StartsWith(templateSymbol + ".", StringComparison.OrdinalIgnoreCase))
                name = Symbol + name.Substring(templateSymbol.Length);
            if (!Enum.TryParse(f[2], out SeriesType type) || !int.TryParse(f[3], NumberStyles.Integer, Invariant, out var panel) || panel < 0) return;
            while (_panelTops.Count <= panel)
                if (AddChartPanel() < 0) return;
            if (Enum.TryParse(f[6], out Indicator indicator)) AddIndicatorSeries(indicator, name, panel, false);
            else AddSeries(name, type, panel);
            set_SeriesType(name, type);
            if (int.TryParse(f[4], NumberStyles.Integer, Invariant, out var color)) set_SeriesColor(name, color);
            if (int.TryParse(f[5], NumberStyles.Integer, Invariant, out var weight)) set_SeriesWeight(name, weight);
        }

        /// <summary>Saves the drawings (lines, line studies, markers and texts) to a file.</summary>
        public void SaveObjectTemplate(string path)
        {
            if (string.IsNullOrEmpty(path)) return;
            var lines = new List<string> { ObjectTemplateHeader };
            foreach (var o in _objects)
                lines.Add(Line("Object", ((int)o.Type).ToString(Invariant), Escape(o.Key), o.Panel.ToString(Invariant),
                    o.X1.ToString(Invariant), o.Y1.ToString("R", Invariant), o.X2.ToString(Invariant), o.Y2.ToString("R", Invariant),
                    o.OleColor.ToString(Invariant), o.Weight.ToString(Invariant), o.Selectable ? "1" : "0",
                    o.Study.ToString(), o.Symbol.ToString(), Escape(o.Text)));
            File.WriteAllLines(path, lines);
        }

        /// <summary>Adds the drawings of an object template, replacing drawings of the same kind and key.</summary>
        public void LoadObjectTemplate(string path)
        {
            foreach (var line in ReadTemplate(path, ObjectTemplateHeader))
            {
                var f = line.Split('\t');
                if (f.Length < 14 || f[0] != "Object") continue;
                int type, panel, x1, x2, weight;
                double y1, y2;
                uint color;
                if (!int.TryParse(f[1], NumberStyles.Integer, Invariant, out type) || !int.TryParse(f[3], NumberStyles.Integer, Invariant, out panel) ||
                    !int.TryParse(f[4], NumberStyles.Integer, Invariant, out x1) || !double.TryParse(f[5], NumberStyles.Float, Invariant, out y1) ||
                    !int.TryParse(f[6], NumberStyles.Integer, Invariant, out x2) || !double.TryParse(f[7], NumberStyles.Float, Invariant, out y2) ||
                    !uint.TryParse(f[8], NumberStyles.Integer, Invariant, out color) || !int.TryParse(f[9], NumberStyles.Integer, Invariant, out weight))
                    continue;
                if (panel < 0 || panel >= _panelTops.Count) continue;
                var key = Unescape(f[2]);
                var obj = PlaceObject((ObjectType)type, key, panel, x1, y1, x2, y2);
                obj.OleColor = color;
                obj.Weight = weight;
                obj.Selectable = f[10] == "1";
                StudyType study;
                if (Enum.TryParse(f[11], out study)) obj.Study = study;
                SymbolType symbol;
                if (Enum.TryParse(f[12], out symbol)) obj.Symbol = symbol;
                obj.Text = Unescape(f[13]);
            }
            Invalidate();
        }

        private static IEnumerable<string> ReadTemplate(string path, string header)
        {
            var lines = File.ReadAllLines(path);
            // A file that is not a template of this kind changes nothing.
            if (lines.Length == 0 || lines[0] != header) yield break;
            for (var i = 1; i < lines.Length; i++)
            {
                if (lines[i].Trim() == AppendedIndicatorsMarker) yield break;
                yield return lines[i];
            }
        }

        private static string Line(string name, params string[] fields)
        {
            return name + "\t" + string.Join("\t", fields);
        }

        private static string Line(string name, bool value)
        {
            return Line(name, value ? "1" : "0");
        }

        private static string ColorText(Color color)
        {
            return color.IsEmpty ? "" : color.ToArgb().ToString(Invariant);
        }

        private static Color ParseColor(string text)
        {
            return int.TryParse(text, NumberStyles.Integer, Invariant, out var argb) ? Color.FromArgb(argb) : Color.Empty;
        }

        private static string Escape(string text)
        {
            return (text ?? "").Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        private static string Unescape(string text)
        {
            var result = new StringBuilder(text.Length);
            for (var i = 0; i < text.Length; i++)
            {
                if (text[i] != '\\' || i + 1 == text.Length)
                {
                    result.Append(text[i]);
                    continue;
                }
                var next = text[++i];
                result.Append(next == 't' ? '\t' : next == 'r' ? '\r' : next == 'n' ? '\n' : next);
            }
            return result.ToString();
        }
    }
}
