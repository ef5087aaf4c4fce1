/*
 * Registers the application's toolbar and menu commands. It wraps named UI extension sites of the
 * injected WorkItem in CommandHelper instances and calls BuildCommand on each with a caption, a
 * command name, an image and, in some calls, a tooltip, shortcut key and status. The start-page,
 * edit-connection and identify-device commands each appear on both a toolbar site and a menu site
 * under the same command name, with separators added after some groups.
 */
using Microsoft.Practices.CompositeUI.Commands;
using MelteRel.ApplicationBase.Common.Commands;
using MelteRel.ApplicationBase.Interface;
using MelteRel.Application.Properties;

namespace MelteRel.Application.Commands
{
	public class CommandManager : ServiceInjectionBase
	{
		public void BuildCommands()
		{
			// The root helper for the main toolbar is bound to the MainToolBarStart site; the
			// indexer below reaches another named site from it.
			var toolBarCommands = new CommandHelper<Infrastructure.Interface.Services.IToolBarItem>(WorkItem.UIExtensionSites["MainToolBarStart"], WorkItem);

			toolBarCommands.BuildCommand(Resources.Command_GotoStartPage, "ShowStartPage", Resources.Img_GotoStartPage_16x16, Resources.Tooltip_Command_GotoStartPage, System.Windows.Forms.Keys.None, CommandStatus.Enabled);

			//Device Options
			var deviceOptionsToolStrips = toolBarCommands["DeviceOptionsStart"];
			deviceOptionsToolStrips.BuildCommand(Resources.Command_EditConnection, "EditMonoConnection", Resources.Edit_connection_Tool, Resources.Command_EditConnection, System.Windows.Forms.Keys.None,CommandStatus.Enabled);			
			// This overload passes no tooltip, shortcut or status, unlike the edit-connection call
			// above.
			deviceOptionsToolStrips.BuildCommand(Resources.Command_IdentifyPhysicalDevice, "IdentifyPhysicalDevice", Resources.Img_Identify_16x16_png);

			// A second helper over the communications menu site, typed for menu items rather than
			// toolbar items.
			var commsMenuCmds = new CommandHelper<Infrastructure.Interface.Services.IMenuItem>(WorkItem.UIExtensionSites["CommunicationOptionsStart"], WorkItem);
			commsMenuCmds.AddSeperator();
			commsMenuCmds.BuildCommand(Resources.Command_IdentifyPhysicalDevice, "IdentifyPhysicalDevice", Resources.Img_Identify_16x16_png);
			 
			//File Options to be added in the end 
			var fileOptionsMenuToAddEndCommands = commsMenuCmds["FileMenuBottom"];
			fileOptionsMenuToAddEndCommands.BuildCommand(Resources.Command_GotoStartPage, "ShowStartPage",Resources.Img_GotoStartPage_16x16);
			fileOptionsMenuToAddEndCommands.AddSeperator();			
			var commDropDownMenuToAddEndCommands = commsMenuCmds["CommunicationOptionsEnd"];
			commDropDownMenuToAddEndCommands.BuildCommand(Resources.Command_EditConnection, "EditMonoConnection", Resources.Edit_connection_Tool,
																		   Resources.Command_EditConnection,System.Windows.Forms.Keys.None,CommandStatus.Enabled);
			commDropDownMenuToAddEndCommands.AddSeperator();
		}				
	}
}
