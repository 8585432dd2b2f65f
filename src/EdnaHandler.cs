/*
 * Listens for hotkey presses reported by a native keyboard library and turns them into on-screen
 * displays, on one board type or when a debug tag file exists. IsEdna detects the board once and
 * caches the answer. Start checks that answer and a started flag, so registration happens at most
 * once per process, then StartWatchHotkeyEvent hands a managed callback to the native library.
 * CallBackFunction runs for each press, ignores everything while no user is logged on, and
 * dispatches on the two values it receives.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Utility;
using static TordeVik.TordeVik;

namespace TordeVik
{
    static class EdnaHandler
    {
        /// <summary>
        /// Null until IsEdna is first read; afterwards it holds the cached detection result, so the
        /// board query runs only once.
        /// </summary>
        static bool? _isEdna = null;
        static bool IsStart;
        internal static int lastKeyboardState = 0;
        [DllImport("Ednakb.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern bool RegisterKbEvent(CallbackDelegate callback);
        [DllImport("Ednakb.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        static extern bool UnRegisterKbEvent();
        internal static bool IsEdna
        {
            get
            {
                if (_isEdna is null)
                {
                    try
                    {
                        // Either a matching board product or the tag file at the drive root stores
                        // true in the cache.
                        if (HpseuCommon.HpSystemInfoWin32.BaseBoardProduct == "8A6E" || File.Exists(@"C:\EdnaDebug.tag"))
                        {
                            _isEdna = true;
                        }
                        else
                        {
                            _isEdna = false;
                        }
                    }
                    catch
                    {

                    }
                }
                return (bool)_isEdna;
            }
        }

        internal static void Start()
        {
            // Returns without registering on other boards or when registration has already run.
            if (!IsEdna || IsStart)
            {
                return;
            }

            IsStart = true;

            StartWatchHotkeyEvent();
        }

        internal static void StartWatchHotkeyEvent()
        {
            // Drops any earlier registration before registering again.
            UnRegisterKbEvent();
            callback = new CallbackDelegate(CallBackFunction);   //建立回呼用委派
            RegisterKbEvent(callback);
        }

        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
        delegate void CallbackDelegate(int iStage, int iProgress);
        /// <summary>
        /// Holding the delegate in a static field keeps it reachable by the garbage collector while
        /// native code may still call it.
        /// </summary>
        private static CallbackDelegate callback;

        static void CallBackFunction(int nValue1, int nValue2)
        {
            // Presses arriving while no user is logged on are dropped before anything is logged.
            if (!TordeVik.isLogon)
            {
                return;
            }

            LogHelper.WriteLog(LogHelper.LogType.INFO, $"Edna Press : {nValue1:x}, {nValue2:x}") ;

            switch (nValue1)
            {
                // Only first value 0x05 is handled; other values are only logged.
                case 0x05:
                    switch (nValue2)
                    {
                        case 0xdd:
                            // The timestamp, down to ten-thousandths of a second, doubles as a
                            // token identifying this press.
                            var currentTime = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffff");

                            LastMicEventTime = currentTime;
                            var isMute = MicHelper.IsSupportedMicInMute(currentTime);

                            // If another press overwrote LastMicEventTime while the mute state was
                            // being queried, this older press shows nothing and leaves the OSD to
                            // the newer one. Only an explicit true or false result shows an OSD.
                            if (LastMicEventTime == currentTime)
                            {
                                if (isMute == true)
                                {
                                    LogHelper.WriteLog(LogHelper.LogType.INFO, "Show OSD.MicMute");
                                    OsdHelper.SingleInstance.ShowOnDisplay(OSD.MicMute);
                                }
                                else if (isMute == false)
                                {
                                    LogHelper.WriteLog(LogHelper.LogType.INFO, "Show OSD.MicUnmute");
                                    OsdHelper.SingleInstance.ShowOnDisplay(OSD.MicUnmute);
                                }
                            }
                            break;
                        case 0xde: //Edna dot button short pressed
                            // The null-conditional skips the launcher when no instance exists; the
                            // argument tells ShowOnDisplay whether the press was long.
                            OsdHubsKey.SingleInstance?.ShowOnDisplay(false);
                            LogHelper.WriteLog(LogHelper.LogType.INFO, "Hotkey event to show Hubs Launcher - short pressed");           
                            break;
                        case 0xdf: // Edna dot button long pressed
                            OsdHubsKey.SingleInstance?.ShowOnDisplay(true);
                            LogHelper.WriteLog(LogHelper.LogType.INFO, "Hotkey event to show Hubs Launcher - long pressed");
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }


        }
    }
}
