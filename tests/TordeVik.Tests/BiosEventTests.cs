/*
 * Tests the BIOS event listener and the WMI command call against files in a temporary folder made
 * for each test instance. The constructor writes a one-entry bios.json, points an environment
 * variable at the folder and captures console output, and Dispose undoes all three. Tests append
 * JSON lines to an events file and poll the captured output. Parallel test runs are disabled
 * because the console, environment variables and static settings are shared by the whole process.
 */
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TordeVik.Tests
{
    public class BiosEventTests : IDisposable
    {
        private readonly string biosFolder = Path.Combine(Path.GetTempPath(), "bios-" + Guid.NewGuid());
        private readonly StringWriter console = new StringWriter();
        private readonly TextWriter originalConsole = Console.Out;

        public BiosEventTests()
        {
            Directory.CreateDirectory(biosFolder);
            // The key "1,77" matches the first two arguments of the successful ExecuteWmiCommand
            // call below, and its single byte 255 comes back zero-padded to the requested size of
            // 4.
            File.WriteAllText(Path.Combine(biosFolder, "bios.json"), "{\"1,77\":[255]}");
            Environment.SetEnvironmentVariable("HP_BIOS_STANDIN", biosFolder);
            // Synchronized because the running listener writes output while the test polls the
            // same buffer.
            Console.SetOut(TextWriter.Synchronized(console));
        }

        public void Dispose()
        {
            Console.SetOut(originalConsole);
            Environment.SetEnvironmentVariable("HP_BIOS_STANDIN", null);
            Directory.Delete(biosFolder, true);
        }

        private string WaitForOutput(string expected)
        {
            // Polls up to 50 times at 100 ms, about five seconds in all; on timeout it still
            // returns the output, so the next assertion shows what was seen.
            for (int i = 0; i < 50 && !console.ToString().Contains(expected); i++)
            {
                Thread.Sleep(100);
            }

            return console.ToString();
        }

        /// <summary>
        /// Writes one JSON object per line, with eventData always 0.
        /// </summary>
        private void AppendEvent(int eventId) =>
            File.AppendAllText(Path.Combine(biosFolder, "events"), $"{{\"eventId\":{eventId},\"eventData\":0}}\n");

        [Fact]
        public void AppendedEventsReachTheirHandlers()
        {
            BiosEventListener biosEventListener = TordeVik.StartBiosEventNotification();
            try
            {
                // Waits for this startup message, then pauses another half second before the first
                // event is appended.
                WaitForOutput("UnregisterBiosWmiEventNotificationAsync() returned");
                Thread.Sleep(500);

                AppendEvent(3);
                Assert.Contains("Toast: ", WaitForOutput("Toast: "));
                Assert.Contains(Properties.Resources.SmartAdapterUsbC1, console.ToString());

                AppendEvent(27);
                Assert.Contains("launch AD2F1837.OMENCommandCenter with result", WaitForOutput("launch AD2F1837.OMENCommandCenter"));

                // Records the output length so that only text written after event 4 is checked;
                // the earlier toast would otherwise make the DoesNotContain checks fail.
                int before = console.ToString().Length;
                AppendEvent(4);
                string afterUnhandled = WaitForOutput("{\"eventId\":4").Substring(before);
                Assert.Contains("BIOS event {\"eventId\":4", afterUnhandled);
                Assert.DoesNotContain("Toast: ", afterUnhandled);
                Assert.DoesNotContain("exception", afterUnhandled);
            }
            finally
            {
                biosEventListener.StopAsync();
            }
        }

        [Fact]
        public void BiosCommandGivesReturnBytesOnlyOnSuccess()
        {
            JObject status = TordeVik.ExecuteWmiCommand(1, 77, 0, null, 4);
            Assert.Equal(0, (int)status["returnCode"]);
            Assert.Equal(new byte[] { 255, 0, 0, 0 }, status["returnBytes"].ToObject<byte[]>());

            // Command 78 has no entry in bios.json, so a nonzero return code and no returnBytes
            // are expected.
            JObject unknown = TordeVik.ExecuteWmiCommand(1, 78, 0, null, 4);
            Assert.NotEqual(0, (int)unknown["returnCode"]);
            Assert.Null(unknown["returnBytes"]);
        }
    }
}
