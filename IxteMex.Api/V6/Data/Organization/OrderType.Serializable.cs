/*
 * Order-type entity behind IOrderType, serialized by hand through ISerializable. GetObjectData
 * writes the inherited Id, a name, an OrderServiceType value and two flags under string keys. The
 * private constructor reads the same keys back, and the two methods must stay in step.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Organization;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMex.Api.Data;

namespace IxteMex.Api.V6.Data.Organization
{
    [Serializable]
    internal sealed class OrderType : Entity, IOrderType, ISerializable 
    {
        public OrderType(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        /// <summary>
        /// OrderServiceType is an enum imported from the Data.Common namespace of the aliased
        /// assembly, stored boxed and unboxed by the cast on read.
        /// </summary>
        public OrderServiceType OrderServiceType { get; set; }

        public bool IsDefaultForServiceType { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// The base call reads Id first. Any missing key among the four that follow throws
        /// SerializationException, and no object is built.
        /// </summary>
        private OrderType(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            OrderServiceType = (OrderServiceType)info.GetValue("OrderServiceType", typeof(OrderServiceType));
            IsDefaultForServiceType = (bool)info.GetValue("IsDefaultForServiceType", typeof(bool));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            // LinkDemand above requires the direct caller to hold the SerializationFormatter
            // permission. Nothing prevents two order types of one service type from both storing
            // IsDefaultForServiceType as true.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("OrderServiceType", OrderServiceType);
            info.AddValue("IsDefaultForServiceType", IsDefaultForServiceType);
            info.AddValue("IsActive", IsActive);
        }
    }
}
