/*
 * Exposes two remote operations of the "externalHierachy" service through
 * IExternalHierarchyService: one takes no arguments and one sends a ByValue<ExternalHierarchy>.
 * The constructor builds a RemoteMethodCaller per operation. Each operation is offered as an
 * IServiceMethodCall, a callback form and a Task form.
 */
#pragma warning disable
using System;
using NodaTime;
using Brarovo.Framework.Data;
using Brarovo.Data;

namespace Brarovo.Data {
  using System.Threading.Tasks;

  internal class ExternalHierarchyService: IExternalHierarchyService {

    private readonly RemoteMethodCaller forceUploadToBraratroBizCaller;
    private readonly RemoteMethodCaller updateExternalHierarchyCaller;

    internal ExternalHierarchyService() {
      // No AddArg follows for this caller, so all three of its overloads pass an empty object
      // array. Adding an argument here would need a matching element in each of them.
      this.forceUploadToBraratroBizCaller = new RemoteMethodCaller("externalHierachy", "forceUploadToBraratroBiz");
      this.updateExternalHierarchyCaller = new RemoteMethodCaller("externalHierachy", "updateExternalHierarchy");
      this.updateExternalHierarchyCaller.AddArg("externalHierachy", typeof(ByValue<ExternalHierarchy>));
    }

    public IServiceMethodCall<object> ForceUploadToBraratroBiz() {
      return this.forceUploadToBraratroBizCaller.CreateCall<object>(new object[] { });
    }

    public IServiceMethodCall<object> UpdateExternalHierarchy(ByValue<ExternalHierarchy> externalHierachy) {
      return this.updateExternalHierarchyCaller.CreateCall<object>(new object[] { externalHierachy });
    }

    /// <summary>
    /// errorHandler comes before resultHandler in the signature but after it in the CallAsync call.
    /// </summary>
    public void ForceUploadToBraratroBiz(AsyncErrorHandler errorHandler, Action resultHandler) {
      this.forceUploadToBraratroBizCaller.CallAsync(new object[] { }, resultHandler, errorHandler);
    }

    public void UpdateExternalHierarchy(ByValue<ExternalHierarchy> externalHierachy, AsyncErrorHandler errorHandler, Action resultHandler) {
      this.updateExternalHierarchyCaller.CallAsync(new object[] { externalHierachy }, resultHandler, errorHandler);
    }

    public Task<object> ForceUploadToBraratroBiz(object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.forceUploadToBraratroBizCaller.Call<object>(new object[] { }, asyncState, requestTimeout);
    }

    public Task<object> UpdateExternalHierarchy(ByValue<ExternalHierarchy> externalHierachy, object asyncState, TimeSpan? requestTimeout = default(TimeSpan?)) {
      return this.updateExternalHierarchyCaller.Call<object>(new object[] { externalHierachy }, asyncState, requestTimeout);
    }
  }
}
