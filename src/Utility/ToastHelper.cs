using System;
using Microsoft.Toolkit.Uwp.Notifications;
using Windows.Data.Xml.Dom;
using Windows.Foundation;
using Windows.UI.Notifications;

namespace Utility
{
    /// <summary>
    /// Builds and shows the program's toasts.
    /// </summary>
    public static class ToastHelper
    {
        /// <summary>
        /// Shows a toast.
        /// </summary>
        /// <param name="title">Title, left out when null</param>
        /// <param name="text">Text, left out when null</param>
        /// <param name="buttonContent">Content of the one button made from launchArg, when no buttons are given</param>
        /// <param name="heroImage">Full path of the hero image, left out when null</param>
        /// <param name="launchArg">Launch argument of the toast</param>
        /// <param name="toastTagName">Tag and group of the toast</param>
        /// <param name="doingActivatedCallbackAutoAfterButtonClicked">Whether callbackActivated is called when the toast is activated</param>
        /// <param name="buttons">Buttons of the toast</param>
        /// <param name="callbackActivated">Called when the toast or one of its buttons is clicked</param>
        /// <param name="callbackDismissed">Called when the toast is dismissed</param>
        /// <param name="clearPreviousTag">Remove the earlier toasts of the group first or not</param>
        public static void ShowToast(string title, string text, string buttonContent, string heroImage,
            SysInfoExLaunchArgs launchArg = null, ToastTags toastTagName = ToastTags.Default,
            bool doingActivatedCallbackAutoAfterButtonClicked = false, ToastButton[] buttons = null,
            TypedEventHandler<ToastNotification, object> callbackActivated = null,
            TypedEventHandler<ToastNotification, ToastDismissedEventArgs> callbackDismissed = null,
            bool clearPreviousTag = true)
        {
            try
            {
                var builder = new ToastContentBuilder();
                if (launchArg != null)
                {
                    builder.AddArgument(launchArg.ToString());
                }

                if (title != null)
                {
                    builder.AddText(title);
                }

                if (text != null)
                {
                    builder.AddText(text);
                }

                if (heroImage != null)
                {
                    builder.AddHeroImage(new Uri(heroImage));
                }

                if (buttons != null)
                {
                    foreach (ToastButton button in buttons)
                    {
                        builder.AddButton(button);
                    }
                }
                else if (buttonContent != null && launchArg != null)
                {
                    builder.AddButton(new ToastButton(buttonContent, launchArg.ToString()));
                }

                var content = new XmlDocument();
                content.LoadXml(builder.GetToastContent().GetContent());
                var toast = new ToastNotification(content)
                {
                    Tag = toastTagName.ToString(),
                    Group = toastTagName.ToString()
                };

                if (clearPreviousTag)
                {
                    ToastNotificationManager.History.RemoveGroup(toast.Group);
                }

                if (doingActivatedCallbackAutoAfterButtonClicked && callbackActivated != null)
                {
                    toast.Activated += callbackActivated;
                }

                if (callbackDismissed != null)
                {
                    toast.Dismissed += callbackDismissed;
                }

                ToastNotificationManager.CreateToastNotifier().Show(toast);
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog(LogHelper.LogType.ERROR, "ShowToast with exception: " + ex);
            }
        }
    }
}
