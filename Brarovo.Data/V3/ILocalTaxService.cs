/*
 * Client-side proxy for one remote operation, updateLocalTaxes on "LocalTaxService", which takes
 * three collections in one call: taxes to create or update, wrapped in ByValue, and plain LocalTax
 * collections to delete and to undelete. The constructor registers the three arguments in that
 * order on a single RemoteMethodCaller. The three overloads forward to it as a call object, a
 * callback call or a Task.
 */
namespace Brarovo.Data.V3 {
  using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
  using Brarovo.Framework.Data;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.ServiceModel;
  using System.Threading.Tasks;

  public interface ILocalTaxService {
    IServiceMethodCall<object> UpdateLocalTaxes(ICollection<ByValue<LocalTax>> localTaxesToCreateOrUpdate, ICollection<LocalTax> localTaxesToDelete, ICollection<LocalTax> localTaxesToUnDelete);

    /// <summary> See the Server code documentation of this method. </summary>
    void UpdateLocalTaxes(ICollection<ByValue<LocalTax>> localTaxesToCreateOrUpdate, ICollection<LocalTax> localTaxesToDelete, ICollection<LocalTax> localTaxesToUnDelete, AsyncErrorHandler errorHandler, Action resultHandler);

    Task<object> UpdateLocalTaxes(ICollection<ByValue<LocalTax>> localTaxesToCreateOrUpdate, ICollection<LocalTax> localTaxesToDelete, ICollection<LocalTax> localTaxesToUnDelete, object asyncState, TimeSpan? requestTimeout = null);
  }

  [DebuggerNonUserCode]
  internal class LocalTaxService : ILocalTaxService {
    private readonly RemoteMethodCaller updateLocalTaxesCaller;

    internal LocalTaxService() {
      this.updateLocalTaxesCaller = new RemoteMethodCaller("LocalTaxService", "updateLocalTaxes");
      // Only the create-or-update collection is registered as ICollection<ByValue<LocalTax>>; the
      // delete and undelete collections use bare LocalTax, so the two kinds of collection are not
      // interchangeable here.
      this.updateLocalTaxesCaller.AddArg("localTaxesToCreateOrUpdate", typeof(ICollection<ByValue<LocalTax>>));
      this.updateLocalTaxesCaller.AddArg("localTaxesToDelete", typeof(ICollection<LocalTax>));
      this.updateLocalTaxesCaller.AddArg("localTaxesToUnDelete", typeof(ICollection<LocalTax>));
    }

    public IServiceMethodCall<Object> UpdateLocalTaxes(ICollection<ByValue<LocalTax>> localTaxesToCreateOrUpdate, ICollection<LocalTax> localTaxesToDelete, ICollection<LocalTax> localTaxesToUnDelete) {
      // All three collections go into one argument array in the registered order. Swapping the
      // delete and undelete arguments would still compile, since both have the same type.
      return this.updateLocalTaxesCaller.CreateCall<object>(new object[] { localTaxesToCreateOrUpdate, localTaxesToDelete, localTaxesToUnDelete });
    }

    public void UpdateLocalTaxes(ICollection<ByValue<LocalTax>> localTaxesToCreateOrUpdate, ICollection<LocalTax> localTaxesToDelete, ICollection<LocalTax> localTaxesToUnDelete, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.updateLocalTaxesCaller.CallAsync(new object[] { localTaxesToCreateOrUpdate, localTaxesToDelete, localTaxesToUnDelete }, resultHandler, errorHandler, deserializationContext: null);
    }

    public Task<object> UpdateLocalTaxes(ICollection<ByValue<LocalTax>> localTaxesToCreateOrUpdate, ICollection<LocalTax> localTaxesToDelete, ICollection<LocalTax> localTaxesToUnDelete, object asyncState, TimeSpan? requestTimeout = null) {
      return this.updateLocalTaxesCaller.Call<object>(new object[] { localTaxesToCreateOrUpdate, localTaxesToDelete, localTaxesToUnDelete }, asyncState, requestTimeout);
    }
  }
}
