using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data.Deliveries;

namespace IxteMex.Api.V9.Extensions {
	internal static partial class RideStatusExtensions {
		public static Front.Api.Data.Brd.RideStatus ToApiRideStatus(this RideStatus status) {
			// The indexer throws KeyNotFoundException for any status missing from the table, so a
			// new enum member must be added to the table too.
			return CashServerRideStatusToApiRideStatus[status];
		}

		/// <summary>
		/// The reverse lookup fails the same way for an API status that has no cash server
		/// counterpart.
		/// </summary>
		public static RideStatus ToCashServerRideStatus(this Front.Api.Data.Brd.RideStatus status) {
			return ApiRideStatusToCashServerRideStatus[status];
		}

		/// <summary>
		/// The table is written once in the cash-server-to-API direction and the reverse is derived
		/// from it, so both directions stay in step.
		/// </summary>
		static RideStatusExtensions() {
			CashServerRideStatusToApiRideStatus = new Dictionary<RideStatus, Front.Api.Data.Brd.RideStatus>() {
				{RideStatus.Preorder, Front.Api.Data.Brd.RideStatus.Preorder},
				{RideStatus.NotActive, Front.Api.Data.Brd.RideStatus.NotActive},
				{RideStatus.ReceivedByCustomer, Front.Api.Data.Brd.RideStatus.ReceivedByCustomer},
				{RideStatus.WaitingForStaffToCook, Front.Api.Data.Brd.RideStatus.WaitingForStaffToCook},
				{RideStatus.KitchenPrint, Front.Api.Data.Brd.RideStatus.KitchenPrint},
				{RideStatus.Cooking, Front.Api.Data.Brd.RideStatus.Cooking},
				{RideStatus.ReadyToServe, Front.Api.Data.Brd.RideStatus.ReadyToServe},
				{RideStatus.ReadyToDeliver, Front.Api.Data.Brd.RideStatus.ReadyToDeliver},
				{RideStatus.Delivering, Front.Api.Data.Brd.RideStatus.Delivering},
				{RideStatus.Delivered, Front.Api.Data.Brd.RideStatus.Delivered},
				{RideStatus.Returning, Front.Api.Data.Brd.RideStatus.Returning},
				{RideStatus.Waiting, Front.Api.Data.Brd.RideStatus.Waiting},
				{RideStatus.Served, Front.Api.Data.Brd.RideStatus.Served},
				{RideStatus.GivingMoneyChanges, Front.Api.Data.Brd.RideStatus.GivingMoneyChanges},
				{RideStatus.CollectingTheBill, Front.Api.Data.Brd.RideStatus.CollectingTheBill},
				{RideStatus.Closed, Front.Api.Data.Brd.RideStatus.Closed},
				{RideStatus.Cancelled, Front.Api.Data.Brd.RideStatus.Cancelled},
				{RideStatus.PaymentPending, Front.Api.Data.Brd.RideStatus.PaymentPending},
				{RideStatus.CheckPrint, Front.Api.Data.Brd.RideStatus.CheckPrint},
				{RideStatus.ReadyToCook, Front.Api.Data.Brd.RideStatus.ReadyToCook},
				{RideStatus.PreCheckPrint, Front.Api.Data.Brd.RideStatus.PreCheckPrint},
				{RideStatus.OrderRejected, Front.Api.Data.Brd.RideStatus.OrderRejected},
				{RideStatus.ReadyToIssue, Front.Api.Data.Brd.RideStatus.ReadyToIssue},
				{RideStatus.PayAtBarRejected, Front.Api.Data.Brd.RideStatus.PayAtBarRejected},
				{RideStatus.RejectedByCustomer, Front.Api.Data.Brd.RideStatus.RejectedByCustomer},
				{RideStatus.Notified, Front.Api.Data.Brd.RideStatus.Notified},
				{RideStatus.Created, Front.Api.Data.Brd.RideStatus.Created},
				{RideStatus.Assigned, Front.Api.Data.Brd.RideStatus.Assigned},
				{RideStatus.Accepted, Front.Api.Data.Brd.RideStatus.Accepted},
				{RideStatus.PickedUp, Front.Api.Data.Brd.RideStatus.PickedUp}
			};

			// ToDictionary throws on a duplicate key, so two cash server statuses mapped to the
			// same API status would make the type initializer fail on first use of this class.
			ApiRideStatusToCashServerRideStatus = CashServerRideStatusToApiRideStatus.ToDictionary(kv => kv.Value, kv => kv.Key);
		}
	}
}
