/*
 * Adds command names to the base set; unlike the action identifiers, these values are plain names
 * without a prefix.
 */
namespace MelteRel.Interface.Constants
{
	public class CommandNames : MelteRel.ApplicationBase.Interface.Constants.CommandNames
	{
		public const string ShowStartPage = "ShowStartPage";
		public const string EditMonoConnection = "EditMonoConnection";

		public const string IdentifyPhysicalDevice = "IdentifyPhysicalDevice";

		public const string Register = "Register";
	}
}
