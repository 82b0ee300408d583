/*
 * Gives a plugin access to licence slots and module checks through a remoting object. AcquireSlot
 * asks the cash-server licence service for a connection for a module and client, registers it with
 * the plugin host as a resource, and returns it to the caller wrapped in a RemotableDisposable. A
 * cash-server licence shortage is rethrown as the API's own InsufficientLicenseException.
 * IsEnabled asks the same licence service for the module's expiry date.
 */
extern alias IxteMexApiV10;
using System;
using Brarovo.CashServer.Services;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using Brarovo.Framework.Common;
using log4net;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    sealed class LicensingService: MarshalByRefObject, ILicensingService
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();

        private readonly IPluginHost plugin;

        public LicensingService(IPluginHost plugin)
        { 
            // The plugin is needed by every AcquireSlot call for logging and resource
            // registration, so a null one is rejected here.
            if (plugin == null)
                throw new ArgumentNullException("plugin");
                
            this.plugin = plugin; 
        }

        public override object InitializeLifetimeService()
        {
            // Returning null gives this remoting object an infinite lease, so it stays connected
            // for as long as the plugin holds the proxy.
            return null; 
        }

        #region ILicensingService Members

        public IDisposable AcquireSlot( int moduleId, Guid clientId )
        {
            try
            {
                Log.Debug( string.Format( "Plugin {0} is trying to acquire slot for module {1} and client {2}...",
                                          plugin.Name, moduleId, clientId ) );

                var slot = ServiceFactory.Instance.License.GetPluralConnection( moduleId, clientId );
                // The slot is added to the plugin host's resources before it is wrapped, so the
                // host holds a reference to it as well as the caller.
                plugin.AddResource( slot );

                Log.Debug( "The slot has been acquired." );

                return new RemotableDisposable( slot );
            }
            catch( Brarovo.CashServer.Services.Licensing.InsufficientLicenseException ex )
            {
                Log.Debug( ex.Message );
                // Only the licence-shortage exception is translated, and other failures propagate
                // unchanged. For module 5, the message reads "Cannot acquire slot for module 5 and
                // client <clientId>: <reason>."
                throw new IxteMexApiV10::IxteMex.Api.Exceptions.InsufficientLicenseException( "Cannot acquire slot for module {0} and client {1}: {2}.",
                                                                   moduleId, clientId, ex.Reason );
            }
        }

        public bool IsEnabled( int moduleId )
        {
            // Returns true whenever an expiry date comes back. The date itself is not compared
            // with the current time here.
            return ServiceFactory.Instance.License.GetModuleExpireDate( moduleId ).HasValue;
        }

        #endregion
    }
}
