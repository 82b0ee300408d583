extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;
namespace IxteMex.Api.V4.Data.Kitchen
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    /// <summary>
    ///     Модификатор позиции кухонного заказа.
    /// </summary>
    [Serializable]
    internal sealed class KitchenOrderItemModifier : Api.Data.Entity, IKitchenOrderItemModifier, ISerializable
    {
        public KitchenOrderItemModifier(Guid id) : base(id)
        {
        }

        public decimal Amount { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        public IProduct Product { get; set; }

        public IRestaurantSection Kitchen { get; set; }

        public bool Deleted { get; set; }

        public DateTime? EstimatedCookingBeginTime { get; set; }

        public DateTime? Processing1BeginTime { get; set; }

        public DateTime? Processing2BeginTime { get; set; }

        public DateTime? Processing3BeginTime { get; set; }

        public DateTime? Processing4BeginTime { get; set; }

        public DateTime? ProcessingCompleteTime { get; set; }

        public DateTime? ServeTime { get; set; }

        public KitchenOrderItemProcessingStatus ProcessingStatus { get; set; }

        public TimeSpan? CookingTime { get; set; }

        public bool IsSeparate { get; set; }

        private KitchenOrderItemModifier(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Amount = (decimal) info.GetValue("Amount", typeof(decimal));
            AmountIndependentOfParentAmount = (bool) info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
            Product = (IProduct) info.GetValue("Product", typeof(IProduct));
            Kitchen = (IRestaurantSection) info.GetValue("Kitchen", typeof(IRestaurantSection));
            Deleted = (bool) info.GetValue("Deleted", typeof(bool));
            EstimatedCookingBeginTime = (DateTime?) info.GetValue("EstimatedCookingBeginTime", typeof(DateTime?));
            Processing1BeginTime = (DateTime?) info.GetValue("Processing1BeginTime", typeof(DateTime?));
            Processing2BeginTime = (DateTime?) info.GetValue("Processing2BeginTime", typeof(DateTime?));
            Processing3BeginTime = (DateTime?) info.GetValue("Processing3BeginTime", typeof(DateTime?));
            Processing4BeginTime = (DateTime?) info.GetValue("Processing4BeginTime", typeof(DateTime?));
            ProcessingCompleteTime = (DateTime?) info.GetValue("ProcessingCompleteTime", typeof(DateTime?));
            ServeTime = (DateTime?) info.GetValue("ServeTime", typeof(DateTime?));
            ProcessingStatus = (KitchenOrderItemProcessingStatus) info.GetValue("ProcessingStatus", typeof(KitchenOrderItemProcessingStatus));
            CookingTime = (TimeSpan?) info.GetValue("CookingTime", typeof(TimeSpan?));
            IsSeparate = (bool) info.GetValue("IsSeparate", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Amount", Amount);
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("Product", Product);
            info.AddValue("Kitchen", Kitchen);
            info.AddValue("Deleted", Deleted);
            info.AddValue("EstimatedCookingBeginTime", EstimatedCookingBeginTime);
            info.AddValue("Processing1BeginTime", Processing1BeginTime);
            info.AddValue("Processing2BeginTime", Processing2BeginTime);
            info.AddValue("Processing3BeginTime", Processing3BeginTime);
            info.AddValue("Processing4BeginTime", Processing4BeginTime);
            info.AddValue("ProcessingCompleteTime", ProcessingCompleteTime);
            info.AddValue("ServeTime", ServeTime);
            info.AddValue("ProcessingStatus", ProcessingStatus);
            info.AddValue("CookingTime", CookingTime);
            info.AddValue("IsSeparate", IsSeparate);
        }
    }
}
