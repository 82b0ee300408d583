extern alias IxteMexApiV4;
using System.Collections.Generic;
using ReserveStatus = Brarovo.CashServer.Services.Data.ReserveStatus;
using ApiReserveStatus = IxteMexApiV4::IxteMex.Api.V4.Data.Brd.ReserveStatus;

namespace IxteMex.Api.V4.Extensions
{
	/// <summary>
	/// The server's reserve status as V4's, as V5's converter does it (V4's Projector calls it).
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
