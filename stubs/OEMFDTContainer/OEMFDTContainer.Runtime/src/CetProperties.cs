// Stands in for the maker's DTMs' property side (ZallanexElectric.Cet.FrameDtm.ICetDtmCore on the DTM object): the
// frame reads a DTM's properties (isSynchronized, SupportCompare, SupportCompareEx) and subscribes to their changes;
// a DTM keeps the frame it is given, to read the frame's properties (the import/export format, DtmExchange.Export).
using System.Collections.Generic;
using System.Linq;
using ZallanexElectric.Cet.FrameDtm;

namespace OEMFDTContainer.Runtime
{
    public partial class DTMListItem
    {
        internal const string IsSynchronizedProperty = "isSynchronized";
        private readonly List<KeyValuePair<string, ICetEventable>> cetSubscribers = new List<KeyValuePair<string, ICetEventable>>();
        private readonly Dictionary<string, string> cetNotified = new Dictionary<string, string>();

        /// <summary>
        /// A property of the DTM: synchronized ("YES"/"NO") while online with its device; a device DTM compares its data
        /// with another DTM of its type (SupportCompareEx: project, upload and download compare); null for others.
        /// </summary>
        internal string CetProperty(string propID)
        {
            switch (propID)
            {
                case IsSynchronizedProperty: return IsOnline && Device != null ? "YES" : "NO";
                case "SupportCompare": return IsCommunication ? "false" : "true";
                case "SupportCompareEx": return IsCommunication ? "1" : "14";
                default: return null;
            }
        }

        internal void CetSubscribe(string propID, ICetEventable target)
        {
            lock (cetSubscribers)
                if (target != null && !cetSubscribers.Any(s => s.Key == propID && s.Value == target))
                    cetSubscribers.Add(new KeyValuePair<string, ICetEventable>(propID, target));
        }

        internal void CetUnsubscribe(string propID)
        {
            lock (cetSubscribers) cetSubscribers.RemoveAll(s => s.Key == propID);
        }

        /// <summary>Tells the subscribers of the property its value, when it differs from the one they were told last.</summary>
        internal void NotifyCetProperty(string propID)
        {
            string value = CetProperty(propID), last;
            KeyValuePair<string, ICetEventable>[] targets;
            lock (cetSubscribers)
            {
                if (!cetNotified.TryGetValue(propID, out last)) last = "NO";
                if (value == last) return;
                cetNotified[propID] = value;
                targets = cetSubscribers.Where(s => s.Key == propID).ToArray();
            }
            foreach (var t in targets) t.Value.Event(DTMID, propID, value);
        }
    }

    internal partial class DtmObject : ICetDtmCore
    {
        private const int UnknownProperty = 4;

        /// <summary>The frame to call back, kept for the DTM (see DtmExchange.SetFrame); changes go to the targets given with Subscribe.</summary>
        public int SetFrameCallback(string dtmID, ICetFrame frame) { DtmExchange.SetFrame(item, frame); return (int)CET_RESULT.S_OK; }

        public int GetProperty(string propID, out string value)
        {
            value = item.CetProperty(propID);
            if (value != null) return (int)CET_RESULT.S_OK;
            value = string.Empty;
            return UnknownProperty;
        }

        public int Subscribe(string targetID, string propID, ICetEventable target)
        {
            item.CetSubscribe(propID, target);
            return (int)CET_RESULT.S_OK;
        }

        public int Unsubscribe(string targetID, string propID)
        {
            item.CetUnsubscribe(propID);
            return (int)CET_RESULT.S_OK;
        }

        /// <summary>A frame property the DTM subscribed to has changed; the stand-in's DTMs subscribe to none.</summary>
        public int Event(string sourceID, string eventID, string value) { return (int)CET_RESULT.S_OK; }
    }
}
