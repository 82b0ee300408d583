using System.Runtime.Serialization;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	/// <summary>
	/// Serialized by member name, so renaming a member breaks stored and transmitted data. It
	/// mirrors ProductProcessingStatus.
	/// </summary>
	[DataContract]
	public enum OrderProcessingStatus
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
		WaitingForCook,
		[EnumMember]
		Available,
		[EnumMember]
		Received,
		[EnumMember]
		Cooking,
		[EnumMember]
		Ready,
		[EnumMember]
		Packed,
		[EnumMember]
		WaitingPickup,
		// The states that API V10Preview2's kitchen order converter names and no member above stands for.
		[EnumMember]
		NotStarted,
		[EnumMember]
		Routing,
		[EnumMember]
		Started,
		[EnumMember]
		NotStartedButReady,
		[EnumMember]
		CookingCompleted,
		// The states that API V9's kitchen order converter names and no member above stands for.
		[EnumMember]
		Invalid,
		[EnumMember]
		Created,
		[EnumMember]
		Sent,
		[EnumMember]
		ConfirmedOrInProcess,
		[EnumMember]
		Done,
		// The states 005's KitchenService and 017's KitchenOrderBuilder name and no member above stands for.
		[EnumMember]
		Late,
		[EnumMember]
		None
	}
}
