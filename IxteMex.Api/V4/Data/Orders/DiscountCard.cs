/*
 * Pairs a card number with a discount type, keyed by the Guid given to Entity, and serializes them
 * by hand. GetObjectData writes Id, DiscountType and CardNumber under named keys. The private
 * constructor reads Id first for the base constructor, then the other two.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;

namespace IxteMex.Api.V4.Data.Orders
{
    [Serializable]
    sealed class DiscountCard : Entity, IDiscountCard, ISerializable
    {
        public DiscountCard(Guid id) : base(id) { }

        public IDiscountType DiscountType { get; set; }

        public string CardNumber { get; set; }

        /// <summary>
        /// ISerializable constructor to enable serialization/deserialization for Remoting calls
        /// </summary>
        private DiscountCard(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // A null DiscountType or CardNumber is written as null and cast back to null, so an
            // unset card stays unset after a round trip.
            DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
            CardNumber = (string)info.GetValue("CardNumber", typeof(string));
        }

        /// <summary>
        /// ISerializable implementation to enable serialization/deserialization for Remoting calls
        /// </summary>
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
