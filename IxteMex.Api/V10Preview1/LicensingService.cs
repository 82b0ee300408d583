/*
 * Exposes licence-slot checks to plug-ins across a remoting boundary. AcquireSlot asks the cash
 * server's licence service for a connection and hands that object to the plug-in host. It returns
 * the same object to the caller wrapped in RemotableDisposable. A licence shortfall is rethrown as
 * the API's own InsufficientLicenseException. IsEnabled only checks whether the module has an
 * expiry date.
 */
extern alias IxteMexApiV10Preview1;
using System;
using AdvancedRpcLib;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Framework.Common;
using IxteMex.Api.Ipc;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using InsufficientLicenseException = IxteMexApiV10Preview1::IxteMex.Api.Exceptions.InsufficientLicenseException;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
  internal sealed partial class LicensingService : MarshalByRefObject, ILicensingService
  {
    private static readonly log4net.ILog Log;

    /// <summary>The plug-in asking for licence slots; its name goes into the log.</summary>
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
    /// Returning null gives the remoted object an infinite lease, so it stays reachable for as long
    /// as its AppDomain lives.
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
        var disposable = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
        // The raw slot goes to the host, while the caller only gets the RemotableDisposable
        // wrapper around the same object.
        plugin.AddResource(disposable);
        Log.Debug("The slot has been acquired.");
        return new RemotableDisposable(disposable);
      }
      catch (Brarovo.CashServer.Services.Licensing.InsufficientLicenseException exception)
      {
        Log.Debug(exception.Message);
        // Only the licence-shortfall exception is translated, with its Reason put into the
        // message; any other exception propagates unchanged.
        throw new InsufficientLicenseException(
          "Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, exception.Reason);
      }
    }

    public bool IsEnabled(int moduleId)
    {
      // A module with no expiry date (null) counts as disabled, and any date, past or future,
      // counts as enabled.
      return ServiceFactory.Instance.License.GetModuleExpireDate(moduleId) != null;
    }
  }
}
