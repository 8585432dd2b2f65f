// Stand-in for the Windows toast platform (Windows.UI.Notifications, with
// Windows.Data.Xml.Dom.XmlDocument and Windows.Foundation.TypedEventHandler), which is WinRT and
// can't be reached here. Show writes the toast's XML to the console and keeps the toast; Hide
// removes it and raises Dismissed; Activate, which only the stand-in has, raises Activated as a
// click on a button with those arguments would.
namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.Data.Xml.Dom
{
    public sealed class XmlDocument
    {
        private readonly System.Xml.XmlDocument document = new System.Xml.XmlDocument();

        public void LoadXml(string xml) => document.LoadXml(xml);

        public string GetXml() => document.OuterXml;
    }
}

namespace Windows.UI.Notifications
{
    using System;
    using System.Collections.Generic;
    using Windows.Data.Xml.Dom;
    using Windows.Foundation;

    public sealed class ToastActivatedEventArgs
    {
        public string Arguments { get; internal set; }
    }

    public sealed class ToastDismissedEventArgs
    {
    }

    public sealed class ToastNotification
    {
        public ToastNotification(XmlDocument content)
        {
            Content = content;
        }

        public event TypedEventHandler<ToastNotification, object> Activated;

        public event TypedEventHandler<ToastNotification, ToastDismissedEventArgs> Dismissed;

        public XmlDocument Content { get; }

        public string Tag { get; set; }

        public string Group { get; set; }

        /// <summary>
        /// Only the stand-in has this: raises Activated as a click with these arguments would.
        /// </summary>
        public void Activate(string arguments) => Activated?.Invoke(this, new ToastActivatedEventArgs { Arguments = arguments });

        internal void RaiseDismissed() => Dismissed?.Invoke(this, new ToastDismissedEventArgs());
    }

    public sealed class ToastNotifier
    {
        public void Show(ToastNotification notification)
        {
            ToastNotificationManager.History.Add(notification);
            Console.WriteLine("Toast: " + notification.Content.GetXml());
        }

        public void Hide(ToastNotification notification)
        {
            if (ToastNotificationManager.History.Remove(notification))
            {
                notification.RaiseDismissed();
            }
        }
    }

    public sealed class ToastNotificationHistory
    {
        private readonly List<ToastNotification> shown = new List<ToastNotification>();

        public void RemoveGroup(string group)
        {
            lock (shown)
            {
                shown.RemoveAll(toast => toast.Group == group);
            }
        }

        internal void Add(ToastNotification notification)
        {
            lock (shown)
            {
                shown.Add(notification);
            }
        }

        internal bool Remove(ToastNotification notification)
        {
            lock (shown)
            {
                return shown.Remove(notification);
            }
        }
    }

    public static class ToastNotificationManager
    {
        public static ToastNotificationHistory History { get; } = new ToastNotificationHistory();

        public static ToastNotifier CreateToastNotifier() => new ToastNotifier();
    }
}
