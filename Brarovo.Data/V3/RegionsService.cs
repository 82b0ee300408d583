/*
 * Sends a List of Region values, each wrapped in ByValue, to the remote method updateRegions under
 * "RegionsService" through one RemoteMethodCaller. The same caller serves the CreateCall, callback
 * and Task forms. The remote method returns System.Object, so the callback form takes a
 * parameterless Action.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Brarovo.Data.V3;
using Brarovo.Framework.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3
{
  internal class RegionsService : IRegionsService
  {
    private readonly RemoteMethodCaller updateRegionsCaller; // (regions : System.Collections.Generic.List'1<Brarovo.Framework.Data.ByValue'1<Brarovo.Data.V3.Region>>) : System.Object

    internal RegionsService()
    {
      this.updateRegionsCaller = new RemoteMethodCaller("RegionsService", "updateRegions");
      // The whole list is a single registered argument, so every form sends a one-element array
      // holding the list.
      this.updateRegionsCaller.AddArg("regions", typeof(System.Collections.Generic.List<Brarovo.Framework.Data.ByValue<Region>>));
    }

    public IServiceMethodCall<object> UpdateRegions(System.Collections.Generic.List<Brarovo.Framework.Data.ByValue<Region>> regions)
    {
      return this.updateRegionsCaller.CreateCall<object>(new object[]
      {
        regions
      });
    }

    /// <summary>
    /// The handlers are swapped into CallAsync's order, resultHandler first.
    /// </summary>
    public void UpdateRegions(System.Collections.Generic.List<Brarovo.Framework.Data.ByValue<Region>> regions, AsyncErrorHandler errorHandler, System.Action resultHandler)
    {
      this.updateRegionsCaller.CallAsync(new object[]
      {
        regions
      }, resultHandler, errorHandler, null);
    }

    /// <summary>
    /// requestTimeout defaults to null when omitted and is forwarded as is.
    /// </summary>
    public System.Threading.Tasks.Task<object> UpdateRegions(System.Collections.Generic.List<Brarovo.Framework.Data.ByValue<Region>> regions, object asyncState, System.Nullable<System.TimeSpan> requestTimeout = null)
    {
      return this.updateRegionsCaller.Call<object>(new object[]
      {
        regions
      }, asyncState, requestTimeout);
    }
  }
}
