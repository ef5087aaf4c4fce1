using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using MelteRel.Application.Services;
using MelteRel.ApplicationBase.Interface.src.Services;
using Xunit;

namespace Application.Tests
{
    public class LicenceTests
    {
        [Fact]
        public void StartUpLicenceCheckAndRegistrationAreNotGrantedEvenWithARegistrationKey()
        {
            // A registration key in the machine registry does not pass the check: only the
            // maker's registration (here a stand-in that refuses) can call a key valid.
            const string product = @"SOFTWARE\Zallanex Electric\SoMove";
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(product))
                key.SetValue("RegistrationKey", "anything");
            try
            {
                ProgramHost.Do(host => Assert.False(host.Get<ISilentRegistrationService>().HasValidRegisterationKey()));
            }
            finally
            {
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(product))
                    key.DeleteValue("RegistrationKey", false);
            }
            ProgramHost.Do(host =>
            {
                var licence = host.Get<ILicenseManager>();
                bool granted = false;
                // The helper program is started only after its signature is checked through
                // mscoree, which Mono lacks; RegisterAction shows its message and ends the program then.
                try { granted = licence.ValidateLicense(); }
                catch (DllNotFoundException) { }
                Assert.False(granted);
                try { granted = licence.RegisterProduct(); }
                catch (DllNotFoundException) { }
                Assert.False(granted);
                Assert.Null(licence.LicenseResult);
            });
        }

        [Fact]
        public void LicensingHelperRefusalReadsAsErrorResult()
        {
            string helper = Path.Combine(Path.GetDirectoryName(typeof(LicenseManager).Assembly.Location), "OneLicensingWrapper", "Licensing.Service.exe");
            var start = new ProcessStartInfo(helper, "CheckoutStartup 1033") { RedirectStandardError = true, UseShellExecute = false };
            var lines = new List<string>();
            using (Process process = Process.Start(start))
            {
                string line;
                while ((line = process.StandardError.ReadLine()) != null) lines.Add(line);
                process.WaitForExit();
                Assert.NotEqual(0, process.ExitCode);
            }
            MethodInfo read = typeof(LicenseManager).GetMethod("DeserializeErrorResult", BindingFlags.NonPublic | BindingFlags.Static)
                .MakeGenericMethod(typeof(ErrorResult));
            var errors = (List<ErrorResult>)read.Invoke(null, new object[] { lines });
            Assert.Contains("licence", Assert.Single(errors).Message);
        }
    }
}
