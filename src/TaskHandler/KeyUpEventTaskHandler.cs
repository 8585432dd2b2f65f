/*
 * Abstract base for key-up handlers: each subclass implements Run on a JSON key event, comparing
 * it with these nullable key and modifier values.
 */
namespace TordeVik.TaskHandler
{
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Key-up event task handler.
    /// </summary>
    public abstract class KeyUpEventTaskHandler : ITaskHandler<JObject>
    {
        public abstract bool Run(JObject obj);

        protected bool? ControlPressed { get; set; }

        protected bool? AltPressed { get; set; }

        protected int? VirtualKeyCode { get; set; }

        protected int? ScanCode { get; set; }
    }
}
