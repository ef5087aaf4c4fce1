/*
 * Declares a single check that returns whether a valid registration key exists.
 */
namespace MelteRel.ApplicationBase.Interface.src.Services
{
    public interface ISilentRegistrationService
    {
        bool HasValidRegisterationKey();
    }
}
