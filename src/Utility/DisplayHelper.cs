using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Utility
{
    /// <summary>
    /// Reads the display topology over the CCD API of user32.
    /// </summary>
    public static class DisplayHelper
    {
        /// <summary>
        /// Display topologies, with Windows' numbers.
        /// </summary>
        public enum DISPLAYCONFIG_TOPOLOGY_ID
        {
            DISPLAYCONFIG_TOPOLOGY_INTERNAL = 1,
            DISPLAYCONFIG_TOPOLOGY_CLONE = 2,
            DISPLAYCONFIG_TOPOLOGY_EXTEND = 4,
            DISPLAYCONFIG_TOPOLOGY_EXTERNAL = 8
        }

        private const uint QDC_DATABASE_CURRENT = 0x00000004;
        // The sizes of DISPLAYCONFIG_PATH_INFO and DISPLAYCONFIG_MODE_INFO, whose contents are not read.
        private const int PathInfoSize = 72;
        private const int ModeInfoSize = 64;

        [DllImport("user32.dll")]
        private static extern int GetDisplayConfigBufferSizes(uint flags, out uint numPathArrayElements, out uint numModeInfoArrayElements);

        [DllImport("user32.dll")]
        private static extern int QueryDisplayConfig(uint flags, ref uint numPathArrayElements, [Out] byte[] pathArray,
            ref uint numModeInfoArrayElements, [Out] byte[] modeInfoArray, out DISPLAYCONFIG_TOPOLOGY_ID currentTopologyId);

        /// <summary>
        /// The topology that the current display configuration uses.
        /// </summary>
        public static DISPLAYCONFIG_TOPOLOGY_ID GetCurrentDisplayTopologyId()
        {
            int error = GetDisplayConfigBufferSizes(QDC_DATABASE_CURRENT, out uint pathCount, out uint modeCount);
            if (error != 0)
            {
                throw new Win32Exception(error);
            }

            error = QueryDisplayConfig(QDC_DATABASE_CURRENT, ref pathCount, new byte[pathCount * PathInfoSize],
                ref modeCount, new byte[modeCount * ModeInfoSize], out DISPLAYCONFIG_TOPOLOGY_ID topologyId);
            if (error != 0)
            {
                throw new Win32Exception(error);
            }

            return topologyId;
        }
    }
}
