using System.Xml.Serialization;

namespace Brarovo.CashServer.Services.Data.Deliveries
{
	/// <summary>
	/// Lifecycle states of a courier ride, running from claim through performer, pickup and
	/// delivery, with return branches and terminal cancel or failure states.
	/// </summary>
	public enum RideStatus
	{
		ClaimDraft,
		ClaimWaiting,
		ClaimCreated,
		Estimating,
		EstimatingFailed,
		ReadyForApproval,
		Accepted,
		PerformerLookup,
		PerformerDraft,
		PerformerFound,
		PerformerNotFound,
		PickupArrived,
		ReadyForPickupConfirmation,
		Pickuped,
		PayWaiting,
		DeliveryArrived,
		ReadyForDeliveryConfirmation,
		Delivered,
		DeliveredFinish,
		Returning,
		ReturnArrived,
		ReadyForReturnConfirmation,
		Returned,
		ReturnedFinish,
		Cancelled,
		CancelledWithPayment,
		CancelledByTaxi,
		CancelledWithItemsOnHands,
		Failed,
		Error
	}
}
