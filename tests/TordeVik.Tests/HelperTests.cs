/*
 * Unit tests for task handlers and helpers that depend on global state: keyboard shortcut handlers
 * gated by a static settings flag, detection of installed hub apps through the registry,
 * byte-pattern matching for toast notifications, and a mic mute lookup. Tests that change the
 * flag, the registry or Console.Out restore them in finally blocks, so later tests see the
 * defaults.
 */
using System;
using System.IO;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using TordeVik.TaskHandler;
using Utility;
using Xunit;

namespace TordeVik.Tests
{
    public class HelperTests
    {
        /// <summary>
        /// Builds the key notification shape that the handlers read: the Control and Alt flags, the
        /// virtual-key code and the scan code.
        /// </summary>
        private static JObject Key(bool control, bool alt, int vkCode, int scanCode) =>
            new JObject { ["isControlPressed"] = control, ["isAltPressed"] = alt, ["vkCode"] = vkCode, ["scanCode"] = scanCode };

        [Fact]
        public void ShortcutKeyStartsTheProgramOnlyWhileAllowed()
        {
            // This overload takes no scan code, so the handler matches only Control, Alt and
            // virtual key 0x53; /bin/true is a program that exits at once.
            var handler = new KeyNotificationLaunchWin32ProcessTaskHandler(true, true, 0x53, "/bin/true");
            try
            {
                HpseuCommon.RegSetting.AllowShortcutKeyShowSystemInformation = true;
                Assert.True(handler.Run(Key(true, true, 0x53, 31)));
                // Alt is not pressed, so the combination no longer matches.
                Assert.False(handler.Run(Key(true, false, 0x53, 31)));

                HpseuCommon.RegSetting.AllowShortcutKeyShowSystemInformation = false;
                // Same keys as the accepted press, now rejected only because the setting is off.
                Assert.False(handler.Run(Key(true, true, 0x53, 31)));
            }
            finally
            {
                // Restores the flag, which is static and shared with the other tests.
                HpseuCommon.RegSetting.AllowShortcutKeyShowSystemInformation = true;
            }
        }

        [Fact]
        public void ScanCodeHandlerNeedsTheScanCode()
        {
            HpseuCommon.RegSetting.AllowShortcutKeyShowSystemInformation = true;
            // The overload taking 31 also requires that scan code, so 32 must be rejected even
            // though the modifiers and vkCode match.
            var handler = new KeyNotificationLaunchWin32ProcessTaskHandler(true, true, 0x53, 31, "/bin/true");

            Assert.True(handler.Run(Key(true, true, 0x53, 31)));
            Assert.False(handler.Run(Key(true, true, 0x53, 32)));
        }

        [Fact]
        public void HubAppIsInstalledWhileItsPackageIsInTheRepository()
        {
            const string packages = @"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\Repository\Packages";
            const string fullName = "AD2F1837.myHP_1.0.0.0_x64__v10z8vjag6ke6";
            // A package key with an App subkey under the current user's package repository is what
            // the detection finds here.
            Registry.CurrentUser.CreateSubKey(packages + @"\" + fullName + @"\App").Dispose();
            try
            {
                Assert.True(AppCenter.IsAppInstalled(AppCenter.HubAppNames.MyHP));
                Assert.False(AppCenter.IsAppInstalled(AppCenter.HubAppNames.Parthenon));
            }
            finally
            {
                // Deletes only the package key created above; the check that follows shows
                // detection turns false once the key is gone.
                Registry.CurrentUser.DeleteSubKeyTree(packages + @"\" + fullName);
            }

            Assert.False(AppCenter.IsAppInstalled(AppCenter.HubAppNames.MyHP));
        }

        [Fact]
        public void ToastPatternIgnoresByte224AndTheToastCarriesItsLaunchArgument()
        {
            // Pattern 5, 224, 1 is compared with returnBytes. 224 matches any byte, so 5, 9, 1
            // passes, 5, 9, 2 fails at the third position, and the trailing 7 beyond the pattern
            // is ignored.
            var handler = new WmiEventNotificationToasterTaskHandler(new byte[] { 5, 224, 1 }, toastContent: "pattern", toastLaunchArg: SysInfoExLaunchArgs.Toast_Dismiss);
            var console = new StringWriter();
            TextWriter originalConsole = Console.Out;
            Console.SetOut(console);
            try
            {
                Assert.True(handler.Run(new JObject { ["returnBytes"] = new JArray(5, 9, 1, 7) }));
                Assert.False(handler.Run(new JObject { ["returnBytes"] = new JArray(5, 9, 2, 7) }));
            }
            finally
            {
                Console.SetOut(originalConsole);
            }

            // The launch argument's enum name appears as a launch attribute in the logged toast.
            Assert.Contains("launch=\"Toast_Dismiss\"", console.ToString());
        }

        [Fact]
        public void MicMuteStateIsUnknownWithoutCoreAudio()
        {
            string stamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.ffff");
            // Sets the shared last mic event time to the same stamp passed to the lookup. Without
            // core audio the lookup is expected to return null, not true or false.
            TordeVik.LastMicEventTime = stamp;

            Assert.Null(MicHelper.IsSupportedMicInMute(stamp));
        }
    }
}
