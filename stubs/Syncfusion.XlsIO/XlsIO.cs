// Stand-in for Syncfusion.XlsIO (a paid library that may not be used here): only the members that
// 003_ExcelConfiguratorReader and 020_ExcelConfiguratorService call, handing the work to NPOI
// (.xls and .xlsx). Rows and Columns span the sheet from row/column 1 to its last used one.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NPOI.HSSF.Record;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.Util;
using NPOI.XSSF.UserModel;

namespace Syncfusion.XlsIO
{
    public class ExcelEngine
    {
        public IApplication Excel { get; } = new Application();
    }

    public interface IApplication { IWorkbooks Workbooks { get; } }

    public interface IWorkbooks { IWorkbook Open(Stream stream); }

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
    }

    public interface IRange
    {
        string Text { get; }
        string Value { get; }
        string DisplayText { get; }
    }

    class Application : IApplication, IWorkbooks
    {
        public IWorkbooks Workbooks => this;

        public IWorkbook Open(Stream stream) => new Workbook(WorkbookFactory.Create(stream));
    }

    class Workbook : IWorkbook
    {
        readonly NPOI.SS.UserModel.IWorkbook _book;

        public Workbook(NPOI.SS.UserModel.IWorkbook book)
        {
            _book = book;
            IFormulaEvaluator formulas = book.GetCreationHelper().CreateFormulaEvaluator();
            TabSheets = Enumerable.Range(0, book.NumberOfSheets)
                .Select(i => (IWorksheet)new Worksheet(book.GetSheetAt(i), formulas)).ToList();
        }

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

        public Worksheet(ISheet sheet, IFormulaEvaluator formulas)
        {
            _sheet = sheet;
            _formulas = formulas;
            CodeName = sheet is XSSFSheet xlsx ? xlsx.GetCTWorksheet().sheetPr?.codeName : CodeNameOf((HSSFSheet)sheet);
        }

        public string CodeName { get; }

        public IRange[] Rows => Enumerable.Range(1, _sheet.PhysicalNumberOfRows == 0 ? 0 : _sheet.LastRowNum + 1)
            .Select(row => this[row, 1]).ToArray();

        public IRange[] Columns => Enumerable.Range(1, _sheet.Cast<IRow>().Select(r => (int)r.LastCellNum).DefaultIfEmpty(0).Max())
            .Select(column => this[1, column]).ToArray();

        public IRange this[int row, int column] => new Range(_sheet.GetRow(row - 1)?.GetCell(column - 1), _format, _formulas);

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

    class Range : IRange
    {
        readonly ICell _cell;
        readonly DataFormatter _format;
        readonly IFormulaEvaluator _formulas;

        public Range(ICell cell, DataFormatter format, IFormulaEvaluator formulas)
        {
            _cell = cell;
            _format = format;
            _formulas = formulas;
        }

        bool Blank => _cell == null || _cell.CellType == CellType.Blank;

        public string Text => DisplayText;

        /// <summary>The cell as it is shown: formatted, formulas evaluated; null for a blank cell.</summary>
        public string DisplayText => Blank ? null : _format.FormatCellValue(_cell, _formulas);

        /// <summary>The stored value: the formula ("=..."), the plain number, else the shown text.</summary>
        public string Value => Blank ? null
            : _cell.CellType == CellType.Formula ? "=" + _cell.CellFormula
            : _cell.CellType == CellType.Numeric ? _cell.NumericCellValue.ToString()
            : DisplayText;
    }
}
