/*
 * Gives IExternalHierarchyService access to two remote ExternalHierarchyService operations,
 * forceUploadToBraratroBiz and updateExternalHierarchy, each through a RemoteMethodCaller built
 * once in the constructor. Each operation has a call-object form, a callback form and a Task form.
 * Neither operation returns a value, so results are typed as object.
 */
using System;
using Brarovo.Framework.Data;
using Nito.AsyncEx;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.RequestHandling;
using Brarovo.Framework;
using System.Threading.Tasks;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;

namespace Brarovo.Data.V3 {
	internal class ExternalHierarchyService : IExternalHierarchyService {
		private readonly RemoteMethodCaller forceUploadToBraratroBizCaller;
		private readonly RemoteMethodCaller updateExternalHierarchyCaller;

		internal ExternalHierarchyService() {
			// No AddArg follows because this operation takes no parameters, and every overload
			// sends an empty array.
			forceUploadToBraratroBizCaller = new RemoteMethodCaller("ExternalHierarchyService", "forceUploadToBraratroBiz");
			
			updateExternalHierarchyCaller = new RemoteMethodCaller("ExternalHierarchyService", "updateExternalHierarchy");
			// The argument is wrapped in ByValue, matching the parameter type of every
			// UpdateExternalHierarchy overload.
			updateExternalHierarchyCaller.AddArg("externalHierachy", typeof(ByValue<ExternalHierarchy>));
		}

		#region IExternalHierarchyService implementation

		public IServiceMethodCall<object> ForceUploadToBraratroBiz() {
			// new object[0] and the empty initializers in the other overloads produce the same
			// zero-length array.
			return forceUploadToBraratroBizCaller.CreateCall<object>(new object[0]);
		}

		public IServiceMethodCall<object> UpdateExternalHierarchy(ByValue<ExternalHierarchy> externalHierachy) {
			return updateExternalHierarchyCaller.CreateCall<object>(new object[] { externalHierachy });
		}

		public void ForceUploadToBraratroBiz(AsyncErrorHandler errorHandler, Action resultHandler) {
			forceUploadToBraratroBizCaller.CallAsync(new object[] {  }, resultHandler, errorHandler);
		}

		public void UpdateExternalHierarchy(ByValue<ExternalHierarchy> externalHierachy, AsyncErrorHandler errorHandler, Action resultHandler) {
			// The result Action is passed before errorHandler, reversing the parameter order of
			// this method.
			updateExternalHierarchyCaller.CallAsync(new object[] {  externalHierachy, }, resultHandler, errorHandler);
		}

		public Task<object> ForceUploadToBraratroBiz(object asyncState, TimeSpan? requestTimeout = null) {
			return forceUploadToBraratroBizCaller.Call<object>(new object[] { }, asyncState, requestTimeout);
		}

		public Task<object> UpdateExternalHierarchy(ByValue<ExternalHierarchy> externalHierachy, object asyncState, TimeSpan? requestTimeout = null) {
			return updateExternalHierarchyCaller.Call<object>(new object[] { externalHierachy }, asyncState, requestTimeout);
		}

		#endregion IExternalHierarchyService implementation
	}
}
