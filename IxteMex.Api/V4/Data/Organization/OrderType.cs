/*
 * Describes an order type: a name, the service type it belongs to, whether it is the default for
 * that service type and whether it is active. Identity comes from the Guid passed to the entity
 * base. GetObjectData writes the identifier and the four properties by key. The private
 * constructor reads the same keys back and passes the identifier to the base constructor.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
namespace IxteMex.Api.V4.Data.Organization
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    [Serializable]
    internal sealed class OrderType : Api.Data.Entity, IOrderType, ISerializable
    {
        public OrderType(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public OrderServiceType OrderServiceType { get; set; }

        /// <summary>
        /// Nothing in this class limits the default flag to one order type per service type; the
        /// value is stored as given.
        /// </summary>
        public bool IsDefaultForServiceType { get; set; }

        public bool IsActive { get; set; }

        private OrderType(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
            OrderServiceType = (OrderServiceType) info.GetValue("OrderServiceType", typeof(OrderServiceType));
            IsDefaultForServiceType = (bool) info.GetValue("IsDefaultForServiceType", typeof(bool));
            IsActive = (bool) info.GetValue("IsActive", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("OrderServiceType", OrderServiceType);
            info.AddValue("IsDefaultForServiceType", IsDefaultForServiceType);
            info.AddValue("IsActive", IsActive);
        }
    }
}
