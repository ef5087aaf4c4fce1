/*
 * Counts a paired device through SutService and checks the counter file. The counters rise while
 * SutUploadAllowed is 1 in the current user's registry key and stay put once it is 0. The test
 * restores the registry value and deletes the counter file afterwards.
 */
using System;
using System.IO;
using System.Linq;
using MelteRel.Modbus.Views;
using MelteRel.SUT;
using Microsoft.Win32;
using Xunit;

public class SutServiceTests
{
    const string Key = @"Software\Zallanex Electric\ImprovementProgram";

    // As 024 PairCompatibleDevicesAction: the connection kind, then the matched DTM's ProgID.
    static void CountPairedDevice()
    {
        MelteRel.Modbus.ModbusHelper.SelectedMonoDropType = MonoDropType.MBTCP;
        SutService.IncreaseProductCounter(MelteRel.Modbus.ModbusHelper.SelectedMonoDropType);
        SutService.VerifyDrivesDeviceTypeAndIncreaseProductCounter("ZxDrives.CompactDriveDTM.1");
    }

    [Fact]
    public void CountersRiseOnlyWhileUploadIsAllowed()
    {
        using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Key))
        {
            object before = key.GetValue("SutUploadAllowed");
            key.SetValue("SutUploadAllowed", 1, RegistryValueKind.DWord);
            // TickCount gives each run its own product version.
            SutService.SetProductVersion("0.0." + Environment.TickCount);
            string file = Path.Combine(SutService.SutConnect.CounterFolder, SutService.GroupSelector + ".txt");
            try
            {
                CountPairedDevice();
                key.SetValue("SutUploadAllowed", 0, RegistryValueKind.DWord);
                CountPairedDevice();
                // Each counter reads 1, so the second pairing, made with upload off, counted
                // nothing. The lines are sorted because their order in the file is not checked.
                Assert.Equal(new[] { "DefaultDriveCounter=1", "ModbusTcpConnectionCounter=1" }, File.ReadAllLines(file).OrderBy(l => l));
            }
            finally
            {
                if (before == null) key.DeleteValue("SutUploadAllowed", false); else key.SetValue("SutUploadAllowed", before);
                File.Delete(file);
            }
        }
    }
}
