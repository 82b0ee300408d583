/*
 * Holds an order type entity, made of its Guid id, a name, a service-type enum, a
 * default-for-service-type flag and an active flag, and round-trips it through ISerializable. The
 * id goes under the key Id and is read first into the Entity base constructor. The other four
 * values follow under their own keys.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMex.Api.Exceptions;
using IxteMexApiV6::IxteMex.Api.Exceptions;

namespace IxteMex.Api.V6.Data.Organization
{
    [Serializable]
    internal sealed class OrderType : Api.Data.Entity, IOrderType, ISerializable
    {
        public OrderType(Guid id) : base(id)
        {
        }

        private OrderType(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof(string));
            // The enum is stored boxed and unboxed back to the same enum type. A stored value of
            // any other type makes the read fail.
            OrderServiceType = (OrderServiceType) info.GetValue("OrderServiceType", (typeof(OrderServiceType)));
            IsDefaultForServiceType = (bool) info.GetValue("IsDefaultForServiceType", typeof(bool));
            IsActive = (bool) info.GetValue("IsActive", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("OrderServiceType", OrderServiceType);
            info.AddValue("IsDefaultForServiceType", IsDefaultForServiceType);
            info.AddValue("IsActive", IsActive);
        }

        public string Name { get; set; }

        public OrderServiceType OrderServiceType { get; set; }

        /// <summary>
        /// Both flags are false after the public constructor, which sets only the id.
        /// </summary>
        public bool IsDefaultForServiceType { get; set; }

        public bool IsActive { get; set; }
    }
}
