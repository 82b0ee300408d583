/*
 * Immutable header data for a delivery sticker: cafe name, delivery and external numbers, client
 * name and phone, delivery time and comment, sticker position, order and service types, and two
 * address lines. Unlike the cooking-complete sticker properties, DeliveryNumber and
 * DeliveryDateTime are non-nullable here, so a value must be supplied for each.
 */
using System;
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class DeliveryStickerProperties
    {
        public DeliveryStickerProperties(
            string cafeName, int deliveryNumber, string orderExternalNumber, string clientName,
            DateTime deliveryDateTime, int stickerNumber, int stickersCount, string orderType, string orderServiceType,
            string deliveryComment, string clientPhone, string addressLine1, string addressLine2)
        {
            CafeName = cafeName;
            DeliveryNumber = deliveryNumber;
            OrderExternalNumber = orderExternalNumber;
            ClientName = clientName;
            // DeliveryDateTime is a DateTime struct and cannot be null, so a caller without a time
            // can only pass a default such as DateTime.MinValue.
            DeliveryDateTime = deliveryDateTime;
            StickerNumber = stickerNumber;
            StickersCount = stickersCount;
            OrderType = orderType;
            OrderServiceType = orderServiceType;
            DeliveryComment = deliveryComment;
            ClientPhone = clientPhone;
            AddressLine1 = addressLine1;
            AddressLine2 = addressLine2;
        }

        public string CafeName { get; }
        public int DeliveryNumber { get; }
        public string OrderExternalNumber { get; }
        public string ClientName { get; }
        public DateTime DeliveryDateTime { get; }
        public int StickerNumber { get; }
        public int StickersCount { get; }
        public string OrderType { get; }
        public string OrderServiceType { get; }
        public string DeliveryComment { get; }
        public string ClientPhone { get; }
        public string AddressLine1 { get; }
        public string AddressLine2 { get; }
    }
}
