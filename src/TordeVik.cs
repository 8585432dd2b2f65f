using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Hp.Bridge.Client.SDKs.WMISDK;
using Hp.Bridge.Client.SDKs.WMISDK.Enums;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using TordeVik.Consts;
using TordeVik.TaskHandler;
using Utility;

namespace TordeVik
{
    /// <summary>
    /// The program's start, its BIOS commands, and the task handlers that BIOS events and keys run.
    /// </summary>
    public static class TordeVik
    {
        /// <summary>
        /// Drax board ids (SSIDs). The code names none, so no board is taken for a Drax.
        /// </summary>
        private static readonly List<string> DraxBoardIds = new List<string>();

        private static bool? _isDrax = null;

        /// <summary>
        /// False while the session is locked or logged off.
        /// </summary>
        public static bool isLogon = true;

        /// <summary>
        /// Stamp of the latest mic key event; a mic check for an older stamp gives up.
        /// </summary>
        public static string LastMicEventTime = string.Empty;

        public static KeyboardListener keyboardListener;

        /// <summary>
        /// Task handlers for BIOS events, by event id.
        /// </summary>
        private static readonly Dictionary<int, List<ITaskHandler<JObject>>> WmiEventTaskHandlers = new Dictionary<int, List<ITaskHandler<JObject>>>()
        {
            {
                HPsystemEventUtilityConsts.PrivacyCameraEventId, new List<ITaskHandler<JObject>>()
                {
                    new WmiEventNotificationOsdDisplayTaskHandler(new byte[] { 254 }, OSD.PrivacyCameraOn),
                    new WmiEventNotificationOsdDisplayTaskHandler(new byte[] { 255 }, OSD.PrivacyCameraOff)
                }
            },
            {
                HPsystemEventUtilityConsts.PrivacyPanelEventId, new List<ITaskHandler<JObject>>()
                {
                    new WmiEventNotificationOsdDisplayTaskHandler(new byte[] { 1 }, OSD.PrivacyScreenOn),
                    new WmiEventNotificationOsdDisplayTaskHandler(new byte[] { 0 }, OSD.PrivacyScreenOff)
                }
            },
            {
                HPsystemEventUtilityConsts.SmartAdapterEventId, new List<ITaskHandler<JObject>>()
                {
                    new WmiEventNotificationToasterTaskHandler(new byte[0], toastContent: Properties.Resources.SmartAdapterUsbC1)
                }
            },
            {
                HPsystemEventUtilityConsts.OmenCustomizedKeyEventId, new List<ITaskHandler<JObject>>()
                {
                    new WmiEventNotificationLaunchUwpTaskHandler(new byte[0], "AD2F1837.OMENCommandCenter", "ms-windows-store://pdp/?productid=9NQDW009T0T5", "IXVEVO.Omen.OmenCommandCenter")
                }
            }
        };

        /// <summary>
        /// Task handlers for keys: Ctrl+Alt+S starts Windows' System Information.
        /// </summary>
        private static readonly List<ITaskHandler<JObject>> KeyUpTaskHandlers = new List<ITaskHandler<JObject>>()
        {
            new KeyNotificationLaunchWin32ProcessTaskHandler(true, true, (int)Keys.S, Path.Combine(Environment.SystemDirectory, "msinfo32.exe"))
        };

        /// <summary>
        /// Whether this is a Drax board.
        /// </summary>
        internal static bool IsDrax
        {
            get
            {
                if (_isDrax is null)
                {
                    _isDrax = DraxBoardIds.Contains(HpseuCommon.HpSystemInfoWin32.BaseBoardProduct);
                }

                return (bool)_isDrax;
            }
        }

        [STAThread]
        public static void Main()
        {
            LogHelper.WriteLog(LogHelper.LogType.INFO, "Start");
            StartPart("Session switch events", () => SystemEvents.SessionSwitch += SystemEvents_SessionSwitch);
            StartPart("Keyboard listener", () =>
            {
                keyboardListener = new KeyboardListener();
                keyboardListener.KeyUp += KeyboardListener_KeyUp;
                LogHelper.WriteLog(LogHelper.LogType.INFO, "Keyboard listener started");
            });
            StartPart("WPF windows", ShowWpfWindows);
            StartBiosEventNotification();
            StartPart("Montes display control", DisplayOnOffForMontes.Initilize);
            StartPart("Edna keyboard", EdnaHandler.Start);
            HPAnalyticHelper.InitAnalyticsSession();
            LogHelper.WriteLog(LogHelper.LogType.INFO, "Run the hidden window");
            Application.Run(new Form1());
        }

