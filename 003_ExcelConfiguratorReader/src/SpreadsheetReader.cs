/*
 * Opens an Excel workbook from the path given at construction through a Syncfusion XlsIO
 * application created up front, then exposes the opened workbook's tab sheet count and active
 * sheet.
 */
using System.IO;
using Syncfusion.XlsIO;

namespace ExcelConfiguratorReader
{
    public class SpreadsheetReader
    {
        private string _workbookLocation;
        private IApplication _application;

        public int SheetCount { get; private set; }
        public IWorksheet ActiveWorkSheet { get; private set; }

        public SpreadsheetReader(string workbookLocation)
        {
            _workbookLocation = workbookLocation;
            InitialiseEngine();
        }

        public IWorkbook OpenWorkbook()
        {
            // A missing file returns null without throwing, leaving SheetCount and ActiveWorkSheet
            // at their earlier values.
            if (File.Exists(_workbookLocation) == false)
            {
                return null;
            }

            // FileShare.ReadWrite allows opening while another process still has the file open for
            // writing.
            using (FileStream inputStream = new FileStream(_workbookLocation, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                IWorkbook workbook = _application.Workbooks.Open(inputStream);

                if (workbook != null)
                {
                    SheetCount = workbook.TabSheets.Count;
                    ActiveWorkSheet = workbook.ActiveSheet;
                }

                return workbook;
            }
        }

        private void InitialiseEngine()
        {
            ExcelEngine excelEngine = new ExcelEngine();
            _application = excelEngine.Excel;
        }
    }
}
