namespace TordeVik.TaskHandler
{
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// WMI event notification task handler.
    /// </summary>
    public abstract class WmiEventNotificationTaskHandler : ITaskHandler<JObject>
    {
        /// <summary>
        /// Run WMI event notification task by JSON object
        /// </summary>
        /// <param name="obj">JSON object</param>
        /// <returns>Task running or not</returns>
        public abstract bool Run(JObject obj);

        /// <summary>
        /// Access WMI command mapping return data
        /// </summary>
        public byte[] CommandReturnData { get; set; }
    }
}
