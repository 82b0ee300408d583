extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Data.Orders
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using IxteMex.Api.Data;
    using IxteMexApiV10Preview1::IxteMex.Api.Data;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;

    /// <summary>
    /// Тип скидки
    /// </summary>
    [Serializable]
    internal sealed class DiscountType : Entity, IDiscountType, ISerializable
    {
        public DiscountType(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Признак что тип скидки помечен на удаление
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// Тип активен
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Тип автоматический
        /// </summary>
        public bool IsAutomatic { get; set; }

        /// <summary>
        /// Признак того, что измение скидки доступно пользователю вручную
        /// </summary>
        public bool CanApplyManually { get; set; }

        /// <summary>
        /// Признак того, что к заказу можно применить скидку с указанием номера карты (<see cref="IDiscountCard.CardNumber"/>)
        /// </summary>
        public bool CanApplyByCardNumber { get; set; }

        /// <summary>
        /// Признак того, что скидка может быть применена по сумме (<see cref="IBaseOrder.AddDiscountByFlexibleSum"/>)
        /// </summary>
        public bool DiscountByFlexibleSum { get; set; }

        /// <summary>
        /// Признак того, что к заказу можно применить скидку с указанием номера карты или внутренней карты клиента(<see cref="IDiscountCard.DiscountCard"/>)
        /// </summary>
        public bool CanApplyByDiscountCard { get; set; }

        /// <summary>
        /// Признак того, что скидка может быть применена выборочно (<see cref="IBaseOrder.AddSelectiveDiscount(IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountCard, System.Collections.Generic.ICollection{IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IOrderRootItem})"/>)
        /// </summary>
        public bool CanApplySelectively { get; set; }

        /// <summary>
        /// Признак того, что тип карты скидки - бонусная программа
        /// </summary>
        public bool IsCardLoyalty { get; set; }

        /// <summary>
        /// All ten flags are read unconditionally, so adding a flag means adding it both here and
        /// in GetObjectData, or older streams stop loading.
        /// </summary>
        private DiscountType(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            // Deleted and IsActive are restored separately; neither is derived from the other
            // here.
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
            IsAutomatic = (bool)info.GetValue("IsAutomatic", typeof(bool));
            CanApplyManually = (bool)info.GetValue("CanApplyManually", typeof(bool));
            // CanApplyByCardNumber, CanApplyByDiscountCard, CanApplySelectively and
            // DiscountByFlexibleSum are independent flags, so any combination of them can be
            // restored.
            CanApplyByCardNumber = (bool)info.GetValue("CanApplyByCardNumber", typeof(bool));
            DiscountByFlexibleSum = (bool)info.GetValue("DiscountByFlexibleSum", typeof(bool));
            CanApplyByDiscountCard = (bool)info.GetValue("CanApplyByDiscountCard", typeof(bool));
            CanApplySelectively = (bool)info.GetValue("CanApplySelectively", typeof(bool));
            IsCardLoyalty = (bool)info.GetValue("IsCardLoyalty", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // Keep every key name identical to the ones read in the serialization constructor;
            // order of AddValue calls does not matter, names do.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Deleted", Deleted);
            info.AddValue("IsActive", IsActive);
            info.AddValue("IsAutomatic", IsAutomatic);
            info.AddValue("CanApplyManually", CanApplyManually);
            info.AddValue("CanApplyByCardNumber", CanApplyByCardNumber);
            info.AddValue("DiscountByFlexibleSum", DiscountByFlexibleSum);
            info.AddValue("CanApplyByDiscountCard", CanApplyByDiscountCard);
            info.AddValue("CanApplySelectively", CanApplySelectively);
            info.AddValue("IsCardLoyalty", IsCardLoyalty);
        }

        #region Implementation of IEntity

        Guid IxteMexApiV10Preview1::IxteMex.Api.Data.Common.IEntity.Id
        {
            get
            {
                return Id;
            }
        }

        #endregion
    }
}
