using System;
using System.Diagnostics;

namespace LogManager
{
    /// <summary>Writes entries to a Windows event log, registering the source there on first use.</summary>
    public static class EventLogManager
    {
        public static void Write(string source, string log, string message, EventLogEntryType entryType, int eventId)
        {
            try
            {
                if (!EventLog.SourceExists(source))
                {
                    EventLog.CreateEventSource(source, log);
                }
                EventLog.WriteEntry(source, message, entryType, eventId);
            }
            catch (Exception)
            {
                // Callers log from their catch blocks: a log that can't be written (no rights to
                // create the source, no event log) must not replace the error being reported.
            }
        }
    }
}
