// Stand-in for Syncfusion.XlsIO (a paid library that may not be used here): only the members that
// 003_ExcelConfiguratorReader and 020_ExcelConfiguratorService call, handing the work to NPOI
// (.xls and .xlsx). Rows and Columns span the sheet from row/column 1 to its last used one.
// Also the members 025's ExcelExporter writes a sheet with: new workbook, cell text, merges, fill
// and font colours, bold, borders, column widths, saving (.xls, or .xlsx by the file's extension).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.Record;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.Util;
using NPOI.XSSF.UserModel;

namespace Syncfusion.XlsIO
{
    /// <summary>
    /// The engine's Application both opens and creates workbooks and keeps the last one, which Save
    /// writes. Each Workbook wraps an NPOI book and gives all its Worksheet objects one formula
    /// evaluator and one Styles cache. Indexing a sheet builds a new Range over one-based bounds.
    /// Every formatting setter on a Range rewrites each cell's style through that shared cache, so
    /// cells with the same look share one NPOI style.
    /// </summary>
    public class ExcelEngine : IDisposable
    {
        public IApplication Excel { get; } = new Application();

        /// <summary>
        /// Does nothing in this stub, whereas Syncfusion's ExcelEngine releases its application and
        /// open workbooks when disposed.
        /// </summary>
        public void Dispose() { }
    }

    public interface IApplication
    {
        IWorkbooks Workbooks { get; }
        /// <summary>Saves the workbook last created or opened.</summary>
        void Save(string fileName);
    }

    public interface IWorkbooks
    {
        IWorkbook Open(Stream stream);
        /// <summary>A new workbook with the given number of empty sheets.</summary>
        IWorkbook Create(int sheets);
    }

    /// <summary>
    /// Only four of Syncfusion's many known colours exist in this stub.
    /// </summary>
    public enum ExcelKnownColors { Black, WhiteCustom, Green, Grey_25_percent }

    /// <summary>
    /// Only no line and a thin line exist here, whereas Syncfusion offers many line styles.
    /// </summary>
    public enum ExcelLineStyle { None, Thin }

    public interface IFont
    {
        bool Bold { get; set; }
        ExcelKnownColors Color { get; set; }
    }

    public interface IStyle
    {
        IFont Font { get; }
        ExcelKnownColors ColorIndex { get; set; }
        System.Drawing.Color Color { get; set; }
    }

    /// <summary>Sheet[row, column] and Sheet[firstRow, firstColumn, lastRow, lastColumn], one-based.</summary>
    public class RangeIndexer
    {
        readonly Func<int, int, int, int, IRange> _range;
        internal RangeIndexer(Func<int, int, int, int, IRange> range) { _range = range; }
        public IRange this[int row, int column] => _range(row, column, row, column);
        public IRange this[int row, int column, int lastRow, int lastColumn] => _range(row, column, lastRow, lastColumn);
    }

    public interface IWorkbook
    {
        IReadOnlyList<IWorksheet> TabSheets { get; }
        IWorksheet ActiveSheet { get; }
        IReadOnlyList<IWorksheet> Worksheets { get; }
    }

    public interface IWorksheet
    {
        /// <summary>The sheet's VBA code name (xlsx sheetPr codeName, xls CODENAME record).</summary>
        string CodeName { get; }
        IRange[] Rows { get; }
        IRange[] Columns { get; }
        /// <summary>One-based row and column, as in the sheet's A1 references.</summary>
        IRange this[int row, int column] { get; }
        string Name { get; set; }
        RangeIndexer Range { get; }
        /// <summary>From the first to the last row and column holding cells.</summary>
        IRange UsedRange { get; }
    }

    public interface IRange
    {
        /// <summary>Setting it writes the text into every cell of the range.</summary>
        string Text { get; set; }
        string Value { get; }
        string DisplayText { get; }
        IStyle CellStyle { get; }
        void Merge();
        void BorderAround(ExcelLineStyle style);
        void BorderInside(ExcelLineStyle style);
        void AutofitColumns();
    }

    class Application : IApplication, IWorkbooks
    {
        Workbook _last;

        public IWorkbooks Workbooks => this;

        public IWorkbook Open(Stream stream) => _last = new Workbook(WorkbookFactory.Create(stream));

