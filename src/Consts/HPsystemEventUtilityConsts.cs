namespace TordeVik.Consts
{
    /// <summary>
    /// HPsystemEventUtility consts.
    /// </summary>
    public class HPsystemEventUtilityConsts
    {
        /// <summary>
        /// Result return code JSON name.
        /// </summary>
        public const string ResultReturnCodeJsonName = "returnCode";

        /// <summary>
        /// Result return data JSON name.
        /// </summary>
        public const string ResultReturnDataJsonName = "returnData";

        /// <summary>
        /// HSA success.
        /// </summary>
        public const int HsaSuccess = 0;

        /// <summary>
        /// Smart adapter event ID.
        /// </summary>
        public const int SmartAdapterEventId = 3;

        /// <summary>
        /// USB type-C event ID.
        /// </summary>
        public const int UsbTypeCEventId = 131073;

        /// <summary>
        /// Bezel button pressed event ID.
        /// </summary>
        public const int BezelButtonPressedEventId = 4;

        /// <summary>
        /// Privacy panel event ID
        /// </summary>
        public const int PrivacyPanelEventId = 20;

        /// <summary>
        /// Privacy camera event ID.
        /// </summary>
        public const int PrivacyCameraEventId = 26;

        /// <summary>
        /// OMEN customized key event ID.
        /// </summary>
        public const int OmenCustomizedKeyEventId = 27;

        /// <summary>
        /// Ignore byte array return element value.
        /// </summary>
        public const int IgnoreByteArrayReturnElementValue = 224;

        /// <summary>
        /// Read BIOS command.
        /// </summary>
        public const int ReadBiosCommand = 1;

        /// <summary>
        /// USB type-C command.
        /// </summary>
        public const int UsbTypeCCommand = 131083;

        /// <summary>
        /// Get KBC last bezel button command type.
        /// </summary>
        public const int GetKBCLastBezelButtonCommandType = 12;

        /// <summary>
        /// Get bezel button and hot-key table command type.
        /// </summary>
        public const int GetBezelButtonAndHotkeyTableCommandType = 8;

        /// <summary>
        /// Smart adapter command type.
        /// </summary>
        public const int SmartAdapterCommandType = 15;

        /// <summary>
        /// USB type-C command type.
        /// </summary>
        public const int UsbTypeCCommandType = 1;

        /// <summary>
        /// OSD windows key enabled.
        /// </summary>
        public const int OsdWindowsKeyEnabled = 1;

        /// <summary>
        /// OSD windows key disabled.
        /// </summary>
        public const int OsdWindowsKeyDisabled = 0;

        /// <summary>
        /// OSD touchpad enabled.
        /// </summary>
        public const int OsdTouchpadEnabled = 1;

        /// <summary>
        /// OSD touchpad disabled.
        /// </summary>
        public const int OsdTouchpadDisabled = 0;
    }
}
