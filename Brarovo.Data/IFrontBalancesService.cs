using System;
using System.Threading.Tasks;
using Brarovo.Framework.Common;

namespace Brarovo.Data
{
	/// <summary>Service for managing front balances</summary>
	public interface IFrontBalancesService
	{
		/// <summary>Switch between general stop list or stop list by produces groups</summary>
		IServiceMethodCall<object> SetStopListMode(Boolean useStopListForGroup);
		/// <summary>Switch between general stop list or stop list by produces groups</summary>
		void SetStopListMode(Boolean useStopListForGroup, AsyncErrorHandler errorHandler, Action resultHandler);
		/// <summary>Switch between general stop list or stop list by produces groups</summary>
		Task<object> SetStopListMode(Boolean useStopListForGroup, object asyncState, TimeSpan? requestTimeout = null);
	}
}
