/*
 * Appends a timestamped entry to one fixed text file on each call, opening and closing the file
 * every time. Both methods catch and discard all exceptions. A failed write therefore loses the
 * entry silently and never reaches the caller.
 */
using System;
using System.IO;

namespace SoMoveIPV6Service
{
   /*===========================================================================
   * PURPOSE: class to store function calls and exceptions details in text file.
   *=========================================================================*/

    public static class LogWriter
    {



        public static void LogWrite(string logMessage)
        {
            try
            {
                using (StreamWriter w = File.AppendText("C:\\IpvServicelog.txt"))
                    Log(logMessage, w);
            }
            catch (Exception ex) { }
        }

        private static void Log(string logMessage, TextWriter txtWriter)
        {
            try
            {
                txtWriter.Write("\r\nLog Entry : ");
                // Writes time then date, each in the current culture's long format.
                txtWriter.WriteLine("{0} {1}", DateTime.Now.ToLongTimeString(), DateTime.Now.ToLongDateString());
                txtWriter.WriteLine("  :");
                txtWriter.WriteLine("  :{0}", logMessage);
                txtWriter.WriteLine("-------------------------------");
            }
            catch (Exception ex) { }
        }
    }
}
