namespace Utility
{
    /// <summary>
    /// The launch and button arguments that the program's toasts carry.
    /// </summary>
    public sealed class SysInfoExLaunchArgs
    {
        public static readonly SysInfoExLaunchArgs Toast_DoNothing = new SysInfoExLaunchArgs("Toast_DoNothing");
        public static readonly SysInfoExLaunchArgs Toast_Dismiss = new SysInfoExLaunchArgs("Toast_Dismiss");
        public static readonly SysInfoExLaunchArgs Toast_PrivacyCameraLogonToastDoNotRemindMeAgain = new SysInfoExLaunchArgs("Toast_PrivacyCameraLogonToastDoNotRemindMeAgain");

        private readonly string argument;

        private SysInfoExLaunchArgs(string argument)
        {
            this.argument = argument;
        }

        /// <summary>
        /// The argument text that a toast hands back when it is activated.
        /// </summary>
        public override string ToString() => argument;
    }

    /// <summary>
    /// Tags that group the program's toasts.
    /// </summary>
    public enum ToastTags
    {
        Default,
        Camera
    }
}
