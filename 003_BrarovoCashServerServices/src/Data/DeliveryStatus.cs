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
		// Named by the report templates' converter (005 Reports EnumConverters).
		Cooking
	}
}
