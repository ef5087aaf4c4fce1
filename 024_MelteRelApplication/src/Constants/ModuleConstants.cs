/*
 * Declares one public constant holding a loader configuration schema namespace string.
 */
namespace MelteRel.Application.Constants
{
	public class ModuleConstants
	{
  		public const string SupportedLoaderFileVersion = "http://schemas.zallanex-electric.com/ML/configuration/1.0";
	}
}
