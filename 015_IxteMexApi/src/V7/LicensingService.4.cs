/*
 * Exposes licensing checks to a plugin over a remoting boundary. AcquireSlot takes a connection
 * slot from the shared license service, registers it with the plugin and returns a remotable
 * wrapper. License shortfalls are rethrown as the API's own exception. IsEnabled reports whether a
 * module has an expiry date.
 */
extern alias IxteMexApiV7;
using System;
using Brarovo.CashServer.Services;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;

namespace IxteMex.Api.V7 {
	internal sealed class LicensingService : MarshalByRefObject, ILicensingService {
		private static readonly log4net.ILog Log =
			Brarovo.Framework.Common.ILoggingFactoryExtensions.GetLogger<OperationService>( Brarovo.Framework.Common.LogFactory.Instance );

		private readonly IPluginHost plugin;

		public LicensingService( IPluginHost plugin )
		{
			if( plugin == null )
				throw new ArgumentNullException( "plugin" );

			this.plugin = plugin;
		}

		/// <summary>
		/// Returning null gives this remoted object an unlimited lease, so its proxy does not
		/// expire.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public IDisposable AcquireSlot(int moduleId, Guid clientId) {
			try {
				Log.Debug(string.Format("Plugin {0} is trying to acquire slot for module {1} and client {2}...", plugin.Name, moduleId, clientId));
				var result = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
				plugin.AddResource(result);
				Log.Debug("The slot has been acquired.");
				return new RemotableDisposable(result);
			} catch(Brarovo.CashServer.Services.Licensing.InsufficientLicenseException e) {
				Log.Debug(e.Message);
				// Callers see only the API's exception type, carrying the module, client and
				// server-supplied reason.
				throw new InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, e.Reason);
			}
		}

		public bool IsEnabled(int moduleId) {
			// Any non-null expiry date counts as enabled, even one already past.
			return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId) != null;
		}
	}
}
