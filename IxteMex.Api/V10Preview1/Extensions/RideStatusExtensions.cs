/*
 * Translates ride statuses between the cash server enum and the API enum in both directions
 * through two dictionaries that the static constructor fills once. The forward table is written
 * out pair by pair, and the reverse table is built from it by swapping key and value, so a new
 * status needs only one entry here to work both ways.
 */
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
			// The dictionary indexer has no fallback: a status missing from the table, such as an
			// integer cast to the enum that names no member, throws KeyNotFoundException rather
			// than mapping to None or NotSpecified.
			return CashServerRideStatusToApiRideStatus[status];
		}

		/// <summary>
		/// Конвертация АПИ-шного статуса выезда в CS-овый
		/// </summary>
		public static CashServerRideStatus ToCashServerRideStatus(this RideStatus status)
		{
			// Same lookup in reverse; it throws KeyNotFoundException for an API status that no
			// forward entry produces.
			return ApiRideStatusToCashServerRideStatus[status];
		}

		private static readonly Dictionary<CashServerRideStatus, RideStatus> CashServerRideStatusToApiRideStatus;
		private static readonly Dictionary<RideStatus, CashServerRideStatus> ApiRideStatusToCashServerRideStatus;

		static RideStatusExtensions()
		{
			// Each pair maps a member to the member of the same name in the other enum.
			CashServerRideStatusToApiRideStatus = new Dictionary<CashServerRideStatus, RideStatus>
			{
				{CashServerRideStatus.Ready, RideStatus.Ready},
				{CashServerRideStatus.Preparing, RideStatus.Preparing},
				{CashServerRideStatus.NotSpecified, RideStatus.NotSpecified},
				{CashServerRideStatus.Successful, RideStatus.Successful},
				{CashServerRideStatus.DeliveryApprovement, RideStatus.DeliveryApprovement},
				{CashServerRideStatus.Approved, RideStatus.Approved},
				{CashServerRideStatus.ReceiptPrinted, RideStatus.ReceiptPrinted},
				{CashServerRideStatus.Cooking, RideStatus.Cooking},
				{CashServerRideStatus.Error, RideStatus.Error},
				{CashServerRideStatus.None, RideStatus.None},
				{CashServerRideStatus.Picking, RideStatus.Picking},
				{CashServerRideStatus.Assembly, RideStatus.Assembly},
				{CashServerRideStatus.AssemblyStart, RideStatus.AssemblyStart},
				{CashServerRideStatus.AssemblyEnd, RideStatus.AssemblyEnd},
				{CashServerRideStatus.AssemblyCancelled, RideStatus.AssemblyCancelled},
				{CashServerRideStatus.WaitCooking, RideStatus.WaitCooking},
				{CashServerRideStatus.CookingStarted, RideStatus.CookingStarted},
				{CashServerRideStatus.CookingCompleted, RideStatus.CookingCompleted},
				{CashServerRideStatus.OnWay, RideStatus.OnWay},
				{CashServerRideStatus.Delivered, RideStatus.Delivered},
				{CashServerRideStatus.Closed, RideStatus.Closed},
				{CashServerRideStatus.CookingCancelled, RideStatus.CookingCancelled},
				{CashServerRideStatus.OutsideDeliveryCreated, RideStatus.OutsideDeliveryCreated},
				{CashServerRideStatus.OutsideDeliveryPreparing, RideStatus.OutsideDeliveryPreparing},
				{CashServerRideStatus.OutsideDeliveryReady, RideStatus.OutsideDeliveryReady},
				{CashServerRideStatus.OutsideDeliveryClosed, RideStatus.OutsideDeliveryClosed},
				{CashServerRideStatus.OutsideDeliveryCancelled, RideStatus.OutsideDeliveryCancelled},
				{CashServerRideStatus.OutsideDeliveryOnWay, RideStatus.OutsideDeliveryOnWay},
				{CashServerRideStatus.OutsideDeliveryDelivered, RideStatus.OutsideDeliveryDelivered},
				{CashServerRideStatus.Cancelled, RideStatus.Cancelled},	
			};

			// ToDictionary throws on a duplicate key, so if two cash server statuses ever mapped
			// to the same API status, the static constructor would fail and every call on this
			// class would throw TypeInitializationException; this keeps the mapping one-to-one.
			ApiRideStatusToCashServerRideStatus = CashServerRideStatusToApiRideStatus.ToDictionary(kv => kv.Value, kv => kv.Key);
		}
	}
}
