/*
 * Keeps usage counts: it maps a connection type or a device name to a named counter and adds 1.0
 * to that counter through one shared SutConnect instance, but only while ImprovementProgramWatcher
 * reports that upload is allowed. The static constructor fills in every counter name, creates
 * SutConnect, and ties the allowed flag to the watcher's change event. SetProductVersion builds
 * the GroupSelector that each increment is sent with; until it runs, increments go out with a null
 * GroupSelector. All state is static and shared by every caller.
 */
using System;
using MelteRel.Modbus.Views;
using ZallanexElectric.SutBrick;
using ZallanexElectric.SutContracts;

namespace MelteRel.SUT
{
    /// <summary>
    /// Static-only helper: callers report a connection through IncreaseProductCounter and a device
    /// through VerifyDrivesDeviceTypeAndIncreaseProductCounter.
    /// </summary>
    public class SutService
    {
        /// <summary>
        /// Device ids are compared against the upper-cased device name, so an id only matches when
        /// it is itself all upper case. For example, "atv9xx" becomes "ATV9XX" and matches this
        /// one.
        /// </summary>
        public const string ATV9xx_DeviceId = "ATV9XX";
        public const string ATV991_992_DeviceId = "ATV99X";
        public const string AVL_DeviceId = "AVL";
        public const string ATV6xx_DeviceId = "ATV6XX";
        public const string ATV320_DeviceId = "ATV320";
        public const string ATV340_DeviceId = "ATV340";
        public const string ATV12_DeviceId = "ATV12";
        public const string ATV32_DeviceId = "ATV32";
        public const string ATV212_DeviceId = "ATV212";
        public const string ATV312_DeviceId = "ATV312";
        public const string ATV31_DeviceId = "ATV31";
        public const string ATV71_DeviceId = "ATV71";
        public const string ATV61_DeviceId = "ATV61";
        public const string ATVLIFT_DeviceId = "ATVLIFT";
        public const string ATS22_DeviceId = "ATS22";
        public const string ATS48_DeviceId = "ATS48";
        public const string ATS480_DeviceId = "ATS480";
        public const string ATS430_DeviceId = "ATS430";
        public const string ATV6000C_DeviceId = "ATV6000C";
        public const string LEXIUM26_DeviceId = "LEXIUM26";
        public const string LEXIUM32A_DeviceId = "LEXIUM32A";
        public const string LEXIUM32M_DeviceId = "LEXIUM32M";
        public const string LEXIUM32C_DeviceId = "LEXIUM32C";
        public const string LEXIUM32I_DeviceId = "LEXIUM32I";
        public const string TESYSU_DeviceId = "TESYSU";
        public const string TESYST_DeviceId = "TESYST";
        public const string TESYSISLAND_DeviceId = "TESYSISLAND";
        public const string AFE_DeviceId = "AFE";
        public const string BUO_DeviceId = "BUO";
        public const string ATV6000_DeviceId = "ATV6000";
        public const string LEXIUM28A_DeviceId = "LEXIUM28";
        /// <summary>
        /// The hyphen is part of the id, so the device name must contain it too for this counter to
        /// be chosen.
        /// </summary>
        public const string LEXIUM28ES_DeviceId = "LEXIUM28E-S";
        /// <summary>
        /// These two ids contain lower-case "xx", so after ToUpper they could never match a device
        /// name; the switch below uses upper-case literals for these families instead.
        /// </summary>
        public const string ATH2xx_DeviceId = "ATH2xx";
        public const string ATH6xx_DeviceId = "ATH6xx";

        /// <summary>
        /// Set once in the static constructor and used only to build GroupSelector in
        /// SetProductVersion.
        /// </summary>
        public static readonly string ProductName;
        public static readonly Guid ProductCode;
        public static readonly string GroupName;

