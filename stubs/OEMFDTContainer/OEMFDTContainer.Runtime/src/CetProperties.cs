// Stands in for the maker's DTMs' property side (ZallanexElectric.Cet.FrameDtm.ICetDtmCore on the DTM object): a DTM
// keeps the frame it is given, to read the frame's properties (the import/export format, DtmExchange.Export).
using ZallanexElectric.Cet.FrameDtm;

namespace OEMFDTContainer.Runtime
{
    internal partial class DtmObject : ICetDtmCore
    {
        /// <summary>The frame to call back: kept for the DTM (see DtmExchange.SetFrame).</summary>
        public int SetFrameCallback(string dtmID, ICetFrame frame) { DtmExchange.SetFrame(item, frame); return (int)CET_RESULT.S_OK; }

        /// <summary>The stand-in's DTMs serve no properties of their own.</summary>
        public int GetProperty(string propID, out string value) { value = string.Empty; return (int)CET_RESULT.S_OK; }

        public int Subscribe(string targetID, string propID, ICetEventable target) { return (int)CET_RESULT.S_OK; }

        public int Unsubscribe(string targetID, string propID) { return (int)CET_RESULT.S_OK; }

        public int Event(string sourceID, string eventID, string value) { return (int)CET_RESULT.S_OK; }
    }
}
