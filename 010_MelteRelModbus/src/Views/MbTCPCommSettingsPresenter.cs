namespace MelteRel.Modbus.Views
{
    #region -Namespaces
    using System.Windows.Forms;

    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.SmartParts;

    using MelteRel.ApplicationBase.Interface.Services;
    using MelteRel.Infrastructure.Interface;
    #endregion

    /// <summary>
    /// Communication model presenter
    /// </summary>
    public class MbTCPCommSettingsPresenter : Presenter<ICommSettingsDialog>
    {
        #region -Properties

        /// <summary>
        /// Help Service
        /// </summary>
        [ServiceDependency]
        public IHelpService HelpService
        {
            get;
            set;
        }
        #endregion

        #region -Methods

        /// <summary>
        /// Closes the form
        /// </summary>
        public void Close()
        {
            // Closing goes through the presenter so the hosting workspace removes the view; the
            // dialog's result is read separately from DialogResult.
            CloseView();
        }

        /// <summary>
        /// Shows help
        /// </summary>
        /// <param name="helpNavigator">navigation option</param>
        /// <param name="topic">topic name</param>
        public void ShowHelp(HelpNavigator helpNavigator, string topic)
        {
            // Help is optional; without a help service the request is silently ignored.
            if (HelpService != null)
            {
                HelpService.DisplayHelp(helpNavigator, topic);
            }
        }
        #endregion
    }
}
