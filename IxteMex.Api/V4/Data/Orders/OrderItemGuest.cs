/*
 * Represents a guest within an order to whom order items can be assigned, identified by the Guid
 * held in the entity base. The owning order is fixed at construction because its setter is
 * private, while name and rank stay settable. Serialization writes the identifier, order, name and
 * rank by key and reads them back in the private constructor.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
namespace IxteMex.Api.V4.Data.Orders
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    /// <summary>
    ///     Проживающий на котором может быть заказана позиция заказа.
    /// </summary>
    [Serializable]
    internal sealed class OrderItemGuest : Api.Data.Entity, IOrderItemGuest, ISerializable
    {
        public OrderItemGuest(Guid id, IOrder order) : base(id)
        {
            Order = order;
        }

        public string Name { get; set; }

        public int Rank { get; set; }

        public IOrder Order { get; private set; }

        /// <summary>
        /// The identifier is read inside the base constructor call because the base class takes it
        /// as a constructor argument before this body runs.
        /// </summary>
        private OrderItemGuest(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Order = (IOrder)info.GetValue("Order", typeof(IOrder));
            Name = (string) info.GetValue("Name", typeof(string));
            Rank = (int) info.GetValue("Rank", typeof(int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Order", Order);
            info.AddValue("Name", Name);
            info.AddValue("Rank", Rank);
        }
    }
}