        public IWorkbook Create(int sheets)
        {
            var book = new HSSFWorkbook();
            for (int i = 0; i < sheets; i++)
                book.CreateSheet("Sheet" + (i + 1));
            return _last = new Workbook(book);
        }

        public void Save(string fileName)
        {
            NPOI.SS.UserModel.IWorkbook book = _last.Book;
            if (fileName.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase) && book is HSSFWorkbook)
                throw new NotSupportedException("A workbook made here is saved as .xls.");
            using (var file = File.Create(fileName))
                book.Write(file);
        }
    }

    class Workbook : IWorkbook
    {
        readonly NPOI.SS.UserModel.IWorkbook _book;

        public Workbook(NPOI.SS.UserModel.IWorkbook book)
        {
            _book = book;
            IFormulaEvaluator formulas = book.GetCreationHelper().CreateFormulaEvaluator();
            var styles = new Styles(book);
            TabSheets = Enumerable.Range(0, book.NumberOfSheets)
                .Select(i => (IWorksheet)new Worksheet(book.GetSheetAt(i), formulas, styles)).ToList();
        }

        internal NPOI.SS.UserModel.IWorkbook Book => _book;

        public IReadOnlyList<IWorksheet> TabSheets { get; }
        public IWorksheet ActiveSheet => TabSheets.Count == 0 ? null : TabSheets[_book.ActiveSheetIndex];
        public IReadOnlyList<IWorksheet> Worksheets => TabSheets;
    }

    class Worksheet : IWorksheet
    {
        const short CodeNameSid = 0x1BA;
        readonly ISheet _sheet;
        readonly IFormulaEvaluator _formulas;
        readonly DataFormatter _format = new DataFormatter();
        readonly Styles _styles;

        public Worksheet(ISheet sheet, IFormulaEvaluator formulas, Styles styles)
        {
            _sheet = sheet;
            _formulas = formulas;
            _styles = styles;
            Range = new RangeIndexer((r, c, r2, c2) => new Range(_sheet, r, c, r2, c2, _format, _formulas, _styles));
            CodeName = sheet is XSSFSheet xlsx ? xlsx.GetCTWorksheet().sheetPr?.codeName : CodeNameOf((HSSFSheet)sheet);
        }

        public string CodeName { get; }

        public IRange[] Rows => Enumerable.Range(1, _sheet.PhysicalNumberOfRows == 0 ? 0 : _sheet.LastRowNum + 1)
            .Select(row => this[row, 1]).ToArray();

        public IRange[] Columns => Enumerable.Range(1, _sheet.Cast<IRow>().Select(r => (int)r.LastCellNum).DefaultIfEmpty(0).Max())
            .Select(column => this[1, column]).ToArray();

        public IRange this[int row, int column] => Range[row, column];

        public string Name
        {
            get => _sheet.SheetName;
            set => _sheet.Workbook.SetSheetName(_sheet.Workbook.GetSheetIndex(_sheet), value.Length > 31 ? value.Substring(0, 31) : value);
        }

        public RangeIndexer Range { get; }

        public IRange UsedRange
        {
            get
            {
                List<IRow> rows = _sheet.Cast<IRow>().Where(r => r.LastCellNum > 0).ToList();
                if (rows.Count == 0)
                    return Range[1, 1];
                return Range[rows.Min(r => r.RowNum) + 1, rows.Min(r => (int)r.FirstCellNum) + 1,
                    rows.Max(r => r.RowNum) + 1, rows.Max(r => (int)r.LastCellNum)];
            }
        }

        // The CODENAME record (0x1BA) is kept by NPOI as an unknown record: a 4-byte header, then
        // the character count (2 bytes), a flags byte (bit 0: two bytes a character) and the characters.
        static string CodeNameOf(HSSFSheet sheet)
        {
            UnknownRecord record = sheet.Sheet.Records.OfType<UnknownRecord>().FirstOrDefault(r => r.Sid == CodeNameSid);
            if (record == null)
                return null;
            byte[] data = record.Serialize();
            int length = LittleEndian.GetUShort(data, 4);
            return (data[6] & 1) == 0 ? StringUtil.GetFromCompressedUnicode(data, 7, length) : StringUtil.GetFromUnicodeLE(data, 7, length);
        }
    }

    class Range : IRange, IStyle, IFont
    {
        readonly ICell _cell;
        readonly DataFormatter _format;
        readonly IFormulaEvaluator _formulas;
        readonly ISheet _sheet;
        readonly int _row, _column, _lastRow, _lastColumn;
        readonly Styles _styles;

        public Range(ISheet sheet, int row, int column, int lastRow, int lastColumn, DataFormatter format, IFormulaEvaluator formulas, Styles styles)
        {
            _sheet = sheet;
            _row = row;
            _column = column;
            _lastRow = lastRow;
            _lastColumn = lastColumn;
            _styles = styles;
            _cell = sheet.GetRow(row - 1)?.GetCell(column - 1);
            _format = format;
            _formulas = formulas;
        }

        bool Blank => _cell == null || _cell.CellType == CellType.Blank;

        public string Text
        {
            get => DisplayText;
            set
            {
                foreach (ICell cell in Cells())
                    cell.SetCellValue(value);
            }
        }

        /// <summary>The cell as it is shown: formatted, formulas evaluated; null for a blank cell.</summary>
        public string DisplayText => Blank ? null : _format.FormatCellValue(_cell, _formulas);

        /// <summary>The stored value: the formula ("=..."), the plain number, else the shown text.</summary>
        public string Value => Blank ? null
            : _cell.CellType == CellType.Formula ? "=" + _cell.CellFormula
            : _cell.CellType == CellType.Numeric ? _cell.NumericCellValue.ToString()
            : DisplayText;

        IEnumerable<ICell> Cells()
        {
            for (int r = _row - 1; r < _lastRow; r++)
            {
                IRow row = _sheet.GetRow(r) ?? _sheet.CreateRow(r);
                for (int c = _column - 1; c < _lastColumn; c++)
                    yield return row.GetCell(c) ?? row.CreateCell(c);
            }
        }

        /// <summary>Gives every cell of the range its style changed by the given step.</summary>
        void Restyle(Func<Styles.Key, Styles.Key> change)
        {
            foreach (ICell cell in Cells())
                cell.CellStyle = _styles.Get(change(_styles.KeyOf(cell.CellStyle)));
        }

        /// <summary>Merges the range's cells, unless it is one cell or overlaps a merged region.</summary>
        public void Merge()
        {
            var region = new CellRangeAddress(_row - 1, _lastRow - 1, _column - 1, _lastColumn - 1);
            if (region.NumberOfCells > 1 && !_sheet.MergedRegions.Any(m => m.Intersects(region)))
                _sheet.AddMergedRegion(region);
        }

        public void BorderAround(ExcelLineStyle style) => Border(style, true);

        public void BorderInside(ExcelLineStyle style) => Border(style, false);

        void Border(ExcelLineStyle style, bool outer)
        {
            for (int r = _row; r <= _lastRow; r++)
                for (int c = _column; c <= _lastColumn; c++)
                {
                    int sides = outer
                        ? (r == _row ? 1 : 0) | (r == _lastRow ? 2 : 0) | (c == _column ? 4 : 0) | (c == _lastColumn ? 8 : 0)
                        : (r > _row ? 1 : 0) | (r < _lastRow ? 2 : 0) | (c > _column ? 4 : 0) | (c < _lastColumn ? 8 : 0);
                    if (sides != 0)
                        new Range(_sheet, r, c, r, c, _format, _formulas, _styles)
                            .Restyle(k => { k.Borders = style == ExcelLineStyle.None ? k.Borders & ~sides : k.Borders | sides; return k; });
                }
        }

        /// <summary>Widens each column to its longest text (merged cells aside).</summary>
        public void AutofitColumns()
        {
            // Widths here come from the count of characters in the shown text, whereas Syncfusion
            // measures the text in the cell's font.
            for (int c = _column - 1; c < _lastColumn; c++)
            {
                int longest = 0;
                for (int r = _row - 1; r < _lastRow; r++)
                {
                    ICell cell = _sheet.GetRow(r)?.GetCell(c);
                    if (cell != null && !_sheet.MergedRegions.Any(m => m.IsInRange(cell.RowIndex, c) && m.NumberOfCells > 1))
                        longest = Math.Max(longest, _format.FormatCellValue(cell).Length);
                }
                if (longest > 0)
                    _sheet.SetColumnWidth(c, Math.Min(255, longest + 2) * 256);
            }
        }

        public IStyle CellStyle => this;

        public IFont Font => this;

        bool IFont.Bold
        {
            get => _cell != null && _styles.KeyOf(_cell.CellStyle).Bold;
            set => Restyle(k => { k.Bold = value; return k; });
        }

        ExcelKnownColors IFont.Color
        {
            // Always black in this stub, whereas Syncfusion gives the font colour the cell has.
            get => ExcelKnownColors.Black;
            set => Restyle(k => { k.FontColor = Styles.Known(value); return k; });
        }

        public ExcelKnownColors ColorIndex
        {
            // Always the white entry in this stub, whereas Syncfusion gives the cell's fill colour
            // index.
            get => ExcelKnownColors.WhiteCustom;
            set => Restyle(k => { k.Fill = Styles.Known(value); return k; });
        }

        public System.Drawing.Color Color
        {
            // Always empty in this stub, whereas Syncfusion gives the cell's fill colour.
            get => System.Drawing.Color.Empty;
            set => Restyle(k => { k.Fill = value; return k; });
        }
    }

    /// <summary>
    /// The workbook's cell styles, one per distinct look (bold, font colour, fill, borders), so a
    /// sheet of many coloured cells stays within the file format's limit on styles.
    /// </summary>
    class Styles
    {
        public struct Key
        {
            public bool Bold;
            public System.Drawing.Color FontColor, Fill;
            /// <summary>Thin borders: 1 top, 2 bottom, 4 left, 8 right.</summary>
            public int Borders;
        }

        readonly NPOI.SS.UserModel.IWorkbook _book;
        readonly Dictionary<Key, ICellStyle> _byKey = new Dictionary<Key, ICellStyle>();
        readonly Dictionary<short, Key> _keys = new Dictionary<short, Key>();

        public Styles(NPOI.SS.UserModel.IWorkbook book) { _book = book; }

        public static System.Drawing.Color Known(ExcelKnownColors color)
        {
            switch (color)
            {
                case ExcelKnownColors.WhiteCustom: return System.Drawing.Color.White;
                case ExcelKnownColors.Green: return System.Drawing.Color.Green;
                case ExcelKnownColors.Grey_25_percent: return System.Drawing.Color.Silver;
                default: return System.Drawing.Color.Black;
            }
        }

        public Key KeyOf(ICellStyle style) => _keys.TryGetValue(style.Index, out Key key) ? key : default(Key);

        public ICellStyle Get(Key key)
        {
            if (_byKey.TryGetValue(key, out ICellStyle style))
                return style;
            style = _book.CreateCellStyle();
            var npoiFont = _book.CreateFont();
            npoiFont.IsBold = key.Bold;
            if (!key.FontColor.IsEmpty)
                npoiFont.Color = Palette(key.FontColor);
            style.SetFont(npoiFont);
            if (!key.Fill.IsEmpty)
            {
                style.FillForegroundColor = Palette(key.Fill);
                style.FillPattern = FillPattern.SolidForeground;
            }
            if ((key.Borders & 1) != 0) style.BorderTop = BorderStyle.Thin;
            if ((key.Borders & 2) != 0) style.BorderBottom = BorderStyle.Thin;
            if ((key.Borders & 4) != 0) style.BorderLeft = BorderStyle.Thin;
            if ((key.Borders & 8) != 0) style.BorderRight = BorderStyle.Thin;
            _byKey[key] = style;
            _keys[style.Index] = key;
            return style;
        }

        /// <summary>The nearest colour of the .xls palette (the standard palette's index for .xlsx).</summary>
        short Palette(System.Drawing.Color color)
        {
            if (_book is HSSFWorkbook xls)
            {
                HSSFColor similar = xls.GetCustomPalette().FindSimilarColor(color.R, color.G, color.B);
                if (similar != null) return similar.Indexed;
            }
            return color.GetBrightness() > 0.9f ? HSSFColor.White.Index : color.G > color.R ? HSSFColor.Green.Index : HSSFColor.Black.Index;
        }
    }
}
