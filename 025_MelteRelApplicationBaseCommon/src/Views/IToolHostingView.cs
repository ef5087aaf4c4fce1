/*
 * Declares a tool hosting view with a single call to display info.
 */
namespace MelteRel.ApplicationBase.Common.Views
{
    public interface IToolHostingView
    {
        void DisplayInfo();
    }
}
