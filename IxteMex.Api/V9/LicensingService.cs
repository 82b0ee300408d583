/*
 * Exposes licensing checks to a plugin across a remoting boundary, backed by the server's license
 * service. AcquireSlot gets a plural connection for a module and client, registers it with the
 * plugin host and returns it wrapped in a remotable disposable; server-side license failures are
 * rethrown as the API's own InsufficientLicenseException.
 */
extern alias IxteMexApiV9;
using System;
using System.Reactive.Concurrency;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Framework.Common;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using InsufficientLicenseException = IxteMexApiV9::IxteMex.Api.Exceptions.InsufficientLicenseException;

namespace IxteMex.Api.V9
{
	using IxteMexApiV9::IxteMex.Api;
    internal sealed class LicensingService : MarshalByRefObject, ILicensingService
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();

        private readonly IPluginHost plugin;

        public LicensingService(IPluginHost plugin)
        {
            if (plugin == null)
                throw new ArgumentNullException("plugin");

            this.plugin = plugin;
        }

        /// <summary>
        /// Returning null gives this remoted object an infinite lease, so its proxy stays valid for
        /// as long as the plugin holds it.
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

                var pluralConnection = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);

                this.plugin.AddResource(pluralConnection);

                Log.Debug("The slot has been acquired.");

                return new RemotableDisposable(pluralConnection);
            }
            catch (global::Brarovo.CashServer.Services.Licensing.InsufficientLicenseException ex)
            {
                Log.Debug(ex.Message);
                // Only the server exception's Reason is carried over; the original exception is
                // not attached as the inner exception.
                throw new InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, ex.Reason);
            }
        }

        public bool IsEnabled(int moduleId)
        {
            // Any expiry date, past or future, counts as enabled; only a null date yields false.
            return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId) != null;
        }
    }
}
