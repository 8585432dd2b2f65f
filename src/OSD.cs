namespace TordeVik
{
    /// <summary>
    /// The popups of OsdHelper; each name is the name of its Image in OsdHelper.xaml.
    /// </summary>
    public enum OSD
    {
        PrivacyCameraOn,
        PrivacyCameraOff,
        PrivacyScreenOn,
        PrivacyScreenOff,
        TouchpadOn,
        TouchpadOff,
        WinLock,
        WinUnlock,
        MicMute,
        MicUnmute
    }
}
