// Stand-in for the maker's ZallanexElectric.Cet.Registration library. No registration server can be
// reached here, so every registration attempt is refused.
namespace ZallanexElectric.Cet.Registration
{
    /// <summary>The registration service the shell offers to the tool.</summary>
    public interface IRegistration
    {
    }

    /// <summary>Starts the product registration.</summary>
    public interface ILicenseManagement
    {
        /// <summary>Returns 0 when the product got registered, non-zero when registration was refused.</summary>
        int LaunchRegistration(bool silent);
    }

    /// <summary>
    /// The shell's registration service. It has no registration server to ask, so it always
    /// answers "refused" (1); it never creates or stores a registration.
    /// </summary>
    public class RegistrationService : IRegistration, ILicenseManagement
    {
        public const int Refused = 1;

        public int LaunchRegistration(bool silent)
        {
            return Refused;
        }
    }
}
