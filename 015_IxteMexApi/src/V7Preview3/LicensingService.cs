/*
 * Gives a plugin access to module licensing across a remoting boundary. Slots come from the cash
 * server's license service, are registered with the host plugin and are returned wrapped as
 * remotable disposables, and license shortfalls are rethrown as the API's own exception.
 */
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using Brarovo.Framework.Common;

using InsufficientLicenseException = Brarovo.CashServer.Services.Licensing.InsufficientLicenseException;

namespace IxteMex.Api.V7Preview3
{
	internal sealed partial class LicensingService : MarshalByRefObject, ILicensingService
	{
		#region Construction

		static LicensingService()
		{
			Log = LogFactory.Instance.GetLogger<OperationService>();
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
		/// Returning null gives the remoting lease no expiry, so the plugin's proxy does not go
		/// stale.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		#endregion

		#region Implementation

		public IDisposable AcquireSlot(int moduleId, Guid clientId)
		{
			try
			{
				Log.DebugFormat("Plugin {0} is trying to acquire slot for module {1} and client {2}...",
					this.plugin.Name, moduleId, clientId);

				IDisposable slot = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);

				// The same slot object is registered with the plugin and also wrapped for the
				// caller.
				this.plugin.AddResource(slot);

				Log.Debug("The slot has been acquired.");

				return new RemotableDisposable(slot);
			}
			catch (InsufficientLicenseException ex)
			{
				Log.Debug(ex.Message);

				throw new IxteMex.Api.Exceptions.InsufficientLicenseException(
					"Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, ex.Reason);
			}
		}

		public bool IsEnabled(int moduleId)
		{
			// Any expiry date, even a past one, counts as enabled; only a missing date means
			// disabled.
			return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId).HasValue;
		}

		#endregion
	}
}
