using Microsoft.Practices.CompositeUI;
using Microsoft.Win32;
using MelteRel.ApplicationBase.Interface.src.Services;

namespace MelteRel.Application.Services
{
    /// <summary>
    /// Silent registration: a product installed for a whole site carries its registration key
    /// in the machine part of the registry, beside the product's other settings. This service
    /// only reads whether such a key is there; it never writes one. Without it, the licence
    /// check runs as usual.
    /// </summary>
    [Service(typeof(ISilentRegistrationService))]
    public class SilentRegistrationService : ISilentRegistrationService
    {
        private const string ProductKey = @"SOFTWARE\Zallanex Electric\SoMove";
        private const string RegistrationKeyValue = "RegistrationKey";

        public bool HasValidRegisterationKey()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ProductKey))
            {
                string value = key == null ? null : key.GetValue(RegistrationKeyValue) as string;
                return !string.IsNullOrEmpty(value);
            }
        }
    }
}
