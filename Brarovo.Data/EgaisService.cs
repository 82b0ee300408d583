/*
 * Exposes two operations of the "egais" service, checkUtmConnection and forceRefreshUtmData, each
 * in call-object, callback and Task form over a RemoteMethodCaller built once in the constructor.
 * Neither has a typed result: the callback forms take a parameterless Action and the other forms
 * use object.
 */
#region

using System;
using Brarovo.Common;

#endregion

namespace Brarovo.Data {
	internal class EgaisService : IEgaisService {
		private readonly RemoteMethodCaller checkUtmConnectionCaller;
		private readonly RemoteMethodCaller forceRefreshUtmDataCaller;

		
		internal EgaisService() {
			// Four arguments in a fixed order; the string and Guid? values can all be null, and
			// any of them may be sent as null.
			checkUtmConnectionCaller = new RemoteMethodCaller("egais", "checkUtmConnection");
			checkUtmConnectionCaller.AddArg("fsRarId", typeof(string));
			checkUtmConnectionCaller.AddArg("url", typeof(string));
			checkUtmConnectionCaller.AddArg("terminalId", typeof(Guid?));
			checkUtmConnectionCaller.AddArg("terminalName", typeof(string));
			forceRefreshUtmDataCaller = new RemoteMethodCaller("egais", "forceRefreshUtmData");
			forceRefreshUtmDataCaller.AddArg("departmentId", typeof(Guid?));
			forceRefreshUtmDataCaller.AddArg("connectionRarId", typeof(string));
		}

		#region Синхронные методы
		
		/// <summary>
		/// Passes fsRarId, url, terminalId and terminalName by position, in the order registered
		/// above.
		/// </summary>
		public IServiceMethodCall<object> CheckUtmConnection(string fsRarId, string url, Guid? terminalId, string terminalName) {
			return checkUtmConnectionCaller.CreateCall<object>(fsRarId, url, terminalId, terminalName);
		}
		
		public IServiceMethodCall<object> ForceRefreshUtmData(Guid? departmentId, string connectionRarId) {
			return forceRefreshUtmDataCaller.CreateCall<object>(departmentId, connectionRarId);
		}
		#endregion

		#region Асинхронные callback-методы
		
		/// <summary>
		/// Non-generic CallAsync because resultHandler takes no value; resultHandler is passed
		/// before errorHandler, the reverse of the signature.
		/// </summary>
		public void CheckUtmConnection(string fsRarId, string url, Guid? terminalId, string terminalName, AsyncErrorHandler errorHandler, Action resultHandler) {
			checkUtmConnectionCaller.CallAsync(new object[] { fsRarId, url, terminalId, terminalName }, resultHandler, errorHandler);
		}
		
		public void ForceRefreshUtmData(Guid? departmentId, string connectionRarId, AsyncErrorHandler errorHandler, Action resultHandler) {
			forceRefreshUtmDataCaller.CallAsync(new object[] { departmentId, connectionRarId }, resultHandler, errorHandler);
		}
		#endregion

		#region Асинхронные TPL-методы
		
		/// <summary>
		/// Task&lt;object&gt; mirrors the object type of the call-object form; the array holds the
		/// same four values in the same order.
		/// </summary>
		public System.Threading.Tasks.Task<object> CheckUtmConnection(string fsRarId, string url, Guid? terminalId, string terminalName, object asyncState, TimeSpan? requestTimeout = default) {
			return checkUtmConnectionCaller.Call<object>(new object[] { fsRarId, url, terminalId, terminalName }, asyncState, requestTimeout);
		}
		
		public System.Threading.Tasks.Task<object> ForceRefreshUtmData(Guid? departmentId, string connectionRarId, object asyncState, TimeSpan? requestTimeout = default) {
			return forceRefreshUtmDataCaller.Call<object>(new object[] { departmentId, connectionRarId }, asyncState, requestTimeout);
		}
		#endregion
	}
}
