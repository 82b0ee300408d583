/*
 * Wraps the single remote method getAllBrdData of the brdDataLoading service. The constructor
 * builds one RemoteMethodCaller with one request argument, and all three GetAllBrdData overloads
 * hand that request to it. One overload returns a call object for later use, one takes callbacks,
 * and one returns a Task.
 */
using System;
using Brarovo.Framework.ResponseProcessing;
using Brarovo.Framework.Security;
using Brarovo.Framework.Async;
using Brarovo.Framework.DependencyInjection.Attributes;
using Brarovo.Framework.Services.Remote;

namespace Brarovo.Data
{
	internal class BrdDataLoadingService : IBrdDataLoadingService 
	{
		/// <summary>
		/// The argument name and type are registered once here, and every overload below passes
		/// exactly one value to match that single registration.
		/// </summary>
		internal BrdDataLoadingService()
		{
			getAllBrdDataCaller = new RemoteMethodCaller("brdDataLoading", "getAllBrdData");
			getAllBrdDataCaller.AddArg("request", typeof(BrdDataLoadingRequest));
		}
		public IServiceMethodCall<BrdDataLoadingResponse> GetAllBrdData(BrdDataLoadingRequest request)
		{
			return getAllBrdDataCaller.CreateCall<BrdDataLoadingResponse>(new object[] { request });
		}
		public void GetAllBrdData(BrdDataLoadingRequest request, AsyncErrorHandler errorHandler, Action<BrdDataLoadingResponse> resultHandler)
		{
			getAllBrdDataCaller.CallAsync(new object[] { request }, resultHandler, errorHandler);
		}
		#region Async methods implementation
		public System.Threading.Tasks.Task<BrdDataLoadingResponse> GetAllBrdData(
			BrdDataLoadingRequest request,
			object asyncState,
			TimeSpan? requestTimeout = null)
		{
			
			return getAllBrdDataCaller.Call<BrdDataLoadingResponse>(new object[] { request }, asyncState, requestTimeout);
		}
		#endregion
		/// <summary>
		/// Assigned only in the constructor and shared by all three overloads.
		/// </summary>
		private readonly RemoteMethodCaller getAllBrdDataCaller;
	}
}
