// Stands in for the spreadsheet program's automation library (Microsoft.Office.Interop.Excel), which cannot be
// had here: the spreadsheet program is a host program and is not rebuilt. This plain stand-in keeps each
// worksheet as a 2-D store of cell values and reads and writes the files the program names as comma-separated
// text (one worksheet per file), whatever their extension. Rows and columns count from 1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlPlatform
    {
        xlMacintosh = 1,
        xlWindows = 2,
        xlMSDOS = 3
    }

    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks();
        }

        /// <summary>Kept only: there is no window to show.</summary>
        public bool Visible { get; set; }

        public Workbooks Workbooks { get; }

        public void Quit()
        {
            Workbooks.Close();
        }
    }

    public class Workbooks
    {
        private readonly List<Workbook> _open = new List<Workbook>();

        public int Count
        {
            get { return _open.Count; }
        }

        /// <summary>Opens a comma-separated file as a workbook with one worksheet. Only the file name and the
        /// read-only flag matter here; a tab in the first line with no comma makes tab the separator.</summary>
        public Workbook Open(string Filename, object UpdateLinks = null, object ReadOnly = null, object Format = null,
            object Password = null, object WriteResPassword = null, object IgnoreReadOnlyRecommended = null,
            object Origin = null, object Delimiter = null, object Editable = null, object Notify = null,
            object Converter = null, object AddToMru = null, object Local = null, object CorruptLoad = null)
        {
            var path = Path.GetFullPath(Filename);
            var book = new Workbook(this, path);
            var sheet = book.AddSheet(Path.GetFileNameWithoutExtension(path));
            sheet.Load(path);
            book.ReadOnly = ReadOnly is bool readOnly && readOnly;
            book.Saved = true;
            _open.Add(book);
            return book;
        }

        /// <summary>Starts a new workbook with one empty worksheet; a file name as the template opens that
        /// file's cells into it.</summary>
        public Workbook Add(object Template = null)
        {
            var book = new Workbook(this, null);
            var sheet = book.AddSheet("Sheet1");
            if (Template is string templatePath && File.Exists(templatePath)) sheet.Load(templatePath);
            _open.Add(book);
            return book;
        }

        public void Close()
        {
            _open.Clear();
        }

        internal void Remove(Workbook book)
        {
            _open.Remove(book);
        }
    }

    public class Workbook
    {
        private readonly Workbooks _owner;
        private readonly List<Worksheet> _sheets = new List<Worksheet>();

        internal Workbook(Workbooks owner, string path)
        {
            _owner = owner;
            FullName = path;
            Worksheets = new Sheets(_sheets);
        }

        /// <summary>The file the workbook was opened from or last saved as (null for a new one).</summary>
        public string FullName { get; private set; }

        public string Name
        {
            get { return FullName == null ? "Book1" : Path.GetFileName(FullName); }
        }

        public bool ReadOnly { get; internal set; }

        /// <summary>True when no cell has changed since the workbook was opened or saved.</summary>
        public bool Saved { get; set; } = true;

        public Sheets Worksheets { get; }

        public Sheets Sheets
        {
            get { return Worksheets; }
        }

        internal Worksheet AddSheet(string name)
        {
            var sheet = new Worksheet(this, name);
            _sheets.Add(sheet);
            return sheet;
        }

        /// <summary>Writes the first worksheet to a file, leaving the workbook's own file as it was.</summary>
        public void SaveCopyAs(object Filename)
        {
            _sheets[0].Store(Convert.ToString(Filename, CultureInfo.InvariantCulture));
        }

        public void Save()
        {
            if (FullName == null) throw new InvalidOperationException("The workbook has no file yet; use SaveAs.");
            SaveAs(FullName);
        }

        /// <summary>Writes the first worksheet to a file, which becomes the workbook's file.</summary>
        public void SaveAs(object Filename, object FileFormat = null, object Password = null, object WriteResPassword = null,
            object ReadOnlyRecommended = null, object CreateBackup = null, object AccessMode = null,
            object ConflictResolution = null, object AddToMru = null, object TextCodepage = null,
            object TextVisualLayout = null, object Local = null)
        {
            var path = Path.GetFullPath(Convert.ToString(Filename, CultureInfo.InvariantCulture));
            _sheets[0].Store(path);
            FullName = path;
            Saved = true;
        }

        /// <summary>Closes the workbook, writing it first when SaveChanges is true.</summary>
        public void Close(object SaveChanges = null, object Filename = null, object RouteWorkbook = null)
        {
            if (SaveChanges is bool save && save)
            {
                if (Filename is string path) SaveAs(path);
                else Save();
            }
            _owner.Remove(this);
        }
    }

    public class Sheets
    {
        private readonly List<Worksheet> _sheets;

        internal Sheets(List<Worksheet> sheets)
        {
            _sheets = sheets;
        }

        public int Count
        {
            get { return _sheets.Count; }
        }

        /// <summary>A worksheet by its number (from 1) or its name.</summary>
        public dynamic this[object index]
        {
            get
            {
                if (index is string name)
                {
                    foreach (var sheet in _sheets)
                        if (string.Equals(sheet.Name, name, StringComparison.OrdinalIgnoreCase)) return sheet;
                    throw new ArgumentException("No worksheet named " + name);
                }
                var number = Convert.ToInt32(index, CultureInfo.InvariantCulture);
                if (number < 1 || number > _sheets.Count) throw new ArgumentOutOfRangeException(nameof(index));
                return _sheets[number - 1];
            }
        }
    }

    public class Worksheet
    {
        private readonly Dictionary<long, object> _cells = new Dictionary<long, object>();

        internal Worksheet(Workbook parent, string name)
        {
            Parent = parent;
            Name = name;
        }

        public Workbook Parent { get; }

        public string Name { get; set; }

        /// <summary>Every cell of the worksheet, from A1.</summary>
        public Range Cells
        {
            get { return new Range(this, 1, 1, int.MaxValue, int.MaxValue, Range.Counting.Cells); }
        }

        public Range Rows
        {
            get { return new Range(this, 1, 1, int.MaxValue, int.MaxValue, Range.Counting.Rows); }
        }

        public Range Columns
        {
            get { return new Range(this, 1, 1, int.MaxValue, int.MaxValue, Range.Counting.Columns); }
        }

        /// <summary>The block from the first to the last filled row and column (A1 alone when none is filled).</summary>
        public Range UsedRange
        {
            get
            {
                int firstRow = int.MaxValue, firstColumn = int.MaxValue, lastRow = 0, lastColumn = 0;
                foreach (var key in _cells.Keys)
                {
                    var row = (int)(key >> 32);
                    var column = (int)(key & 0xFFFFFFFF);
                    firstRow = Math.Min(firstRow, row);
                    firstColumn = Math.Min(firstColumn, column);
                    lastRow = Math.Max(lastRow, row);
                    lastColumn = Math.Max(lastColumn, column);
                }
                if (lastRow == 0) return new Range(this, 1, 1, 1, 1, Range.Counting.Cells);
                return new Range(this, firstRow, firstColumn, lastRow, lastColumn, Range.Counting.Cells);
            }
        }

        /// <summary>Writes the worksheet to a file (the workbook's SaveAs: the arguments after the name are not used).</summary>
        public void SaveAs(string Filename, object FileFormat = null, object Password = null, object WriteResPassword = null,
            object ReadOnlyRecommended = null, object CreateBackup = null, object AddToMru = null,
            object TextCodepage = null, object TextVisualLayout = null, object Local = null)
        {
            Parent.SaveAs(Filename);
        }

        internal object GetValue(int row, int column)
        {
            return _cells.TryGetValue(Key(row, column), out var value) ? value : null;
        }

        internal void SetValue(int row, int column, object value)
        {
            var key = Key(row, column);
            if (value == null || value is string text && text.Length == 0) _cells.Remove(key);
            else _cells[key] = value;
            Parent.Saved = false;
        }

        private static long Key(int row, int column)
        {
            if (row < 1 || column < 1) throw new ArgumentOutOfRangeException(row < 1 ? nameof(row) : nameof(column));
            return ((long)row << 32) | (uint)column;
        }

        internal void Load(string path)
        {
            _cells.Clear();
            var lines = File.ReadAllLines(path);
            var separator = lines.Length > 0 && lines[0].IndexOf(',') < 0 && lines[0].IndexOf('\t') >= 0 ? '\t' : ',';
            for (var r = 0; r < lines.Length; r++)
            {
                var fields = SplitLine(lines[r], separator);
                for (var c = 0; c < fields.Count; c++)
                {
                    var text = fields[c];
                    if (text.Length == 0) continue;
                    _cells[Key(r + 1, c + 1)] = double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number)
                        ? (object)number
                        : text;
                }
            }
        }

        internal void Store(string path)
        {
            var used = UsedRange;
            var text = new StringBuilder();
            if (_cells.Count > 0)
            {
                for (var r = 1; r <= used.LastRow; r++)
                {
                    for (var c = 1; c <= used.LastColumn; c++)
                    {
                        if (c > 1) text.Append(',');
                        text.Append(Quote(GetValue(r, c)));
                    }
                    text.Append("\r\n");
                }
            }
            File.WriteAllText(path, text.ToString());
        }

        private static string Quote(object value)
        {
            if (value == null) return "";
            var text = value is IFormattable formattable
                ? formattable.ToString(value is DateTime ? "yyyy-MM-dd HH:mm:ss" : null, CultureInfo.InvariantCulture)
                : value.ToString();
            if (text.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0) return text;
            return "\"" + text.Replace("\"", "\"\"") + "\"";
        }

        private static List<string> SplitLine(string line, char separator)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            var quoted = false;
            for (var i = 0; i < line.Length; i++)
            {
                var ch = line[i];
                if (quoted)
                {
                    if (ch == '"' && i + 1 < line.Length && line[i + 1] == '"')
                    {
                        field.Append('"');
                        i++;
                    }
                    else if (ch == '"') quoted = false;
                    else field.Append(ch);
                }
                else if (ch == '"') quoted = true;
                else if (ch == separator)
                {
                    fields.Add(field.ToString());
                    field.Clear();
                }
                else field.Append(ch);
            }
            fields.Add(field.ToString());
            return fields;
        }
    }

    /// <summary>A block of cells on a worksheet. Rows and Columns give the same block counted by rows or by
    /// columns.</summary>
    public class Range
    {
        internal enum Counting { Cells, Rows, Columns }

        private readonly Worksheet _sheet;
        private readonly Counting _counting;

        internal Range(Worksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, Counting counting)
        {
            _sheet = sheet;
            Row = firstRow;
            Column = firstColumn;
            LastRow = lastRow;
            LastColumn = lastColumn;
            _counting = counting;
        }

        /// <summary>The first row of the block.</summary>
        public int Row { get; }

        /// <summary>The first column of the block.</summary>
        public int Column { get; }

        internal int LastRow { get; }
        internal int LastColumn { get; }

        public Worksheet Worksheet
        {
            get { return _sheet; }
        }

        public int Count
        {
            get
            {
                long rows = LastRow - Row + 1, columns = LastColumn - Column + 1;
                var count = _counting == Counting.Rows ? rows : _counting == Counting.Columns ? columns : rows * columns;
                return (int)Math.Min(int.MaxValue, count);
            }
        }

        public Range Rows
        {
            get { return new Range(_sheet, Row, Column, LastRow, LastColumn, Counting.Rows); }
        }

        public Range Columns
        {
            get { return new Range(_sheet, Row, Column, LastRow, LastColumn, Counting.Columns); }
        }

        /// <summary>The whole worksheet columns that the block spans.</summary>
        public Range EntireColumn
        {
            get { return new Range(_sheet, 1, Column, int.MaxValue, LastColumn, Counting.Columns); }
        }

        /// <summary>The cell at a row and column counted from the block's first cell (both from 1).</summary>
        public dynamic this[object RowIndex, object ColumnIndex]
        {
            get { return CellAt(RowIndex, ColumnIndex); }
            set
            {
                var cell = CellAt(RowIndex, ColumnIndex);
                cell.Value2 = value is Range range ? range.Value2 : value;
            }
        }

        /// <summary>The block moved down and right by the given numbers of rows and columns (missing means 0).</summary>
        public Range get_Offset(object RowOffset = null, object ColumnOffset = null)
        {
            var rows = Number(RowOffset);
            var columns = Number(ColumnOffset);
            return new Range(_sheet, Row + rows, Column + columns, Shift(LastRow, rows), Shift(LastColumn, columns), _counting);
        }

        /// <summary>A single cell's value (null when empty), or a [rows, columns] array from 1 for a block.
        /// Setting a single value fills every cell of the block; setting an array fills it cell by cell.</summary>
        public object Value2
        {
            get
            {
                if (LastRow == Row && LastColumn == Column) return _sheet.GetValue(Row, Column);
                var rows = LastRow - Row + 1;
                var columns = LastColumn - Column + 1;
                var values = (object[,])Array.CreateInstance(typeof(object), new[] { rows, columns }, new[] { 1, 1 });
                for (var r = 0; r < rows; r++)
                    for (var c = 0; c < columns; c++)
                        values[r + 1, c + 1] = _sheet.GetValue(Row + r, Column + c);
                return values;
            }
            set
            {
                if (value is object[,] values)
                {
                    int rowBase = values.GetLowerBound(0), columnBase = values.GetLowerBound(1);
                    for (var r = 0; r < values.GetLength(0); r++)
                        for (var c = 0; c < values.GetLength(1); c++)
                            _sheet.SetValue(Row + r, Column + c, values[rowBase + r, columnBase + c]);
                    return;
                }
                for (var r = Row; r <= LastRow; r++)
                    for (var c = Column; c <= LastColumn; c++)
                        _sheet.SetValue(r, c, value);
            }
        }

        public object Value
        {
            get { return Value2; }
            set { Value2 = value; }
        }

        /// <summary>A single cell's value as text ("" when empty).</summary>
        public string Text
        {
            get { return Convert.ToString(_sheet.GetValue(Row, Column), CultureInfo.CurrentCulture) ?? ""; }
        }

        /// <summary>Kept only: there is no display to align.</summary>
        public object HorizontalAlignment { get; set; }

        /// <summary>Nothing to fit: column widths are not kept in a comma-separated file.</summary>
        public object AutoFit()
        {
            return true;
        }

        private Range CellAt(object rowIndex, object columnIndex)
        {
            var row = Row + Convert.ToInt32(rowIndex, CultureInfo.InvariantCulture) - 1;
            var column = Column + Convert.ToInt32(columnIndex, CultureInfo.InvariantCulture) - 1;
            return new Range(_sheet, row, column, row, column, Counting.Cells);
        }

        private static int Number(object value)
        {
            return value == null || value == Type.Missing ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        private static int Shift(int last, int by)
        {
            return last == int.MaxValue ? last : last + by;
        }
    }
}
