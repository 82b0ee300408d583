/*
 * Gives plugins licensing checks across a remoting boundary. Each slot comes from the server's
 * license service, is registered with the calling plugin host, and goes back wrapped in a
 * remotable disposable.
 */
extern alias IxteMexApiV9;
using System;
using Brarovo.Framework.Common;
using log4net;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Ipc;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services;

namespace IxteMex.Api.V9
{
	internal sealed class LicensingService : MarshalByRefObject, ILicensingService
	{
		private static readonly ILog Log;

		private readonly IPluginHost plugin;

		static LicensingService()
		{
			Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
		}

		public LicensingService(IPluginHost plugin)
		{
			if (plugin == null)
				throw new ArgumentNullException("plugin");
			
			this.plugin = plugin;
		}
        /// <summary>
        /// Returning null gives the object a lease that never expires, so remote callers keep a
        /// live reference.
        /// </summary>
        public override object InitializeLifetimeService() 
        {
            return null;
        }

        public IDisposable AcquireSlot(int moduleId, Guid clientId)
        {
            try
			{
                Log.Debug(string.Format("Plugin {0} is trying to acquire slot for module {1} and client {2}...", plugin.Name, moduleId, clientId));
				var slot = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
                plugin.AddResource(slot);
				Log.Debug("The slot has been acquired.");
				return new RemotableDisposable(slot);
			}
			catch(Brarovo.CashServer.Services.Licensing.InsufficientLicenseException ex)
			{
				Log.Debug(ex.Message);
				// The server's licensing exception is rethrown as the API's own type and carries
				// the server's reason.
				throw new Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, ex.Reason);
			}
		}

		public bool IsEnabled(int moduleId)
		{
			// A module counts as enabled whenever the license service returns any expiry date for
			// it.
			return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId) != null;
		}
	}
}
