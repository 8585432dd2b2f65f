using System;
using System.IO.Pipes;
using System.Text;

namespace Utility
{
    /// <summary>
    /// Sends requests to the system-settings service over its local named pipe.
    /// </summary>
    public static class HpseuSysSettingClientHelper
    {
        private const string PipeName = "HpseuSysSetting";
        private const int ConnectTimeoutMs = 500;

        /// <summary>
        /// Sends the request text; logs when no service answers.
        /// </summary>
        public static void SendToHpseu(string request)
        {
            try
            {
                using (var pipe = new NamedPipeClientStream(".", PipeName, PipeDirection.Out))
                {
                    pipe.Connect(ConnectTimeoutMs);
                    byte[] data = Encoding.UTF8.GetBytes(request);
                    pipe.Write(data, 0, data.Length);
                    pipe.Flush();
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(LogHelper.LogType.WARN, $"SendToHpseu({request}) found no service: {ex.Message}");
            }
        }
    }
}
