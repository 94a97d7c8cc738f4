/*
 * Wraps a native utility library, whose path is read from HKEY_LOCAL_MACHINE, behind a lazily
 * created singleton used for battery care requests. The first access to Instance loads the library
 * and binds its exports to delegates, and m_bIntialed is set only when every binding succeeds.
 * Driver requests go through SuCallDriver, which copies a caller buffer into unmanaged memory,
 * passes it with a SuCDType descriptor, and copies it back on success. GetTemprature and GetRSOC
 * read indexed records through GetSpecificIndexInfo, which waits on a static AutoResetEvent that
 * the host signals through SetEvent. IsBatteryExist and IsACConnect instead query Windows
 * GetSystemPowerStatus directly.
 */
using System;
using System.Threading;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace BatteryCalibrationTool
{
    /// <summary>
    /// battery care class wrapper,it is a single instance
    /// </summary>
    class BravafenUtilsBatteryCareWrapper
    {
        /// <summary>
        /// the returns value for battery care opration
        /// </summary>
        public enum enBatteryCareResult
        {
            /// <summary>
            /// GetBatteryCareResult maps a reply byte of 0 to this value and 1 to Success. Any
            /// other byte, a failed call or an uninitialized wrapper gives Fail.
            /// </summary>
            NotExcute = 0,
            Success = 1,
            Fail = 2,
        };
        /// <summary>
        /// the returns value for CallBatteryCare
        /// </summary>
        public enum enCallBatteryCare
        {
            /// <summary>
            /// CallBatteryCare maps reply byte 0 to Success, 0x01 to TimeShiftChargingFail, 0x04 to
            /// ForcibleBatteryDeivceFail and 0x20 to ACorBatteryFail. Any other byte, a failed call
            /// or an uninitialized wrapper yields OtherFail.
            /// </summary>
            Success = 0,
            TimeShiftChargingFail = 1,
            ForcibleBatteryDeivceFail = 2,
            ACorBatteryFail = 3,
            OtherFail = 4
        };

        /// <summary>
        /// struct suCDType
        /// </summary>
        public struct SuCDType
        {
            /// <summary>
            /// the value for m_usSizeIn
            /// </summary>
            private ushort m_usSizeIn;
            /// <summary>
            /// the value for m_usSizeOut
            /// </summary>
            private ushort m_usSizeOut;
            /// <summary>
            /// the value for m_usSNCXPiFNum
            /// </summary>
            private ushort m_usSNCXPiFNum;
            /// <summary>
            /// the value for m_ucSNCXPiFCmd
            /// </summary>
            private byte m_ucSNCXPiFCmd;
            /// <summary>
            /// the value for m_ucSPICCmd
            /// </summary>
            private byte m_ucSPICCmd;
            /// <summary>
            /// the value for m_ucIsSPICSet
            /// </summary>
            private byte m_ucIsSPICSet;
            /// <summary>
            /// The descriptor is a plain sequential struct handed to native code, so the order and
            /// widths of the fields above set its unmanaged layout. This overload leaves both SPIC
            /// bytes at 0.
            /// </summary>
            public SuCDType(ushort usSizeIn, ushort usSizeOut, ushort usSNCXPiFNum, byte ucSNCXPiFCmd)
            {
                m_usSizeIn = usSizeIn;
                m_usSizeOut = usSizeOut;
                m_usSNCXPiFNum = usSNCXPiFNum;
                m_ucSNCXPiFCmd = ucSNCXPiFCmd;
                m_ucSPICCmd = 0;
                m_ucIsSPICSet = 0;
            }
            /// <summary>
            /// Sets the SPIC command byte too, while the SPIC set flag stays 0.
            /// </summary>
            public SuCDType(ushort usSizeIn, ushort usSizeOut, ushort usSNCXPiFNum, byte ucSNCXPiFCmd, byte ucSPICCmd)
            {
                m_usSizeIn = usSizeIn;
                m_usSizeOut = usSizeOut;
                m_usSNCXPiFNum = usSNCXPiFNum;
                m_ucSNCXPiFCmd = ucSNCXPiFCmd;
                m_ucSPICCmd = ucSPICCmd;
                m_ucIsSPICSet = 0;
            }
            public SuCDType(ushort usSizeIn, ushort usSizeOut, ushort usSNCXPiFNum, byte ucSNCXPiFCmd, byte ucSPICCmd, byte ucIsSPICSet)
            {
                m_usSizeIn = usSizeIn;
                m_usSizeOut = usSizeOut;
                m_usSNCXPiFNum = usSNCXPiFNum;
                m_ucSNCXPiFCmd = ucSNCXPiFCmd;
                m_ucSPICCmd = ucSPICCmd;
                m_ucIsSPICSet = ucIsSPICSet;
            }
        };

        private delegate void SuDetach();

        /// <summary>
        /// Each delegate mirrors one export bound in Initialize. SuCallDriver takes the descriptor
        /// by value plus a pointer to an unmanaged buffer that the native side reads and
        /// overwrites, while SuIsSupportedFunction takes the descriptor by reference.
        /// </summary>
        private delegate bool SuCallDriverHandler(SuCDType rstSuCDType, IntPtr pdwParam);
        private delegate bool SuIsSupportedFunctionHandler(ref SuCDType rstSuCDType);
        private delegate void SuInitialize(int iInitType);
        private delegate bool SuEnableSNCXEvents();
        private delegate bool SuRegWnd(IntPtr hWnd, uint dwMsgTypeFlags);
        private delegate void SuUnRegWnd(IntPtr hWnd);


        /// <summary>
        /// Registry value name under SUDLL_DIR in HKEY_LOCAL_MACHINE; its data is the full path
        /// passed to LoadLibrary.
        /// </summary>
        private const string SUDLL_NAME = "BravafenUtils.dll";
        private const string SUDLL_DIR = @"Software\Sony Corporation\Shared Info\Shared Dlls";
        private const string SUDLL_VERSION = "version";
        private const string SUDLL_VERSION_DIR = @"Software\Sony Corporation\Shared Info\AppDB\Sony Shared Library";

        private const int SU_INIT_SUGETMACHINEID = 1;

        /// <summary>
        /// These are filled only by Initialize and reset to null by Uninitialize or a failed load,
        /// so calls through them are valid only while m_bIntialed is true.
        /// </summary>
        private SuInitialize m_SuInitialize;
        private SuDetach m_SuDetach;
        private SuIsSupportedFunctionHandler m_SuIsSupportedFunction;
        private SuCallDriverHandler m_SuCallDriver;
        private SuRegWnd m_SuRegWnd;
        private SuUnRegWnd m_SuUnRegWnd;
        private SuEnableSNCXEvents m_SuEnableSNCXEvents;

        /// <summary>
        /// True only after the library loaded and all seven delegates were built.
        /// GetBatteryCareResult, CallBatteryCare and StopTimerShiftOrChargingControl check it
        /// before calling the driver.
        /// </summary>
        private bool m_bIntialed = false;

        /// <summary>
        /// Private, so instances come only from Instance; the load attempt runs here, and its
        /// outcome is kept only in m_bIntialed.
        /// </summary>
        private BravafenUtilsBatteryCareWrapper()
        {
            this.Initialize();
        }

        private static BravafenUtilsBatteryCareWrapper bravafenUtilsWrapper = null;
        private static readonly object padlock = new object();

        /// <summary>
        /// for delegate to handle battery care state changed
        /// </summary>
        private static AutoResetEvent m_ResetEvent = new AutoResetEvent(false);


        /// <summary>
        /// property for BravafenUtilsBatteryCareWrapper instance
        /// </summary>
        public static BravafenUtilsBatteryCareWrapper Instance
        {
            get
            {
                // The lock makes concurrent first accesses create and load only one instance;
                // later calls still take the lock before returning the cached object.
                lock (padlock)
                {
                    if (bravafenUtilsWrapper == null)
                    {
                        // A failed library load still produces and caches an instance. That
                        // instance stays uninitialized and is never retried, because Initialize is
                        // called only from the constructor.
                        bravafenUtilsWrapper = new BravafenUtilsBatteryCareWrapper();
                    }
                    return bravafenUtilsWrapper;
                }
            }
        }

        /// <summary>
        /// deconstruction
        /// </summary>
        ~BravafenUtilsBatteryCareWrapper()
        {
            // Runs on the finalizer thread when the instance is collected, detaching and unloading
            // the library.
            this.Uninitialize();

        }
        /// <summary>
        /// load the shared library and get its functions
        /// </summary>
        /// <returns>initialized or not</returns>
        private bool Initialize()
        {
            try
            {
                // Each failure point (missing key, missing value, LoadLibrary returning zero, or
                // any unresolved export) leaves m_bIntialed false and drops to the cleanup below.
                RegistryKey dllRegKey = Registry.LocalMachine.OpenSubKey(SUDLL_DIR);
                if (null != dllRegKey)
                {
                    // The null-conditional keeps a missing value from throwing, and the key is
                    // closed before the path is used.
                    string strDllPath = dllRegKey.GetValue(SUDLL_NAME)?.ToString();
                    dllRegKey.Close();
                    if (null != strDllPath)
                    {
                        m_DllModule = LoadLibrary(strDllPath);
                        if (IntPtr.Zero != m_DllModule)
                        {
                            IntPtr ptrSuInitialize = GetProcAddress(m_DllModule, "SuInitialize");
                            IntPtr ptrSuGetMachineIDEx = GetProcAddress(m_DllModule, "SuGetMachineIDEx");
                            IntPtr ptrSuDetach = GetProcAddress(m_DllModule, "SuDetach");
                            IntPtr ptrSuIsSupportedFunction = GetProcAddress(m_DllModule, "SuIsSupportedFunction");
                            IntPtr ptrSuCallDriver = GetProcAddress(m_DllModule, "SuCallDriver");
                            IntPtr ptrSuRegWnd = GetProcAddress(m_DllModule, "SuRegWnd");
                            IntPtr ptrSuUnRegWnd = GetProcAddress(m_DllModule, "SuUnRegWnd");
                            IntPtr ptrSuEnableSNCXEvents = GetProcAddress(m_DllModule, "SuEnableSNCXEvents");

                            // All eight exports must resolve, SuGetMachineIDEx included, before
                            // any delegate is built.
                            if (IntPtr.Zero != ptrSuInitialize && IntPtr.Zero != ptrSuGetMachineIDEx
                                && IntPtr.Zero != ptrSuIsSupportedFunction && IntPtr.Zero != ptrSuCallDriver && IntPtr.Zero != ptrSuDetach
                                && IntPtr.Zero != ptrSuRegWnd && IntPtr.Zero != ptrSuUnRegWnd && IntPtr.Zero != ptrSuEnableSNCXEvents)
                            {
                                m_SuInitialize = Marshal.GetDelegateForFunctionPointer(
                                    ptrSuInitialize, typeof(SuInitialize)) as SuInitialize;

                                m_SuDetach = Marshal.GetDelegateForFunctionPointer(
                                    ptrSuDetach, typeof(SuDetach)) as SuDetach;

                                m_SuIsSupportedFunction = Marshal.GetDelegateForFunctionPointer(
                                    ptrSuIsSupportedFunction, typeof(SuIsSupportedFunctionHandler)) as SuIsSupportedFunctionHandler;

                                m_SuCallDriver = Marshal.GetDelegateForFunctionPointer(
                                    ptrSuCallDriver, typeof(SuCallDriverHandler)) as SuCallDriverHandler;

                                m_SuRegWnd = Marshal.GetDelegateForFunctionPointer(
                                    ptrSuRegWnd, typeof(SuRegWnd)) as SuRegWnd;

                                m_SuUnRegWnd = Marshal.GetDelegateForFunctionPointer(
                                    ptrSuUnRegWnd, typeof(SuUnRegWnd)) as SuUnRegWnd;

                                m_SuEnableSNCXEvents = Marshal.GetDelegateForFunctionPointer(
                                    ptrSuEnableSNCXEvents, typeof(SuEnableSNCXEvents)) as SuEnableSNCXEvents;

                                // The flag is set only when every conversion produced a delegate.
                                if (null == m_SuInitialize || null == m_SuIsSupportedFunction || null == m_SuCallDriver
                                    || null == m_SuDetach || null == m_SuRegWnd || null == m_SuUnRegWnd || null == m_SuEnableSNCXEvents)
                                {
                                }
                                else
                                {
                                    m_bIntialed = true;
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            // On any failure, including an exception swallowed above, the module handle is
            // released and the delegates cleared, so the wrapper never holds a half-bound library.
            if (!m_bIntialed)
            {
                if (IntPtr.Zero != m_DllModule)
                {
                    FreeLibrary(m_DllModule);
                    m_DllModule = IntPtr.Zero;
                }

                m_SuDetach = null;
                m_SuInitialize = null;
                m_SuIsSupportedFunction = null;
                m_SuCallDriver = null;
                m_SuRegWnd = null;
                m_SuUnRegWnd = null;
                m_SuEnableSNCXEvents = null;
            }

            return m_bIntialed;
        }

        /// <summary>
        /// detach and free the shared library
        /// </summary>
        private void Uninitialize()
        {
            // SuDetach is called only if initialization had completed, and before FreeLibrary,
            // because the delegate points into the module being unloaded.
            if (m_bIntialed)
            {
                if (null != m_SuDetach)
                {
                    m_SuDetach();
                }
                m_bIntialed = false;
            }

            // The handle is released even when m_bIntialed is already false.
            if (IntPtr.Zero != m_DllModule)
            {
                FreeLibrary(m_DllModule);
                m_DllModule = IntPtr.Zero;
            }

            m_SuDetach = null;
            m_SuInitialize = null;
            m_SuIsSupportedFunction = null;
            m_SuCallDriver = null;
            m_SuRegWnd = null;
            m_SuUnRegWnd = null;
            m_SuEnableSNCXEvents = null;
        }

        /// <summary>
        /// share callback function to get snc info
        /// </summary>
        private bool SuCallDriver(SuCDType rstSuCDType, ref byte[] byteArray, int iSize)
        {
            // Copies iSize bytes of byteArray into an unmanaged block, lets the native call fill
            // that block, and copies it back only when the call returns true. Any exception,
            // including one from a null delegate, yields false.
            bool bResult = false;
            IntPtr ptrParam = Marshal.AllocHGlobal(iSize);
            try
            {
                Marshal.Copy(byteArray, 0, ptrParam, iSize);
                if (m_SuCallDriver(rstSuCDType, ptrParam))
                {
                    Marshal.Copy(ptrParam, byteArray, 0, iSize);
                    bResult = true;
                }
            }
            catch
            {
            }
            finally
            {
                // The block is freed on every path, so the native side must not keep the pointer
                // after returning.
                Marshal.FreeHGlobal(ptrParam);
            }
            return bResult;
        }

        /// <summary>
        /// Get battery care Result
        /// </summary>
        /// <returns>battery care Result</returns>
        public enBatteryCareResult GetBatteryCareResult()
        {
            enBatteryCareResult bRet = enBatteryCareResult.Fail;
            // Sends no input bytes and asks for one output byte, which carries the status decoded
            // below.
            SuCDType stSuCDTypeBatteryCareResult = new SuCDType(0, 1, 368, 111);
            if (m_bIntialed)
            {
                // byteArray carries both the request and the reply; with a size of 1, only byte 0
                // is exchanged.
                byte[] byteArray = new byte[1];
                if (SuCallDriver(stSuCDTypeBatteryCareResult, ref byteArray, 1))
                {
                    if (byteArray[0] == 0)
                    {
                        bRet = enBatteryCareResult.NotExcute;
                    }
                    else if (1 == byteArray[0])
                    {
                        bRet = enBatteryCareResult.Success;
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// Call battery care
        /// </summary>
        /// <returns>battery care Result</returns>
        public enCallBatteryCare CallBatteryCare()
        {
            enCallBatteryCare bRet = enCallBatteryCare.OtherFail;
            // Same shape as the result query but with a different command byte; the one-byte reply
            // holds a status code.
            SuCDType stSuCDTypeBatteryCare = new SuCDType(0, 1, 368, 110);
            if (m_bIntialed)
            {
                byte[] byteArray = new byte[1];
                if (SuCallDriver(stSuCDTypeBatteryCare, ref byteArray, 1))
                {
                    if (byteArray[0] == 0)
                    {
                        bRet = enCallBatteryCare.Success;
                    }
                    else if (0x20 == byteArray[0])
                    {
                        bRet = enCallBatteryCare.ACorBatteryFail;
                    }
                    else if (0x01 == byteArray[0])
                    {
                        bRet = enCallBatteryCare.TimeShiftChargingFail;
                    }
                    else if (0x04 == byteArray[0])
                    {
                        bRet = enCallBatteryCare.ForcibleBatteryDeivceFail;
                    }
                }
            }
            return bRet;
        }
        /// <summary>
        /// Stop battery care
        /// </summary>
        /// <returns>result</returns>
        public bool StopTimerShiftOrChargingControl()
        {
            // Two independent stop sequences run in turn. Each reads the current state, writes
            // only if that state is active, and checks the reply; the method returns true if
            // either write succeeded.
            bool bRet = false;
            byte[] byteArray = new byte[5];
            // The timeshift pair exchanges five bytes and the charging-control pair one byte, so
            // both share the five-byte buffer.
            SuCDType suCDType_Get_Stop_Timeshift = new SuCDType(0, 5, 368, 115);
            SuCDType suCDType_Set_Stop_Timeshift = new SuCDType(5, 1, 368, 116);
            SuCDType suCDType_Set_Stop_Charging_Control = new SuCDType(1, 1, 368, 86);
            SuCDType suCDType_Get_Stop_Charging_Control = new SuCDType(0, 1, 368, 85);
            if (m_bIntialed)
            {
                // Each descriptor is checked with SuIsSupportedFunction before use, and &&
                // short-circuits, so an unsupported read skips both the read and the write.
                if (m_SuIsSupportedFunction(ref suCDType_Get_Stop_Timeshift)
                    && SuCallDriver(suCDType_Get_Stop_Timeshift, ref byteArray, 5) && 1 == byteArray[0])
                {
                    if (m_SuIsSupportedFunction(ref suCDType_Set_Stop_Timeshift))
                    {
                        // Only byte 0 is cleared; bytes 1 to 4 from the read are sent back
                        // unchanged, and a reply byte 0 of 0 counts as success.
                        byteArray[0] = 0;
                        if (SuCallDriver(suCDType_Set_Stop_Timeshift, ref byteArray, 5) && 0 == byteArray[0])
                        {
                            bRet = true;
                        }
                    }
                }
                // Only bit 0 of the read byte is tested. For example, 0x03 counts as active while
                // 0x02 does not.
                if (m_SuIsSupportedFunction(ref suCDType_Get_Stop_Charging_Control)
                    && SuCallDriver(suCDType_Get_Stop_Charging_Control, ref byteArray, 1) && 1 == (byteArray[0] & 0x01))
                {
                    if (m_SuIsSupportedFunction(ref suCDType_Set_Stop_Charging_Control))
                    {
                        // The write sends a single 0 byte; the reused buffer's other bytes are not
                        // exchanged.
                        byteArray[0] = 0;
                        if (SuCallDriver(suCDType_Set_Stop_Charging_Control, ref byteArray, 1) && 0 == byteArray[0])
                        {
                            bRet = true;
                        }
                    }
                }
            }

            return bRet;
        }

        /// <summary>
        /// judge whether battery exists or not
        /// </summary>
        /// <returns>battery exists or not</returns>
        public bool IsBatteryExist()
        {
            bool bRet = false;
            SystemPowerStatus sps = new SystemPowerStatus();
            // Retrieves the power status of the system.
            try
            {
                // GetSystemPowerStatus returns nonzero on success; if it fails, the method reports
                // no battery.
                if (0 != GetSystemPowerStatus(ref sps))
                {
                    // Bit 128 of BatteryFlag means no system battery. A flag without it, such as 8
                    // (charging), counts as present, while 255 (unknown status) includes bit 128
                    // and counts as absent.
                    if (128 != (128 & sps.BatteryFlag))
                    {
                        bRet = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return bRet;
        }

        /// <summary>
        /// judge whether AC connect or not
        /// </summary>
        /// <returns>AC is connect or not</returns>
        public bool IsACConnect()
        {
            bool bRet = false;
            SystemPowerStatus sps = new SystemPowerStatus();
            try
            {
                // Retrieves the power status of the system.
                if (0 != GetSystemPowerStatus(ref sps))
                {
                    // Only ACLineStatus 1 counts as connected; 0 (offline) and 255 (unknown) give
                    // false.
                    if (1 == sps.ACLineStatus)
                    {
                        bRet = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return bRet;
        }

        /// <summary>
        /// Get Temprature
        /// </summary>
        /// <returns>result</returns>
        public bool GetTemprature(ref double dTempratureVlu)
        {
            bool bRet = false;
            byte[] bytearray;
            // Two-byte index sent through GetSpecificIndexInfo; GetRSOC uses index 0x03 instead.
            byte[] byteIndex = new byte[2] { 0x02, 0x00 };

            // dTempratureVlu is left unchanged when the read fails.
            if (this.GetSpecificIndexInfo(byteIndex, out bytearray))
            {
                bRet = true;
                // Since each byte term is at most 0xFF, the masks reduce to bytearray[4] << 8 |
                // bytearray[3], a little-endian 16-bit value. For example, bytes 0xB8 and 0x0B
                // give 3000.
                int iValue = (bytearray[4] << 8 | 0xFF) & (bytearray[3] | 0xFF00);
                // The value is treated as tenths of a kelvin, so 3000 becomes 300.0 - 273.15 =
                // 26.85 degrees Celsius.
                dTempratureVlu = iValue / 10.0 - 273.15;
            }
            
            return bRet;
        }

        /// <summary>
        /// Get RSOC
        /// </summary>
        /// <returns>result</returns>
        public bool GetRSOC(ref int iRSOCValue)
        {
            bool bRet = false;
            byte[] bytearray;
            byte[] byteIndex = new byte[2] { 0x03, 0x00 };

            if (this.GetSpecificIndexInfo(byteIndex, out bytearray))
            {
                bRet = true;
                // Uses the same little-endian assembly as GetTemprature but returns the value with
                // no scaling. For example, byte 3 = 0x5A and byte 4 = 0x00 give 90.
                iRSOCValue = (bytearray[4] << 8 | 0xFF) & (bytearray[3] | 0xFF00);
            }
            return bRet;
        }

        /// <summary>
        /// Get specific SNC info based on byteIndex.
        /// </summary>
        /// <param name="byteIndex">index</param>
        /// <param name="bytearray">result</param>
        /// <returns>result</returns>
        private bool GetSpecificIndexInfo(byte[] byteIndex, out byte[] bytearray)
        {
            // The result buffer is allocated before any driver call, so on failure the caller
            // still gets a zeroed 255-byte array.
            bytearray = new byte[255];
            bool bResult = false;
            // The set descriptor sends the two index bytes and gets one status byte back; the get
            // descriptor returns a 255-byte record.
            SuCDType suCDType_Set = new SuCDType(2, 1, 368, 154);
            SuCDType suCDType_Get = new SuCDType(0, 255, 368, 155);
            try
            {
                // Makes at most five attempts. byteIndex is cloned each time because SuCallDriver
                // overwrites the buffer with the status reply.
                for (int i = 0; i < 5; i++)
                {
                    byte[] byteStatus = (byte[])byteIndex.Clone();
                    if (SuCallDriver(suCDType_Set, ref byteStatus, 2))
                    {
                        // A status of 0 accepts the index, and the loop ends after a single read
                        // whether or not that read is valid.
                        if (byteStatus[0] == 0)
                        {
                            //wait for battery care state changed
                            if (m_ResetEvent.WaitOne(100))
                            {
                                m_ResetEvent.Reset();
                            }
                            // Proceeds after the 100 ms wait whether or not SetEvent fired. A
                            // record counts as valid only if byte 0 is nonzero and bit 7 (0x80) of
                            // byte 2 is clear.
                            if (SuCallDriver(suCDType_Get, ref bytearray, 255) && 0 != bytearray[0] && 0 == (bytearray[2] & 128))
                            {
                                bResult = true;
                            }
                            break;
                        }
                        else
                        {
                            // A nonzero status leads to a read into a scratch buffer, whose data
                            // is discarded before the next attempt. If the set call itself fails,
                            // the loop retries without this read.
                            byte[] byteArrayTemp = new byte[255];
                            SuCallDriver(suCDType_Get, ref byteArrayTemp, 255);
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return bResult;
        }

        /// <summary>
        /// set the state
        /// </summary>
        public void SetEvent()
        {
            // Signals the static event that GetSpecificIndexInfo waits on. A signal raised while
            // nothing waits stays set and releases the next wait at once.
            m_ResetEvent.Set();
        }

        #region advanced
        /// <summary>
        /// Runs initialization for SnCx_EventNotification
        /// </summary>
        public bool EnableSNCXEvents()
        {
            // Calls the bound delegate with no m_bIntialed check, so it throws if the library did
            // not load.
            return m_SuEnableSNCXEvents();

        }

        /// <summary>
        /// Unregisters the Battery Care message procedure
        /// </summary>
        public void UnRegWnd(IntPtr hWnd)
        {
            // Like EnableSNCXEvents, this needs a loaded library; hWnd is passed through
            // unchanged.
            m_SuUnRegWnd(hWnd);
        }

        /// <summary>
        /// Registers the Battery Care message procedure
        /// </summary>
        public bool RegWnd(IntPtr hWnd, uint dwMsgTypeFlags)
        {
            // dwMsgTypeFlags is forwarded as is, and the result comes straight from the native
            // call.
            return m_SuRegWnd(hWnd, dwMsgTypeFlags);
        }
        #endregion

        #region DLL
        /// <summary>
        /// system power status, for powerstatus API.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct SystemPowerStatus
        {
            /// <summary>
            /// AC connect status, 1 for connected, 0 for disconnect
            /// </summary>
            public byte ACLineStatus;
            /// <summary>
            /// the battery flag for battery infomation, such as High, low and critical, see the msdn for detail
            /// </summary>
            public byte BatteryFlag;
            /// <summary>
            /// lefe percent of the battery, value from 0 to 100
            /// </summary>
            public byte BatteryLifePercent;
            /// <summary>
            /// reserved flag
            /// </summary>
            public byte Reserved1;
            /// <summary>
            /// the battery lifetime in second
            /// </summary>
            public ulong BatteryLifeTime;
            /// <summary>
            /// the battery lifetime when full charged, in second
            /// </summary>
            public ulong BatteryFullLifeTime;
        }

        /// <summary>
        /// dll handle function for BravafenUtils.API
        /// search GetProcAddress in msdn for detail
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        /// <summary>
        /// API to free dll
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool FreeLibrary(IntPtr hModule);

        /// <summary>
        /// API to load dll
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(String lpFileName);

        /// <summary>
        /// API to get current system power status
        /// </summary>
        [DllImport("kernel32")]
        private static extern int GetSystemPowerStatus(ref SystemPowerStatus stSystemPowerStatus);

        /// <summary>
        /// IntPtr dll value, for LoadLibrary
        /// </summary>
        private IntPtr m_DllModule = IntPtr.Zero;
        #endregion
    }
}
