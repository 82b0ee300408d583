/*
 * Holds a discount card's owner, number, discount type and price category as a serializable entity
 * identified by a Guid. GetObjectData writes the Id along with the four properties. The private
 * constructor reads the Id inside its base call, because the Entity base constructor must receive
 * it before the body assigns the rest.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Orders
{
    [Serializable]
    sealed class DiscountCard : Entity, IDiscountCard, ISerializable
    {
        public string OwnerName { get; set; }

        public IDiscountType DiscountType { get; set; }

        public IPriceCategory PriceCategory { get; set; }

        public string CardNumber { get; set; }

        public DiscountCard(Guid id) : base(id) {}

        /// <summary>
        /// Этот конструктор требуется для внутренней десериализации, НЕ ИСПОЛЬЗОВАТЬ ИЗ ПЛАГИНА.
        /// </summary>
        DiscountCard(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            OwnerName = (string)info.GetValue("OwnerName", typeof(string));
            DiscountType = (IDiscountType)info.GetValue("DiscountType", typeof(IDiscountType));
            PriceCategory = (IPriceCategory)info.GetValue("PriceCategory", typeof(IPriceCategory));
            CardNumber = (string)info.GetValue("CardNumber", typeof(string));
        }

        /// <summary>
        /// Этот метод требуется для внутренней сериализации, НЕ ИСПОЛЬЗОВАТЬ ИЗ ПЛАГИНА.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Without this key, the base-constructor call in the deserialization constructor
            // throws SerializationException, so this key must stay in step with that call.
            info.AddValue("Id", Id);
            info.AddValue("OwnerName", OwnerName);
            // Both references are written as nested objects in the same graph, so each must itself
            // be serializable.
            info.AddValue("DiscountType", DiscountType);
            info.AddValue("PriceCategory", PriceCategory);
            info.AddValue("CardNumber", CardNumber);
        }
    }
}
