/*
 * Lets a plugin host acquire license slots and check modules across a remoting boundary,
 * translating licensing-library results and exceptions into API types.
 */
#region Using directives

using System;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Framework.Common;
using IxteMex.Api.Extensions;
using IxteMex.Api.Ipc;

#endregion

namespace IxteMex.Api.V9Preview3 {
  internal sealed class LicensingService : MarshalByRefObject, ILicensingService {
    private static readonly ILog Log;
    private readonly IPluginHost plugin;

    static LicensingService() {
      Log = LogFactory.Instance.GetLogger<OperationServiceInternal>();
    }

    public LicensingService(IPluginHost plugin) {
      if (plugin == null)
        throw new ArgumentNullException("plugin");
      this.plugin = plugin;
    }

    /// <summary>
    /// Returning null gives this remoted object an infinite lease, so it is not collected while a
    /// plugin still holds a proxy.
    /// </summary>
    public override object InitializeLifetimeService() {
      return null;
    }

    public IDisposable AcquireSlot(int moduleId, Guid clientId) {
      try {
        Log.Debug($"Plugin {plugin.Name} is trying to acquire slot for module {moduleId} and client {clientId}...");
        var disposable = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
        // The connection is handed to the plugin host before a remotable wrapper is returned to
        // the caller.
        plugin.AddResource(disposable);
        Log.Debug("The slot has been acquired.");
        return new RemotableDisposable(disposable);
      } catch (InsufficientLicenseException ex) {
        Log.Debug(ex.Message);
        // The library exception is translated into the API's own exception, carrying its Reason in
        // the message.
        throw new Api.Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.",
          moduleId, clientId, ex.Reason);
      }
    }

    public bool IsEnabled(int moduleId) {
      // A module counts as enabled exactly when the license reports an expiry date; null means not
      // enabled.
      return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId) != null;
    }
  }
}
