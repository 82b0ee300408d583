/*
 * Describes a donation type entity: a name, a set of order service types and the payment types
 * tied to it, with a Guid identity from the base entity. It round-trips through runtime
 * serialization under four keys, with Id going to the base constructor. The payment type list can
 * be assigned only from inside the assembly and holds whatever list object was given, with no
 * copying here.
 */
using System;
using System.Collections.Generic;

namespace IxteMex.Api.V10.Data.Payments
{
	[Serializable]
    sealed class DonationType : IxteMex.Api.Data.Entity, IxteMex.Api.Data.Payments.IDonationType
    {
        public DonationType(Guid id) : base(id) { }
        
        public string Name { get; set; }

        /// <summary>
        /// Stored and restored as the enum value itself through the cast.
        /// </summary>
        public IxteMex.Api.Data.Organization.OrderServiceTypes OrderServiceTypes { get; set; }

        /// <summary>
        /// Internal setter, so outside callers can read the list but not replace it. It is null
        /// until assigned, and the formatter serializes the held list object, including each
        /// payment type in it.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<IxteMex.Api.Data.Payments.IPaymentType> PaymentTypes { get; internal set; }

        #region Implementation of ISerializable
        /// <summary>
        /// Reads four keys; a missing one makes GetValue throw.
        /// </summary>
        private DonationType(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            :base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            OrderServiceTypes = (IxteMex.Api.Data.Organization.OrderServiceTypes)info.GetValue("OrderServiceTypes", typeof(IxteMex.Api.Data.Organization.OrderServiceTypes));
            PaymentTypes = (IReadOnlyList<IxteMex.Api.Data.Payments.IPaymentType>)info.GetValue("PaymentTypes", typeof(IReadOnlyList<IxteMex.Api.Data.Payments.IPaymentType>));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Rejects a null info before any AddValue call.
            if (info == null) throw new System.ArgumentNullException("info");
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("OrderServiceTypes", OrderServiceTypes);
            info.AddValue("PaymentTypes", PaymentTypes);
        }
        #endregion

        #region Implementation of IEntity
        Guid IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }
        #endregion
    }
}
