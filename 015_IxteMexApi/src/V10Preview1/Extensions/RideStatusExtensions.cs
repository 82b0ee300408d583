using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data.Brd;
using CashServerRideStatus = Brarovo.CashServer.Services.Data.Deliveries.RideStatus;

namespace IxteMex.Api.V10Preview1.Extensions
{
	/// <summary>
	/// статус выезда
	/// </summary>
	internal static partial class RideStatusExtensions
	{
		/// <summary>
		/// Конвертация CS-овского статуса выезда в АПИ-шный
		/// </summary>
		public static RideStatus ToApiRideStatus(this CashServerRideStatus status)
		{
			// Indexing the dictionary throws KeyNotFoundException for any cash-server status that
			// is not listed in the table below. A status added there must also be added to the
			// table.
			return CashServerRideStatusToApiRideStatus[status];
		}

		/// <summary>
		/// Конвертация АПИ-шного статуса выезда в CS-овый
		/// </summary>
		public static CashServerRideStatus ToCashServerRideStatus(this RideStatus status)
		{
			// A value not present in the reverse dictionary throws KeyNotFoundException, the same
			// as in the forward direction.
			return ApiRideStatusToCashServerRideStatus[status];
		}

		static RideStatusExtensions()
		{
			// This one table is the single source for both directions. Each API value must appear
			// at most once in it, or building the reverse map fails.
			CashServerRideStatusToApiRideStatus = new Dictionary<CashServerRideStatus, RideStatus>
			{
				{CashServerRideStatus.SignedOut, RideStatus.SignedOut},
				{CashServerRideStatus.SigningOutFromProductionCalendar, RideStatus.SigningOutFromProductionCalendar},
				{CashServerRideStatus.ReadyToGo, RideStatus.ReadyToGo},
				{CashServerRideStatus.WaitingBeingAssigned, RideStatus.WaitingBeingAssigned},
				{CashServerRideStatus.WaitingBeingPrepared, RideStatus.WaitingBeingPrepared},
				{CashServerRideStatus.ReadyForDeparture, RideStatus.ReadyForDeparture},
				{CashServerRideStatus.Departed, RideStatus.Departed},
				{CashServerRideStatus.DepartedEmpty, RideStatus.DepartedEmpty},
				{CashServerRideStatus.DiscardedBeforeDeparture, RideStatus.DiscardedBeforeDeparture},
				{CashServerRideStatus.ReturnedWithOrder, RideStatus.ReturnedWithOrder},
				{CashServerRideStatus.ReturnedEmpty, RideStatus.ReturnedEmpty},
				{CashServerRideStatus.ReadyToAccept, RideStatus.ReadyToAccept},
				{CashServerRideStatus.WaitingForCloseResult, RideStatus.WaitingForCloseResult},
				{CashServerRideStatus.SigningInFromProductionCalendar, RideStatus.SigningInFromProductionCalendar},
				{CashServerRideStatus.InProgress, RideStatus.InProgress},
				{CashServerRideStatus.Closed, RideStatus.Closed},
				{CashServerRideStatus.Planned, RideStatus.Planned},
				{CashServerRideStatus.Assigned, RideStatus.Assigned},
				{CashServerRideStatus.OnTheWay, RideStatus.OnTheWay},
				{CashServerRideStatus.ArrivedAtPoint, RideStatus.ArrivedAtPoint},
				{CashServerRideStatus.Delivering, RideStatus.Delivering},
				{CashServerRideStatus.Delivered, RideStatus.Delivered},
				{CashServerRideStatus.Returning, RideStatus.Returning},
				{CashServerRideStatus.Returned, RideStatus.Returned},
				{CashServerRideStatus.Paused, RideStatus.Paused},
				{CashServerRideStatus.Resumed, RideStatus.Resumed},
				{CashServerRideStatus.Delayed, RideStatus.Delayed},
				{CashServerRideStatus.Canceled, RideStatus.Canceled},
				{CashServerRideStatus.Rejected, RideStatus.Rejected},
				{CashServerRideStatus.Failed, RideStatus.Failed},	
			};

			// The reverse map is built by swapping keys and values. ToDictionary throws if two
			// cash-server statuses ever map to the same API status, and the static constructor
			// would then fail for the whole class.
			ApiRideStatusToCashServerRideStatus = CashServerRideStatusToApiRideStatus.ToDictionary(kv => kv.Value, kv => kv.Key);
		}
	}
}
