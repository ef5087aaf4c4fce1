/*
 * Adds no names and exposes only the inherited base extension site names.
 */
namespace MelteRel.Interface.Constants
{
	public class UIExtensionSiteNames : MelteRel.ApplicationBase.Interface.Constants.UIExtensionSiteNames
	{
		
	}
}
