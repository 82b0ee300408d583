/*
 * Gives a plugin licensing operations through a remoting-capable object. AcquireSlot takes a
 * connection slot for a module and client from the license service, registers that slot with the
 * plugin host as a resource, and returns a disposable wrapper to the caller. IsEnabled checks
 * whether the license returns an expiry date for the module.
 */
using System;

using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Framework.Common;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;

namespace IxteMex.Api.V9Preview1
{
    #region Internal

    /// <summary>
    /// This class implementation of <see cref="ILicensingService"/>.
    /// </summary>
    internal sealed class LicensingService : MarshalByRefObject, ILicensingService
    {
        #region Fields
        private static readonly ILog Log;
        private readonly IPluginHost plugin;
        #endregion

        #region Constructor
        static LicensingService()
        {
            Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
        }

        /// <summary>
        /// Initialize implementation <see cref="LicensingService"/>
        /// </summary>
        /// <param name="plugin"> Plugin </param>
        public LicensingService(IPluginHost plugin)
        {
            // Rejecting a null host here lets AcquireSlot use plugin.Name and plugin.AddResource
            // without further checks.
            if (plugin == null) throw new ArgumentNullException("plugin");
            this.plugin = plugin;
        }
        #endregion

        #region MarshalByRefObject implementation
        /// <summary>
        /// A null lease means the remoting infrastructure never expires this object while clients
        /// hold proxies to it.
        /// </summary>
        public override Object InitializeLifetimeService() { return null; }
        #endregion


        #region Implementation of ILicensingService
        /// <summary>
        /// Acquires slot (lease) for specified module <paramref name="moduleId"/> and client <paramref name="clientId"/>.
        /// </summary>
        public IDisposable AcquireSlot(int moduleId, Guid clientId)
        {
            try
            {
                Log.Debug(string.Format("Plugin {0} is trying to acquire slot for module {1} and client {2}...", plugin.Name, moduleId, clientId));

                var slot = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);

                // The slot is registered with the plugin host before the caller receives its
                // wrapper.
                plugin.AddResource(slot);

                Log.Debug("The slot has been acquired.");

                return new RemotableDisposable(slot);
            }
            catch (InsufficientLicenseException e)
            {
                Log.Debug(e.Message);
                // Only the license shortage is translated into the API's own exception type,
                // carrying the module, client and reason; any other exception passes through
                // unchanged.
                throw new Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, e.Reason);
            }
        }

        /// <summary>
        /// Checks if module <paramref name="moduleId"/> is enabled in the license.
        /// </summary>
        public bool IsEnabled(int moduleId)
        {
            // A module counts as enabled whenever any expiry date comes back; a null result means
            // it is disabled.
            return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId) != null;
        }
        #endregion
    }
    #endregion
}
