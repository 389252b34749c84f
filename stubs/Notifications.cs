// Stand-in for APNS-Sharp (JdSoft.Apple.Apns.Notifications), which no package registry serves.
// It stands in for Apple's push gateway and the device as well: it connects nowhere and loads
// no certificate. QueueNotification does the client's own checks and raises the events.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Script.Serialization;

namespace JdSoft.Apple.Apns.Notifications
{
    public class NotificationService : IDisposable
    {
        public delegate void OnError(object sender, Exception ex);
        public delegate void OnNotificationTooLong(object sender, NotificationLengthException ex);
        public delegate void OnBadDeviceToken(object sender, BadDeviceTokenException ex);
        public delegate void OnNotificationFailed(object sender, Notification failed);
        public delegate void OnNotificationSuccess(object sender, Notification notification);
        public delegate void OnConnecting(object sender);
        public delegate void OnConnected(object sender);
        public delegate void OnDisconnected(object sender);

#pragma warning disable 67 // no gateway: nothing connects or fails to send
        public event OnError Error;
        public event OnNotificationFailed NotificationFailed;
        public event OnConnecting Connecting;
        public event OnConnected Connected;
        public event OnDisconnected Disconnected;
#pragma warning restore 67
        public event OnNotificationTooLong NotificationTooLong;
        public event OnBadDeviceToken BadDeviceToken;
        public event OnNotificationSuccess NotificationSuccess;

        public NotificationService(bool sandbox, string p12File, string p12FilePassword, int connections)
        {
        }

        /// <summary>
        /// This stub stores SendRetries and ReconnectDelay but never reads them, since nothing is
        /// sent. In APNS-Sharp they set how often a failed send is retried and how long to wait
        /// before reconnecting.
        /// </summary>
        public int SendRetries { get; set; }

        public int ReconnectDelay { get; set; }

        public bool QueueNotification(Notification notification)
        {
            if (!Regex.IsMatch(notification.DeviceToken ?? "", "^[0-9a-fA-F]{64}$"))
            {
                BadDeviceToken?.Invoke(this, new BadDeviceTokenException(notification.DeviceToken));
                return false;
            }
            if (Encoding.UTF8.GetByteCount(notification.Payload.ToJson()) > Notification.MaxPayloadSize)
            {
                NotificationTooLong?.Invoke(this, new NotificationLengthException(notification));
                return false;
            }
            NotificationSuccess?.Invoke(this, notification);
            return true;
        }

        // Nothing to close or release: the stand-in holds no connection or worker thread.
        public void Close()
        {
        }

        public void Dispose()
        {
        }
    }

    public class Notification
    {
        public const int MaxPayloadSize = 256;

        public Notification(string deviceToken)
        {
            DeviceToken = deviceToken;
            Payload = new NotificationPayload();
        }

        public string DeviceToken { get; private set; }

        public NotificationPayload Payload { get; private set; }

        public override string ToString()
        {
            return DeviceToken + " " + Payload.ToJson();
        }
    }

    public class NotificationPayload
    {
        public NotificationPayload()
        {
            Alert = new NotificationAlert();
        }

        public NotificationAlert Alert { get; private set; }

        public string Sound { get; set; }

        public int? Badge { get; set; }

        public string ToJson()
        {
            var aps = new Dictionary<string, object>();
            aps["alert"] = Alert.Body;
            if (Sound != null) aps["sound"] = Sound;
            if (Badge.HasValue) aps["badge"] = Badge.Value;
            return new JavaScriptSerializer().Serialize(new Dictionary<string, object> { { "aps", aps } });
        }
    }

    public class NotificationAlert
    {
        public string Body { get; set; }
    }

    public class BadDeviceTokenException : Exception
    {
        public BadDeviceTokenException(string deviceToken)
            : base("Bad device token: " + deviceToken)
        {
        }
    }

    public class NotificationLengthException : Exception
    {
        public NotificationLengthException(Notification notification)
            : base("Payload over " + Notification.MaxPayloadSize + " bytes: " + notification)
        {
            Notification = notification;
        }

        public Notification Notification { get; private set; }
    }
}
