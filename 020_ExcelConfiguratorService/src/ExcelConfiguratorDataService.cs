/*
 * Reads a spreadsheet file and turns each data row of its configuration sheet into one model,
 * returning the models as a list. GetDriveData checks that the file exists and opens the workbook
 * through SpreadsheetReader. It then scans every worksheet whose code name matches SheetName. Each
 * row from 11 to the last row becomes a model holding that row's code, label, address and value.
 * Each model also gets the drive reference, version and option slot values, read from fixed cells
 * given by SheetPositions, so every model repeats them.
 */
using System.Collections.Generic;
using System.IO;
using ExcelConfiguratorModel;
using SheetPositions = ExcelConfiguratorModel.SheetPositions;
using ExcelConfiguratorReader;
using Syncfusion.XlsIO;

namespace ExcelConfiguratorService
{
    public class ExcelConfiguratorDataService
    {
        /// <summary>
        /// Compared with each worksheet's CodeName, not with the name shown on its tab.
        /// </summary>
        private const string SheetName = "ConfigurationFile";

        public List<ExcelReadConfiguratorModel> GetDriveData(string fileLocation)
        {
            // A missing path returns null before any reader is created, the same result as a
            // workbook that fails to open.
            if (!File.Exists(fileLocation))
                return null;

            SpreadsheetReader reader = new SpreadsheetReader(fileLocation);
            IWorkbook workbook = reader.OpenWorkbook();

            if (workbook != null)
            {
                ExcelReadConfiguratorModel configuratorModel = new ExcelReadConfiguratorModel();
                List<ExcelReadConfiguratorModel> configuratorList = new List<ExcelReadConfiguratorModel>();

                //Getting only CONFIGURATION SHEET from excel file
                foreach (IWorksheet worksheet in workbook.Worksheets)
                {
                    // Every matching sheet adds its rows to the same list, so two sheets with this
                    // code name give their rows one after the other.
                    if (worksheet.CodeName == ExcelConfiguratorDataService.SheetName)
                    {
                        // To "loader" the list count
                        List<string> list = new List<string>(worksheet.Columns.Length);

                        //loader
                        for (int index = 1; index <= worksheet.Rows.Length; index++)
                        {
                            //Getting the parameter/descriptor
                            list.Add(worksheet[10, index]?.Text);
                        }

                        //Setting the model from the 11-->worksheet.Rows.Lenght
                        for (int i = 11; i <= worksheet.Rows.Length; i++)
                        {
                            //Setting the Model
                            configuratorModel = new ExcelReadConfiguratorModel();

                            //Parsing the address text to decimal
                            decimal address;
                            // The TryParse result is ignored: text that does not parse, or a
                            // missing cell, leaves address at 0, so "12.5" gives 12.5 but "abc"
                            // gives 0.
                            decimal.TryParse(worksheet[i, 3]?.Value?.Trim(), out address);

                            //Settings the model values
                            configuratorModel.Value = worksheet[i, 4]?.DisplayText?.Trim();
                            configuratorModel.Code = worksheet[i, 1]?.Text?.Trim();
                            configuratorModel.Address = address;
                            configuratorModel.LongLabel = worksheet[i, 2]?.Text?.Trim();

                            //Getting the drive reference
                            configuratorModel.DeviceReference = worksheet[SheetPositions.Positions.DriveRefValue.x, SheetPositions.Positions.DriveRefValue.y]?.DisplayText;

                            //Getting the drive version
                            configuratorModel.Version = worksheet[SheetPositions.Positions.Version.x, SheetPositions.Positions.Version.y]?.DisplayText;

                            //Getting the drive OMSla
                            configuratorModel.OptionModuleSlotA = worksheet[SheetPositions.Positions.OptionModuleSlotA.x, SheetPositions.Positions.OptionModuleSlotA.y]?.DisplayText;

                            //Getting the drive OMSlb
                            configuratorModel.OptionModuleSlotB = worksheet[SheetPositions.Positions.OptionModuleSlotB.x, SheetPositions.Positions.OptionModuleSlotB.y]?.DisplayText;

                            //Getting the drive OMSlc
                            configuratorModel.OptionModuleSlotC = string.Empty;

                            //Adding the model
                            configuratorList.Add(configuratorModel);
                        }
                    }
                }

                // When no sheet matched, the caller gets an empty list rather than null, so an
                // empty list and null mean different failures.
                return configuratorList;
            }
            else
            {
                // Null here means the reader gave no workbook for a file that does exist.
                return null;
            }
        }
    }
}
