/*
 * Wraps three remote repeal operations, confirm, reject and send, each bound in the constructor to
 * one RemoteMethodCaller with a single nullable Guid argument. Every operation is available as a
 * prepared call object, a callback call or a Task-returning call, and all of them yield an
 * EgaisRequestRepeal.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Brarovo.Framework.Common;

namespace Brarovo.Data.V3
{
	internal class EgaisRepealService : IEgaisRepealService
	{
		private readonly RemoteMethodCaller confirmRequestRepealCaller;
		private readonly RemoteMethodCaller rejectRequestRepealCaller;
		private readonly RemoteMethodCaller sendRequestRepealCaller;

		internal EgaisRepealService()
		{
			// Confirm and reject register their argument as repealId, while send registers
			// documentId, so send is keyed by a different identifier than the other two.
			confirmRequestRepealCaller = new RemoteMethodCaller("EgaisRepealService", "confirmRequestRepeal");
			confirmRequestRepealCaller.AddArg("repealId", typeof(Guid?));
			rejectRequestRepealCaller = new RemoteMethodCaller("EgaisRepealService", "rejectRequestRepeal");
			rejectRequestRepealCaller.AddArg("repealId", typeof(Guid?));
			sendRequestRepealCaller = new RemoteMethodCaller("EgaisRepealService", "sendRequestRepeal");
			sendRequestRepealCaller.AddArg("documentId", typeof(Guid?));
		}

		/// <summary>
		/// These overloads only build an IServiceMethodCall from the bare argument, without the
		/// object array that the other overloads use.
		/// </summary>
		public IServiceMethodCall<EgaisRequestRepeal> ConfirmRequestRepeal(Guid? repealId)
			=> confirmRequestRepealCaller.CreateCall<EgaisRequestRepeal>(repealId);

		public IServiceMethodCall<EgaisRequestRepeal> RejectRequestRepeal(Guid? repealId)
			=> rejectRequestRepealCaller.CreateCall<EgaisRequestRepeal>(repealId);

		public IServiceMethodCall<EgaisRequestRepeal> SendRequestRepeal(Guid? documentId)
			=> sendRequestRepealCaller.CreateCall<EgaisRequestRepeal>(documentId);

		/// <summary>
		/// Callback overloads hand the typed result to resultHandler and failures to errorHandler,
		/// and the trailing argument is passed as null.
		/// </summary>
		public void ConfirmRequestRepeal(Guid? repealId, AsyncErrorHandler errorHandler, Action<EgaisRequestRepeal> resultHandler)
			=> confirmRequestRepealCaller.CallAsync<EgaisRequestRepeal>(new object[] { repealId }, resultHandler, errorHandler, null);

		public void RejectRequestRepeal(Guid? repealId, AsyncErrorHandler errorHandler, Action<EgaisRequestRepeal> resultHandler)
			=> rejectRequestRepealCaller.CallAsync<EgaisRequestRepeal>(new object[] { repealId }, resultHandler, errorHandler, null);

		public void SendRequestRepeal(Guid? documentId, AsyncErrorHandler errorHandler, Action<EgaisRequestRepeal> resultHandler)
			=> sendRequestRepealCaller.CallAsync<EgaisRequestRepeal>(new object[] { documentId }, resultHandler, errorHandler, null);

		/// <summary>
		/// Task overloads forward asyncState and the optional timeout unchanged; leaving
		/// requestTimeout out passes null.
		/// </summary>
		public Task<EgaisRequestRepeal> ConfirmRequestRepeal(Guid? repealId, object asyncState, TimeSpan? requestTimeout = null)
			=> confirmRequestRepealCaller.Call<EgaisRequestRepeal>(new object[] { repealId }, asyncState, requestTimeout);

		public Task<EgaisRequestRepeal> RejectRequestRepeal(Guid? repealId, object asyncState, TimeSpan? requestTimeout = null)
			=> rejectRequestRepealCaller.Call<EgaisRequestRepeal>(new object[] { repealId }, asyncState, requestTimeout);

		public Task<EgaisRequestRepeal> SendRequestRepeal(Guid? documentId, object asyncState, TimeSpan? requestTimeout = null)
			=> sendRequestRepealCaller.Call<EgaisRequestRepeal>(new object[] { documentId }, asyncState, requestTimeout);
	}
}
