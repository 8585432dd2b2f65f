/*
 * Finds the built-in capture microphone through the CoreAudio endpoint API and reads its mute
 * state. GetSupportedMic caches the first matching active capture device in micDevice, and
 * IsSupportedMicInMute polls that device until its mute state differs from lastMuteState or the
 * retries run out. Both methods take an event time and return null early when it no longer equals
 * TordeVik.LastMicEventTime. Both catch all exceptions, log them, and return null.
 */
using CoreAudioApi;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Utility;
using static Utility.LogHelper;

namespace TordeVik
{
    public static class MicHelper
    {
        /// <summary>
        /// Together these cap one poll at 10 reads with a 100 ms sleep after each, about one
        /// second.
        /// </summary>
        public const int retryDelayMs = 100;
        public const int maxRetryTimes = 10;

        /// <summary>
        /// Entries are matched as substrings of device property values, so a shorter entry such as
        /// ACP\VEN_1022&amp;DEV_15E2 also matches the longer ids that contain it.
        /// </summary>
        private static List<string> supportedMicId = new List<string>(new string[]
            {
                @"INTELAUDIO\CTLR_DEV_34C8&LINKTYPE_02&DEVTYPE_00&VEN_8086&DEV_AE20",
                @"INTELAUDIO\CTLR_DEV_02C8&LINKTYPE_02&DEVTYPE_01&VEN_8086&DEV_AE20",
                @"INTELAUDIO\CTLR_DEV_34C8&LINKTYPE_02&DEVTYPE_01&VEN_8086&DEV_AE20",
                @"ACP\VEN_1002&DEV_15E2&AFD_0000",
                @"INTELAUDIO\CTLR_DEV_06C8&LINKTYPE_02&DEVTYPE_01&VEN_8086&DEV_AE20",
                @"INTELAUDIO\CTLR_DEV_02C8&LINKTYPE_02&DEVTYPE_00&VEN_8086&DEV_AE20",
                @"INTELAUDIO\CTLR_DEV_06C8&LINKTYPE_02&DEVTYPE_00&VEN_8086&DEV_AE20",
                @"ACP\VEN_1022&DEV_15E2&AFD_0000",
                @"ACP\VEN_1022&DEV_15E2", // AMD C100/C200, the laptop with AMD CPU.
            });

        /// <summary>
        /// Shared across calls; null until a mute state is first returned, and then it holds the
        /// last value returned.
        /// </summary>
        public static bool? lastMuteState = null;
        /// <summary>
        /// Once set, GetSupportedMic returns it without enumerating again; nothing here clears it.
        /// </summary>
        static public MMDevice micDevice = null;

        /// <summary>
        /// Scans every property value of every active capture endpoint, first for a listed id and
        /// then for any INTELAUDIO value containing LINKTYPE_02, returning null when nothing
        /// matches.
        /// </summary>
        static public MMDevice GetSupportedMic(string micEventTime)
        {

            try
            {
                if (micDevice != null)
                {
                    return micDevice;
                }
                MMDeviceEnumerator devEnum = new MMDeviceEnumerator();
                MMDeviceCollection deviceCollection = devEnum.EnumerateAudioEndPoints(EDataFlow.eCapture, EDeviceState.DEVICE_STATE_ACTIVE);


                for (int i = 0; i < deviceCollection.Count; i++)
                {
                    for (int j = 0; j < deviceCollection[i].Properties.Count; j++)
                    {
                        // A changed LastMicEventTime means a newer event has arrived, so this scan
                        // stops and yields null.
                        if (micEventTime != TordeVik.LastMicEventTime)
                        {
                            return null;
                        }
                        // Devices are checked in enumeration order, so the first matching device
                        // wins whatever its entry's position in the list.
                        foreach (string micId in supportedMicId)
                        {
                            string deviceId = deviceCollection[i].Properties.GetValue(j).Value.ToString();
                            if (deviceId.IndexOf(micId) >= 0)
                            {
                                micDevice = deviceCollection[i];
                                LogHelper.WriteLog(LogType.INFO, "Found mic device in list '" + deviceId + "'",
                                    MethodBase.GetCurrentMethod().Name);
                                return micDevice;
                            }
                        }
                    }
                }

                // In this case, report a intel Mic, we should handle it.
                if (micDevice == null)
                {
                    // Fallback for unlisted Intel audio devices; it runs only when the listed ids
                    // matched nothing.
                    for (int i = 0; i < deviceCollection.Count; i++)
                    {
                        for (int j = 0; j < deviceCollection[i].Properties.Count; j++)
                        {
                            if (micEventTime != TordeVik.LastMicEventTime)
                            {
                                return null;
                            }
                            string deviceId = deviceCollection[i].Properties.GetValue(j).Value.ToString();
                            if (deviceId.IndexOf(@"INTELAUDIO") >= 0 && deviceId.IndexOf(@"LINKTYPE_02") >= 0)
                            {
                                micDevice = deviceCollection[i];
                                LogHelper.WriteLog(LogType.INFO, "Found intel mic device '" + deviceId + "'",
                                    MethodBase.GetCurrentMethod().Name);
                                return micDevice;
                            }
                        }
                    }
                }

                LogHelper.WriteLog(LogType.ERROR, "Cannot find mic device", MethodBase.GetCurrentMethod().Name);
                return null;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(LogType.ERROR, "GetSupportedMic ex: " + ex,
                    MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }


        /// <summary>
        /// Returns the mute state of the cached or found mic, or null if no device is found. With
        /// lastMuteState true and Mute reading true every time, all 10 tries run, then true is
        /// returned.
        /// </summary>
        static public bool? IsSupportedMicInMute(string micEventTime)
        {
            try
            {

            MMDevice device = null;
            int currentTimes = 0;

            do
            {
                device = GetSupportedMic(micEventTime);
                if (device != null)
                {
                    // When lastMuteState is null the second test fails, so the first read is
                    // accepted at once.
                    if (device.AudioEndpointVolume.Mute == lastMuteState.GetValueOrDefault() && lastMuteState != null)
                    {
                        System.Console.WriteLine(String.Format("Mute is '{0}' as same as previous state, retrying",
                            device.AudioEndpointVolume.Mute));
                    }
                    else
                    {
                        System.Console.WriteLine(String.Format("Mute is '{0}'", device.AudioEndpointVolume.Mute));
                        break;
                    }

                }
                else
                {
                    System.Console.WriteLine("Mic device is null, retrying");
                }

                ++currentTimes;
                Thread.Sleep(retryDelayMs);

            } while (currentTimes < maxRetryTimes);
            // Reads Mute again to store and return it, even when it never changed during the
            // retries.
            if (device != null)
            {
                lastMuteState = device.AudioEndpointVolume.Mute;
                return lastMuteState;
            }
            else
            {
                System.Console.WriteLine("Cannot find mic device.");
                return null;
            }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(LogType.ERROR, "IsSupportedMicInMute ex: " + ex,
                    MethodBase.GetCurrentMethod().Name);
                return null;
            }
        }
    }
}
