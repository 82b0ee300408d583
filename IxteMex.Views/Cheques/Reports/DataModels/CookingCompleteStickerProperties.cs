/*
 * Immutable header data for a cooking-complete sticker: cafe, table and order identifiers, sticker
 * position and copy number, order and service types, and delivery client details. In-house and
 * delivery fields live in one object, with IsDeliveryOrder set alongside them. The constructor
 * neither clears nor requires the delivery fields based on that flag.
 */
using System;
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class CookingCompleteStickerProperties
    {
        public CookingCompleteStickerProperties(
            string cafeName, string table, int orderNumber, string orderExternalNumber, bool isDeliveryOrder,
            int stickerNumber, int stickersCount, int numberOfCopy, string orderType, string orderServiceType,
            string addressLine1, string addressLine2, string clientPhone, string deliveryComment,
            DateTime? deliveryDateTime, string clientName, int? deliveryNumber)
        {
            CafeName = cafeName;
            Table = table;
            OrderNumber = orderNumber;
            OrderExternalNumber = orderExternalNumber;
            IsDeliveryOrder = isDeliveryOrder;
            // StickerNumber, StickersCount and NumberOfCopy are stored as given. No range check
            // ties StickerNumber to StickersCount, so sticker 4 of 3 is accepted.
            StickerNumber = stickerNumber;
            StickersCount = stickersCount;
            NumberOfCopy = numberOfCopy;
            OrderType = orderType;
            OrderServiceType = orderServiceType;
            AddressLine1 = addressLine1;
            AddressLine2 = addressLine2;
            ClientPhone = clientPhone;
            DeliveryComment = deliveryComment;
            // DeliveryDateTime and DeliveryNumber are nullable, so an order that is not a delivery
            // can pass null for them.
            DeliveryDateTime = deliveryDateTime;
            ClientName = clientName;
            DeliveryNumber = deliveryNumber;
        }

        public string CafeName { get; }
        public string Table { get; }
        public int OrderNumber { get; }
        public string OrderExternalNumber { get; }
        public bool IsDeliveryOrder { get; }
        public int StickerNumber { get; }
        public int StickersCount { get; }
        public int NumberOfCopy { get; }
        public string OrderType { get; }
        public string OrderServiceType { get; }
        public string AddressLine1 { get; }
        public string AddressLine2 { get; }
        public string ClientPhone { get; }
        public string DeliveryComment { get; }
        public DateTime? DeliveryDateTime { get; }
        public string ClientName { get; }
        public int? DeliveryNumber { get; }
    }
}
