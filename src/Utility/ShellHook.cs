namespace Utility
{
    /// <summary>
    /// Shell hook messages that a window registered with RegisterShellHookWindow receives.
    /// </summary>
    public static class ShellHook
    {
        /// <summary>
        /// The shell event codes carried in wParam, with Windows' numbers.
        /// </summary>
        public enum ShellEvents
        {
            HSHELL_WINDOWDESTROYED = 2,
            HSHELL_WINDOWACTIVATED = 4,
            HSHELL_RUDEAPPACTIVATED = 0x8004
        }
    }
}
