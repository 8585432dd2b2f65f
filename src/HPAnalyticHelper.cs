/*
 * Provides two independent entry points for the app's analytics features. One opens the privacy
 * settings app, or its Store page when that app is not installed. The other creates a single
 * analytics session per process and asks it for the user's consent. Both catch and log every
 * exception, so callers need no error handling of their own. The session and the last consent
 * result are held in static fields shared across calls.
 */
using HP.Analytics.Consent;
using HP.Analytics.Emitters;
using HP.Analytics.Session;
using System;
using UwpLauncher;
using Utility;

namespace TordeVik
{
	/// <summary>
	/// HP Analytics helper class.
	/// Used to provide methods for open HP privacy settings and init HP analytics session
	/// </summary>
	public static class HPAnalyticHelper
	{
		/// <summary>
		/// User Analytics Session
		/// </summary>
        private static AnalyticsSession _userAnalyticsSession;
        /// <summary>
        /// Analytics Result by HP.Analytics. 
        /// </summary>
        private static AnalyticsResult result;

        /// <summary>
        /// Launch HP Privacy settings by uwp appuserid
        /// 1. AD2F1837.HPPrivacySettings_v220.217.3.0_x64__v10z8vjag6ke6 AD2F1837.HPPrivacySettings
        /// 2. AD2F1837.HPPrivacySettings_0.16.100.0_x64__v10z8vjag6ke6 AD2F1837.HPPrivacySettings
        /// Or go to microsoft store.
        /// </summary>
        public static void LaunchHpPrivacySettings()
        {
            try
            {
                LogHelper.WriteLog(LogHelper.LogType.INFO, "Start");

                // The installed check uses the package family name, so any installed version
                // matches and is launched by that same name.
                if (CommonHelper.IsInstalled("AD2F1837.HPPrivacySettings"))
                {
                    LogHelper.WriteLog(LogHelper.LogType.INFO, "Launch AD2F1837.HPPrivacySettings");
                    CommonHelper.Launch("AD2F1837.HPPrivacySettings");
                }
                else
                {
                    LogHelper.WriteLog(LogHelper.LogType.INFO, "Start " + "ms-windows-store://pdp/?productid=9PBDPVGF6TV3");
                    // The shell opens the Store URI with its registered handler, showing the
                    // listing when the package is missing.
                    System.Diagnostics.Process.Start("ms-windows-store://pdp/?productid=9PBDPVGF6TV3");
                }

                LogHelper.WriteLog(LogHelper.LogType.INFO, "End");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(LogHelper.LogType.ERROR, "Exception: " + ex.Message);
            }
        }
        /// <summary>
        /// Initialize _userAnalyticsSession and query the user consent.
        /// </summary>
        public static void InitAnalyticsSession()
        {
            try
            {
                // A second call returns at once, so consent is queried only after the first
                // successful creation. If the constructor throws, the field stays null and a later
                // call tries again.
                if (_userAnalyticsSession == null)
                {
                    // Each session gets a fresh random GUID and the running assembly's version,
                    // with "User" as the last argument.
                    _userAnalyticsSession = new AnalyticsSession("HPPenControlPlus", System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), DataEmitterType.Spectre, Guid.NewGuid().ToString(), "User");
                }
                else
                {
                    return;
                }

                if (_userAnalyticsSession != null)
                {
                        ConsentObject consentObject;
                        // The consent object itself is discarded; only the result is kept in the
                        // static field and logged.
                        result = _userAnalyticsSession.GetConsent(out consentObject);
                        LogHelper.WriteLog(LogHelper.LogType.INFO, $"GetConsent result : {result}");
                }
                else
                {
                    _userAnalyticsSession = null;

                    LogHelper.WriteLog(LogHelper.LogType.INFO, "_userAnalyticsSession is null");
                }
            }
            catch (Exception ex)
            {
                // The exception is logged at INFO and swallowed, leaving result at its previous
                // value.
                LogHelper.WriteLog(LogHelper.LogType.INFO, $"InitAnalyticsSession exception : {ex}");
            }
        }
    }
}