        /// <summary>
        /// Counter keys sent to SutConnect. Each field is assigned in the static constructor, and
        /// the string it holds is the name under which increments accumulate.
        /// </summary>
        public static readonly string ModbusSerialConnectionCounter;
        public static readonly string ModbusTcpConnectionCounter;
        public static readonly string CanopenConnectionCounter;
        public static readonly string BluetoothConnectionCounter;
        public static readonly string RemoteGatewayConnectionCounter;
        public static readonly string ModbusIPV6ConnectionCounter;
        public static readonly string ATV991and992Counter;
        public static readonly string ATV9xxCounter;
        public static readonly string AVLCounter;
        public static readonly string ATV6000Counter;
        public static readonly string ATV6xxCounter;
        public static readonly string ATV320Counter;
        public static readonly string ATV340Counter;
        public static readonly string ATV12Counter;
        public static readonly string ATV32Counter;
        /// <summary>
        /// One key shared by two device ids: both ATV31_DeviceId and ATV312_DeviceId add to it.
        /// </summary>
        public static readonly string ATV31and312Counter;
        public static readonly string ATV212Counter;
        public static readonly string ATV71Counter;
        public static readonly string ATV61Counter;
        public static readonly string ATVLiftCounter;
        public static readonly string ATS22Counter;
        public static readonly string ATS48Counter;
        public static readonly string ATS480Counter;
        public static readonly string ATS430Counter;
        public static readonly string Lexium32ACounter;
        public static readonly string Lexium32MCounter;
        public static readonly string Lexium32CCounter;
        public static readonly string Lexium32ICounter;
        public static readonly string Lexium26Counter;
        public static readonly string TesysUCounter;
        public static readonly string TesysTCounter;
        public static readonly string TesysIslandCounter;
        public static readonly string BUOCounter;
        public static readonly string AFECounter;
        public static readonly string ATH2xxCounter;
        public static readonly string ATH6xxCounter;
        /// <summary>
        /// Holds the same string as ATV6000Counter, so both fields name the same counter; the
        /// device switch uses this one.
        /// </summary>
        public static readonly string Atv6000Counter;
        public static readonly string ATV6000CCounter;
        public static readonly string Lexium28ACounter;
        public static readonly string Lexium28ESCounter;

        /// <summary>
        /// Receives the increment for any device name that matches none of the cases, including an
        /// empty name.
        /// </summary>
        public static readonly string DefaultDriveCounter;

        /// <summary>
        /// Read at the start of both counter methods; the static constructor replaces the false
        /// initial value with the watcher's current state.
        /// </summary>
        private static bool IsUploadAllowed = false;

        /// <summary>
        /// Writing this field directly does not rebuild GroupSelector; only SetProductVersion does.
        /// </summary>
        public static string ProductVersion = "2.6.0";

        /// <summary>
        /// Null until SetProductVersion runs, and replaced with a new instance on every later call.
        /// </summary>
        public static GroupSelector GroupSelector = null;

        /// <summary>
        /// The single instance through which every increment is sent, created in the static
        /// constructor.
        /// </summary>
        public static readonly SutConnect SutConnect;

