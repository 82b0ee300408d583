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
		Closed
	}
}
