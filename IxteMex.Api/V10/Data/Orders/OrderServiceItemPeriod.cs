/*
 * Holds one billing period of a service order line: the service, an optional custom name, the
 * price and cost, and the time elapsed in that period. Serialization goes through ISerializable,
 * with matching string keys in GetObjectData and the private constructor. The Id travels to the
 * base Entity.
 */
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10.Data.Orders
{
    /// <summary>
    /// Sealed and internal. It implements both the period interface and its stub, so one object
    /// plays both roles.
    /// </summary>
    [Serializable]
    internal sealed class OrderServiceItemPeriod : Entity, IOrderServiceItemPeriod, ISerializable, IEntity, IOrderServiceItemPeriodStub
    {
        /// <summary>
        /// Инициализирует новый экземпляр <see cref="OrderServiceItemPeriod"/>.
        /// </summary>
        public OrderServiceItemPeriod(Guid id) : base(id)
        {
        }

        public IProduct Service { get; set; }

        public string ServiceCustomName { get; set; }

        public decimal Price { get; set; }

        public decimal Cost { get; set; }

        /// <summary>
        /// ElapsedTime is a non-nullable TimeSpan, so a new period starts at TimeSpan.Zero. It has
        /// no empty state distinct from zero.
        /// </summary>
        public TimeSpan ElapsedTime { get; set; }

        #region ISerializable members

        /// <summary>
        /// Десериализует экземпляр <see cref="OrderServiceItemPeriod"/>.
        /// </summary>
        private OrderServiceItemPeriod(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // Values are read by key name, so a stream written without one of these keys makes
            // GetValue throw.
            Service = (IProduct)info.GetValue("Service", typeof(IProduct));
            ServiceCustomName = (string)info.GetValue("ServiceCustomName", typeof(string));
            Price = (decimal)info.GetValue("Price", typeof(decimal));
            Cost = (decimal)info.GetValue("Cost", typeof(decimal));
            // The stored ElapsedTime must be a TimeSpan, because a null value cannot be unboxed by
            // this cast.
            ElapsedTime = (TimeSpan)info.GetValue("ElapsedTime", typeof(TimeSpan));
        }

        /// <summary>
        /// Заполняет объект сериализации <paramref name="info"/> данными, необходимыми для сериализации экземпляра <see cref="OrderServiceItemPeriod"/>.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info object is rejected before any value is written.
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // The five property keys plus Id must match the reads in the private constructor
            // exactly.
            info.AddValue("Id", Id);
            info.AddValue("Service", Service);
            info.AddValue("ServiceCustomName", ServiceCustomName);
            info.AddValue("Price", Price);
            info.AddValue("Cost", Cost);
            info.AddValue("ElapsedTime", ElapsedTime);
        }

        #endregion

        /// <summary>
        /// Внутренний идентификатор сущности.
        /// </summary>
        Guid IEntity.Id => Id;
    }
}
