/*
 * Represents an order type entity with a name, a service type, and default and active flags, keyed
 * by the Guid held in the Entity base. The private constructor rebuilds it from the five values
 * GetObjectData writes, passing the stored "Id" to the base constructor first.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V10Preview1.Data.Organization
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    [Serializable]
    internal sealed class OrderType : Entity, IOrderType
    {
        public OrderType(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public OrderServiceTypes OrderServiceType { get; set; }

        /// <summary>
        /// This is only a flag on this instance. Nothing here keeps a single order type marked as
        /// default per service type.
        /// </summary>
        public bool IsDefaultForServiceType { get; set; }

        public bool IsActive { get; set; }

        #region Serialization

        private OrderType(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string) info.GetValue("Name", typeof (string));
            OrderServiceType = (OrderServiceTypes) info.GetValue("OrderServiceType", typeof (OrderServiceTypes));
            IsDefaultForServiceType = (bool) info.GetValue("IsDefaultForServiceType", typeof (bool));
            // A missing key makes GetValue throw SerializationException, so data written without
            // IsActive cannot be read by this constructor.
            IsActive = (bool) info.GetValue("IsActive", typeof (bool));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("OrderServiceType", OrderServiceType);
            info.AddValue("IsDefaultForServiceType", IsDefaultForServiceType);
            info.AddValue("IsActive", IsActive);
        }

        #endregion
    }
}
