/*
 * Lets a plugin reserve a licensed slot for a module and client, and check whether a module is
 * licensed, through the server's licensing service. Each acquired connection is registered with
 * the plugin host and also returned to the caller wrapped for remoting.
 */
extern alias IxteMexApiV8;
using System;
using Brarovo.Framework.Common;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;

namespace IxteMex.Api.V8
{
    /// <summary>
    /// Licensing service implementation.
    /// </summary>
    internal sealed partial class LicensingService : MarshalByRefObject, ILicensingService
    {
        static LicensingService()
        {
            Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
        }

        public LicensingService( IPluginHost plugin )
        {
            if( plugin == null )
                throw new ArgumentNullException( "plugin" );

            this.plugin = plugin;
        }

        /// <summary>
        /// Returning null gives this remoted object an unlimited lease, so a plugin's proxy to it
        /// does not expire while idle.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public IDisposable AcquireSlot(int moduleId, Guid clientId)
        {
            try
            {
                Log.Debug(
                    String.Format(
                        "Plugin {0} is trying to acquire slot for module {1} and client {2}...",
                        plugin.Name,
                        moduleId,
                        clientId));
                IDisposable connection = Brarovo.CashServer.Services.ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
                // The host is given the connection before it is returned, and the caller receives
                // a remotable wrapper rather than the connection itself.
                plugin.AddResource(connection);
                Log.Debug("The slot has been acquired.");
                return new RemotableDisposable(connection);
            }
            catch (Brarovo.CashServer.Services.Licensing.InsufficientLicenseException e)
            {
                Log.Debug(e.Message);
                // Only the server's licensing exception is translated into the API's own type,
                // carrying module, client and reason; any other exception passes through
                // unchanged.
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.InsufficientLicenseException(
                    "Cannot acquire slot for module {0} and client {1}: {2}.",
                    moduleId,
                    clientId,
                    e.Reason);
            }
        }

        public bool IsEnabled(int moduleId)
        {
            // A module counts as enabled when it has any expiry date at all; a null date gives
            // false.
            return Brarovo.CashServer.Services.ServiceFactory.Instance.License.GetModuleExpireDate(moduleId).HasValue;
        }
    }
}
