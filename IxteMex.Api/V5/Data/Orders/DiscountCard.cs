/*
 * V5 discount card entity that is passed by value through custom serialization. GetObjectData
 * writes the id, discount type and card number under fixed keys. The private constructor reads
 * them back by the same keys, so both must change together.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;

namespace IxteMex.Api.V5.Data.Orders
{
    [Serializable]
    internal sealed class DiscountCard : Entity, IDiscountCard, ISerializable
    {
        public DiscountCard(Guid id) : base(id)
        {
        }

        private DiscountCard(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // The discount type is written as a nested object, so the instance held here must
            // itself be serializable, as DiscountType is.
            DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
            CardNumber = (string)info.GetValue("CardNumber", typeof(string));
        }

        public IDiscountType DiscountType
        {
            get; set;
        }

        public string CardNumber
        {
            get; set;
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("DiscountType", DiscountType);
            info.AddValue("CardNumber", CardNumber);
        }
    }
}