        /// <summary>
        /// Runs once, before the first use of any static member, so all counter names are set and
        /// SutConnect exists before either counter method can run.
        /// </summary>
        static SutService()
        {
            ProductName = "SoMove";
            ProductCode = new Guid("{00000000-0000-0000-0000-000000000000}");
            GroupName = "SoMoveDtmFieldBusConnection";

            ModbusSerialConnectionCounter = "ModbusSerialConnectionCounter";
            ModbusTcpConnectionCounter = "ModbusTcpConnectionCounter";
            CanopenConnectionCounter = "CanopenConnectionCounter";
            BluetoothConnectionCounter = "BluetoothConnectionCounter";
            RemoteGatewayConnectionCounter = "RemoteGatewayConnectionCounter";
            ModbusIPV6ConnectionCounter = "ModbusIPV6ConnectionCounter";
            ATV991and992Counter = "ATV991-992Counter";
            ATV9xxCounter = "ATV9xxCounter";
            AVLCounter = "AVLCounter";
            ATV6000Counter = "ATV6000Counter";
            ATV6xxCounter = "ATV6xxCounter";
            ATV320Counter = "ATV320Counter";
            ATV340Counter = "ATV340Counter";
            ATV12Counter = "ATV12Counter";
            ATV32Counter = "ATV32Counter";
            ATV31and312Counter = "ATV31-312Counter";
            ATV212Counter = "ATV212Counter";
            ATV71Counter = "ATV71Counter";
            ATV61Counter = "ATV61Counter";
            ATVLiftCounter = "ATVLiftCounter";
            ATS22Counter = "ATS22Counter";
            ATS48Counter = "ATS48Counter";
            ATS480Counter = "ATS480Counter";
            ATS430Counter = "ATS430Counter";
            Lexium32ACounter = "Lexium32ACounter";
            Lexium32MCounter = "Lexium32MCounter";
            Lexium32CCounter = "Lexium32CCounter";
            Lexium32ICounter = "Lexium32ICounter";
            Lexium26Counter = "Lexium26Counter";
            TesysUCounter = "TesysUCounter";
            TesysTCounter = "TesysTCounter";
            TesysIslandCounter = "TesysIslandCounter";
            BUOCounter = "BUOCounter";
            AFECounter = "AFECounter";
            ATH2xxCounter = "ATH2xxCounter";
            ATH6xxCounter = "ATH6xxCounter";
            Atv6000Counter = "ATV6000Counter";
            ATV6000CCounter = "ATV6000CCounter";
            Lexium28ACounter = "Lexium28ACounter";
            Lexium28ESCounter = "Lexium28ESCounter";

            DefaultDriveCounter = "DefaultDriveCounter";

            // Created before the flag is wired, so SutConnect exists by the time an allowed flag
            // could let an increment through.
            SutConnect = new SutConnect();
            // Subscribing before reading the current value means a change raised after this line
            // still updates the flag, and the next line gives the flag its starting value.
            ZallanexElectric.SutBrick.ImprovementProgramWatcher.SutUploadAllowedChanged += HandlerSutUploadAllowedChanged;
            IsUploadAllowed = ZallanexElectric.SutBrick.ImprovementProgramWatcher.IsSutUploadAllowed;
        }

        /// <summary>
        /// Keeps IsUploadAllowed in step with the watcher, so turning upload off stops increments
        /// from the next call onward.
        /// </summary>
        private static void HandlerSutUploadAllowedChanged(
            object sender, SutUploadAllowedChangedEventArgs e)
        {
            IsUploadAllowed = e.UploadAllowed;
        }

        /// <summary>
        /// Stores the version, then rebuilds GroupSelector from ProductCode, the new version and
        /// GroupName, so increments after this call carry the new version.
        /// </summary>
        public static void SetProductVersion(string value)
        {
            ProductVersion = value;
            GroupSelector = new GroupSelector(ProductCode, ProductVersion, GroupName);
        }

        /// <summary>
        /// Adds 1.0 to the counter for one connection type. Nothing is recorded when upload is not
        /// allowed.
        /// </summary>
        public static void IncreaseProductCounter(MonoDropType counter)
        {
            if (!IsUploadAllowed)
            {
                return; // do not allow.
            }

            // The switch has no default branch, so a MonoDropType value not listed here adds to no
            // counter at all.
            switch (counter)
            {
                case MonoDropType.ModbusSerial:
                    SutConnect.IncreaseProductCounter(GroupSelector, ModbusSerialConnectionCounter, 1.0);
                    break;
                case MonoDropType.MBTCP:
                    SutConnect.IncreaseProductCounter(GroupSelector, ModbusTcpConnectionCounter, 1.0);
                    break;
                case MonoDropType.Bluetooth:
                    SutConnect.IncreaseProductCounter(GroupSelector, BluetoothConnectionCounter, 1.0);
                    break;
                case MonoDropType.RemoteGateway:
                    SutConnect.IncreaseProductCounter(GroupSelector, RemoteGatewayConnectionCounter, 1.0);
                    break;
                // Ethernet is counted under the IPv6 counter key, not under
                // ModbusTcpConnectionCounter, which only MBTCP uses.
                case MonoDropType.Ethernet:
                    SutConnect.IncreaseProductCounter(GroupSelector, ModbusIPV6ConnectionCounter, 1.0);
                    break;
                case MonoDropType.Canopen:
                    SutConnect.IncreaseProductCounter(GroupSelector, CanopenConnectionCounter, 1.0);
                    break;
            }
        }

