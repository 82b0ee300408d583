using System;

namespace Brarovo.CashServer.Services.Data.Kitchen
{
	/// <summary>
	/// Flags. All leaves out GuestName. Default is All without DeliveryComment, which is 94.
	/// </summary>
	[Flags]
	public enum KitchenOrderDataFilter
	{
		None = 0,
		DeliveryComment = 1 << 0,
		SourceOrder = 1 << 1,
		ExternalOrderNumber = 1 << 2,
		TabName = 1 << 3,
		Combo = 1 << 4,
		GuestName = 1 << 5,
		WaiterName = 1 << 6,
		All = DeliveryComment | SourceOrder | ExternalOrderNumber | TabName | Combo | WaiterName,
		Default = All & ~DeliveryComment,
		Phone = 1 << 7,
		Organization = 1 << 8,
		OrderComment = 1 << 9,
		DeliveryAddress = 1 << 10,
		Customer = 1 << 11,
		GuestWish = 1 << 12,
		/// <summary>Offered on the bar routine only.</summary>
		WithoutDishes = 1 << 13,
		/// <summary>Lays out the time-spent column of the product action screen.</summary>
		TimeSpent = 1 << 14
	}
}
