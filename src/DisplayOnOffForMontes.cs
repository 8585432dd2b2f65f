/*
 * Sends a display on or off command through ExecuteWmiCommand, based on whether the current
 * display topology is external-only. This only happens on boards whose product string matches one
 * of two values. Initilize sets the shared flag, runs one check, and subscribes to
 * display-setting, session, power and modern-standby events. Each handler funnels into
 * DoCheckAndAction, which does nothing until that flag is set, so Initilize must run first.
 */
using Microsoft.Win32;
using System;
using System.CodeDom;
using System.Runtime.CompilerServices;
using System.Threading;
using static TordeVik.TordeVik;

namespace TordeVik
{
    static class DisplayOnOffForMontes
    {
        /// <summary>
        /// Set only by Initilize on a matching board; it gates every DoCheckAndAction call, so
        /// handlers and outside callers are no-ops on any other board.
        /// </summary>
        private static bool isMontes = false;

        /// <summary>
        /// Call this function in the OnStart
        /// </summary>
        internal static void Initilize()
        {
            // Any other board product leaves the class inert: no check runs and no event is
            // subscribed.
            if (HpseuCommon.HpSystemInfoWin32.BaseBoardProduct == "8927" || HpseuCommon.HpSystemInfoWin32.BaseBoardProduct == "8928")
            {
                isMontes = true;

                Utility.LogHelper.WriteLog(Utility.LogHelper.LogType.INFO, "Enable display on/off control for Montes");

                // Applies the current state once at start, before any event has fired.
                DoCheckAndAction();

                // Removing before adding keeps one subscription per handler if Initilize runs more
                // than once.
                SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
                SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

                SystemEvents.SessionSwitch -= SystemEvents_SessionSwitch;
                SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;

                SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
                SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;

                Utility.ModernStandby.ModernStandbyEventHelper.Initial();

                Utility.ModernStandby.ModernStandbyEventHelper.ModernStandbyEventHandler += (s, e) =>
                {
                    Utility.LogHelper.WriteLog(Utility.LogHelper.LogType.INFO, $"ModernStandbyEventHandler '{e}'");

                    if (e == Utility.ModernStandby.ModernStandbyEventCase.S0Resume)
                    {
                        // Blocks the standby callback for two seconds after an S0 resume before
                        // re-checking; other standby cases are only logged.
                        Thread.Sleep(2000);

                        // CallerMemberName inside this lambda resolves to the enclosing member, so
                        // the log reports Initilize as the caller.
                        DoCheckAndAction();
                    }
                };
            }
        }

        static void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            switch (e.Reason)
            {
                case SessionSwitchReason.ConsoleConnect:
                case SessionSwitchReason.SessionLogon:
                case SessionSwitchReason.SessionUnlock:
                    // Only these three reasons trigger a re-check; lock, logoff and disconnect are
                    // ignored.
                    DoCheckAndAction();
                    break;
            }
        }

        static void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            DoCheckAndAction();
        }

        static void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            switch (e.Mode)
            {
                // Suspend and status changes are ignored; only resume re-applies the setting.
                case PowerModes.Resume:
                    DoCheckAndAction();
                    break;
            }
        }


        /// <summary>
        /// According the external display plug status to configure the display on/off.
        /// </summary>
        /// <param name="callerMemberName"></param>
        internal static void DoCheckAndAction([CallerMemberName] string callerMemberName = "")
        {
            if (!isMontes)
            {
                return;
            }

            // Defaults to on, so any topology other than external-only, for example internal,
            // clone or extend, keeps the display on.
            bool isDisplayOn = true;

            try
            {
                if (Utility.DisplayHelper.GetCurrentDisplayTopologyId() == Utility.DisplayHelper.DISPLAYCONFIG_TOPOLOGY_ID.DISPLAYCONFIG_TOPOLOGY_EXTERNAL)
                {
                    isDisplayOn = false;
                }

                Utility.LogHelper.WriteLog(Utility.LogHelper.LogType.INFO, $"Set Montes Display {(isDisplayOn ? "ON" : "OFF")} on {callerMemberName}");
                // The first payload byte is 100 when on and 10 when off; all other arguments are
                // fixed.
                TordeVik.ExecuteWmiCommand(131081, 5, 4, new byte[4] { isDisplayOn ? (byte)100 : (byte)10, 0, 0, 0}, 0);
            }
            catch (Exception ex)
            {
                // Failures from the topology query or the command are logged at INFO and
                // swallowed, so event handlers never see an exception. The logged state is the one
                // reached before the failure: on, unless the topology was already read as
                // external.
                Utility.LogHelper.WriteLog(Utility.LogHelper.LogType.INFO, $"Set Montes Display {(isDisplayOn ? "ON" : "OFF")} on {callerMemberName} with exception: {ex}");
            }
        }
    }
}
