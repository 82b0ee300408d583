/*
 * Exposes two remote operations on UTM connections, a connection check and a forced data refresh,
 * and neither returns a typed result. The constructor binds each operation to a RemoteMethodCaller
 * with its arguments. Each operation has a prepared-call, a callback and a Task<object> overload.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Brarovo.Framework.Common;

namespace Brarovo.Data.V3
{
	internal class EgaisService : IEgaisService
	{
		private readonly RemoteMethodCaller checkUtmConnectionCaller;
		private readonly RemoteMethodCaller forceRefreshUtmDataCaller;

		internal EgaisService()
		{
			// The check registers four arguments in the order fsRarId, url, terminalId,
			// terminalName, and every overload below passes them in that same order.
			checkUtmConnectionCaller = new RemoteMethodCaller("EgaisService", "checkUtmConnection");
			checkUtmConnectionCaller.AddArg("fsRarId", typeof(string));
			checkUtmConnectionCaller.AddArg("url", typeof(string));
			checkUtmConnectionCaller.AddArg("terminalId", typeof(Guid?));
			checkUtmConnectionCaller.AddArg("terminalName", typeof(string));
			forceRefreshUtmDataCaller = new RemoteMethodCaller("EgaisService", "forceRefreshUtmData");
			// The refresh takes a nullable Guid department id first and a string connection id
			// second.
			forceRefreshUtmDataCaller.AddArg("departmentId", typeof(Guid?));
			forceRefreshUtmDataCaller.AddArg("connectionRarId", typeof(string));
		}

		public IServiceMethodCall<object> CheckUtmConnection(string fsRarId, string url, Guid? terminalId, string terminalName)
			=> checkUtmConnectionCaller.CreateCall<object>(fsRarId, url, terminalId, terminalName);

		public IServiceMethodCall<object> ForceRefreshUtmData(Guid? departmentId, string connectionRarId)
			=> forceRefreshUtmDataCaller.CreateCall<object>(departmentId, connectionRarId);

		/// <summary>
		/// Callback overloads use the non-generic CallAsync with a parameterless Action, because no
		/// result value is handed back.
		/// </summary>
		public void CheckUtmConnection(string fsRarId, string url, Guid? terminalId, string terminalName, AsyncErrorHandler errorHandler, Action resultHandler)
			=> checkUtmConnectionCaller.CallAsync(new object[] { fsRarId, url, terminalId, terminalName }, resultHandler, errorHandler, null);

		public void ForceRefreshUtmData(Guid? departmentId, string connectionRarId, AsyncErrorHandler errorHandler, Action resultHandler)
			=> forceRefreshUtmDataCaller.CallAsync(new object[] { departmentId, connectionRarId }, resultHandler, errorHandler, null);

		/// <summary>
		/// Task overloads return Task&lt;object&gt; and pass asyncState and the optional timeout
		/// through unchanged.
		/// </summary>
		public Task<object> CheckUtmConnection(string fsRarId, string url, Guid? terminalId, string terminalName, object asyncState, TimeSpan? requestTimeout = null)
			=> checkUtmConnectionCaller.Call<object>(new object[] { fsRarId, url, terminalId, terminalName }, asyncState, requestTimeout);

		public Task<object> ForceRefreshUtmData(Guid? departmentId, string connectionRarId, object asyncState, TimeSpan? requestTimeout = null)
			=> forceRefreshUtmDataCaller.Call<object>(new object[] { departmentId, connectionRarId }, asyncState, requestTimeout);
	}
}
