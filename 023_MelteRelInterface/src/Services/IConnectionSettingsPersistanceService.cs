/*
 * Declares three parameterless operations that persist connection settings, and none of them
 * returns a value.
 */
namespace MelteRel.Interface.Services
{
	public interface IConnectionSettingsPersistanceService
	{
		void PersistDefaultConnectionSettings();

		void PersistProtocolSepcificSettings();

        void PersistAdditionalConnectionSettings();
	}
}
