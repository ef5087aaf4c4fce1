/*
 * Gathers string identifiers for application actions and extends the base action constants, so
 * callers reach both sets through this one type. Each value is a verbatim string, so the backslash
 * after the prefix is a literal character and not an escape. Because these are const, their values
 * are copied into any assembly that uses them, so changing one means rebuilding those assemblies
 * too.
 */
using System;

namespace MelteRel.Interface.Constants
{
	public class ActionConstants : MelteRel.ApplicationBase.Interface.Constants.ActionConstants
	{

        /// <summary>
        /// Values act as identifiers, not display text, so any code that compares the strings could
        /// not tell apart two constants that share a value.
        /// </summary>
        public const string OpenRecentAction = @"SoMoveLite:\OpenRecentAction";

        /// <summary>
        /// The value ends in Action although the constant's name does not, and string comparisons
        /// see only the value.
        /// </summary>
        public const string ShowLightStartPage = @"SoMoveLite:\ShowLightStartPageAction";

        public const string  EditMonoDropConnectionAction = @"SoMoveLite:\EditMonoDropConnectionAction";

        /// <summary>
        /// String here is the System type that the string keyword aliases, and it resolves through
        /// the using directive at the top.
        /// </summary>
        public const String ConfigureDefaultConnectionPointAction = @"SoMoveLite:\ConfigureDefaultConnectionPointAction";

        public const string PairCompatibleDevicesAction = @"SoMoveLite:\PairCompatibleDevicesAction";

        public const string CreateProjectOfflineAction = @"SoMoveLite:\CreateProjectOfflineAction";

        public const string DisplayWarningMessageAction = @"SoMoveLite:\DisplayWarningMessageAction";

        public const string RegisterAction = @"SoMoveLite:\RegisterAction";

        public const string StoreToDeviceFromProjectAction = @"SoMoveLite:\StoreToDeviceFromProjectAction";

        public const string LoadFromDeviceCreateProjectAction = @"SoMoveLite:\LoadFromDeviceCreateProjectAction";

        public const string CloseStartPageAction = @"SoMoveLite:\CloseStartPageAction";

        public const string OpenProjectLightModeAction = @"SoMoveLite:\OpenProjectLightModeAction";

        public const string IdentifyPhysicalDeviceAction = @"SoMoveLite:\IdentifyPhysicalDeviceAction";

        public const string ConfigureEnvironmentAction = @"SoMoveLite:\ConfigureEnvironmentAction";

        /// <summary>
        /// Unlike its neighbours, this value has no prefix and is just the bare name.
        /// </summary>
        public const string DisplayDefaultFunctionAction = @"DisplayDefaultFunctionAction";
        public const string ImportLoaderFileAction = @"SoMoveLite:\ImportLoaderFileAction";

        public const string ImportLoaderSaveFileAction = @"SoMoveLite:\ImportLoaderSaveFileAction";

        public const string ExportLoaderFileAction = @"SoMoveLite:\ExportLoaderFileAction";

        /// <summary>
        /// This value has no Action suffix, so after the prefix it matches the constant's name
        /// exactly.
        /// </summary>
        public const string ConfigureShadowProject = @"SoMoveLite:\ConfigureShadowProject";

        public const string AddVersionInfoAction = @"SoMoveLite:\AddVersionInfoAction";

        public const string ManageLocalContextAction = @"SoMoveLite:\ManageLocalContextAction";
        public const string ManageDeviceToolBarAction = @"SoMoveLite:\ManageDeviceToolBarAction";

        public const string IdentifyZallanexDeviceAction = @"SoMoveLite:\IdentifyZallanexDeviceAction";

        public const String IdentifyGenericDeviceAction = @"SoMoveLite:\IdentifyGenericDeviceAction";

        public const string ImportExportLoaderFileAction = @"SoMoveLite:\ImportExportLoaderFileAction";

		public const string ExportGraphicDisplayTerminalFileAction = @"SoMoveLite:\ExportGraphicDisplayTerminalFileAction";

        public const string ImportGraphicDisplayTerminalFileAction = @"SoMoveLite:\ImportGraphicDisplayTerminalFileAction";

        public const string ImportGraphicDisplayTerminalSaveFileAction = @"SoMoveLite:\ImportGraphicDisplayTerminalSaveFileAction";

        /// <summary>
        /// This is a separate key from the single-format loader and display terminal identifiers
        /// and is not built from their values.
        /// </summary>
        public const string ExportLoaderOrGraphicalDisplayTerminalFileAction = @"SoMoveLite:\ExportLoaderOrGraphicalDisplayTerminalFileAction";

        public const string ImportLoaderOrGraphicalDisplayTerminalFileAction = @"SoMoveLite:\ImportLoaderOrGraphicalDisplayTerminalFileAction";

        public const string ImportExcelAction = @"SoMoveLite:\ImportExcelAction";
        public const string ImportAction = @"SoMoveLite:\ImportAction";

	}
}
