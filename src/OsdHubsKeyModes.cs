namespace TordeVik
{
    /// <summary>
    /// What the hub-apps launcher shows; flags, so that a converter parameter can mask several.
    /// </summary>
    [System.Flags]
    public enum OsdHubsKeyModes
    {
        Default = 1,
        SmallView = 2,
        Reminder = 4
    }
}
