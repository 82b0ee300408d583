using System;
using System.Diagnostics;
using Brarovo.Framework.Common;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;
using BllLicenseManager = Brarovo.CashServer.Services.ServiceFactory;

namespace IxteMex.Api.V10
{
	internal sealed class LicensingService : MarshalByRefObject, ILicensingService
	{
		private readonly IPluginHost plugin;

		public LicensingService(IPluginHost plugin)
		{
			if (plugin == null)
				throw new ArgumentNullException(nameof(plugin));
			this.plugin = plugin;
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		#region ILicensingService members

		public IDisposable AcquireSlot(int moduleId, Guid clientId)
		{
			try
			{
				Log.Debug(string.Format("Plugin {0} is trying to acquire slot for module {1} and client {2}...", plugin.Name, moduleId, clientId));

				var lic = BllLicenseManager.Instance.License.GetPluralConnection(moduleId, clientId);
				plugin.AddResource(lic);

				Log.Debug("The slot has been acquired.");

				return new RemotableDisposable(lic);
			}
			catch (Brarovo.CashServer.Services.Licensing.InsufficientLicenseException ex)
			{
				Log.Debug(ex.Message);
				throw new IxteMex.Api.Exceptions.InsufficientLicenseException(
					"Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, ex.Reason);
			}
		}

		public bool IsEnabled(int moduleId)
		{
			return BllLicenseManager.Instance.License.GetModuleExpireDate(moduleId) != null;
		}

		#endregion

		private static readonly log4net.ILog Log = Brarovo.Framework.Common.LogFactory.Instance.GetLogger<OperationServiceInternal>();
	}
}
