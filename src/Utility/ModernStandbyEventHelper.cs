using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Utility.ModernStandby
{
    /// <summary>
    /// What the system did.
    /// </summary>
    public enum ModernStandbyEventCase
    {
        S0Suspend,
        S0Resume
    }

    /// <summary>
    /// Raises an event when the system suspends or resumes, modern standby included.
    /// </summary>
    public static class ModernStandbyEventHelper
    {
        private const uint DEVICE_NOTIFY_CALLBACK = 2;
        private const int PBT_APMSUSPEND = 0x0004;
        private const int PBT_APMRESUMEAUTOMATIC = 0x0012;

        private delegate uint DeviceNotifyCallbackRoutine(IntPtr context, int type, IntPtr setting);

        [StructLayout(LayoutKind.Sequential)]
        private struct DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS
        {
            public DeviceNotifyCallbackRoutine Callback;
            public IntPtr Context;
        }

        [DllImport("powrprof.dll")]
        private static extern uint PowerRegisterSuspendResumeNotification(uint flags, ref DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS recipient, out IntPtr registrationHandle);

        // Kept for the life of the process, so the native side's callback is never collected.
        private static DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS parameters;
        private static IntPtr registrationHandle;

        public static event EventHandler<ModernStandbyEventCase> ModernStandbyEventHandler;

        /// <summary>
        /// Registers for suspend and resume notifications, once.
        /// </summary>
        public static void Initial()
        {
            if (registrationHandle != IntPtr.Zero)
            {
                return;
            }

            parameters = new DEVICE_NOTIFY_SUBSCRIBE_PARAMETERS { Callback = OnPowerNotification };
            uint error = PowerRegisterSuspendResumeNotification(DEVICE_NOTIFY_CALLBACK, ref parameters, out registrationHandle);
            if (error != 0)
            {
                throw new Win32Exception((int)error);
            }
        }

        private static uint OnPowerNotification(IntPtr context, int type, IntPtr setting)
        {
            if (type == PBT_APMSUSPEND)
            {
                ModernStandbyEventHandler?.Invoke(null, ModernStandbyEventCase.S0Suspend);
            }
            else if (type == PBT_APMRESUMEAUTOMATIC)
            {
                ModernStandbyEventHandler?.Invoke(null, ModernStandbyEventCase.S0Resume);
            }

            return 0;
        }
    }
}