        /// <summary>
        /// Adds 1.0 to the counter for a device family chosen by its name, ignoring letter case;
        /// unknown names fall back to DefaultDriveCounter. Nothing is recorded when upload is not
        /// allowed.
        /// </summary>
        public static void VerifyDrivesDeviceTypeAndIncreaseProductCounter(string deviceName)
        {
            if (!IsUploadAllowed)
            {
                return; // do not allow.
            }
            // ToUpper makes matching case-insensitive, for example "Atv320" and "ATV320" both
            // reach ATV320Counter; a null deviceName throws here, because the call is made on a
            // null reference.
            switch (deviceName.ToUpper())
            {
                case ATV9xx_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATV9xxCounter, 1.0);
                    break;
                case ATV6000C_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATV6000CCounter, 1.0);
                    break;
                case ATS430_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATS430Counter, 1.0);
                    break;
                case ATS480_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATS480Counter, 1.0);
                    break;
                case ATV991_992_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATV991and992Counter, 1.0);
                    break;
                case AVL_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, AVLCounter, 1.0);
                    break;
                case ATV6xx_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATV6xxCounter, 1.0);
                    break;
                case ATV320_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATV320Counter, 1.0);
                    break;
                case ATV340_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATV340Counter, 1.0);
                    break;
                case ATV12_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATV12Counter, 1.0);
                    break;
                case ATV32_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATV32Counter, 1.0);
                    break;
                case ATV212_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATV212Counter, 1.0);
                    break;
                // ATV312 and ATV31 fall through to the same key, for example "atv312" becomes
                // "ATV312" and adds 1.0 to ATV31and312Counter, exactly as "ATV31" does.
                case ATV312_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATV31and312Counter, 1.0);
                    break;
                case ATV31_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATV31and312Counter, 1.0);
                    break;
                case ATV71_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATV71Counter, 1.0);
                    break;
                case ATV61_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATV61Counter, 1.0);
                    break;
                case ATVLIFT_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATVLiftCounter, 1.0);
                    break;
                case ATS22_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATS22Counter, 1.0);
                    break;
                case ATS48_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATS48Counter, 1.0);
                    break;
                case LEXIUM26_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, Lexium26Counter, 1.0);
                    break;
                case LEXIUM32A_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, Lexium32ACounter, 1.0);
                    break;
                case LEXIUM32M_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, Lexium32MCounter, 1.0);
                    break;
                case LEXIUM32C_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, Lexium32CCounter, 1.0);
                    break;
                case LEXIUM32I_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, Lexium32ICounter, 1.0);
                    break;
                case TESYSU_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, TesysUCounter, 1.0);
                    break;
                case TESYST_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, TesysTCounter, 1.0);
                    break;
                case TESYSISLAND_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, TesysIslandCounter, 1.0);
                    break;
                case AFE_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, AFECounter, 1.0);
                    break;
                case BUO_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, BUOCounter, 1.0);
                    break;
                // "ATV6000" and "ATV6000C" are separate ids with separate counters; since switch
                // labels match whole strings, "ATV6000C" never reaches this case.
                case ATV6000_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, Atv6000Counter, 1.0);
                    break;
                case LEXIUM28A_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, Lexium28ACounter, 1.0);
                    break;
                case LEXIUM28ES_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, Lexium28ESCounter, 1.0);
                    break;
                // Upper-case literals are used here because the ATH2xx_DeviceId and
                // ATH6xx_DeviceId constants contain lower-case letters; for example, "ath2xx"
                // becomes "ATH2XX" and counts under ATH2xxCounter.
                case "ATH2XX":
                    SutConnect.IncreaseProductCounter(GroupSelector, ATH2xxCounter, 1.0);
                    break;
                case "ATH6XX":
                    SutConnect.IncreaseProductCounter(GroupSelector, ATH6xxCounter, 1.0);
                    break;
                // Any name outside the listed ids, such as an empty string or a family not listed,
                // still adds 1.0 here, so every allowed call records exactly one increment.
                default:
                    SutConnect.IncreaseProductCounter(GroupSelector, DefaultDriveCounter, 1.0);
                    break;
            }
        }
    }
}
