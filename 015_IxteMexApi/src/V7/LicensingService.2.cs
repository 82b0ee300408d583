/*
 * Exposes licensing to a plugin across a remoting boundary: slot requests go to the server's
 * license service, each acquired slot is registered with the plugin host and returned inside a
 * remotable disposable, and module enablement is read from the license's expiry date. The plugin
 * host given at construction is the only instance state.
 */
extern alias IxteMexApiV7;
using System;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using Brarovo.Framework.Common;
using InsufficientLicenseException = Brarovo.CashServer.Services.Licensing.InsufficientLicenseException;

namespace IxteMex.Api.V7
{
    internal sealed class LicensingService : MarshalByRefObject, ILicensingService
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();

        private readonly IPluginHost plugin;

        public LicensingService(IPluginHost plugin)
        {
            if (plugin == null)
                throw new ArgumentNullException(nameof(plugin));

            this.plugin = plugin;
        }

        #region MarshalByRefObject Members

        public override object InitializeLifetimeService()
        {
            // A null lease lets the remoted object live without expiry, so clients holding it are
            // not cut off by lease timeouts.
            return null;
        }

        #endregion

        #region Implementation of ILicensingService

        public IDisposable AcquireSlot(int moduleId, Guid clientId)
        {
            try
            {
                Log.Debug($"Plugin {this.plugin.Name} is trying to acquire slot for module {moduleId} and client {clientId}...");

                var slot = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
                plugin.AddResource(slot);
                Log.Debug("The slot has been acquired.");

                return new RemotableDisposable(slot);
            }
            catch (InsufficientLicenseException ex)
            {
                Log.Debug(ex.Message);
                // The server-side licensing exception is rethrown as the API's own type, carrying
                // the module, the client and the reason.
                throw new Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, ex.Reason);
            }
        }

        public bool IsEnabled(int moduleId)
        {
            // Any expire date counts as enabled, and whether it lies in the past is not checked
            // here.
            return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId).HasValue;
        }

        #endregion
    }
}
