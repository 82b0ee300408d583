/*
 * Kinds of filter the deliveries screen reports through CurrentFilterType: empty, courier or
 * self-service, or a popup selection.
 */
namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Deliveries
{
	public enum DeliveriesScreenFilterType
	{
		Empty,
		CourierOrSelfServiceDeliveries,
		PopupFilter
	}
}
