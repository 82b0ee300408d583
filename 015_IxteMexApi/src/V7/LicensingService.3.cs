/*
 * Lets a plug-in acquire licensed connection slots and check module status through the host
 * license service. AcquireSlot gets a slot for the module and client, registers it with the
 * plug-in as a resource, and hands back a remotable disposable wrapper.
 */
extern alias IxteMexApiV7;
using System;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using Brarovo.Framework.Common;
using log4net;

namespace IxteMex.Api.V7
{
	internal sealed partial class LicensingService : MarshalByRefObject, ILicensingService
	{
		private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();

		public LicensingService(IPluginHost plugin)
		{
			if (plugin == null)
				throw new ArgumentNullException(nameof(plugin));

			this.plugin = plugin;
		}

		public override object InitializeLifetimeService()
		{
			// A null lease keeps this remoted object alive rather than expiring.
			return null;
		}

		public IDisposable AcquireSlot(int moduleId, Guid clientId)
		{
			try
			{
				Log.Debug($"Plugin {plugin.Name} is trying to acquire slot for module {moduleId} and client {clientId}...");
				var slot = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
				plugin.AddResource(slot);
				Log.Debug("The slot has been acquired.");
				return new RemotableDisposable(slot);
			}
			catch (Brarovo.CashServer.Services.Licensing.InsufficientLicenseException ex)
			{
				Log.Debug(ex.Message);
				// The host's license exception becomes the API's own type, keeping its reason.
				throw new Api.Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, ex.Reason);
			}
		}

		public bool IsEnabled(int moduleId)
		{
			// A module without an expiry date counts as disabled.
			return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId) != null;
		}
	}
}
