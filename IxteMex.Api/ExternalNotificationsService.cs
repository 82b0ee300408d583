using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;

using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using IxteMex.Api.Ipc;

namespace IxteMex.Api {
    /// <summary>
    /// Named notifications between plugins: a plugin subscribes to a name and receives the data
    /// that any plugin invokes under it, on this terminal or (through the remote API) on another
    /// terminal of the group.
    /// </summary>
    internal sealed class ExternalNotificationsService {
        private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger<ExternalNotificationsService>();

        private readonly Dictionary<string, Subject<string>> notifications = new Dictionary<string, Subject<string>>();
        private readonly object syncObj = new object();

        private Subject<string> GetNotification(string notificationName) {
            lock (syncObj) {
                if (!notifications.TryGetValue(notificationName, out var notification))
                    notifications.Add(notificationName, notification = new Subject<string>());
                return notification;
            }
        }

        /// <summary>The names of the notifications subscribed to or raised so far.</summary>
        public IReadOnlyList<string> GetAllNotificationsNames() {
            lock (syncObj)
                return notifications.Keys.ToList();
        }

        public IObservable<string> GetExternalNotificationSubscription(string notificationName, IPluginHost plugin) {
            if (notificationName == null)
                throw new ArgumentNullException(nameof(notificationName));
            if (plugin == null)
                throw new ArgumentNullException(nameof(plugin));

            var notification = GetNotification(notificationName);
            return Observable.Defer(() => {
                Log.Debug($"Plugin “{plugin.Name}” subscribed to notification “{notificationName}”");
                return notification;
            });
        }

        /// <summary>
        /// Delivers the data to this terminal's subscribers; a notification raised here (not one
        /// received from another terminal) is also sent to the other terminals.
        /// </summary>
        public void InvokeExternalNotification(string notificationName, string data, string callId, bool remoteInvoke) {
            if (notificationName == null)
                throw new ArgumentNullException(nameof(notificationName));

            Log.Debug($"Invoking notification “{notificationName}” {callId} (remote: {remoteInvoke})");
            if (!remoteInvoke)
                ServiceFactory.Instance.RemoteApi.InvokeExternalNotification(notificationName, data, callId);
            GetNotification(notificationName).OnNext(data);
        }
    }
}
