/*
 * Holds a donation type's name, the order service types it applies to and its payment types, and
 * carries them through .NET runtime serialization. The private constructor reads the same four
 * keys that GetObjectData writes, starting with Id, which Entity takes at construction.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMexApiV8::IxteMex.Api.Data.Payments;

namespace IxteMex.Api.V8.Data.Payments
{
    [Serializable]
    internal sealed class DonationType : Entity, IDonationType, ISerializable
    {
        public DonationType(Guid id) : base(id) { }

        public string Name { get; set; }

        public OrderServiceTypes OrderServiceTypes { get; set; }

        /// <summary>
        /// Only code in this assembly can assign the list. It is serialized with its runtime list
        /// type, so that type and every payment type in it must be serializable.
        /// </summary>
        public IReadOnlyList<IPaymentType> PaymentTypes { get; internal set; }

        private DonationType(SerializationInfo info, StreamingContext context) : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            OrderServiceTypes = (OrderServiceTypes)info.GetValue("OrderServiceTypes", typeof(OrderServiceTypes));
            PaymentTypes = (IReadOnlyList<IPaymentType>)info.GetValue("PaymentTypes", typeof(IReadOnlyList<IPaymentType>));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("OrderServiceTypes", OrderServiceTypes);
            info.AddValue("PaymentTypes", PaymentTypes);
        }
    }
}
