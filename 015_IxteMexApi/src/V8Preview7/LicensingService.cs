/*
 * Gives a plugin access to licensing from across a remoting boundary, backed by the cash server's
 * license service. AcquireSlot gets a connection permit, registers it with the plugin host as a
 * resource, and returns it wrapped in a remotable disposable. IsEnabled only checks whether the
 * module has an expiry date.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;

namespace IxteMex.Api.V8Preview7
{
    internal sealed class LicensingService : MarshalByRefObject, ILicensingService
    {
        private static readonly log4net.ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();

        private readonly IPluginHost plugin;

        public LicensingService(IPluginHost plugin)
        {
            // Reject a null host up front, since every acquired permit is later added to it.
            if (plugin == null)
            {
                throw new ArgumentNullException("plugin");
            }
            this.plugin = plugin;
        }

        public override object InitializeLifetimeService()
        {
            // A null lease gives this remoted object an unlimited lifetime, so the plugin's proxy
            // does not expire while idle.
            return null;
        }

        public IDisposable AcquireSlot(int moduleId, Guid clientId)
        {
            try
            {
                Log.Debug(String.Format("Plugin {0} is trying to acquire slot for module {1} and client {2}...", plugin.Name, moduleId, clientId));
                var permit = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
                plugin.AddResource(permit);
                Log.Debug("The slot has been acquired.");
                return new RemotableDisposable(permit);
            }
            catch (InsufficientLicenseException e)
            {
                Log.Debug(e.Message);
                // Only the server's licensing exception is translated here, with its Reason
                // carried over; any other failure propagates unchanged.
                throw new Api.Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, e.Reason);
            }
        }

        public bool IsEnabled(int moduleId)
        {
            // Any non-null expiry date counts as enabled, even one in the past, because no
            // comparison with the current time is made.
            return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId) != null;
        }
    }
}
