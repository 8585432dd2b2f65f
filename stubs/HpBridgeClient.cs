// Stand-in for Hp.Bridge.Client, the firmware bridge SDK that reaches the BIOS over WMI (a device).
// The BIOS is a folder named by the environment variable HP_BIOS_STANDIN: bios.json maps
// "command,commandType" to the bytes the BIOS holds, and each line appended to the file events,
// {"eventId":26,"eventData":0}, is one BIOS event for the open registration.
namespace Hp.Bridge.Client
{
    /// <summary>
    /// Receives one BIOS event as JSON text.
    /// </summary>
    public delegate void RpcProgressCallback(string data);
}

namespace Hp.Bridge.Client.SDKs.WMISDK.Enums
{
    public enum WMIServiceErrors
    {
        Success = 0,
        InternalError,
        CommandNotSupported
    }
}

namespace Hp.Bridge.Client.SDKs.WMISDK
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Hp.Bridge.Client.SDKs.WMISDK.Enums;
    using Newtonsoft.Json;

    public struct RpcClientResult
    {
        public WMIServiceErrors Status { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// The bytes a BIOS command returned.
        /// </summary>
        public byte[] Data { get; set; }

        public override string ToString() => $"Data:{(Data == null ? "none" : string.Join(",", Data))}";
    }

    public static class WMIHelper
    {
        private static readonly object sync = new object();
        private static TaskCompletionSource<RpcClientResult> registration;

        private static string BiosFolder => Environment.GetEnvironmentVariable("HP_BIOS_STANDIN");

        /// <summary>
        /// Runs a BIOS command: input bytes are stored under the command's key, and the stored bytes
        /// are returned cut or zero-padded to the return size.
        /// </summary>
        public static RpcClientResult ExecuteBiosWmiCommand(int command, int commandType, byte[] inputData, int returnSize)
        {
            lock (sync)
            {
                string folder = BiosFolder;
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    return new RpcClientResult { Status = WMIServiceErrors.InternalError, Message = "No BIOS folder" };
                }

                string path = Path.Combine(folder, "bios.json");
                var bios = File.Exists(path)
                    ? JsonConvert.DeserializeObject<Dictionary<string, int[]>>(File.ReadAllText(path)) ?? new Dictionary<string, int[]>()
                    : new Dictionary<string, int[]>();
                string key = $"{command},{commandType}";
                if (inputData != null && inputData.Length > 0)
                {
                    bios[key] = inputData.Select(b => (int)b).ToArray();
                    File.WriteAllText(path, JsonConvert.SerializeObject(bios));
                }

                if (!bios.TryGetValue(key, out int[] stored))
                {
                    return new RpcClientResult { Status = WMIServiceErrors.CommandNotSupported, Message = $"No data for {key}" };
                }

                byte[] data = new byte[returnSize];
                for (int i = 0; i < Math.Min(returnSize, stored.Length); i++)
                {
                    data[i] = (byte)stored[i];
                }

                return new RpcClientResult { Status = WMIServiceErrors.Success, Message = "OK", Data = data };
            }
        }

        /// <summary>
        /// The returned task stays pending while the registration is open; every line appended to
        /// the events file after this call reaches the callback, in order.
        /// </summary>
        public static Task<RpcClientResult> RegisterBiosWmiEventNotificationAsync(RpcProgressCallback callback, int flags)
        {
            lock (sync)
            {
                string folder = BiosFolder;
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                {
                    return Task.FromResult(new RpcClientResult { Status = WMIServiceErrors.InternalError, Message = "No BIOS folder" });
                }

                EndRegistration();
                string path = Path.Combine(folder, "events");
                long position = File.Exists(path) ? new FileInfo(path).Length : 0;
                var current = new TaskCompletionSource<RpcClientResult>(TaskCreationOptions.RunContinuationsAsynchronously);
                registration = current;
                new Thread(() =>
                {
                    while (!current.Task.IsCompleted)
                    {
                        foreach (string line in ReadNewLines(path, ref position))
                        {
                            if (!current.Task.IsCompleted)
                            {
                                callback(line);
                            }
                        }

                        Thread.Sleep(100);
                    }
                })
                { IsBackground = true }.Start();
                return registration.Task;
            }
        }

        public static Task<RpcClientResult> UnregisterBiosWmiEventNotificationAsync(int flags)
        {
            lock (sync)
            {
                EndRegistration();
                return Task.FromResult(new RpcClientResult { Status = WMIServiceErrors.Success, Message = "OK" });
            }
        }

        public static void CloseWMIConnection()
        {
            lock (sync)
            {
                EndRegistration();
            }
        }

        private static List<string> ReadNewLines(string path, ref long position)
        {
            var lines = new List<string>();
            if (!File.Exists(path))
            {
                return lines;
            }

            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(position, SeekOrigin.Begin);
                var reader = new StreamReader(stream);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                    {
                        lines.Add(line.Trim());
                    }
                }

                position = stream.Length;
            }

            return lines;
        }

        private static void EndRegistration()
        {
            registration?.TrySetResult(new RpcClientResult { Status = WMIServiceErrors.Success, Message = "Unregistered" });
            registration = null;
        }
    }
}
