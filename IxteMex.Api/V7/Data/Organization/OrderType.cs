/*
 * Carries an order type's name, service type, default-for-service-type flag and active flag,
 * together with the entity Id, and lets them round-trip through .NET runtime serialization.
 * GetObjectData writes each value under the nameof of its property. The private constructor reads
 * the same five keys back and passes Id to the base constructor before it sets the properties.
 */
extern alias IxteMexApiV7;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V7.Data.Organization
{
    [Serializable]
    sealed class OrderType : Entity, IOrderType, ISerializable
    {
        public OrderType(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        public OrderServiceTypes OrderServiceType { get; set; }

        public bool IsDefaultForServiceType { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// The formatter calls this constructor on deserialization. SerializationInfo.GetValue
        /// throws if a key is absent, so every key read here must be one that GetObjectData writes;
        /// renaming a property changes its nameof key on both sides.
        /// </summary>
        private OrderType(SerializationInfo info, StreamingContext context)
            : base((Guid) info.GetValue(nameof(Id), typeof (Guid)))
        {
            Name = (string) info.GetValue(nameof(Name), typeof (string));
            OrderServiceType = (OrderServiceTypes) info.GetValue(nameof(OrderServiceType), typeof (OrderServiceTypes));
            IsDefaultForServiceType = (bool) info.GetValue(nameof(IsDefaultForServiceType), typeof (bool));
            IsActive = (bool) info.GetValue(nameof(IsActive), typeof (bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, SerializationFormatter = true)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException(nameof(info));
            info.AddValue(nameof(Id), Id);
            info.AddValue(nameof(Name), Name);
            info.AddValue(nameof(OrderServiceType), OrderServiceType);
            info.AddValue(nameof(IsDefaultForServiceType), IsDefaultForServiceType);
            info.AddValue(nameof(IsActive), IsActive);
        }

        Guid IEntity.Id => Id;
    }
}
