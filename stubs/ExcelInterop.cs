// Stand-in for Microsoft.Office.Interop.Excel (the Excel primary interop assembly), which can't be had
// here and needs a running Excel behind it. This is an in-memory Excel: an application holding named
// worksheets of cells, with only the members the add-in calls plus the host's part (creating sheets,
// setting and reading cells, following the selection).
//
// Differences from the interop assembly that the callers can see:
// - There is deliberately no type named "Application" (with "using System.Windows.Forms;" beside
//   "using Microsoft.Office.Interop.Excel;" it would make Application.EnableVisualStyles() ambiguous).
//   The host creates an ExcelApplication, which implements _Application.
// - C# can use indexed properties only on COM interfaces, so Worksheet.Range is a property returning a
//   small indexer object: sheet.Range["A1"] and sheet.Range["A1", "B3"] work as in Excel.
// - Value2 gives what Excel gives: null for an empty cell, a double for a number (a date is its OLE
//   Automation serial, with NumberFormat "m/d/yyyy" or "m/d/yyyy h:mm"), a string for text, a bool,
//   and a 1-based object[,] for a range of more than one cell. Value2 and NumberFormat are read-only
//   here: the host fills the cells with Worksheet.SetCell.
// - get_Address gives A1 style only, without the sheet name.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlReferenceStyle
    {
        xlA1 = 1
    }

    /// <summary>
    /// The Excel application as the add-in sees it (through ADXAddinModule.HostApplication).
    /// </summary>
    public interface _Application
    {
        string Version { get; }

        object ActiveSheet { get; }

        Sheets Worksheets { get; }
    }

    /// <summary>
    /// Raised by the in-memory application whenever a range is selected (Range.Select or the host's
    /// Select call), like Excel's SheetSelectionChange.
    /// </summary>
    public delegate void ExcelSelectionChangeHandler(Worksheet sheet, Range target);

    /// <summary>
    /// The host's in-memory Excel. Create it, add sheets with AddWorksheet, and hand it to the add-in
    /// module as HostApplication.
    /// </summary>
    public class ExcelApplication : _Application
    {
        private readonly Sheets worksheets;
        private Worksheet activeSheet;

        public ExcelApplication()
        {
            worksheets = new Sheets();
        }

        /// <summary>
        /// Raised after every selection change, including those the add-in makes with Range.Select().
        /// A host connects it to ADXExcelAppEvents.RaiseSheetSelectionChange (see
        /// AddinExpress.XL.ExcelHostConnection).
        /// </summary>
        public event ExcelSelectionChangeHandler SheetSelectionChange;

        public string Version
        {
            get { return "16.0"; }
        }

        public object ActiveSheet
        {
            get { return activeSheet; }
        }

        public Sheets Worksheets
        {
            get { return worksheets; }
        }

        /// <summary>
        /// The range selected last, or null before anything was selected.
        /// </summary>
        public Range Selection { get; private set; }

        /// <summary>
        /// Adds an empty worksheet. The first sheet added becomes the active sheet.
        /// </summary>
        public Worksheet AddWorksheet(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("A worksheet needs a name.", "name");
            }
            if (worksheets.Find(name) != null)
            {
                throw new ArgumentException("A worksheet named '" + name + "' already exists.", "name");
            }
            Worksheet sheet = new Worksheet(this, name);
            worksheets.Add(sheet);
            if (activeSheet == null)
            {
                activeSheet = sheet;
            }
            return sheet;
        }

        internal void OnSelect(Range range)
        {
            activeSheet = range.Worksheet;
            Selection = range;
            ExcelSelectionChangeHandler handler = SheetSelectionChange;
            if (handler != null)
            {
                handler(range.Worksheet, range);
            }
        }
    }

    /// <summary>
    /// The worksheets of the application, indexed by name.
    /// </summary>
    public class Sheets
    {
        private readonly List<Worksheet> list = new List<Worksheet>();

        internal Sheets()
        {
        }

        /// <summary>
        /// A name (case-insensitive, as in Excel). An unknown sheet throws, as Excel does.
        /// </summary>
        public object this[object Index]
        {
            get
            {
                Worksheet sheet = Find(Index as string);
                if (sheet == null)
                {
                    throw new COMException("Invalid index.", unchecked((int)0x8002000B));
                }
                return sheet;
            }
        }

        internal Worksheet Find(string name)
        {
            foreach (Worksheet sheet in list)
            {
                if (string.Equals(sheet.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return sheet;
                }
            }
            return null;
        }

        internal void Add(Worksheet sheet)
        {
            list.Add(sheet);
        }
    }

    /// <summary>
    /// What sheet.Range[...] returns: C# can't consume Excel's indexed Range property from a
    /// non-COM type, so the indexing happens here.
    /// </summary>
    public class RangeIndexer
    {
        private readonly Worksheet sheet;

        internal RangeIndexer(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        public Range this[object Cell1]
        {
            get { return sheet.get_Range(Cell1); }
        }

        public Range this[object Cell1, object Cell2]
        {
            get { return sheet.get_Range(Cell1, Cell2); }
        }
    }

    /// <summary>
    /// A worksheet of cells. Rows and columns are 1-based, as in Excel.
    /// </summary>
    public class Worksheet
    {
        internal const string GeneralFormat = "General";
        internal const int MaxRows = 1048576;
        internal const int MaxColumns = 16384;

        private readonly Dictionary<long, Cell> cells = new Dictionary<long, Cell>();
        private readonly RangeIndexer rangeIndexer;

        internal Worksheet(ExcelApplication application, string name)
        {
            Application = application;
            Name = name;
            rangeIndexer = new RangeIndexer(this);
        }

        public string Name { get; set; }

        /// <summary>
        /// The application the sheet belongs to.
        /// </summary>
        public ExcelApplication Application { get; private set; }

        /// <summary>
        /// sheet.Range["A1"], sheet.Range["A1:B3"] or sheet.Range["A1", "B3"].
        /// </summary>
        public RangeIndexer Range
        {
            get { return rangeIndexer; }
        }

        /// <summary>
        /// The range between two corners, each an address ("B2", "$B$2", "b2") or a Range. Cell1 alone
        /// may be an area ("A1:C5"). When both are given, the result is the rectangle covering both.
        /// </summary>
        public Range get_Range(object Cell1, object Cell2 = null)
        {
            int top, left, bottom, right;
            ResolveCorner(Cell1, out top, out left, out bottom, out right);
            if (Cell2 != null && !(Cell2 is Missing))
            {
                int top2, left2, bottom2, right2;
                ResolveCorner(Cell2, out top2, out left2, out bottom2, out right2);
                top = Math.Min(top, top2);
                left = Math.Min(left, left2);
                bottom = Math.Max(bottom, bottom2);
                right = Math.Max(right, right2);
            }
            return new Range(this, top, left, bottom - top + 1, right - left + 1);
        }

        /// <summary>
        /// Host: sets a cell. A DateTime is stored as Excel stores it, as its OLE Automation serial
        /// with a date format ("m/d/yyyy", or "m/d/yyyy h:mm" when it has a time of day) unless a
        /// format is given. Other numbers are stored as doubles; null empties the cell.
        /// </summary>
        public void SetCell(int row, int column, object value, string numberFormat = null)
        {
            CheckCell(row, column);
            long key = Key(row, column);
            if (value is DateTime)
            {
                DateTime date = (DateTime)value;
                if (numberFormat == null)
                {
                    numberFormat = date.TimeOfDay == TimeSpan.Zero ? "m/d/yyyy" : "m/d/yyyy h:mm";
                }
                value = date.ToOADate();
            }
            else if (value is DBNull || (value is string && ((string)value).Length == 0))
            {
                value = null;
            }
            else if (value != null && !(value is string) && !(value is bool) && value is IConvertible)
            {
                value = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }

            Cell cell;
            if (!cells.TryGetValue(key, out cell))
            {
                if (value == null && numberFormat == null)
                {
                    return;
                }
                cell = new Cell();
                cells[key] = cell;
            }
            cell.Value = value;
            if (numberFormat != null)
            {
                cell.NumberFormat = numberFormat;
            }
            if (cell.Value == null && cell.NumberFormat == GeneralFormat)
            {
                cells.Remove(key);
            }
        }

        /// <summary>
        /// Host: the cell's Value2 (null when empty).
        /// </summary>
        public object GetCell(int row, int column)
        {
            Cell cell;
            return cells.TryGetValue(Key(row, column), out cell) ? cell.Value : null;
        }

        /// <summary>
        /// Host: the cell's number format ("General" unless set).
        /// </summary>
        public string GetNumberFormat(int row, int column)
        {
            Cell cell;
            return cells.TryGetValue(Key(row, column), out cell) ? cell.NumberFormat : GeneralFormat;
        }

        /// <summary>
        /// Host: the cell as text the way a grid would show it (dates formatted by their format).
        /// </summary>
        public string GetText(int row, int column)
        {
            object value = GetCell(row, column);
            if (value == null)
            {
                return "";
            }
            string format = GetNumberFormat(row, column);
            if (value is double && format != GeneralFormat && (format.IndexOf('y') >= 0 || format.IndexOf('h') >= 0))
            {
                DateTime date = DateTime.FromOADate((double)value);
                if (format.IndexOf('y') < 0)
                {
                    return date.ToShortTimeString();
                }
                return format.IndexOf('h') >= 0 ? date.ToString("g") : date.ToShortDateString();
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Host: the last row holding a value or a format (0 for an empty sheet).
        /// </summary>
        public int LastRow
        {
            get
            {
                int last = 0;
                foreach (long key in cells.Keys)
                {
                    last = Math.Max(last, (int)(key / (MaxColumns + 1)));
                }
                return last;
            }
        }

        /// <summary>
        /// Host: the last column holding a value or a format (0 for an empty sheet).
        /// </summary>
        public int LastColumn
        {
            get
            {
                int last = 0;
                foreach (long key in cells.Keys)
                {
                    last = Math.Max(last, (int)(key % (MaxColumns + 1)));
                }
                return last;
            }
        }

        /// <summary>
        /// Host: selects a rectangle, as a user would; raises ExcelApplication.SheetSelectionChange.
        /// </summary>
        public Range Select(int row, int column, int lastRow, int lastColumn)
        {
            Range range = new Range(this, Math.Min(row, lastRow), Math.Min(column, lastColumn),
                Math.Abs(lastRow - row) + 1, Math.Abs(lastColumn - column) + 1);
            range.Select();
            return range;
        }

        private static long Key(int row, int column)
        {
            return (long)row * (MaxColumns + 1) + column;
        }

        internal static void CheckCell(int row, int column)
        {
            if (row < 1 || row > MaxRows || column < 1 || column > MaxColumns)
            {
                throw new COMException("Exception from HRESULT: 0x800A03EC", unchecked((int)0x800A03EC));
            }
        }

        private void ResolveCorner(object corner, out int top, out int left, out int bottom, out int right)
        {
            Range range = corner as Range;
            if (range != null)
            {
                top = range.Row;
                left = range.Column;
                bottom = range.Row + range.RowCount - 1;
                right = range.Column + range.ColumnCount - 1;
                return;
            }
            string text = corner as string;
            if (text == null)
            {
                throw new COMException("Exception from HRESULT: 0x800A03EC", unchecked((int)0x800A03EC));
            }
            CellAddress.ParseArea(text, out top, out left, out bottom, out right);
        }
    }

    /// <summary>
    /// A rectangle of cells on one worksheet.
    /// </summary>
    public class Range
    {
        private readonly Worksheet sheet;

        internal Range(Worksheet sheet, int row, int column, int rowCount, int columnCount)
        {
            Worksheet.CheckCell(row, column);
            Worksheet.CheckCell(row + rowCount - 1, column + columnCount - 1);
            this.sheet = sheet;
            Row = row;
            Column = column;
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        public Worksheet Worksheet
        {
            get { return sheet; }
        }

        /// <summary>
        /// Row of the top-left cell.
        /// </summary>
        public int Row { get; private set; }

        /// <summary>
        /// Column of the top-left cell.
        /// </summary>
        public int Column { get; private set; }

        /// <summary>
        /// Host: number of rows in the range.
        /// </summary>
        public int RowCount { get; private set; }

        /// <summary>
        /// Host: number of columns in the range.
        /// </summary>
        public int ColumnCount { get; private set; }

        /// <summary>
        /// Number of cells.
        /// </summary>
        public int Count
        {
            get { return RowCount * ColumnCount; }
        }

        /// <summary>
        /// The range seen as its cells; index it with [row, column], 1-based from the top-left cell.
        /// </summary>
        public Range Cells
        {
            get { return this; }
        }

        /// <summary>
        /// The single cell at (RowIndex, ColumnIndex) counted from this range's top-left cell, as
        /// object (cast it to Range). As in Excel, the position may lie outside the range.
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int row = Convert.ToInt32(RowIndex, CultureInfo.InvariantCulture);
                int column = Convert.ToInt32(ColumnIndex, CultureInfo.InvariantCulture);
                return new Range(sheet, Row + row - 1, Column + column - 1, 1, 1);
            }
        }

        /// <summary>
        /// A scalar for one cell (null when empty); a 1-based object[rows, columns] for more.
        /// </summary>
        public object Value2
        {
            get
            {
                if (Count == 1)
                {
                    return sheet.GetCell(Row, Column);
                }
                object[,] values = (object[,])Array.CreateInstance(typeof(object), new int[] { RowCount, ColumnCount }, new int[] { 1, 1 });
                for (int r = 0; r < RowCount; r++)
                {
                    for (int c = 0; c < ColumnCount; c++)
                    {
                        values[r + 1, c + 1] = sheet.GetCell(Row + r, Column + c);
                    }
                }
                return values;
            }
        }

        /// <summary>
        /// The number format of the top-left cell ("General" unless set).
        /// </summary>
        public object NumberFormat
        {
            get { return sheet.GetNumberFormat(Row, Column); }
        }

        /// <summary>
        /// Makes the range the selection; raises ExcelApplication.SheetSelectionChange.
        /// </summary>
        public object Select()
        {
            sheet.Application.OnSelect(this);
            return true;
        }

        /// <summary>
        /// "$A$1:$B$3" ("$A$1" for one cell). RowAbsolute / ColumnAbsolute false drop the "$" before
        /// the row / column (missing means true). The other arguments are taken as the callers pass
        /// them (A1 style, no sheet name) and not read.
        /// </summary>
        public string get_Address(object RowAbsolute = null, object ColumnAbsolute = null, XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1, object External = null, object RelativeTo = null)
        {
            bool rowAbsolute = Flag(RowAbsolute, true);
            bool columnAbsolute = Flag(ColumnAbsolute, true);
            string address = CellAddress.FormatA1(Row, Column, rowAbsolute, columnAbsolute);
            if (Count > 1)
            {
                address += ":" + CellAddress.FormatA1(Row + RowCount - 1, Column + ColumnCount - 1, rowAbsolute, columnAbsolute);
            }
            return address;
        }

        /// <summary>
        /// The same as get_Address (this stand-in has no locale of its own).
        /// </summary>
        public string get_AddressLocal(object RowAbsolute = null, object ColumnAbsolute = null, XlReferenceStyle ReferenceStyle = XlReferenceStyle.xlA1, object External = null, object RelativeTo = null)
        {
            return get_Address(RowAbsolute, ColumnAbsolute, ReferenceStyle, External, RelativeTo);
        }

        private static bool Flag(object value, bool missing)
        {
            if (value == null || value is Missing)
            {
                return missing;
            }
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }
    }

    internal class Cell
    {
        public object Value;
        public string NumberFormat = Worksheet.GeneralFormat;
    }

    /// <summary>
    /// A1 address parsing and formatting; the host names its grid's columns with ColumnName.
    /// </summary>
    public static class CellAddress
    {
        public static void ParseArea(string text, out int top, out int left, out int bottom, out int right)
        {
            string area = text.Trim();
            int bang = area.LastIndexOf('!');
            if (bang >= 0)
            {
                area = area.Substring(bang + 1);
            }
            string[] parts = area.Split(':');
            if (parts.Length < 1 || parts.Length > 2)
            {
                throw BadAddress();
            }
            int row1, column1;
            ParseCell(parts[0], out row1, out column1);
            int row2 = row1, column2 = column1;
            if (parts.Length == 2)
            {
                ParseCell(parts[1], out row2, out column2);
            }
            top = Math.Min(row1, row2);
            bottom = Math.Max(row1, row2);
            left = Math.Min(column1, column2);
            right = Math.Max(column1, column2);
        }

        public static void ParseCell(string text, out int row, out int column)
        {
            string s = text.Trim();
            int i = 0;
            if (i < s.Length && s[i] == '$')
            {
                i++;
            }
            column = 0;
            int letters = 0;
            while (i < s.Length && char.IsLetter(s[i]) && s[i] < 128)
            {
                column = column * 26 + (char.ToUpperInvariant(s[i]) - 'A' + 1);
                i++;
                letters++;
                if (letters > 3)
                {
                    throw BadAddress();
                }
            }
            if (i < s.Length && s[i] == '$')
            {
                i++;
            }
            row = 0;
            int digits = 0;
            while (i < s.Length && char.IsDigit(s[i]) && s[i] < 128)
            {
                row = row * 10 + (s[i] - '0');
                i++;
                digits++;
                if (digits > 7)
                {
                    throw BadAddress();
                }
            }
            if (letters == 0 || digits == 0 || i != s.Length)
            {
                throw BadAddress();
            }
            Worksheet.CheckCell(row, column);
        }

        public static string ColumnName(int column)
        {
            StringBuilder sb = new StringBuilder();
            while (column > 0)
            {
                int rest = (column - 1) % 26;
                sb.Insert(0, (char)('A' + rest));
                column = (column - 1) / 26;
            }
            return sb.ToString();
        }

        public static string FormatA1(int row, int column, bool rowAbsolute, bool columnAbsolute)
        {
            return (columnAbsolute ? "$" : "") + ColumnName(column) + (rowAbsolute ? "$" : "") + row.ToString(CultureInfo.InvariantCulture);
        }

        private static Exception BadAddress()
        {
            return new COMException("Exception from HRESULT: 0x800A03EC", unchecked((int)0x800A03EC));
        }
    }
}
