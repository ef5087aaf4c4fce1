/*
 * Tests project jobs in the started program. One test persists the default connection settings to
 * an XML file under ProgramDataDirectory. The others import an Excel workbook that ExcelWorkbook
 * builds with NPOI. The import must yield one device of the expected DTM with Acceleration 3.5. An
 * empty path makes the import open its file dialog, which the host records and, with Dialogs left
 * null, cancels.
 */
using System.IO;
using System.Linq;
using MelteRel.ApplicationBase.Common;
using MelteRel.ApplicationBase.Interface.Actions;
using MelteRel.ApplicationBase.Interface.Services;
using MelteRel.Interface.Services;
using NPOI.OpenXmlFormats.Spreadsheet;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace Application.Tests
{
    public class ProjectJobsTests
    {
        [Fact]
        public void DefaultConnectionIsPersistedForTheNextStart()
        {
            ProgramHost.Do(host =>
            {
                string file = Path.Combine(Utility.ProgramDataDirectory, "DefaultConnectSettings.xml");
                // Deleting the file first means the assertion sees only what this run writes.
                File.Delete(file);
                // Sets up the default connection again before it is persisted.
                host.Execute(@"SoMoveLite:\ConfigureShadowProject", null);
                host.Get<IConnectionSettingsPersistanceService>().PersistDefaultConnectionSettings();
                Assert.Contains("Modbus Serial Communication DTM", File.ReadAllText(file));
            });
        }

        [Fact]
        public void ExcelConfigurationBecomesProjectWithItsDrive()
        {
            string workbook = ExcelWorkbook();
            ProgramHost.Do(host =>
            {
                var args = new ActionEventArgs<string>(workbook);
                host.Execute(@"SoMoveLite:\ImportExcelAction", args);
                Assert.Equal(ActionState.Success, args.ActionState);
                var projects = host.Get<IProjectService>();
                Assert.Equal("ZxDrives.CompactDriveDTM.1", projects.Project.Devices.Single().DTMListItem.DTMDeviceTypeInfo.DTMProgID);
                Assert.Equal("3.5", ConversionTests.Value(projects.Project.Devices.Single(), "Acceleration"));
            });
        }

        /// <summary>Without a file the import opens the file dialog (whose filter must be well formed).</summary>
        [Fact]
        public void ExcelImportWithoutFileAsksForIt()
        {
            ProgramHost.Do(host =>
            {
                // An empty string, not null, is the case in which the import asks for a file.
                var args = new ActionEventArgs<string>(string.Empty);
                host.Execute(@"SoMoveLite:\ImportExcelAction", args);
                // host.Windows holds the type names of the modal windows the timer saw.
                Assert.Contains("DialogForm", host.Windows);
            });
        }

        /// <summary>
        /// Two sheets, the second marked with codeName ConfigurationFile. Its cell B3 (row index 2,
        /// column 1) holds the drive name. Row 11 holds the code ACC in column A, a number in
        /// column C and 3.5 in column D, which the import test reads back as Acceleration.
        /// </summary>
        static string ExcelWorkbook()
        {
            var book = new XSSFWorkbook();
            book.CreateSheet("Cover");
            var sheet = (XSSFSheet)book.CreateSheet("Drive");
            // The code name is set on the sheet's underlying worksheet XML.
            sheet.GetCTWorksheet().sheetPr = new CT_SheetPr { codeName = "ConfigurationFile" };
            sheet.CreateRow(2).CreateCell(1).SetCellValue("ZxDrive CD075");
            IRow row = sheet.CreateRow(10);
            row.CreateCell(0).SetCellValue("ACC");
            row.CreateCell(2).SetCellValue(9001d);
            row.CreateCell(3).SetCellValue(3.5d);
            string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            // Disposing the stream finishes the file before the import reads it.
            using (var file = File.Create(path)) book.Write(file);
            return path;
        }
    }
}
