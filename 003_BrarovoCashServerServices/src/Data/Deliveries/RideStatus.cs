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
		Error,
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
		Ready,
		Preparing,
		NotSpecified,
		Successful,
		DeliveryApprovement,
		Approved,
		ReceiptPrinted,
		Cooking,
		None,
		Picking,
		Assembly,
		AssemblyStart,
		AssemblyEnd,
		AssemblyCancelled,
		WaitCooking,
		CookingStarted,
		CookingCompleted,
		OnWay,
		Closed,
		CookingCancelled,
		OutsideDeliveryCreated,
		OutsideDeliveryPreparing,
		OutsideDeliveryReady,
		OutsideDeliveryClosed,
		OutsideDeliveryCancelled,
		OutsideDeliveryOnWay,
		OutsideDeliveryDelivered
	}
}
