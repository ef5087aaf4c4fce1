// Stand-in for the maker's ZallanexElectric.Cet.FrameDtm library: the contracts through which a
// DTM and the frame (014's PropertyService) exchange properties and property-change events.
namespace ZallanexElectric.Cet.FrameDtm
{
    /// <summary>Result codes of the frame/DTM calls.</summary>
    public enum CET_RESULT
    {
        S_OK = 0
    }

    /// <summary>Receives a property change or event raised by another party.</summary>
    public interface ICetEventable
    {
        int Event(string sourceID, string eventID, string value);
    }

    /// <summary>Serves properties and change subscriptions on them.</summary>
    public interface ICetPropertyServer
    {
        int GetProperty(string propID, out string value);
        int Subscribe(string targetID, string propID, ICetEventable target);
        int Unsubscribe(string targetID, string propID);
    }

    /// <summary>The frame as a DTM sees it: a property server that also takes events.</summary>
    public interface ICetFrame : ICetPropertyServer, ICetEventable
    {
    }

    /// <summary>A DTM's ActiveX user interface, handed to the frame for presentation.</summary>
    public interface ICetDtmActiveX
    {
    }

    /// <summary>The frame's presenter of a DTM's ActiveX user interface.</summary>
    public interface ICetFrameActiveXPresenter : ICetEventable
    {
        int GetActiveXPresenter(string DtmID, string DtmFuncID, ICetDtmActiveX ActiveX, out string ActiveXID, out ICetFrameActiveXPresenter callback);
    }

    /// <summary>The property side of a DTM: it serves properties and is told which frame to call back.</summary>
    public interface ICetDtmCore : ICetPropertyServer, ICetEventable
    {
        int SetFrameCallback(string dtmID, ICetFrame frame);
    }
}
