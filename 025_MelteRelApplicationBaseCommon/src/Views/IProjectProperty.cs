/*
 * Declares a project property view that shows its named pages or a given property object, and
 * tracks the active page.
 */
namespace MelteRel.ApplicationBase.Common.Views
{
    public interface IProjectProperty
    {
        void ShowGeneral();
        void ShowSummary();
        void ShowAttachment();
        void ShowDevice();
        void ShowProperties(ProjectPropertyObject obj);

        int ActivePage { get; set; }
    }
}
