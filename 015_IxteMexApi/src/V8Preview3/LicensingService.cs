/*
 * Lets a plugin check and use module licensing across a remoting boundary. AcquireSlot asks the
 * license service for a connection tied to a module and client, registers that connection with the
 * host plugin, and returns it wrapped in a remotable disposable. IsEnabled only checks whether the
 * license service knows an expiry date for the module.
 */
namespace IxteMex.Api.V8Preview3
{
    using System;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Licensing;
    using IxteMex.Api.Extensions;
    using IxteMex.Api.Ipc;
    using Brarovo.Framework.Common;

    internal sealed partial class LicensingService : MarshalByRefObject, ILicensingService
    {
        static LicensingService()
        {
            Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
        }

        public LicensingService(IPluginHost plugin)
        {
            if (plugin == null)
            {
                throw new ArgumentNullException(nameof(plugin));
            }
            this.plugin = plugin;
        }

        /// <summary>
        /// Returning null gives this remoted object an infinite lease, so the remoting lease
        /// manager does not disconnect it while a plugin still holds a proxy.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public IDisposable AcquireSlot(int moduleId, Guid clientId)
        {
            try
            {
                Log.Debug($"Plugin {plugin.Name} is trying to acquire slot for module {moduleId} and client {clientId}...");
                var connection = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
                // The connection goes to the plugin host as well as to the caller, so the host
                // holds its own reference next to the returned wrapper.
                plugin.AddResource(connection);
                Log.Debug("The slot has been acquired.");
                return new RemotableDisposable(connection);
            }
            catch (InsufficientLicenseException e)
            {
                Log.Debug(e.Message);
                // The internal license exception becomes the API's exception type and keeps its
                // Reason text. Any other exception propagates unchanged.
                throw new IxteMex.Api.Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, e.Reason);
            }
        }

        public bool IsEnabled(int moduleId)
        {
            // Any non-null expiry date counts as enabled. A null date means the module is reported
            // as disabled.
            return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId) != null;
        }
    }
}
