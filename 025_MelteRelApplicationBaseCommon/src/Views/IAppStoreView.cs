namespace MelteRel.ApplicationBase.Common.Views
{
    /// <summary>
    /// The app store view that AppStorePresenter drives; it holds the store control only.
    /// </summary>
    public interface IAppStoreView
    {
    }
}
