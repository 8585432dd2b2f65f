namespace TordeVik.TaskHandler
{
    using Consts;
    using Microsoft.Toolkit.Uwp.Notifications;
    using Newtonsoft.Json.Linq;
    using Utility;

    /// <summary>
    /// WMI event notification launch Toast notification task handler.
    /// </summary>
    public class WmiEventNotificationToasterTaskHandler : WmiEventNotificationTaskHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WmiEventNotificationToasterTaskHandler" /> class.
        /// </summary>
        /// <param name="commandReturnData">WMI command mapping return data</param>
        /// <param name="toastTitle">Toast title</param>
        /// <param name="toastContent">Toast content</param>
        /// <param name="toastImagePath">Toast image path</param>
        /// <param name="toastLaunchArg">Toast launch argument</param>
        /// <param name="toastTag">Toast tag</param>
        /// <param name="toastClearPreviousTag">Clear previous toast of the tag or not</param>
        public WmiEventNotificationToasterTaskHandler(byte[] commandReturnData, string toastTitle = null, string toastContent = null,
            string toastImagePath = null, SysInfoExLaunchArgs toastLaunchArg = null, ToastTags toastTag = ToastTags.Default, bool toastClearPreviousTag = true)
        {
            // Title, content, image path and launch arg all default to null, so a handler can be
            // built from the return pattern alone.
            this.CommandReturnData = commandReturnData;
            this.ToastTitle = toastTitle;
            this.ToastContent = toastContent;
            this.ToastImagePath = toastImagePath;
            this.ToastLaunchArg = toastLaunchArg;
            this.ToastTag = toastTag;
            this.ToastClearPreviousTag = toastClearPreviousTag;
        }

        /// <summary>
        /// Toast title.
        /// </summary>
        protected string ToastTitle { get; private set; }

        /// <summary>
        /// Toast content.
        /// </summary>
        protected string ToastContent { get; set; }

        /// <summary>
        /// Toast image path.
        /// </summary>
        protected string ToastImagePath { get; set; }

        /// <summary>
        /// Toast launch arg.
        /// </summary>
        protected SysInfoExLaunchArgs ToastLaunchArg { get; private set; }

        /// <summary>
        /// Toast tag.
        /// </summary>
        protected ToastTags ToastTag { get; private set; }

        /// <summary>
        /// Passed to ShowToast as clearPreviousTag. The constructor defaults it to true.
        /// </summary>
        protected bool ToastClearPreviousTag { get; private set; }

        /// <summary>
        /// Run WMI event notification toast notification task
        /// </summary>
        /// <param name="obj">JSON object</param>
        /// <returns>Task running or not</returns>
        public override bool Run(JObject obj)
        {
            if (obj != null)
            {
                byte[] returnParameter = obj["returnBytes"].ToObject<byte[]>();

                bool valid = true;
                // Positional match: a pattern byte of 224 matches any event byte, and event bytes
                // past the pattern are not compared.
                for (int i = 0; i < this.CommandReturnData.Length; ++i)
                {
                    if (this.CommandReturnData[i] != HPsystemEventUtilityConsts.IgnoreByteArrayReturnElementValue && this.CommandReturnData[i] != returnParameter[i])
                    {
                        valid = false;
                        break;
                    }
                }

                if (valid)
                {
                    // The toast carries ToastLaunchArg (do-nothing when none was given), is grouped
                    // under ToastTag, and ToastClearPreviousTag is passed along for that tag.
                    ToastHelper.ShowToast(this.ToastTitle, this.ToastContent, null, this.ToastImagePath, launchArg: this.ToastLaunchArg ?? SysInfoExLaunchArgs.Toast_DoNothing, toastTagName: this.ToastTag, clearPreviousTag: this.ToastClearPreviousTag);

                    // Returns true once the bytes match, whatever the toast call did.
                    return true;
                }
            }

            return false;
        }
    }
}
