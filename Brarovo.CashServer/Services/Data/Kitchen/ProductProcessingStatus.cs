using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	/// <summary>
	/// Serialized by member name. Keep it in step with OrderProcessingStatus.
	/// </summary>
	[DataContract]
	public enum ProductProcessingStatus
	{
		[EnumMember]
		Idle,
		[EnumMember]
		Processing1,
		[EnumMember]
		Processing2,
		[EnumMember]
		Processing3,
		[EnumMember]
		Processing4,
		[EnumMember]
		Processed,
		[EnumMember]
		Served,
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
		[EnumMember]
		Waiting,
		[EnumMember]
		New,
		[EnumMember]
		ForProcessing,
		[EnumMember]
		Packing,
		[EnumMember]
		Packed,
		[EnumMember]
		DeliveryWait,
		[EnumMember]
		Delivered,
		// The states that API V7's kitchen item converter names and no member above stands for.
		[EnumMember]
		Unconfirmed,
		[EnumMember]
		Paused,
		[EnumMember]
		Passed,
		// The states that API V8's kitchen item converter names and no member above stands for.
		[EnumMember]
		Deleted,
		[EnumMember]
		Ready,
		[EnumMember]
		Closed,
		// The stages the cheque templates' converter (005 Cheques/Razor/EnumConverters) names.
		[EnumMember]
		NoPrinter,
		[EnumMember]
		NotPrinted,
		[EnumMember]
		Printed,
		[EnumMember]
		Cooking,
		[EnumMember]
		Ended,
		[EnumMember]
		Cancelled,
		// The states that API V10Preview1's kitchen item converter names and no member above stands for.
		[EnumMember]
		Sent,
		[EnumMember]
		Confirmed,
		// The states that API V10Preview2's kitchen item converter names and no member above stands for.
		[EnumMember]
		NotStarted,
		[EnumMember]
		Routing,
		[EnumMember]
		Started,
		[EnumMember]
		Cooked,
		// The states that API V9's kitchen item converter names and no member above stands for.
		[EnumMember]
		ConfirmedOrInProcess,
		[EnumMember]
		ReadyToCook,
		[EnumMember]
		CookingCompleted,
		[EnumMember]
		Invalid,
		// The states that API V5's kitchen item converter names and no member above stands for.
		[EnumMember]
		PAID,
		[EnumMember]
		DELAYED,
		// The states that API V6's kitchen item converter names and no member above stands for.
		[EnumMember]
		PROCESSED_PART,
		[EnumMember]
		PROCESSED_IN_BUILD
	}
}
