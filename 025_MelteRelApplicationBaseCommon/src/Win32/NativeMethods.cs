/*
 * Declares the Windows calls for version and processor queries and for file icons, together with
 * the structures and enumerations they pass. GetVersionEx and IsProcessorFeaturePresent go
 * straight to the system. SHGetFileInfo calls the shell on NT-based Windows and, on other
 * platforms, fills only the icon handle through System.Drawing.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace MelteRel.ApplicationBase.Win32
{
    /// <summary>
    /// The Windows API calls that 025 (file icons) and 007 (crash report) make.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// The API reads dwOSVersionInfoSize to learn which structure it was given, so set that
        /// field to OSVERSIONINFOEX.SizeOf before the call; SetLastError keeps the error code for
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern bool GetVersionEx(ref Win32Types.OSVERSIONINFOEX osVersionInfo);

        [DllImport("kernel32.dll")]
        public static extern bool IsProcessorFeaturePresent(Win32Types.ProcessorFeature feature);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, EntryPoint = "SHGetFileInfo")]
        private static extern IntPtr ShellGetFileInfo(string path, uint fileAttributes, ref Win32Types.SHFILEINFO fileInfo, uint fileInfoSize, uint flags);

        /// <summary>
        /// The file's shell icon. Without the Windows shell (Mono elsewhere), the icon
        /// System.Drawing associates with the file.
        /// </summary>
        public static IntPtr SHGetFileInfo(string path, uint fileAttributes, ref Win32Types.SHFILEINFO fileInfo, uint fileInfoSize, uint flags)
        {
            // Any platform value other than Win32NT takes the fallback below.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                return ShellGetFileInfo(path, fileAttributes, ref fileInfo, fileInfoSize, flags);
            }
            // The fallback fills only hIcon and ignores the attributes, flags and size; the
            // struct's other fields keep what the caller put in them.
            fileInfo.hIcon = Icon.ExtractAssociatedIcon(path).Handle;
            // A nonzero result, so a caller that tests the return against zero sees success.
            return new IntPtr(1);
        }
    }

    /// <summary>
    /// Structures and enumerations of the Windows API calls in <see cref="NativeMethods"/>.
    /// </summary>
    public static class Win32Types
    {
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct OSVERSIONINFOEX
        {
            public uint dwOSVersionInfoSize;
            public uint dwMajorVersion;
            public uint dwMinorVersion;
            public uint dwBuildNumber;
            public uint dwPlatformId;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public ushort wServicePackMajor;
            public ushort wServicePackMinor;
            public ushort wSuiteMask;
            /// <summary>
            /// A byte, matching OSType's underlying type, so a cast between them is direct.
            /// </summary>
            public byte wProductType;
            public byte wReserved;

            /// <summary>
            /// With Unicode marshalling: 5 uints (20 bytes) + 128 chars (256) + 3 ushorts (6) + 2
            /// bytes = 284.
            /// </summary>
            public static int SizeOf { get { return Marshal.SizeOf(typeof(OSVERSIONINFOEX)); } }
        }

        /// <summary>OSVERSIONINFOEX.wProductType values.</summary>
        public enum OSType : byte
        {
            Unknown = 0,
            Workstation = 1,
            DomainController = 2,
            Server = 3,
        }

        /// <summary>IsProcessorFeaturePresent feature numbers.</summary>
        public enum ProcessorFeature : uint
        {
            FloatingPointPrecisionErrata = 0,
            FloatingPointEmulated = 1,
            CompareExchangeDouble = 2,
            MMXInstructionsAvailable = 3,
            /// <summary>
            /// Values not listed can still be passed by casting their uint to ProcessorFeature.
            /// </summary>
            XMMIInstructionsAvailable = 6,
            ThreeDNowInstructionsAvailable = 7,
            RdtscInstructionAvailable = 8,
            PaeEnabled = 9,
            XMMI64InstructionsAvailable = 10,
            NXEnabled = 12,
            SSE3InstructionsAvailable = 13,
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct SHFILEINFO
        {
            /// <summary>
            /// Unicode strings take 520 and 160 bytes, so the struct is 4+4+4+520+160 = 692 bytes
            /// in a 32-bit process and 696 in a 64-bit one, where hIcon takes 8.
            /// </summary>
            public IntPtr hIcon;
            public int iIcon;
            public uint dwAttributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string szTypeName;
        }
    }
}
