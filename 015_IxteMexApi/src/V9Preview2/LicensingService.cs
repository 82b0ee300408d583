/*
 * Gives a plugin, across a remoting boundary, license slot acquisition and module-enabled checks,
 * registering each acquired slot with the plugin host.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Framework.Common;
using IxteMex.Api.Ipc;

namespace IxteMex.Api.V9Preview2 {

	internal sealed class LicensingService : MarshalByRefObject, ILicensingService {

		private readonly IPluginHost plugin;

		public LicensingService(IPluginHost plugin) {
			if (plugin == null)
				throw new ArgumentNullException("plugin");

			this.plugin = plugin;
		}

		/// <summary>
		/// Returning null gives this remoting object a lease that never expires.
		/// </summary>
		public override object InitializeLifetimeService() {
			return null;
		} 

		public IDisposable AcquireSlot(int moduleId, Guid clientId) {
			try {
				Log.Debug(string.Format("Plugin {0} is trying to acquire slot for module {1} and client {2}...", plugin.Name, moduleId, clientId));
				var slot = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
				// The host keeps its own reference to the slot before the caller gets a disposable
				// wrapper.
				plugin.AddResource(slot);
				Log.Debug("The slot has been acquired.");
				return new Extensions.RemotableDisposable(slot);
			}
			catch (InsufficientLicenseException ex) {
				Log.Debug(ex.Message);
				// Only licensing failures are translated into the API's exception; other
				// exceptions propagate unchanged.
				throw new Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, ex.Reason);
			}
		}

		public bool IsEnabled(int moduleId) {
			// Any expiry date counts as enabled, whether or not that date has passed.
			return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId) != null;
		}

		#region Logging

		private static readonly ILogger Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();

		#endregion

	}

}
