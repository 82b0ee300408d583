/*
 * Gives a plugin, across a remoting boundary, licensed connection slots for a module and client,
 * and a check of whether a module has an expiry date.
 */
using System;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Framework.Common;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using IxteMex.Common;

namespace IxteMex.Api.V8Preview5 {
	sealed class LicensingService : MarshalByRefObject, ILicensingService {
		private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();

		private readonly IPluginHost plugin;

		public LicensingService(IPluginHost plugin) {
			if (plugin == null) {
				throw new ArgumentNullException("plugin");
			}
			this.plugin = plugin;
		}

		/// <summary>
		/// Returning null gives the remoted object an infinite lease, so it stays alive while the
		/// plugin holds a proxy.
		/// </summary>
		public override object InitializeLifetimeService() {
			return null;
		}

		public IDisposable AcquireSlot(int moduleId, Guid clientId) {
			try {
				Log.Debug(string.Format("Plugin {0} is trying to acquire slot for module {1} and client {2}...", plugin.Name, moduleId, clientId));

				var slot = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
				// The slot is registered with the plugin host as well as returned to the caller.
				plugin.AddResource(slot);

				Log.Debug("The slot has been acquired.");
				return new RemotableDisposable(slot);
			}
			catch (InsufficientLicenseException e) {
				Log.Debug(e.Message);

				// Rethrown as the API's own exception type, keeping module, client and reason.
				throw new Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, e.Reason);
			}
		}

		public bool IsEnabled(int moduleId) {
			// Enabled means any expiry date exists; null means none.
			return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId) != null;
		}
	}
}
