extern alias IxteMexApiV6;
using System.Collections.Generic;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using ApiReserveStatus = IxteMexApiV6::IxteMex.Api.Data.Brd.ReserveStatus;

namespace IxteMex.Api.V6.Extensions
{
	/// <summary>
	/// The server's reserve status as V6's, as V7's converter does it: guests eating is V6's
	/// Arrived (the status V6 bills a banquet in), a closed reserve is Cancelled.
	/// </summary>
	internal static class ReserveStatusExtensions
	{
		private static readonly Dictionary<ReserveStatus, ApiReserveStatus> ServerToApiReserveStatus = new Dictionary<ReserveStatus, ApiReserveStatus>
		{
			{ ReserveStatus.New, ApiReserveStatus.New },
			{ ReserveStatus.Eating, ApiReserveStatus.Arrived },
			{ ReserveStatus.Closed, ApiReserveStatus.Cancelled },
		};

		/// <summary>
		/// Any other server status throws KeyNotFoundException.
		/// </summary>
		public static ApiReserveStatus ToApiReserveStatus(this ReserveStatus status)
		{
			return ServerToApiReserveStatus[status];
		}
	}
}
