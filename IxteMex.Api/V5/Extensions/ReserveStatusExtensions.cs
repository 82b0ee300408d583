extern alias IxteMexApiV5;
using System.Collections.Generic;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using ApiReserveStatus = IxteMexApiV5::IxteMex.Api.V5.Data.Brd.ReserveStatus;

namespace IxteMex.Api.V5.Extensions
{
	/// <summary>
	/// The server's reserve status as V5's, as V7's converter does it (V5's Projector calls it).
	/// </summary>
	internal static class ReserveStatusExtensions
	{
		private static readonly Dictionary<ReserveStatus, ApiReserveStatus> ServerToApiReserveStatus = new Dictionary<ReserveStatus, ApiReserveStatus>
		{
			{ ReserveStatus.New, ApiReserveStatus.New },
			{ ReserveStatus.Eating, ApiReserveStatus.Active },
			{ ReserveStatus.Closed, ApiReserveStatus.Closed },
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
