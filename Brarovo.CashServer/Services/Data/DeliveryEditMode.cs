/*
 * Selects whether a delivery edit targets order data or delivery data.
 */
namespace Brarovo.CashServer.Services.Data
{
	public enum DeliveryEditMode
	{
		OrderData,
		DeliveryData
	}
}
