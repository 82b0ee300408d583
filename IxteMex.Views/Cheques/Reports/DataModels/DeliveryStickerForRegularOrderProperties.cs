/*
 * Immutable header data for a delivery sticker on a regular order: cafe name, order number and
 * external number, sticker position, and the order and service types. It has no client or delivery
 * address fields, and all values are set once in the constructor.
 */
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class DeliveryStickerForRegularOrderProperties
    {
        public DeliveryStickerForRegularOrderProperties(string cafeName, int orderNumber, string orderExternalNumber,
            int stickerNumber, int stickersCount, string orderType, string orderServiceType)
        {
            CafeName = cafeName;
            OrderNumber = orderNumber;
            OrderExternalNumber = orderExternalNumber;
            StickerNumber = stickerNumber;
            StickersCount = stickersCount;
            OrderType = orderType;
            OrderServiceType = orderServiceType;
        }

        public string CafeName { get; }
        public int OrderNumber { get; }
        public string OrderExternalNumber { get; }
        public int StickerNumber { get; }
        public int StickersCount { get; }
        public string OrderType { get; }
        public string OrderServiceType { get; }
    }
}
