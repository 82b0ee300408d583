using System;
using System.Threading.Tasks;
using Brarovo.Framework.Common;

namespace Brarovo.Data
{
	/// <summary>Service for managing front balances</summary>
  	internal class FrontBalancesService : IFrontBalancesService
  	{
		private readonly RemoteMethodCaller setStopListModeCaller;
		
		internal FrontBalancesService()
		{
			// The service and method names must match the server side exactly, or the call cannot
			// be routed.
			setStopListModeCaller = new RemoteMethodCaller("frontBalances", "setStopListMode");
			// Only one argument is declared, so every overload passes a one-element array in this
			// same order.
			setStopListModeCaller.AddArg("useStopListForGroup", typeof(Boolean));
		}
		
		/// <summary>Switch between general stop list or stop list by produces groups</summary>
		public IServiceMethodCall<object> SetStopListMode(Boolean useStopListForGroup)
		{
			// Only builds the call object; nothing is sent here.
			return setStopListModeCaller.CreateCall<object>(new object[]{useStopListForGroup});
		}

		/// <summary>Switch between general stop list or stop list by produces groups</summary>
		public void SetStopListMode(Boolean useStopListForGroup, AsyncErrorHandler errorHandler, Action resultHandler)
		{
			// Returns at once; resultHandler or errorHandler runs when the call finishes. Note the
			// order is result handler first, unlike this method's parameters.
			setStopListModeCaller.CallAsync(new object[]{useStopListForGroup}, resultHandler, errorHandler);
		}

		/// <summary>Switch between general stop list or stop list by produces groups</summary>
		public Task<object> SetStopListMode(Boolean useStopListForGroup, object asyncState, TimeSpan? requestTimeout = null)
		{
			// A null requestTimeout is passed through unchanged to the caller.
			return setStopListModeCaller.Call<object>(new object[]{useStopListForGroup}, asyncState, requestTimeout);
		}
  	}
}
