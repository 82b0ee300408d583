/*
 * Exposes three operations of the "egaisRepeals" service, each reachable as a call object, a
 * callback call and a Task, all routed through one RemoteMethodCaller per operation built in the
 * constructor. Every operation takes a single nullable Guid, and its result is typed as
 * EgaisRequestRepeal.
 */
#region

using System;
using Brarovo.Common;

#endregion

namespace Brarovo.Data {
	internal class EgaisRepealService : IEgaisRepealService {
		private readonly RemoteMethodCaller confirmRequestRepealCaller;
		private readonly RemoteMethodCaller rejectRequestRepealCaller;
		private readonly RemoteMethodCaller sendRequestRepealCaller;

		
		/// <summary>
		/// Confirm and reject register their argument as repealId, whereas send registers
		/// documentId, so send is addressed by a different id from the other two.
		/// </summary>
		internal EgaisRepealService() {
			confirmRequestRepealCaller = new RemoteMethodCaller("egaisRepeals", "confirmRequestRepeal");
			confirmRequestRepealCaller.AddArg("repealId", typeof(Guid?));
			rejectRequestRepealCaller = new RemoteMethodCaller("egaisRepeals", "rejectRequestRepeal");
			rejectRequestRepealCaller.AddArg("repealId", typeof(Guid?));
			sendRequestRepealCaller = new RemoteMethodCaller("egaisRepeals", "sendRequestRepeal");
			sendRequestRepealCaller.AddArg("documentId", typeof(Guid?));
		}

		#region Синхронные методы
		
		/// <summary>
		/// Returns the CreateCall object; a null repealId is forwarded unchanged.
		/// </summary>
		public IServiceMethodCall<EgaisRequestRepeal> ConfirmRequestRepeal(Guid? repealId) {
			return confirmRequestRepealCaller.CreateCall<EgaisRequestRepeal>(repealId);
		}
		
		public IServiceMethodCall<EgaisRequestRepeal> RejectRequestRepeal(Guid? repealId) {
			return rejectRequestRepealCaller.CreateCall<EgaisRequestRepeal>(repealId);
		}
		
		public IServiceMethodCall<EgaisRequestRepeal> SendRequestRepeal(Guid? documentId) {
			return sendRequestRepealCaller.CreateCall<EgaisRequestRepeal>(documentId);
		}
		#endregion

		#region Асинхронные callback-методы
		
		/// <summary>
		/// Callback form: errorHandler comes before resultHandler in the signature but after it in
		/// the CallAsync call.
		/// </summary>
		public void ConfirmRequestRepeal(Guid? repealId, AsyncErrorHandler errorHandler, Action<EgaisRequestRepeal> resultHandler) {
			confirmRequestRepealCaller.CallAsync<EgaisRequestRepeal>(new object[] { repealId }, resultHandler, errorHandler);
		}
		
		public void RejectRequestRepeal(Guid? repealId, AsyncErrorHandler errorHandler, Action<EgaisRequestRepeal> resultHandler) {
			rejectRequestRepealCaller.CallAsync<EgaisRequestRepeal>(new object[] { repealId }, resultHandler, errorHandler);
		}
		
		/// <summary>
		/// Passes documentId, matching the name registered for sendRequestRepeal rather than a
		/// repeal id.
		/// </summary>
		public void SendRequestRepeal(Guid? documentId, AsyncErrorHandler errorHandler, Action<EgaisRequestRepeal> resultHandler) {
			sendRequestRepealCaller.CallAsync<EgaisRequestRepeal>(new object[] { documentId }, resultHandler, errorHandler);
		}
		#endregion

		#region Асинхронные TPL-методы
		
		/// <summary>
		/// Task form; requestTimeout defaults to null and is passed to Call along with asyncState
		/// as given.
		/// </summary>
		public System.Threading.Tasks.Task<EgaisRequestRepeal> ConfirmRequestRepeal(Guid? repealId, object asyncState, TimeSpan? requestTimeout = default) {
			return confirmRequestRepealCaller.Call<EgaisRequestRepeal>(new object[] { repealId }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<EgaisRequestRepeal> RejectRequestRepeal(Guid? repealId, object asyncState, TimeSpan? requestTimeout = default) {
			return rejectRequestRepealCaller.Call<EgaisRequestRepeal>(new object[] { repealId }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<EgaisRequestRepeal> SendRequestRepeal(Guid? documentId, object asyncState, TimeSpan? requestTimeout = default) {
			return sendRequestRepealCaller.Call<EgaisRequestRepeal>(new object[] { documentId }, asyncState, requestTimeout);
		}
		#endregion
	}
}
