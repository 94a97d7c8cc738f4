/*
 * Ends the Windows session from managed code by calling ExitWindowsEx through P/Invoke. Every
 * public entry point picks a flag combination and passes it to DoExitWin. DoExitWin first enables
 * the shutdown privilege on the current process token and only then asks Windows to log off,
 * reboot or shut down. The parameterless overloads use the non-forcing variant, which terminates
 * only applications that stop responding. Each call returns false when any step of the token setup
 * or the exit request fails.
 */
using System;
using System.Runtime.InteropServices;

namespace BatteryCalibrationTool
{
    class SystemShutDown
    {
        /// <summary>
        /// Matches the layout of a TOKEN_PRIVILEGES block holding exactly one privilege: a count,
        /// the privilege LUID and its attribute bits. Packing to 16 bytes with no padding keeps the
        /// LUID at offset 4.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct TokPriv1Luid
        {
            public int Count;
            public long Luid;
            public int Attr;
        }
        const int SE_PRIVILEGE_ENABLED = 0x00000002;
        const int TOKEN_QUERY = 0x00000008;
        const int TOKEN_ADJUST_PRIVILEGES = 0x00000020;
        const string SE_SHUTDOWN_NAME = "SeShutdownPrivilege";
        const int EWX_LOGOFF = 0x00000000;
        const int EWX_SHUTDOWN = 0x00000001;
        const int EWX_REBOOT = 0x00000002;
        const int EWX_FORCE = 0x00000004;
        const int EWX_POWEROFF = 0x00000008;
        const int EWX_FORCEIFHUNG = 0x00000010;

        [DllImport("kernel32.dll", ExactSpelling = true)]
        static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
        static extern bool CloseHandle(IntPtr handle);

        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        static extern bool OpenProcessToken(IntPtr h, int acc, ref IntPtr phtok);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool LookupPrivilegeValue(string host, string name, ref long pluid);

        [DllImport("advapi32.dll", ExactSpelling = true, SetLastError = true)]
        static extern bool AdjustTokenPrivileges(IntPtr htok, bool disall, ref TokPriv1Luid newst, int len, IntPtr prev, IntPtr relen);

        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        static extern bool ExitWindowsEx(int flg, int rea);

        /// <summary>
        /// Steps must run in this order: open the token with adjust and query rights, resolve the
        /// shutdown privilege LUID, enable it, then call ExitWindowsEx. Each early failure closes
        /// the token handle and returns false.
        /// </summary>
        public static bool DoExitWin(int flg)
        {
            TokPriv1Luid tp;
            IntPtr hproc = GetCurrentProcess();
            IntPtr htok = IntPtr.Zero;
            if (!OpenProcessToken(hproc, TOKEN_ADJUST_PRIVILEGES | TOKEN_QUERY, ref htok))
            {
                return false;
            }
            tp.Count = 1;
            tp.Luid = 0;
            tp.Attr = SE_PRIVILEGE_ENABLED;
            if (!LookupPrivilegeValue(null, SE_SHUTDOWN_NAME, ref tp.Luid))
            {
                CloseHandle(htok);
                return false;
            }
            if (!AdjustTokenPrivileges(htok, false, ref tp, 0, IntPtr.Zero, IntPtr.Zero))
            {
                CloseHandle(htok);
                return false;
            }
            // The reason code passed is always 0, and the result only says whether Windows
            // accepted the request.
            bool bResult = ExitWindowsEx(flg, 0);
            CloseHandle(htok);
            return bResult;
        }

        public static bool Reboot(bool force)
        {
            // With force the flags are 0x6 (EWX_FORCE | EWX_REBOOT); otherwise they are 0x12,
            // which forces only hung applications to close.
            if (force == true)
            {
                return DoExitWin(EWX_FORCE | EWX_REBOOT);
            }
            else
            {
                return DoExitWin(EWX_FORCEIFHUNG | EWX_REBOOT);
            }
        }

        public static bool Reboot()
        {
            return Reboot(false);
        }

        public static bool Shutdown(bool force)
        {
            if (force == true)
            {
                return DoExitWin(EWX_FORCE | EWX_SHUTDOWN);
            }
            else
            {
                return DoExitWin(EWX_FORCEIFHUNG | EWX_SHUTDOWN);
            }
        }

        public static bool Shutdown()
        {
            return Shutdown(false);
        }

        public static bool Logoff(bool force)
        {
            if (force == true)
            {
                return DoExitWin(EWX_FORCE | EWX_LOGOFF);
            }
            else
            {
                // EWX_LOGOFF is zero, so EWX_FORCEIFHUNG alone (0x10) already forms the
                // non-forcing logoff request.
                return DoExitWin(EWX_FORCEIFHUNG);
            }
        }

        public static bool Logoff()
        {
            return Logoff(false);
        }

    }
}
