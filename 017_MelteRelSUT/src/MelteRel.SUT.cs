/*
 * Counts how often each connection type and each device type is used, sending one-step increments
 * to a single shared SutConnect under a group built from the product code, version and group name.
 * The static constructor links an upload flag to ImprovementProgramWatcher. Both counting methods
 * return at once while that flag is false, so nothing is recorded during that time.
 * SetProductVersion has to run before counting, because it builds the GroupSelector that every
 * increment is filed under. Connection counts are chosen by a MonoDropType value. Device counts
 * are chosen by an upper-cased name matched against fixed ids, and unknown names fall to a default
 * counter.
 */
using System;
using ZallanexElectric.SutBrick;
using ZallanexElectric.SutContracts;
using MelteRel.Modbus.Views;


namespace MelteRel.SUT
{
    /// <summary>
    /// Holds only static members: the key strings, the upload flag, the group selector and one
    /// SutConnect, all shared across the whole process.
    /// </summary>
    public class SutService
    {
        public static readonly string ProductName = "SoMove";
        /// <summary>
        /// ProductCode, ProductVersion and GroupName are combined into the GroupSelector built in
        /// SetProductVersion, so together they decide which group later increments land in.
        /// </summary>
        public static readonly Guid ProductCode = new Guid("{6749F1BA-C2E6-473A-8FAD-472BC2AAF91C}");
        public static readonly string GroupName = "SoMoveDtmFieldBusConnection";

        /// <summary>
        /// Connection counter keys. Each is the name handed to SutConnect when
        /// IncreaseProductCounter receives the matching MonoDropType.
        /// </summary>
        public static readonly string ModbusSerialConnectionCounter = "ModbusSerialConnectionCounter";
        public static readonly string ModbusTcpConnectionCounter = "ModbusTcpConnectionCounter";
        public static readonly string CanopenConnectionCounter = "CanopenConnectionCounter";
        public static readonly string BluetoothConnectionCounter = "BluetoothConnectionCounter";
        public static readonly string RemoteGatewayConnectionCounter = "RemoteGatewayConnectionCounter";
        public static readonly string ModbusIPV6ConnectionCounter = "ModbusIPV6ConnectionCounter";

        /// <summary>
        /// Device counter keys used by VerifyDrivesDeviceTypeAndIncreaseProductCounter.
        /// ATV31and312Counter is shared by two device ids, so it holds their combined count.
        /// </summary>
        public static readonly string ATV991and992Counter = "ATV991-992Counter";
        public static readonly string ATV9xxCounter = "ATV9xxCounter";
        public static readonly string AVLCounter = "AVLCounter";
        public static readonly string ATV6000Counter = "ATV6000Counter";
        public static readonly string ATV6xxCounter = "ATV6xxCounter";
        public static readonly string ATV320Counter = "ATV320Counter";
        public static readonly string ATV340Counter = "ATV340Counter";
        public static readonly string ATV12Counter = "ATV12Counter";
        public static readonly string ATV32Counter = "ATV32Counter";
        public static readonly string ATV31and312Counter = "ATV31-312Counter";
        public static readonly string ATV212Counter = "ATV212Counter";
        public static readonly string ATV71Counter = "ATV71Counter";
        public static readonly string ATV61Counter = "ATV61Counter";
        public static readonly string ATVLiftCounter = "ATVLiftCounter";
        public static readonly string ATS22Counter = "ATS22Counter";
        public static readonly string ATS48Counter = "ATS48Counter";
        public static readonly string Lexium32ACounter = "Lexium32ACounter";
        public static readonly string Lexium32MCounter = "Lexium32MCounter";
        public static readonly string Lexium32CCounter = "Lexium32CCounter";
        public static readonly string Lexium32ICounter = "Lexium32ICounter";
        public static readonly string Lexium26Counter = "Lexium26Counter";
        public static readonly string TesysUCounter = "TesysUCounter";
        public static readonly string TesysTCounter = "TesysTCounter";
        public static readonly string TesysIslandCounter = "TesysIslandCounter";
        public static readonly string BUOCounter = "BUOCounter";
        public static readonly string AFECounter = "AFECounter";
        /// <summary>
        /// Holds the same text as ATV6000Counter, so both fields name one counter. The device
        /// switch reads this field.
        /// </summary>
        public static readonly string Atv6000Counter = "ATV6000Counter";
        public static readonly string Lexium28ACounter = "Lexium28ACounter";
        public static readonly string Lexium28ESCounter = "Lexium28ESCounter";
        /// <summary>
        /// Receives every device name that matches none of the device ids below.
        /// </summary>
        public static readonly string DefaultDriveCounter = "DefaultDriveCounter";

        /// <summary>
        /// These are const rather than static readonly because switch case labels need compile-time
        /// constants. They are compared with the upper-cased input, so each must be written in
        /// upper case to ever match. LEXIUM28A_DeviceId holds "LEXIUM28" without the A, so an input
        /// of "Lexium28" reaches Lexium28ACounter, while "Lexium28A" does not.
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
        public const string LEXIUM28ES_DeviceId = "LEXIUM28E-S";

