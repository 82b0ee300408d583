/*
 * Describes a discount card, with its discount type, card number, owner name and price category,
 * and serializes it by hand. The Id from Entity is written along with the four properties so a
 * deserialized card keeps its identity.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Orders;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;

namespace IxteMex.Api.V6.Data.Orders
{
    [Serializable]
    internal sealed class DiscountCard : Entity, IDiscountCard, ISerializable
    {
        public DiscountCard(Guid id)
            : base(id)
        {
        }

        /// <summary>
        /// Id is read first and passed to the base constructor, since Entity gets its id only
        /// through its constructor.
        /// </summary>
        private DiscountCard(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // The nested discount type and price category are restored through their own
            // ISerializable constructors.
            DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
            CardNumber = (string)info.GetValue("CardNumber", typeof(string));
            OwnerName = (string)info.GetValue("OwnerName", typeof(string));
            PriceCategory = (IPriceCategory)info.GetValue("PriceCategory", typeof(IPriceCategory));
        }

        public IDiscountType DiscountType { get; set; }

        public string CardNumber { get; set; }

        public string OwnerName { get; set; }

        public IPriceCategory PriceCategory { get; set; }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            // Id must be written, or the deserialization constructor fails on the missing "Id"
            // entry.
            info.AddValue("Id", Id);
            info.AddValue("DiscountType", DiscountType);
            info.AddValue("CardNumber", CardNumber);
            info.AddValue("OwnerName", OwnerName);
            info.AddValue("PriceCategory", PriceCategory);
        }
    }
}
