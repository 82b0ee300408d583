/*
 * Lets a plugin take a license slot through a remoting boundary. AcquireSlot asks the cash server
 * license service for a plural connection, registers it with the plugin host and returns a
 * remotable wrapper around it. A license shortfall from that service is logged and rethrown as the
 * API's own exception.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using log4net;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using Brarovo.Framework.Common;
using CashServerServices = Brarovo.CashServer.Services.ServiceFactory;

namespace IxteMex.Api.V6
{
    internal sealed class LicensingService : MarshalByRefObject, ILicensingService
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationService>();

        private readonly IPluginHost plugin;

        public LicensingService(IPluginHost plugin)
        {
            if (plugin == null)
                throw new ArgumentNullException(nameof(plugin));

            this.plugin = plugin;
        }

        /// <summary>
        /// Returning null gives this remoted object no lease, so it does not expire while clients
        /// hold it.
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
                var disposable = CashServerServices.Instance.License.GetPluralConnection(moduleId, clientId);
                // The connection is registered with the plugin host as well as handed back through
                // the wrapper.
                plugin.AddResource(disposable);
                Log.Debug("The slot has been acquired.");
                // The wrapper lets the caller dispose the slot from its side of the remoting
                // boundary.
                return new RemotableDisposable(disposable);
            }
            catch (Brarovo.CashServer.Services.Licensing.InsufficientLicenseException e)
            {
                Log.Debug(e.Message);
                // The licensing service's reason is carried into the message so callers can see
                // why no slot was available.
                throw new InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, e.Reason);
            }
        }
    }
}
