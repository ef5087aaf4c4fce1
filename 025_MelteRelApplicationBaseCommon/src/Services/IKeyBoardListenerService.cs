namespace MelteRel.ApplicationBase.Common.Services
{
    /// <summary>
    /// The service under which KeyBoardListenerService (the F1 key listener) is registered.
    /// </summary>
    public interface IKeyBoardListenerService
    {
    }
}
