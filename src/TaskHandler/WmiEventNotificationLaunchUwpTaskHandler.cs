/*
 * Launches a UWP app when a WMI event's return bytes match a configured byte pattern. Run compares
 * the event's returnBytes with CommandReturnData, where a pattern byte equal to
 * IgnoreByteArrayReturnElementValue matches any value. On a match it first brings an already
 * running process named ExeName to the foreground, then calls CommonHelper.Launch with UwpName and
 * logs the result.
 */
namespace TordeVik.TaskHandler
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using Consts;
    using Newtonsoft.Json.Linq;
    using UwpLauncher;
    using Utility;

    /// <summary>
    /// WMI event notification launch UWP task handler.
    /// </summary>
    public class WmiEventNotificationLaunchUwpTaskHandler : WmiEventNotificationTaskHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WmiEventNotificationLaunchUwpTaskHandler" /> class.
        /// </summary>
        /// <param name="commandReturnData">WMI command mapping return data</param>
        /// <param name="uwpName">UWP name</param>
        /// <param name="uriString">URI string</param>
        public WmiEventNotificationLaunchUwpTaskHandler(byte[] commandReturnData, string uwpName, string uriString, string exeName = null)
        {
            this.CommandReturnData = commandReturnData;
            this.UwpName = uwpName;
            this.UriString = uriString;
            this.ExeName = exeName;
        }

        /// <summary>
        /// Access UWP name string
        /// </summary>
        private string UwpName { get; set; }

        /// <summary>
        /// Access URI string.
        /// </summary>
        private string UriString { get; set; }

        public string ExeName { get; private set; }

        /// <summary>
        /// Run WMI UWP launch task by JSON object.
        /// </summary>
        /// <param name="obj">JSON object</param>
        /// <returns>Task running or not</returns>
        public override bool Run(JObject obj)
        {
            if (obj != null)
            {
                // The returnBytes array must be at least as long as CommandReturnData, because
                // each pattern index is read from it.
                byte[] returnParameter = obj["returnBytes"].ToObject<byte[]>();

                bool valid = true;
                // Example: pattern {3, 224, 5} matches returnBytes {3, 9, 5, 7}, since index 1
                // holds the ignore value and bytes past the pattern length are never checked; {3,
                // 9, 6} fails at index 2.
                for (int i = 0; i < this.CommandReturnData.Length; ++i)
                {
                    if (this.CommandReturnData[i] != HPsystemEventUtilityConsts.IgnoreByteArrayReturnElementValue && this.CommandReturnData[i] != returnParameter[i])
                    {
                        valid = false;
                        break;
                    }
                }

                if (valid)
                {
                    Process process = null;
                    // Without an ExeName no process lookup is done, so only the launch below runs.
                    if (!string.IsNullOrEmpty(ExeName))
                    {
                        // GetProcessesByName takes the name without an .exe extension, and only
                        // the first match is used.
                        process = Process.GetProcessesByName(ExeName).FirstOrDefault();
                    }

                    if (process != null)
                    {
                        Console.WriteLine("'" + ExeName + "' is running, set active/focus.");
                        WindowHelper.SwitchWindow(process.MainWindowHandle);

                        if (TordeVik.IsDrax && ExeName.Equals("IXVEVO.Omen.OmenCommandCenter", StringComparison.InvariantCultureIgnoreCase))
                        {
                            HpseuSysSettingClientHelper.SendToHpseu("RequestHideDraxNumpadIfOmccOn2ndDisplay");
                            LogHelper.WriteLog(LogHelper.LogType.INFO, "SendToHpseu(RequestHideDraxNumpadIfOmccOn2ndDisplay");
                        }
                    }

                    // The launch runs whether or not a running process was found, and Run returns
                    // true on any match even if Launch reports false.
                    bool ret = CommonHelper.Launch(this.UwpName);
                    LogHelper.WriteLog(LogHelper.LogType.INFO, $"Wmi event > launch {this.UwpName} with result {ret}");

                    return true;
                }
            }

            return false;
        }
    }
}
