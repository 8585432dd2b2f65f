using Microsoft.Win32;

namespace HpseuCommon
{
    /// <summary>
    /// System information that Windows keeps in the registry.
    /// </summary>
    public static class HpSystemInfoWin32
    {
        /// <summary>
        /// The SMBIOS baseboard product (the board id, e.g. 8A6E); empty when absent.
        /// </summary>
        public static string BaseBoardProduct =>
            Registry.GetValue(@"HKEY_LOCAL_MACHINE\HARDWARE\DESCRIPTION\System\BIOS", "BaseBoardProduct", null) as string ?? string.Empty;
    }
}
