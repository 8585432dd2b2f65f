using Microsoft.Win32;

namespace HpseuCommon
{
    /// <summary>
    /// The user's settings under HKEY_CURRENT_USER\Software\HP\Hpseu: each getter reads the
    /// registry and each setter writes it at once.
    /// </summary>
    public static class RegSetting
    {
        private const string KeyPath = @"Software\HP\Hpseu";

        public static bool IsShowPrivacyCameraLogonToast
        {
            get => Read(nameof(IsShowPrivacyCameraLogonToast), true);
            set => Write(nameof(IsShowPrivacyCameraLogonToast), value);
        }

        public static bool AllowShortcutKeyShowSystemInformation
        {
            get => Read(nameof(AllowShortcutKeyShowSystemInformation), true);
            set => Write(nameof(AllowShortcutKeyShowSystemInformation), value);
        }

        public static bool IsHubsKeyApp1Checked
        {
            get => Read(nameof(IsHubsKeyApp1Checked), false);
            set => Write(nameof(IsHubsKeyApp1Checked), value);
        }

        public static bool IsHubsKeyApp2Checked
        {
            get => Read(nameof(IsHubsKeyApp2Checked), false);
            set => Write(nameof(IsHubsKeyApp2Checked), value);
        }

        public static bool IsHubsKeyApp3Checked
        {
            get => Read(nameof(IsHubsKeyApp3Checked), false);
            set => Write(nameof(IsHubsKeyApp3Checked), value);
        }

        public static bool IsHubsKeyApp4Checked
        {
            get => Read(nameof(IsHubsKeyApp4Checked), false);
            set => Write(nameof(IsHubsKeyApp4Checked), value);
        }

        private static bool Read(string name, bool defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyPath))
            {
                return key?.GetValue(name) is int value ? value != 0 : defaultValue;
            }
        }

        private static void Write(string name, bool value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyPath))
            {
                key.SetValue(name, value ? 1 : 0, RegistryValueKind.DWord);
            }
        }
    }
}
