/*
 * Describes a discount card (owner, card number, discount type and price category) as an Entity
 * identified by a Guid. GetObjectData writes the id along with the other properties. The private
 * constructor reads the id before anything else because it must hand the id to the base
 * constructor.
 */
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
    /// Карта скидок
    /// </summary>
    [Serializable]
    internal sealed class DiscountCard : Entity, IDiscountCard, ISerializable
    {
        /// <summary>
        /// Passes the id to the Entity base; all other properties stay null until set.
        /// </summary>
        public DiscountCard(Guid id) : base(id)
        {
        }

        /// <summary>
        /// Владелец карты
        /// </summary>
        public string OwnerName { get; set; }

        /// <summary>
        /// Тип скидки
        /// </summary>
        public IDiscountType DiscountType { get; set; }

        /// <summary>
        /// Ценовая категория
        /// </summary>
        public IPriceCategory PriceCategory { get; set; }

        /// <summary>
        /// Номер карты скидок
        /// </summary>
        public string CardNumber { get; set; }

        /// <summary>
        /// The id is read inside the base call, so a missing "Id" key fails before any other field
        /// is read. DiscountType and PriceCategory come back as the deserialized referenced
        /// objects.
        /// </summary>
        private DiscountCard(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            OwnerName = (string)info.GetValue("OwnerName", typeof(string));
            DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
            PriceCategory = (IPriceCategory)info.GetValue("PriceCategory", typeof(IPriceCategory));
            CardNumber = (string)info.GetValue("CardNumber", typeof(string));
        }

        /// <summary>
        /// The immediate caller needs the SerializationFormatter permission, and a null info is
        /// rejected before anything is written.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("OwnerName", OwnerName);
            info.AddValue("DiscountType", DiscountType);
            info.AddValue("PriceCategory", PriceCategory);
            info.AddValue("CardNumber", CardNumber);
        }

        #region Implementation of IEntity

        /// <summary>
        /// The explicit IEntity.Id for the aliased assembly's interface returns the Id inherited
        /// from Entity, so both views report the same Guid.
        /// </summary>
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
