// Stands in for the FDT container runtime's exceptions (OEMFDTContainer.Runtime.Exceptions).
using System;

namespace OEMFDTContainer.Runtime.Exceptions
{
    public class RuntimeFrameException : Exception
    {
        public RuntimeFrameException(string message) : base(message) { }
        public RuntimeFrameException(string message, Exception inner) : base(message, inner) { }
    }

    public class DTMException : RuntimeFrameException
    {
        public DTMException(string dtmID, string message) : base(message) { DTMID = dtmID; }
        public string DTMID { get; private set; }
    }

    /// <summary>The DTM could not be started (its data could not be loaded).</summary>
    public class DTMStartException : DTMException
    {
        public DTMStartException(string dtmID, string message) : base(dtmID, message) { }
    }

    /// <summary>The DTM of a project is not in the catalogue.</summary>
    public class DTMNotInstalledException : DTMException
    {
        public DTMNotInstalledException(string dtmID, string progID) : base(dtmID, "DTM not installed: " + progID) { ProgID = progID; }
        public string ProgID { get; private set; }
    }

    /// <summary>Going online failed (no device answers, or the DTM is not connected to a communication DTM).</summary>
    public class DTMOnlineRequestException : DTMException
    {
        public DTMOnlineRequestException(string dtmID, string message) : base(dtmID, message) { }
    }
}
