/*
 * Converts ride statuses between the cash server enum and the API enum in both directions, using
 * two lookup tables built once when the class is first used. The forward table is written out by
 * hand and the reverse table is derived from it, so each status pair is declared in one place and
 * both directions stay consistent.
 */
extern alias IxteMexApiV9;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Deliveries;

namespace IxteMex.Api.V9.Extensions {
	internal static partial class RideStatusExtensions {
		/// <summary>
		/// Holds every cash server status that has an API form; a status absent here cannot be
		/// converted.
		/// </summary>
		private static readonly Dictionary<RideStatus, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus> CashServerRideStatusToApiRideStatus;
		/// <summary>
		/// Inverse of the forward table, filled in the static constructor.
		/// </summary>
		private static readonly Dictionary<IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus, RideStatus> ApiRideStatusToCashServerRideStatus;

		public static IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus ToApiRideStatus(this RideStatus status) {
			// The indexer throws KeyNotFoundException for any status not in the table, rather than
			// returning a default value.
			return CashServerRideStatusToApiRideStatus[status];
		}

		public static RideStatus ToCashServerRideStatus(this IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus status) {
			// Same lookup in reverse; an API value with no mapped cash server status throws
			// KeyNotFoundException.
			return ApiRideStatusToCashServerRideStatus[status];
		}

		/// <summary>
		/// Runs once before either conversion is used; the forward table must be filled before the
		/// reverse one is derived from it.
		/// </summary>
		static RideStatusExtensions() {
			CashServerRideStatusToApiRideStatus = new Dictionary<RideStatus, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus>() {
				{RideStatus.Preorder, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.Preorder},
				{RideStatus.NotActive, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.NotActive},
				{RideStatus.ReceivedByCustomer, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.ReceivedByCustomer},
				{RideStatus.WaitingForStaffToCook, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.WaitingForStaffToCook},
				{RideStatus.KitchenPrint, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.KitchenPrint},
				{RideStatus.Cooking, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.Cooking},
				{RideStatus.ReadyToServe, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.ReadyToServe},
				{RideStatus.ReadyToDeliver, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.ReadyToDeliver},
				{RideStatus.Delivering, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.Delivering},
				{RideStatus.Delivered, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.Delivered},
				{RideStatus.Returning, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.Returning},
				{RideStatus.Waiting, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.Waiting},
				{RideStatus.Served, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.Served},
				{RideStatus.GivingMoneyChanges, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.GivingMoneyChanges},
				{RideStatus.CollectingTheBill, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.CollectingTheBill},
				{RideStatus.Closed, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.Closed},
				{RideStatus.Cancelled, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.Cancelled},
				{RideStatus.PaymentPending, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.PaymentPending},
				{RideStatus.CheckPrint, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.CheckPrint},
				{RideStatus.ReadyToCook, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.ReadyToCook},
				{RideStatus.PreCheckPrint, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.PreCheckPrint},
				{RideStatus.OrderRejected, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.OrderRejected},
				{RideStatus.ReadyToIssue, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.ReadyToIssue},
				{RideStatus.PayAtBarRejected, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.PayAtBarRejected},
				{RideStatus.RejectedByCustomer, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.RejectedByCustomer},
				{RideStatus.Notified, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.Notified},
				{RideStatus.Created, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.Created},
				{RideStatus.Assigned, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.Assigned},
				{RideStatus.Accepted, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.Accepted},
				{RideStatus.PickedUp, IxteMexApiV9::IxteMex.Api.Data.Brd.RideStatus.PickedUp}
			};

			// Keys and values swap places. ToDictionary throws ArgumentException if two cash
			// server statuses map to the same API status, which would surface as a
			// TypeInitializationException on first use of the class, so the mapping must stay
			// one-to-one.
			ApiRideStatusToCashServerRideStatus = CashServerRideStatusToApiRideStatus.ToDictionary(kv => kv.Value, kv => kv.Key);
		}
	}
}
