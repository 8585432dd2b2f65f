// Stand-in for HP.Analytics, the analytics (telemetry) SDK and its service. There is no analytics
// service here, so a session never has the user's consent and says so.
namespace HP.Analytics.Emitters
{
    public enum DataEmitterType
    {
        Spectre
    }
}

namespace HP.Analytics.Consent
{
    /// <summary>
    /// The user's consent as the service keeps it.
    /// </summary>
    public class ConsentObject
    {
    }
}

namespace HP.Analytics.Session
{
    using HP.Analytics.Consent;
    using HP.Analytics.Emitters;

    public enum AnalyticsResult
    {
        Success,
        NoConsent
    }

    public class AnalyticsSession
    {
        public AnalyticsSession(string appName, string appVersion, DataEmitterType emitterType, string sessionId, string userType)
        {
        }

        /// <summary>
        /// Always answers "no consent": there is no service to have given it.
        /// </summary>
        public AnalyticsResult GetConsent(out ConsentObject consent)
        {
            consent = null;
            return AnalyticsResult.NoConsent;
        }
    }
}
