extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Licensing;
using IxteMex.Api.Ipc;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;

namespace IxteMex.Api.V6
{
  internal sealed class LicensingService : MarshalByRefObject, ILicensingService
  {
    private static readonly ILog Log = LogFactory.Instance.GetLogger<OperationService>();

    private readonly IPluginHost plugin;

    public LicensingService(IPluginHost plugin)
    {
      if (plugin == null) throw new ArgumentNullException("plugin");
      this.plugin = plugin;
    }

    public override Object InitializeLifetimeService()
    {
      return null;
    }

    public IDisposable AcquireSlot(int moduleId, Guid clientId)
    {
      try
      {
        Log.Debug(String.Format("Plugin {0} is trying to acquire slot for module {1} and client {2}...", plugin.Name, moduleId, clientId));
        IDisposable connection = ServiceFactory.Instance.License.GetPluralConnection(moduleId, clientId);
        plugin.AddResource(connection);
        Log.Debug("The slot has been acquired.");
        return new RemotableDisposable(connection);
      }
      catch (InsufficientLicenseException ex)
      {
        Log.Debug(ex.Message);
        throw new Exceptions.InsufficientLicenseException("Cannot acquire slot for module {0} and client {1}: {2}.", moduleId, clientId, ex.Reason);
      }
    }
  }
}
