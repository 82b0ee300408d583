extern alias IxteMexApiV8;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class LicensingService : MarshalByRefObject, ILicensingService
    {
        static LicensingService()
        {
            Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
        }

#if REPEAT_OF_LicensingService_LicensingService // a repeat: LicensingService.LicensingService is built in LicensingService.ModuleSlots.cs
        public LicensingService(IPluginHost plugin)
        {
            if (plugin == null)
                throw new ArgumentNullException(nameof(plugin));
            
            this.plugin = plugin;
        }
#endif

#if REPEAT_OF_LicensingService_InitializeLifetimeService // a repeat: LicensingService.InitializeLifetimeService is built in LicensingService.ModuleSlots.cs
        /// <summary>
        /// Returning null gives this remoted object an unlimited lease, so the remoting lifetime
        /// manager does not collect it while plugins still hold a proxy.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
#endif

#if REPEAT_OF_LicensingService_AcquireSlot // a repeat: LicensingService.AcquireSlot is built in LicensingService.ModuleSlots.cs
        public IDisposable AcquireSlot(int moduleId, Guid clientId)
        {
            try
            {
                Log.Debug($"Plugin {plugin.Name} is trying to acquire slot for module {moduleId} and client {clientId}...");
                var pluralConnection = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
                // The connection is also registered as a plugin resource, so it is tied to the
                // plugin's resources even if the plugin never disposes the returned handle.
                plugin.AddResource(pluralConnection);
                Log.Debug("The slot has been acquired.");
                
                // The wrapper crosses the remoting boundary, and disposing it on the plugin side
                // releases the slot.
                return new RemotableDisposable(pluralConnection);
            }
            catch (InsufficientLicenseException ex)
            {
                Log.Debug(ex.Message);
                // The server exception is rethrown as the API's own exception type, with the
                // module, client and reason, so the plugin receives a type it knows.
                throw new Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, ex.Reason);
            }
        }
#endif

#if REPEAT_OF_LicensingService_IsEnabled // a repeat: LicensingService.IsEnabled is built in LicensingService.ModuleSlots.cs
        public bool IsEnabled(int moduleId)
        {
            // A module counts as enabled exactly when a license expire date exists for it,
            // whatever that date is.
            return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId) != null;
        }
#endif
    }
}