        /// <summary>
        /// Starts false and is overwritten by the static constructor before any member is used.
        /// While it is false, both counting methods drop increments instead of recording them.
        /// </summary>
        private static bool IsUploadAllowed = false;
        /// <summary>
        /// SetProductVersion overwrites this value before it builds GroupSelector, so the initial
        /// text never reaches the selector built there.
        /// </summary>
        public static string ProductVersion = "2.6.0";
        /// <summary>
        /// Stays null until SetProductVersion runs. Any counting done before that call passes null
        /// as the selector to SutConnect.
        /// </summary>
        public static GroupSelector GroupSelector = null;

        /// <summary>
        /// One instance receives every increment from both counting methods.
        /// </summary>
        public static readonly SutConnect SutConnect = new SutConnect();
        
        /// <summary>
        /// Runs once, before the first use of any static member. It subscribes before reading the
        /// current flag, so a change raised during startup is not lost: either the handler or the
        /// read that follows leaves the latest value in place.
        /// </summary>
        static SutService()
        {
            ImprovementProgramWatcher.SutUploadAllowedChanged += new EventHandler<SutUploadAllowedChangedEventArgs>(HandlerSutUploadAllowedChanged);
            IsUploadAllowed = ImprovementProgramWatcher.IsSutUploadAllowed;
        }
        /// <summary>
        /// Keeps the flag in step with the watcher after startup. A change takes effect from the
        /// next counting call, while earlier dropped increments stay dropped.
        /// </summary>
        private static void HandlerSutUploadAllowedChanged(object sender, SutUploadAllowedChangedEventArgs e)
        {
            IsUploadAllowed = e.UploadAllowed;
        }


        /// <summary>
        /// Must be called before counting. Each call replaces GroupSelector with a new one for the
        /// given version, so all later increments go to that version's group.
        /// </summary>
        public static void SetProductVersion(string value)
        {
            ProductVersion = value;
            GroupSelector = new GroupSelector(ProductCode, ProductVersion, GroupName);
        }

        /// <summary>
        /// Increase the counter of bus type
        /// </summary>
        public static void IncreaseProductCounter(MonoDropType counter)
        {
            // Returns without counting when upload is not allowed. Increments made during that
            // time are discarded, not deferred until upload is allowed again.
            if (!IsUploadAllowed) return;
            // Each recognized connection type adds 1.0 to its own counter. For example, ModbusTcp
            // adds 1.0 to "ModbusTcpConnectionCounter", and three such calls give 3.0 in total.
            switch (counter)
            {
                case MonoDropType.ModbusSerial:
                    SutConnect.IncreaseProductCounter(GroupSelector, ModbusSerialConnectionCounter, 1.0);
                    break;
                case MonoDropType.ModbusTcp:
                    SutConnect.IncreaseProductCounter(GroupSelector, ModbusTcpConnectionCounter, 1.0);
                    break;
                case MonoDropType.Bluetooth:
                    SutConnect.IncreaseProductCounter(GroupSelector, BluetoothConnectionCounter, 1.0);
                    break;
                case MonoDropType.Gateway:
                    SutConnect.IncreaseProductCounter(GroupSelector, RemoteGatewayConnectionCounter, 1.0);
                    break;
                case MonoDropType.ModbusIPV6:
                    SutConnect.IncreaseProductCounter(GroupSelector, ModbusIPV6ConnectionCounter, 1.0);
                    break;
                case MonoDropType.Canopen:
                    SutConnect.IncreaseProductCounter(GroupSelector, CanopenConnectionCounter, 1.0);
                    break;
                // Other MonoDropType values are ignored here. The device method differs: it counts
                // unknown names under a default counter.
                default:
                    break;
            }
        }

        /// <summary>
        /// Verify the drive name and increase the counter of that type
        /// </summary>
        public static void VerifyDrivesDeviceTypeAndIncreaseProductCounter(string deviceName)
        {
            // Same gate as the connection method. It is checked before deviceName is touched, so a
            // null name can only throw once uploading is allowed.
            if (!IsUploadAllowed) return;
            // Upper-casing makes the match independent of the input's letter case: "atv320"
            // becomes "ATV320" and adds 1.0 to ATV320Counter. A null deviceName throws
            // NullReferenceException at this point.
            switch (deviceName.ToUpper())
            {
                case ATV9xx_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, ATV9xxCounter, 1.0);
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
                // ATV312_DeviceId and ATV31_DeviceId both add to ATV31and312Counter, so that
                // counter sums two device types. One call with each name gives a total of 2.0.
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
                // Uses Atv6000Counter, whose text equals ATV6000Counter.
                case ATV6000_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, Atv6000Counter, 1.0);
                    break;
                // Matches the input "LEXIUM28" in any letter case. "lexium28a" becomes
                // "LEXIUM28A", which matches no id and goes to the default counter instead.
                case LEXIUM28A_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, Lexium28ACounter, 1.0);
                    break;
                case LEXIUM28ES_DeviceId:
                    SutConnect.IncreaseProductCounter(GroupSelector, Lexium28ESCounter, 1.0);
                    break;
                // Any other name, including an empty string, adds 1.0 to DefaultDriveCounter, so
                // unrecognized devices are still counted once per call.
                default:
                    SutConnect.IncreaseProductCounter(GroupSelector, DefaultDriveCounter, 1.0);
                    break;
            }
        }
    }
}
