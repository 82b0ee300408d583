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
		// The state that API V7's delivery status converter names and no member above stands for.
		Cooking
	}
}
