using System;
using System.Runtime.InteropServices;

namespace MelteRel.ApplicationBase.Win32
{
    /// <summary>
    /// Computer-based-training hook on the calling thread, installed by 024's DialogBoxHelper
    /// around its modal dialog. Only Windows has the hook API; elsewhere Install and Uninstall
    /// do nothing and the dialog is shown all the same.
    /// </summary>
    public class LocalCbtHook
    {
        private const int WH_CBT = 5;
        private delegate IntPtr HookProc(int code, IntPtr wParam, IntPtr lParam);
        private readonly HookProc callback;
        private IntPtr hook = IntPtr.Zero;

        public LocalCbtHook()
        {
            callback = (code, wParam, lParam) => CallNextHookEx(hook, code, wParam, lParam);
        }

        public void Install()
        {
            if (hook == IntPtr.Zero && Environment.OSVersion.Platform == PlatformID.Win32NT)
                hook = SetWindowsHookEx(WH_CBT, callback, IntPtr.Zero, GetCurrentThreadId());
        }

        public void Uninstall()
        {
            if (hook == IntPtr.Zero) return;
            UnhookWindowsHookEx(hook);
            hook = IntPtr.Zero;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll")]
        private static extern int GetCurrentThreadId();
    }
}
