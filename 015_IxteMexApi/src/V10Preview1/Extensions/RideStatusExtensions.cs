extern alias IxteMexApiV10Preview1;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using CashServerRideStatus = Brarovo.CashServer.Services.Data.Deliveries.RideStatus;

namespace IxteMex.Api.V10Preview1.Extensions
{
	using IxteMexApiV10Preview1::IxteMex.Api;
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
				{CashServerRideStatus.SignedOut, RideStatus.Ready},
				{CashServerRideStatus.SigningOutFromProductionCalendar, RideStatus.Preparing},
				{CashServerRideStatus.ReadyToGo, RideStatus.NotSpecified},
				{CashServerRideStatus.WaitingBeingAssigned, RideStatus.Successful},
				{CashServerRideStatus.WaitingBeingPrepared, RideStatus.DeliveryApprovement},
				{CashServerRideStatus.ReadyForDeparture, RideStatus.Approved},
				{CashServerRideStatus.Departed, RideStatus.ReceiptPrinted},
				{CashServerRideStatus.DepartedEmpty, RideStatus.Cooking},
				{CashServerRideStatus.DiscardedBeforeDeparture, RideStatus.Error},
				{CashServerRideStatus.ReturnedWithOrder, RideStatus.None},
				{CashServerRideStatus.ReturnedEmpty, RideStatus.Picking},
				{CashServerRideStatus.ReadyToAccept, RideStatus.Assembly},
				{CashServerRideStatus.WaitingForCloseResult, RideStatus.AssemblyStart},
				{CashServerRideStatus.SigningInFromProductionCalendar, RideStatus.AssemblyEnd},
				{CashServerRideStatus.InProgress, RideStatus.AssemblyCancelled},
				{CashServerRideStatus.Closed, RideStatus.WaitCooking},
				{CashServerRideStatus.Planned, RideStatus.CookingStarted},
				{CashServerRideStatus.Assigned, RideStatus.CookingCompleted},
				{CashServerRideStatus.OnTheWay, RideStatus.OnWay},
				{CashServerRideStatus.ArrivedAtPoint, RideStatus.Delivered},
				{CashServerRideStatus.Delivering, RideStatus.Closed},
				{CashServerRideStatus.Delivered, RideStatus.CookingCancelled},
				{CashServerRideStatus.Returning, RideStatus.OutsideDeliveryCreated},
				{CashServerRideStatus.Returned, RideStatus.OutsideDeliveryPreparing},
				{CashServerRideStatus.Paused, RideStatus.OutsideDeliveryReady},
				{CashServerRideStatus.Resumed, RideStatus.OutsideDeliveryClosed},
				{CashServerRideStatus.Delayed, RideStatus.OutsideDeliveryCancelled},
				{CashServerRideStatus.Canceled, RideStatus.OutsideDeliveryOnWay},
				{CashServerRideStatus.Rejected, RideStatus.OutsideDeliveryDelivered},
				{CashServerRideStatus.Failed, RideStatus.Cancelled},	
			};

			// The reverse map is built by swapping keys and values. ToDictionary throws if two
			// cash-server statuses ever map to the same API status, and the static constructor
			// would then fail for the whole class.
			ApiRideStatusToCashServerRideStatus = CashServerRideStatusToApiRideStatus.ToDictionary(kv => kv.Value, kv => kv.Key);
		}
	}
}
