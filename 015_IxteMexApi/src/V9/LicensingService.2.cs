/*
 * Lets plugins use server licensing across a remoting boundary. A plugin asks for a slot on a
 * module for a client, and the server's license service returns a lock that is registered with the
 * plugin host and returned in a remotable wrapper. License shortfalls from the server are rethrown
 * as the API's own exception type. A module counts as enabled when the server reports an expiry
 * date for it.
 */
extern alias IxteMexApiV9;
using System;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using IxteMex.Api.Attributes.JetBrains;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;

namespace IxteMex.Api.V9 {
    internal sealed class LicensingService : MarshalByRefObject, ILicensingService {
        public LicensingService(IPluginHost plugin) {
            if(plugin == null) {
                throw new ArgumentNullException("plugin");
            }
            this.plugin = plugin;
        }

        // lifetime infinity
        public override object InitializeLifetimeService() {
            return null;
        }

        public IDisposable AcquireSlot(int moduleId, Guid clientId) {
            try {
                Log.Debug(string.Format("Plugin {0} is trying to acquire slot for module {1} and client {2}...", plugin.Name, moduleId, clientId));
                IDisposable accessLock = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
                // The raw lock is given to the host before wrapping, so the host gets the same
                // object the wrapper holds.
                plugin.AddResource(accessLock);
                Log.Debug("The slot has been acquired.");
                return new RemotableDisposable(accessLock);
            } catch(Brarovo.CashServer.Services.Licensing.InsufficientLicenseException exception) {
                Log.Debug(exception.Message);
                // The server's message is only logged; the caller sees the module, client and the
                // server's reason.
                throw new InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, exception.Reason);
            }
        }

        public bool IsEnabled(int moduleId) {
            // Any expiry date, past or future, counts as enabled; only a missing date means
            // disabled.
            return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId).HasValue;
        }

        [NotNull]
        private readonly IPluginHost plugin;

        [NotNull]
        private static readonly ILogger Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
    }
}
