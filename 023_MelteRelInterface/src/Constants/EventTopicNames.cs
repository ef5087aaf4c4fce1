/*
 * Extends the base event topic names; three values use the prefixed verbatim form, while the
 * start-page topic is just its bare name.
 */
namespace MelteRel.Interface.Constants
{
	public class EventTopicNames : MelteRel.ApplicationBase.Interface.Constants.EventTopicNames
	{
		public const string StartPageNavigationOut = @"StartPageNavigationOut";

        public const string ScanProgress = @"SoMoveLite:\ScanProgress";

        public const string ModbusDtmError = @"SoMoveLite:\ModbusDtmError";

		public const string LastConnectedDevice = @"SoMoveLite:\LastConnectedDevice";
	}
}
