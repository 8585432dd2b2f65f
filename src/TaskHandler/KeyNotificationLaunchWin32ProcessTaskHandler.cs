namespace TordeVik.TaskHandler
{
    using System.Diagnostics;
    using System.IO;

    using HpseuCommon;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Key notification launch Win32 process task handler.
    /// </summary>
    public class KeyNotificationLaunchWin32ProcessTaskHandler : KeyUpEventTaskHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeyNotificationLaunchWin32ProcessTaskHandler" /> class.
        /// </summary>
        /// <param name="controlPressed">Control key pressed or not</param>
        /// <param name="altPressed">Alt key pressed or not</param>
        /// <param name="virtualKeyCode">Virtual key code</param>
        /// <param name="scanCode">Scan code</param>
        /// <param name="processPath">path</param>
        /// <param name="arguments">Arguments</param>
        public KeyNotificationLaunchWin32ProcessTaskHandler(bool controlPressed, bool altPressed, int virtualKeyCode, int scanCode, string processPath, string arguments = "", string exeName = "")
        {
            // This overload sets ScanCode, so Run also needs the scan code in the event to match.
            this.ControlPressed = controlPressed;
            this.AltPressed = altPressed;
            this.VirtualKeyCode = virtualKeyCode;
            this.ScanCode = scanCode;
            this.Win32ProcessPath = processPath;
            this.Win32ProcessArguments = arguments;
            this.ExeName = exeName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyNotificationLaunchWin32ProcessTaskHandler" /> class.
        /// </summary>
        /// <param name="controlPressed">Control key pressed or not</param>
        /// <param name="altPressed">Alt key pressed or not</param>
        /// <param name="virtualKeyCode">Virtual key code</param>
        /// <param name="processPath">path</param>
        /// <param name="arguments">Arguments</param>
        public KeyNotificationLaunchWin32ProcessTaskHandler(bool controlPressed, bool altPressed, int virtualKeyCode, string processPath, string arguments = "", string exeName = "")
        {
            // ScanCode stays null here, so Run matches on the Control and Alt flags and the
            // virtual key code only.
            this.ControlPressed = controlPressed;
            this.AltPressed = altPressed;
            this.VirtualKeyCode = virtualKeyCode;
            this.Win32ProcessPath = processPath;
            this.Win32ProcessArguments = arguments;
            this.ExeName = exeName;
        }

        /// <summary>
        /// path
        /// </summary>
        protected string Win32ProcessPath { get; set; }

        /// <summary>
        /// Arguments
        /// </summary>
        protected string Win32ProcessArguments { get; set; }

        protected string ExeName { get; private set; }

        /// <summary>
        /// Run key notification launch Win32 process task by JSON object
        /// </summary>
        /// <param name="obj">JSON object</param>
        /// <returns>Task running or not</returns>
        public override bool Run(JObject obj)
        {
            if (obj != null)
            {
                // All four fields must be in the event. If one is missing, the indexer returns
                // null and this throws before any matching is done.
                bool controlPressed = obj["isControlPressed"].ToObject<bool>();
                bool altPressed = obj["isAltPressed"].ToObject<bool>();
                int vkCode = obj["vkCode"].ToObject<int>();
                int scanCode = obj["scanCode"].ToObject<int>();

                bool valid = false;
                if (this.ScanCode != null)
                {
                    // The modifiers are always set by the constructors, so a null property cannot
                    // turn one of these comparisons false by itself.
                    if (this.ControlPressed == controlPressed && this.AltPressed == altPressed && this.VirtualKeyCode == vkCode && this.ScanCode == scanCode)
                    {
                        valid = true;
                    }
                }
                else
                {
                    if (this.ControlPressed == controlPressed && this.AltPressed == altPressed && this.VirtualKeyCode == vkCode)
                    {
                        valid = true;
                    }
                }

                // A launch needs three things: a key match, AllowShortcutKeyShowSystemInformation
                // turned on, and the file at the path. If the file is gone, Run returns false
                // instead of failing in Process.Start.
                if (valid && RegSetting.AllowShortcutKeyShowSystemInformation && File.Exists(this.Win32ProcessPath))
                {
                    Process.Start(this.Win32ProcessPath, this.Win32ProcessArguments)?.Dispose();
                    return true;
                }
            }

            // Returns false for a null event, a key mismatch, the setting turned off, or a missing
            // executable.
            return false;
        }
    }
}
