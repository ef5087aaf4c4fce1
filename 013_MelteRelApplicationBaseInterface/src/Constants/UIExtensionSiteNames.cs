using System.Collections.Generic;

namespace MelteRel.ApplicationBase.Interface.Constants
{
    /// <summary>
    /// This class contains constants for Extension Points for Application UI.
    /// </summary>
    public class UIExtensionSiteNames : ZallanexElectric.Cet.Shell.UIExtensionConstants
    {
        #region Constants

        /// <summary>
        /// The folder that contains all the items that you can add to the application's
        /// main menu.
        /// </summary>
        public const string MainMenu = "MainMenu";

        /// <summary>
        /// The folder that contains all the items that can add to the application's
        /// main toolBar.
        /// </summary>
        public const string MainToolBar = "MainToolBar";

        /// <summary>
        /// The name of the status bar item.
        /// </summary>
        public const string MainStatusArea = "MainStatusArea";

        /// <summary>
        /// The name of the Device status bar item.
        /// </summary>
        public const string DeviceStatusArea = "DeviceStatusArea";


        #region Main ToolBar Constants
        /// <summary>
        /// The element of the MainToolBar where you start adding your tool buttons.
        /// </summary>
        public const string MainToolBarStart = "MainToolBarStart";

        //tool constants
        /// <summary>
        /// The folder where you can add Attachment buttons dynamically.
        /// </summary>
        public const string Attachments = "Attachments";
        /// <summary>
        /// The folder where you can add Attachment List dynamically.
        /// </summary>
        public const string AttachmentList = "AttachmentList";
        /// <summary>
        /// The folder where you can add Recent Projects List.
        /// </summary>
        public const string RecentProjects = "RecentProjects";
        #endregion

        #region Device ToolBar Constants

        /// <summary>
        /// The folder where you can add device specific options.
        /// </summary>
        public const string DeviceOptionsStart = "DeviceOptionsStart";

        #endregion


        /// <summary>
        /// The folder that contains all the items that you can add to the ExportToFiles File Menu.
        /// </summary>
        public const string ExportToFiles = "ExportToFiles";

        /// <summary>
        /// The folder that contains all the items that you can add to the Multiloader menu.
        /// </summary>
        public const string MultiLoader = "MultiLoader";

        /// <summary>
        /// The folder that contains all the items that you can add to the Context Menu of MainForm Config/DTM files.
        /// </summary>
        public const string MobileConfigFileOptions = "MobileConfigFileOptions";

        /// <summary>
        /// The folder that contains all the items that you can add to Plugins Folder.
        /// </summary>
        public const string Plugins = "Plugins";

        /// <summary>
        /// The folder that contains DeviceCustumFunctions
        /// </summary>
        public const string DeviceCustomFunctions = "DeviceCustomFunctions"; 
        #region Communication Menu

        /// <summary>
        /// The folder that contains all the items that you can add to the application's
        ///  Communication Menu.
        /// </summary>
        public const string CommunicationMenu = "CommunicationMenu";

		/// <summary>
		/// The folder that contains items visible during toolBar expansion
		/// </summary>
		public const string CommunicationDropDown = "CommunicationDropDown";
		
		/// <summary>
		/// These two markers bound the place where communication menu options are inserted. Options
		/// are added between Start and End.
		/// </summary>
		public const string CommunicationMenuOptionsStart = "CommunicationOptionsStart";
		
		public const string CommunicationMenuOptionsEnd = "CommunicationOptionsEnd";
        #endregion Communication Menu

        /// <summary>
        /// extension holder for any menu options displayed under Device node
        /// </summary>
        public const string DeviceHelpMenuHolder = "DeviceHelpMenuHolder"; 
        
        /// <summary>
        /// The folder that contains import functionality.
        /// </summary>
        public const string FileMenuBottom = "FileMenuBottom";

        #endregion Constants
    }
}
