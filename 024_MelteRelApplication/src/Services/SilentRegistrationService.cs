using Microsoft.Practices.CompositeUI;
using Microsoft.Win32;
using MelteRel.ApplicationBase.Interface.src.Services;
using ZallanexElectric.Cet.Registration;

namespace MelteRel.Application.Services
{
    /// <summary>
    /// Silent registration: a product installed for a whole site carries its registration key
    /// in the machine part of the registry, beside the product's other settings. This service
    /// only reads whether such a key is there; it never writes one. Whether a key is valid only
    /// the maker's registration can tell: it is asked silently. Without a key, or when the
    /// registration refuses it, the licence check runs as usual.
    /// </summary>
    [Service(typeof(ISilentRegistrationService))]
    public class SilentRegistrationService : ISilentRegistrationService
    {
        private const string ProductKey = @"SOFTWARE\Zallanex Electric\SoMove";
        private const string RegistrationKeyValue = "RegistrationKey";

        [ServiceDependency]
        public IRegistration Registration { private get; set; }

        public bool HasValidRegisterationKey()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ProductKey))
            {
                string value = key == null ? null : key.GetValue(RegistrationKeyValue) as string;
                ILicenseManagement registration = Registration as ILicenseManagement;
                return !string.IsNullOrEmpty(value) && registration != null && registration.LaunchRegistration(true) == 0;
            }
        }
    }
}
