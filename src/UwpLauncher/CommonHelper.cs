using System;
using System.Diagnostics;
using System.Linq;
using Microsoft.Win32;
using Utility;

namespace UwpLauncher
{
    /// <summary>
    /// The current user's UWP packages, from the AppModel package repository, and their launch.
    /// </summary>
    public static class CommonHelper
    {
        private const string PackagesKeyPath = @"Software\Classes\Local Settings\Software\Microsoft\Windows\CurrentVersion\AppModel\Repository\Packages";

        /// <summary>
        /// Whether the current user has a package of that name.
        /// </summary>
        /// <param name="packageName">Package name, e.g. AD2F1837.HPPrivacySettings</param>
        public static bool IsInstalled(string packageName) => FindPackageFullName(packageName) != null;

        /// <summary>
        /// Starts the package's app through the shell.
        /// </summary>
        /// <param name="packageName">Package name, e.g. AD2F1837.HPPrivacySettings</param>
        /// <returns>false when the package is not installed or the start fails</returns>
        public static bool Launch(string packageName)
        {
            try
            {
                string fullName = FindPackageFullName(packageName);
                if (fullName == null)
                {
                    LogHelper.WriteLog(LogHelper.LogType.WARN, $"{packageName} is not installed");
                    return false;
                }

                string appId;
                using (RegistryKey packageKey = Registry.CurrentUser.OpenSubKey(PackagesKeyPath + @"\" + fullName))
                {
                    appId = packageKey.GetSubKeyNames().FirstOrDefault();
                }

                if (appId == null)
                {
                    LogHelper.WriteLog(LogHelper.LogType.WARN, $"{fullName} has no app");
                    return false;
                }

                // A full name is <name>_<version>_<architecture>_<resource id>_<publisher id>.
                string familyName = packageName + "_" + fullName.Split('_').Last();
                Process.Start("explorer.exe", $@"shell:AppsFolder\{familyName}!{appId}");
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(LogHelper.LogType.ERROR, $"Launch {packageName} with exception: {ex.Message}");
                return false;
            }
        }

        private static string FindPackageFullName(string packageName)
        {
            using (RegistryKey packagesKey = Registry.CurrentUser.OpenSubKey(PackagesKeyPath))
            {
                return packagesKey?.GetSubKeyNames().FirstOrDefault(
                    fullName => fullName.Split('_')[0].Equals(packageName, StringComparison.OrdinalIgnoreCase));
            }
        }
    }
}
