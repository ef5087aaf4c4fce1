/*
 * Saves a small .xlsx on disk and checks which drive records GetDriveData reads from it. The drive
 * sheet is the second tab, and the tests change only its code name. The expected fields show how
 * headers, labels, addresses and values are taken from cells, and what comes back for a missing
 * file or a missing sheet.
 */
using System.IO;
using ExcelConfiguratorService;
using NPOI.OpenXmlFormats.Spreadsheet;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

public class ExcelConfiguratorDataServiceTests
{
    // Saves an .xlsx whose second tab ("Drive") carries the given code name and a drive configuration.
    static string Workbook(string codeName)
    {
        var book = new XSSFWorkbook();
        book.CreateSheet("ConfigurationFile");
        var sheet = (XSSFSheet)book.CreateSheet("Drive");
        // The code name is set on the second tab ("Drive"), while the first tab is the one named
        // ConfigurationFile. A passing lookup therefore goes by code name, not by tab name.
        sheet.GetCTWorksheet().sheetPr = new CT_SheetPr { codeName = codeName };
        void Set(int row, int column, object value)
        {
            // Row and column are 1-based here and become NPOI's 0-based indexes; a row is created
            // the first time it is needed.
            ICell cell = (sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1)).CreateCell(column - 1);
            if (value is double number) cell.SetCellValue(number); else cell.SetCellValue((string)value);
        }
        Set(3, 2, "ATV320U15N4");
        Set(4, 7, "V3.2");
        Set(5, 2, "VW3A3608");
        Set(6, 2, "VW3A3620");
        Set(11, 1, "ACC"); Set(11, 2, " Acceleration "); Set(11, 3, 9001d); Set(11, 4, 3.5d);
        // Row 12 holds text where numbers belong, and the record keeps address 0 with the text
        // value "fast".
        Set(12, 1, "DEC"); Set(12, 2, "Deceleration"); Set(12, 3, "bad"); Set(12, 4, "fast");
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
        using (var file = File.Create(path))
            book.Write(file);
        return path;
    }

    [Fact]
    public void GetDriveData_ReadsTheRowsOfTheSheetWithThatCodeName()
    {
        // Only rows 11 and 12 are filled, so two records come back. Each record carries the header
        // cells B3, G4, B5 and B6, with an empty slot C.
        var records = new ExcelConfiguratorDataService().GetDriveData(Workbook("ConfigurationFile"));

        Assert.Equal(2, records.Count);
        Assert.Equal(new[] { "ACC", "Acceleration", "9001", "3.5" },
            new[] { records[0].Code, records[0].LongLabel, records[0].Address.ToString(), records[0].Value });
        Assert.Equal(new[] { "DEC", "0", "fast" }, new[] { records[1].Code, records[1].Address.ToString(), records[1].Value });
        Assert.All(records, r => Assert.Equal(new[] { "ATV320U15N4", "V3.2", "VW3A3608", "VW3A3620", "" },
            new[] { r.DeviceReference, r.Version, r.OptionModuleSlotA, r.OptionModuleSlotB, r.OptionModuleSlotC }));
    }

    [Fact]
    public void GetDriveData_MissingFile_GivesNull()
    {
        Assert.Null(new ExcelConfiguratorDataService().GetDriveData(Path.Combine(Path.GetTempPath(), "no-such-file.xlsx")));
    }

    [Fact]
    public void GetDriveData_NoSheetWithThatCodeName_GivesNoRecords()
    {
        // An empty list, not null, as it is for a missing file.
        Assert.Empty(new ExcelConfiguratorDataService().GetDriveData(Workbook("Sheet2")));
    }
}
