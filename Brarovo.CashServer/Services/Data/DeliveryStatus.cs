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
		// Members the V10 plug-in API maps (015 V10); numbered after the existing ones.
		ASSIGNED,
		IncorrectAddress,
		VIRTUAL,
		ACCOUNTING,
		COURIER_DELIVERED,
		// The states that API V7's and V8's delivery status converters name and no member above stands for.
		CookingStarted,
		CookingCompleted,
		// Named by the report templates' converter (005 Reports EnumConverters).
		Cooking,
		// Named by the cheque templates' converter (005 Cheques/Razor/EnumConverters).
		Wait,
		CookingBegan,
		CookingFinished,
		PostProc,
		Order,
		Confirmed,
		// The states that API V9's delivery status converter names and no member above stands for.
		Uninitiated,
		Accepted,
		Picking,
		Delivering,
		NotDelivered,
		// The state that API V6's delivery cancel check names and no member above stands for.
		Error
	}
}
