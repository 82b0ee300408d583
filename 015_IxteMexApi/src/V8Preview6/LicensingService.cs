/*
 * Exposes licensing to a plugin across a remoting boundary by acquiring module slots from the
 * shared licence service, registering each one with the plugin host and handing back a remotable
 * disposable.
 */
using System;

using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;

using Brarovo.CashServer.Services;

namespace IxteMex.Api.V8Preview6 {
    internal sealed class LicensingService : MarshalByRefObject, ILicensingService {
        private readonly IxteMex.Api.Ipc.IPluginHost plugin;

        public LicensingService(IxteMex.Api.Ipc.IPluginHost plugin) {
            if (plugin == null) throw new ArgumentNullException("plugin");
            this.plugin = plugin;
        }

        /// <summary>
        /// Returning null gives this remoted object an infinite lease, so it is not reclaimed while
        /// the plugin still holds a proxy.
        /// </summary>
        public override object InitializeLifetimeService() { return null; }

        public IDisposable AcquireSlot(int moduleId, Guid clientId) {
            try {
                Log.Debug(String.Format("Plugin {0} is trying to acquire slot for module {1} and client {2}...",
                                        plugin.Name, moduleId, clientId));
                var slot = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
                // The slot is registered with the host before being returned, so the host also
                // holds a reference to it.
                plugin.AddResource(slot);
                Log.Debug("The slot has been acquired.");
                return new RemotableDisposable(slot);
            } catch (Licensing.InsufficientLicenseException ex) {
                Log.Debug(ex.Message);
                throw new IxteMex.Api.Exceptions.InsufficientLicenseException(
                    "Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, ex.Reason);
            }
        }

        /// <summary>
        /// A module counts as enabled whenever any expiry date exists; the date itself is not
        /// compared with the current time.
        /// </summary>
        public bool IsEnabled(int moduleId) { return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId) != null; }

        static readonly ILogger Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
    }
}
