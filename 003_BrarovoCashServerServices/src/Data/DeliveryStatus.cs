namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Life cycle of a delivery, from unconfirmed to closed or cancelled.
	/// </summary>
	public enum DeliveryStatus
	{
		Unconfirmed,
		New,
		Waiting,
		OnWay,
		Delivered,
		Closed,
		Cancelled,
		// The states that API V7's and V8's delivery status converters name and no member above stands for.
		CookingStarted,
		CookingCompleted
	}
}
