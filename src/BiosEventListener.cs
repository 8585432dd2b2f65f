/*
 * Keeps a BIOS WMI event notification registered with the Hp.Bridge client SDK, re-registering in
 * a loop until stopped. StartAsync and StopAsync share one ManualResetEvent: StartAsync
 * re-registers Callback, waits up to 10 seconds on the event, and repeats; StopAsync signals the
 * event and unregisters. Callback must be set for any registration to happen.
 */
using Hp.Bridge.Client;
using Hp.Bridge.Client.SDKs.WMISDK;
using Hp.Bridge.Client.SDKs.WMISDK.Enums;
using System;
using System.Threading;
using Utility;
using static Utility.LogHelper;

namespace TordeVik
{
    public sealed class BiosEventListener
    {
        /// <summary>
        /// Starts unsignaled; only StopAsync sets it, and once set StartAsync's loop exits at its
        /// next wait.
        /// </summary>
        private ManualResetEvent manualResetEvent = new ManualResetEvent(false);
        public RpcProgressCallback Callback { get; set; }

        /// <summary>
        /// Each pass unregisters, registers Callback, logs a lost connection, closes the WMI
        /// connection, then waits 10 seconds before the next pass; a null Callback just skips to
        /// the wait, so a Callback set later is picked up within 10 seconds.
        /// </summary>
        public async void StartAsync()
        {
            RpcClientResult result = default(RpcClientResult);
            result.Status = WMIServiceErrors.InternalError;
            do
            {
                if (Callback != null)
                {
                    try
                    {

                        System.Console.WriteLine("Try to register event notification");
                        // Unregisters any earlier registration so each pass starts from a single
                        // registration.
                        result = await Hp.Bridge.Client.SDKs.WMISDK.WMIHelper.UnregisterBiosWmiEventNotificationAsync(0);
                        System.Console.WriteLine(string.Format("WMIHelper.UnregisterBiosWmiEventNotificationAsync() returned (Status:'{0}',Message:'{1}',{2}) ", result.Status, result.Message, result.ToString()));
                        result = await Hp.Bridge.Client.SDKs.WMISDK.WMIHelper.RegisterBiosWmiEventNotificationAsync(Callback, 0);
                        System.Console.WriteLine(string.Format("WMIHelper.RegisterBiosWmiEventNotificationAsync() returned (Status:'{0}',Message:'{1}',{2}) ", result.Status, result.Message, result.ToString()));

                        // Reached once the register call returns, which this loop treats as a
                        // dropped connection before retrying.
                        LogHelper.WriteLog(LogType.WARN, "Lost WMI event connection, close and retry");
                        WMIHelper.CloseWMIConnection();
                    }
                    catch (Exception ex)
                    {
                        // Exceptions are logged and swallowed so the loop keeps retrying.
                        LogHelper.WriteLog(LogType.ERROR, "WMIHelper exception: " + ex.ToString());
                    }
                }

            } while (!manualResetEvent.WaitOne(10000));
        }

        public async void StopAsync()
        {
            // Signals before unregistering so StartAsync stops at its next wait instead of
            // starting another registration pass.
            manualResetEvent.Set();
            RpcClientResult result = default(RpcClientResult);
            result.Status = WMIServiceErrors.InternalError;
            try
            {
                result = await Hp.Bridge.Client.SDKs.WMISDK.WMIHelper.UnregisterBiosWmiEventNotificationAsync(0);
                System.Console.WriteLine(string.Format("WMIHelper.UnregisterBiosWmiEventNotificationAsync() returned (Status:'{0}',Message:'{1}',{2}) ", result.Status, result.Message, result.ToString()));
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(LogType.ERROR, "WMIHelper exception: " + ex.ToString());
            }
        }
    }

}
