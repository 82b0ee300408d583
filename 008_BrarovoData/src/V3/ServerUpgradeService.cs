/*
 * Exposes three remote upgrade operations under the service name "ServerUpgradeService": building
 * a report, which takes no arguments, and two updates. Each operation has one RemoteMethodCaller
 * built in the constructor and shared by a CreateCall form, a callback form and a Task form. The
 * argument arrays follow the AddArg order set in the constructor. Both updates return
 * System.Object remotely, so their callback forms use the non-generic CallAsync with a
 * parameterless Action, while their Task forms still yield Task<object>.
 */
using System.Threading.Tasks;
using Brarovo.Data.V3;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3
{
  internal class ServerUpgradeService : IServerUpgradeService
  {
    private readonly RemoteMethodCaller buildUpgradeReportCaller; // () : Brarovo.Data.V3.ServerUpgradeReport

    private readonly RemoteMethodCaller updateTerminalUpgradeStateCaller; // (state : Brarovo.Data.V3.TerminalUpgradeState) : System.Object

    private readonly RemoteMethodCaller updateUpgradeSettingsCaller; // (state : Brarovo.Framework.Data.ByValue'1<Brarovo.Data.V3.ServerUpgradeState>, settings : Brarovo.Framework.Data.ByValue'1<Brarovo.Data.V3.ServerUpgradeSettings>) : System.Object

    /// <summary>
    /// buildUpgradeReportCaller gets no AddArg calls, which is why all three of its forms pass an
    /// empty object array.
    /// </summary>
    internal ServerUpgradeService()
    {
      this.buildUpgradeReportCaller = new RemoteMethodCaller("ServerUpgradeService", "buildUpgradeReport");
      this.updateTerminalUpgradeStateCaller = new RemoteMethodCaller("ServerUpgradeService", "updateTerminalUpgradeState");
      this.updateTerminalUpgradeStateCaller.AddArg("state", typeof(TerminalUpgradeState));
      this.updateUpgradeSettingsCaller = new RemoteMethodCaller("ServerUpgradeService", "updateUpgradeSettings");
      // Both arguments are wrapped in ByValue. state is registered first and settings second, and
      // every array below keeps that order.
      this.updateUpgradeSettingsCaller.AddArg("state", typeof(Brarovo.Framework.Data.ByValue<ServerUpgradeState>));
      this.updateUpgradeSettingsCaller.AddArg("settings", typeof(Brarovo.Framework.Data.ByValue<ServerUpgradeSettings>));
    }

    public IServiceMethodCall<ServerUpgradeReport> BuildUpgradeReport()
    {
      return this.buildUpgradeReportCaller.CreateCall<ServerUpgradeReport>(new object[0]);
    }

    public IServiceMethodCall<object> UpdateTerminalUpgradeState(TerminalUpgradeState state)
    {
      return this.updateTerminalUpgradeStateCaller.CreateCall<object>(new object[]
      {
        state
      });
    }

    public IServiceMethodCall<object> UpdateUpgradeSettings(Brarovo.Framework.Data.ByValue<ServerUpgradeState> state, Brarovo.Framework.Data.ByValue<ServerUpgradeSettings> settings)
    {
      return this.updateUpgradeSettingsCaller.CreateCall<object>(new object[]
      {
        state,
        settings
      });
    }

    /// <summary>
    /// This uses the generic CallAsync because the report is a value: it is handed to
    /// resultHandler, with the two handlers swapped into CallAsync's order.
    /// </summary>
    public void BuildUpgradeReport(AsyncErrorHandler errorHandler, System.Action<ServerUpgradeReport> resultHandler)
    {
      this.buildUpgradeReportCaller.CallAsync<ServerUpgradeReport>(new object[0], resultHandler, errorHandler, null);
    }

    /// <summary>
    /// The non-generic CallAsync takes a plain Action, so success carries no value to the caller.
    /// errorHandler comes first in the signature but second when forwarded.
    /// </summary>
    public void UpdateTerminalUpgradeState(TerminalUpgradeState state, AsyncErrorHandler errorHandler, System.Action resultHandler)
    {
      this.updateTerminalUpgradeStateCaller.CallAsync(new object[]
      {
        state
      }, resultHandler, errorHandler, null);
    }

    public void UpdateUpgradeSettings(Brarovo.Framework.Data.ByValue<ServerUpgradeState> state, Brarovo.Framework.Data.ByValue<ServerUpgradeSettings> settings, AsyncErrorHandler errorHandler, System.Action resultHandler)
    {
      this.updateUpgradeSettingsCaller.CallAsync(new object[]
      {
        state,
        settings
      }, resultHandler, errorHandler, null);
    }

    public System.Threading.Tasks.Task<ServerUpgradeReport> BuildUpgradeReport(object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.buildUpgradeReportCaller.Call<ServerUpgradeReport>(new object[0], asyncState, requestTimeout);
    }

    /// <summary>
    /// This Task&lt;object&gt; form forwards asyncState unchanged. requestTimeout defaults to null
    /// when omitted.
    /// </summary>
    public System.Threading.Tasks.Task<object> UpdateTerminalUpgradeState(TerminalUpgradeState state, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.updateTerminalUpgradeStateCaller.Call<object>(new object[]
      {
        state
      }, asyncState, requestTimeout);
    }

    /// <summary>
    /// state and settings keep their registered order here too, after which asyncState and the
    /// optional timeout are passed through.
    /// </summary>
    public System.Threading.Tasks.Task<object> UpdateUpgradeSettings(Brarovo.Framework.Data.ByValue<ServerUpgradeState> state, Brarovo.Framework.Data.ByValue<ServerUpgradeSettings> settings, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.updateUpgradeSettingsCaller.Call<object>(new object[]
      {
        state,
        settings
      }, asyncState, requestTimeout);
    }
  }
}
