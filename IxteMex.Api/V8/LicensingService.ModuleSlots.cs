/*
 * Hands out module license slots to a plugin through a remoting facade and reports whether a
 * module is licensed. A slot is taken from the license service, registered with the plugin host
 * and returned wrapped in a remotable disposable. License shortfalls are rethrown as the API's own
 * exception type.
 */
extern alias IxteMexApiV8;
using System;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
    /// <summary>
    /// Licensing facade.
    /// </summary>
    internal sealed partial class LicensingService : MarshalByRefObject, ILicensingService
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();

        private readonly IPluginHost plugin;

        /// <summary>
        /// Rejecting a null host up front lets the other methods use the plugin field without
        /// checks.
        /// </summary>
        public LicensingService(IPluginHost plugin)
        {
            if (plugin == null)
            {
                throw new ArgumentNullException("plugin");
            }

            this.plugin = plugin;
        }

        /// <summary>
        /// A null lease gives this remoting object an unlimited lifetime, so a client's proxy does
        /// not expire after the default lease time.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public IDisposable AcquireSlot(int moduleId, Guid clientId)
        {
            try
            {
                Log.Debug(string.Format("Plugin {0} is trying to acquire slot for module {1} and client {2}...", plugin.Name, moduleId, clientId));
                var releaser = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
                plugin.AddResource(releaser);

                Log.Debug("The slot has been acquired.");

                return new RemotableDisposable(releaser);
            }
            catch (InsufficientLicenseException exception)
            {
                Log.Debug(exception.Message);
                // The message is only logged at debug level, and the caller gets the API exception
                // carrying the module, client and reason.
                throw new Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, exception.Reason);
            }
        }

        public bool IsEnabled(int moduleId)
        {
            // A module counts as enabled only when the license service returns an expiry date; a
            // null date means disabled.
            return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId).HasValue;
        }
    }
}
