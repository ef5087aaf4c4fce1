#region Using Directives
using System.Windows.Forms;
#endregion

namespace MelteRel.ApplicationBase.Interface.Services
{
    /// <summary>
    /// Defines the behaviour of a help service
    /// </summary>
    public interface IHelpService
    {
        /// <summary>
        /// Displays a message box with help.
        /// </summary>
        /// <param name="text">Message to be displayed.</param>
        /// <param name="caption">Caption to be displayed.</param>
        /// <param name="buttons">Buttons to be used in the message box.</param>
        /// <param name="icon">Icon to be used in the message box</param>
        /// <param name="defaultButton">Determines the default button.</param>
        /// <param name="helpNavigator">Determine the navigation.</param>
        /// <param name="helpTopic">Topic to be loaded along with.</param>
        void DisplayMessageBoxWithHelp(string text, string caption, MessageBoxButtons buttons,
            MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, HelpNavigator helpNavigator,
            string helpTopic);

        /// <summary>
        /// Display help based on a help navigator and topic.
        /// </summary>
        /// <param name="helpNavigator">Navigator.</param>
        /// <param name="helpTopic">Specific help  topic in the help file.</param>
        void DisplayHelp(HelpNavigator helpNavigator, string helpTopic);

        /// <summary>
        /// Displays help based on a context id and topic.
        /// </summary>
        /// <param name="contextId">Identifier to be loaded along with.</param>
        /// <param name="helpTopic">Topic to be loaded along with.</param>
        void DisplayHelp(string contextId,string helpTopic);

        /// <summary>
        /// Displays help based on context id.
        /// </summary>
        /// <param name="contextId">Identifier to be loaded along with.</param>
        void DisplayHelp(string contextId);

        /// <summary>
        /// Displays complete help file.
        /// </summary>
        void DisplayHelp();

        /// <summary>
        /// Builds context links for a device.
        /// </summary>
        /// <param name="dtmProgId">ProgId of the device.</param>
        void BuildDeviceHelpLinks( string dtmProgId );

        /// <summary>
        /// Removes device help links from the context service.
        /// </summary>
        /// <param name="dtmProgId">ProgId of the device</param>
        void RemoveDeviceHelpLinks( string dtmProgId );
    }
}
