/*
 * Shows an OSD item when a WMI event's return bytes match CommandReturnData, where pattern bytes
 * equal to IgnoreByteArrayReturnElementValue act as wildcards. Run returns true on any match and
 * false for a null event or a mismatch.
 */
namespace TordeVik.TaskHandler
{
    using System;
    using System.Windows;
    using Consts;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// WMI event notification OSD display task handler.
    /// </summary>
    public class WmiEventNotificationOsdDisplayTaskHandler : WmiEventNotificationTaskHandler
    {
        public WmiEventNotificationOsdDisplayTaskHandler(byte[] commandReturnData, OSD showOsd)
        {
            this.CommandReturnData = commandReturnData;
            ShowOsd = showOsd;
        }

        /// <summary>
        /// The OSD value passed to OsdHelper.SingleInstance.ShowOnDisplay on each match.
        /// </summary>
        protected OSD ShowOsd { get; private set; }

        /// <summary>
        /// Run WMI event notification OSD display task by JSON object
        /// </summary>
        /// <param name="obj">JSON object</param>
        /// <returns>Task running or not</returns>
        public override bool Run(JObject obj)
        {
            if (obj != null)
            {
                byte[] returnParameter = obj["returnBytes"].ToObject<byte[]>();

                bool valid = true;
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
                    // Display errors are caught and written to the console, so Run still returns
                    // true for a matched event even when the OSD could not be shown.
                    try
                    {
                        OsdHelper.SingleInstance.ShowOnDisplay(this.ShowOsd);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("WmiEventNotificationOsdDisplayTaskHandler ex:" + e);
                    }

                    return true;
                }
            }

            return false;
        }
    }
}
