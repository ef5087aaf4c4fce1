namespace MelteRel.ApplicationBase.Module.Constants
{
	/// <summary>
	/// Path fragments and XML names used to look up driver data in the product database; each
	/// fragment carries its own leading backslash so they can be joined by plain concatenation.
	/// </summary>
	public static class ProductDatabaseConstants
	{
		#region DTM_PROPERTY

		#region DTM_PROPERTY_PATH

		/// <summary>
		/// Leading and trailing backslashes let a device name go straight between this and a
		/// property fragment, e.g. DTM_PROPERTY_PATH + name + DTM_PROPERTY_HELP gives
		/// "\Components\Dtms\" + name + "\Help".
		/// </summary>
		public const string DTM_PROPERTY_PATH = @"\Components\Dtms\";

		#endregion DTM_PROPERTY_PATH

		#region DTM_PROPERTY_SUPPORTS_SOMOVELITE

		/// <summary>
		/// Each property fragment starts with a backslash and has no trailing one, so it must come
		/// last or be followed by another fragment that starts with a backslash.
		/// </summary>
		public const string DTM_PROPERTY_SUPPORTS_SOMOVELITE = @"\SupportsFdtSoMoveLite";

		#endregion DTM_PROPERTY_SUPPORTS_SOMOVELITE

		#region DTM_PROPERTY_SUPPORTS_LOADER

		public const string DTM_PROPERTY_SUPPORTS_LOADER =  @"\SupportsLoader";

		#endregion DTM_PROPERTY_SUPPORTS_LOADER

		#region DTM_PROPERTY_SUPPORTS_LOADER_EX
		
		public const string DTM_PROPERTY_SUPPORTS_LOADER_EX = @"\SupportsLoaderEx";
		
		#endregion DTM_PROPERTY_SUPPORTS_LOADER_EX

		#region DTM_PROPERTY_SUPPORTS_LOADER_EXCEL
		
		public const string DTM_PROPERTY_SUPPORTS_LOADER_EXCEL = @"\SupportsLoaderExcel";
		
		#endregion DTM_PROPERTY_SUPPORTS_LOADER_EXCEL

		#region DTM_PROPERTY_SUPPORTS_OLINE_SAVE

		public const string DTM_PROPERTY_SUPPORTS_OLINE_SAVE = @"\SupportsOnlineSave";

		#endregion DTM_PROPERTY_SUPPORTS_OLINE_SAVE

		#region DTM_PROPERTY_EXT_DTM_CATEGORY

		public const string DTM_PROPERTY_EXT_DTM_CATEGORY = @"\ExtDtmCategory";

		#endregion DTM_PROPERTY_EXT_DTM_CATEGORY

		#region DTM_PROPERTY_DTM_LIBRARY

		public const string DTM_PROPERTY_DTM_LIBRARY = @"\DtmLibrary";

		#endregion DTM_PROPERTY_DTM_LIBRARY

		#region DTM_PROPERTY_COMPONENTS_DATAS

		public const string DTM_PROPERTY_COMPONENTS_DATAS = @"\ComponentsDatas";

		#endregion DTM_PROPERTY_COMPONENTS_DATAS
		 
		#endregion DTM_PROPERTY
			
		#region FDT_SUPPORTEDDEVICES
		//Components\FDT\FDT SoMove\ProductDepartments\Supported


		public const string FDT_SUPPORTEDDEVICES_PATH = @"\Components\FDT\FDT SoMove\ProductDepartments\Supported";

		/// <summary>
		/// XML_ROOTNODE_DEVICEGROUPS, XML_NODE_DEVICEGROUP and XML_ATTRIBUTE_ID are matched case
		/// sensitively in XML, so they must keep the exact spelling used in the stored data.
		/// </summary>
		public const string XML_ROOTNODE_DEVICEGROUPS = "DeviceGroups";

		public const string XML_NODE_DEVICEGROUP = "DeviceGroup";

		public const string XML_ATTRIBUTE_ID = "id";

		#endregion FDT_SUPPORTEDDEVICES

		#region DTM_PROPERTY_LANGUAGES
		//Components\Dtms\<DeviceName>\Help\Languages\Supported	==> any value those name begines with "res"
		//e.g. res\de_de, res\en_US etc.		
		//are languages supported by the Help: which should expose too in the Dtms/ComponentsDatas/Component/FunctionDefinitions/.../*DocumentGroup/Document table
		public const string DTM_PROPERTY_LANGUAGES = @"\Languages";

		#endregion DTM_PROPERTY_LANGUAGES

		#region DTM_PROPERTY_HELP
		//Components\Dtms\<DeviceName>\Help
		public const string DTM_PROPERTY_HELP = @"\Help";

		#endregion DTM_PROPERTY_HELP

		#region DTM_PROPERTY_LANGUAGES_SUPPORTED
		//Components\Dtms\<DeviceName>\Help\Languages\Supported	==> any value those name begines with "res"
		//e.g. res\de_de, res\en_US etc.		
		//are languages supported by the Help: which should expose too in the Dtms/ComponentsDatas/Component/FunctionDefinitions/.../*DocumentGroup/Document table
		public const string DTM_PROPERTY_LANGUAGES_SUPPORTED = @"\Supported";


		/// <summary>
		/// constatns used only for the replace for “ApplicationBase.Infrastructure.Entities.Component.ComponentLanguage “.
		/// </summary>
		public const string XML_NODE_ROOTNODE_SUPPORTED = "Supported";

		/// <summary>
		/// Element name for one language entry under the Supported root node.
		/// </summary>
		public const string XML_NODE_LANG = "Lang";
		#endregion DTM_PROPERTY_LANGUAGES_SUPPORTED

	}
}
