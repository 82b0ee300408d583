/*
 * Lets a plugin use the cash server's licensing across a remoting boundary. AcquireSlot asks the
 * license service for a connection slot for a module and client, registers that slot with the
 * plugin host, and returns a remotable wrapper around it. IsEnabled only checks whether the module
 * has an expiry date.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;

namespace IxteMex.Api.V7Preview7
{
    using IPluginHost = Ipc.IPluginHost;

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
                throw new ArgumentNullException("plugin");
            }

            this.plugin = plugin;
        }

        /// <summary>
        /// Returning null gives this remoted object an unlimited lease, so its proxy stays valid
        /// for as long as the plugin holds it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public IDisposable AcquireSlot(int moduleId, Guid clientId)
        {
            try
            {
                Log.Debug(String.Format("Plugin {0} is trying to acquire slot for module {1} and client {2}...", plugin.Name, moduleId, clientId));
                IDisposable result = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
                // The raw slot is handed to the host before it is wrapped, so the host also holds
                // a reference to it besides the caller.
                plugin.AddResource(result);
                Log.Debug("The slot has been acquired.");
                return new RemotableDisposable(result);
            }
            catch (Brarovo.CashServer.Services.Licensing.InsufficientLicenseException ex)
            {
                Log.Debug(ex.Message);
                // The license service's exception is turned into the API's own exception type,
                // keeping its reason, so plugins never see the server's type.
                throw new IxteMex.Api.Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, ex.Reason);
            }
        }
        
        public bool IsEnabled(int moduleId)
        {
            // A module counts as enabled whenever any expiry date exists, past or future; only a
            // null date means disabled.
            return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId).HasValue;
        }
    }
}