        /// <summary>
        /// Runs one step of the start; a step whose Windows part is missing logs its failure and the
        /// start goes on.
        /// </summary>
        private static void StartPart(string part, Action start)
        {
            try
            {
                start();
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(LogHelper.LogType.ERROR, $"{part} with exception: {ex.Message}", "Main");
            }
        }

        /// <summary>
        /// Starts the BIOS event subscription; BiosEventListener blocks its thread between passes, so
        /// it runs on a pool thread.
        /// </summary>
        public static BiosEventListener StartBiosEventNotification()
        {
            var biosEventListener = new BiosEventListener() { Callback = OnBiosEvent };
            ThreadPool.QueueUserWorkItem(_ => biosEventListener.StartAsync());
            LogHelper.WriteLog(LogHelper.LogType.INFO, "BIOS event notification started");
            return biosEventListener;
        }

        /// <summary>
        /// Created in a method of their own, so that where WPF can't load, only this call fails.
        /// Their Loaded handlers hide them again.
        /// </summary>
        private static void ShowWpfWindows()
        {
            new OsdHelper().Show();
            new OsdHubsKey().Show();
        }

        /// <summary>
        /// Runs a BIOS command.
        /// </summary>
        /// <returns>returnCode, and on success returnBytes</returns>
        public static JObject ExecuteWmiCommand(int command, int commandType, int inputSize, byte[] inputData, int returnSize)
        {
            byte[] input = null;
            if (inputData != null)
            {
                input = new byte[inputSize];
                Array.Copy(inputData, input, Math.Min(inputSize, inputData.Length));
            }

            RpcClientResult result = WMIHelper.ExecuteBiosWmiCommand(command, commandType, input, returnSize);
            var wmiResult = new JObject { [HPsystemEventUtilityConsts.ResultReturnCodeJsonName] = (int)result.Status };
            if (result.Status == WMIServiceErrors.Success)
            {
                wmiResult["returnBytes"] = JToken.FromObject(result.Data);
            }
            else
            {
                LogHelper.WriteLog(LogHelper.LogType.WARN, $"BIOS command {command},{commandType} returned {result.Status}: {result.Message}");
            }

            return wmiResult;
        }

        /// <summary>
        /// One BIOS event, {"eventId":26,"eventData":0}: runs the handlers of its event id.
        /// </summary>
        private static void OnBiosEvent(string data)
        {
            try
            {
                JObject biosEvent = JObject.Parse(data);
                int eventId = biosEvent["eventId"].ToObject<int>();
                LogHelper.WriteLog(LogHelper.LogType.INFO, "BIOS event " + data);
                if (!WmiEventTaskHandlers.TryGetValue(eventId, out List<ITaskHandler<JObject>> handlers))
                {
                    return;
                }

                var wmiEvent = new JObject();
                if (eventId == HPsystemEventUtilityConsts.PrivacyCameraEventId)
                {
                    wmiEvent["returnBytes"] = ExecuteWmiCommand(HPsystemEventUtilityConsts.ReadBiosCommand, 77, 0, null, 4)["returnBytes"];
                }
                else
                {
                    wmiEvent["returnBytes"] = JToken.FromObject(BitConverter.GetBytes(biosEvent["eventData"].ToObject<int>()));
                }

                RunTaskHandlers(handlers, wmiEvent);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(LogHelper.LogType.ERROR, $"BIOS event {data} with exception: {ex}");
            }
        }

        private static void KeyboardListener_KeyUp(object sender, RawKeyEventArgs args)
        {
            var key = new JObject
            {
                ["isControlPressed"] = (Control.ModifierKeys & Keys.Control) == Keys.Control,
                ["isAltPressed"] = (Control.ModifierKeys & Keys.Alt) == Keys.Alt,
                ["vkCode"] = args.VKCode,
                ["scanCode"] = args.ScanCode
            };
            RunTaskHandlers(KeyUpTaskHandlers, key);
        }

        private static void RunTaskHandlers(List<ITaskHandler<JObject>> handlers, JObject obj)
        {
            foreach (ITaskHandler<JObject> handler in handlers)
            {
                try
                {
                    handler.Run(obj);
                }
                catch (Exception ex)
                {
                    LogHelper.WriteLog(LogHelper.LogType.ERROR, $"{handler.GetType().Name} with exception: {ex}");
                }
            }
        }

        private static void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            switch (e.Reason)
            {
                case SessionSwitchReason.SessionLock:
                case SessionSwitchReason.SessionLogoff:
                    isLogon = false;
                    break;
                case SessionSwitchReason.SessionUnlock:
                case SessionSwitchReason.SessionLogon:
                    isLogon = true;
                    break;
            }
        }
    }
}
