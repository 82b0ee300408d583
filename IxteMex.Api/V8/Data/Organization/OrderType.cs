/*
 * Holds an order type's name, its service type, and whether it is active and the default for that
 * service type, and carries them through runtime serialization by hand via ISerializable.
 * GetObjectData writes each value under a string key and the private constructor reads the same
 * keys back, so the two lists must stay in step.
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Organization;

namespace IxteMex.Api.V8.Data.Organization
{
    [Serializable]
    internal sealed class OrderType : IxteMex.Api.Data.Entity, IOrderType, ISerializable, IEntity
    {
        public OrderType(Guid id) : base(id)
        {
        }

        public string Name { get; set; }
        public OrderServiceTypes OrderServiceType { get; set; }
        public bool IsDefaultForServiceType { get; set; }
        public bool IsActive { get; set; }
        
        /// <summary>
        /// Deserialization constructor the formatter calls; Id is read first so the base Entity
        /// gets it, and GetValue throws SerializationException for any key missing from an older
        /// stream.
        /// </summary>
        private OrderType(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            OrderServiceType = (OrderServiceTypes)info.GetValue("OrderServiceType", typeof(OrderServiceTypes));
            IsDefaultForServiceType = (bool)info.GetValue("IsDefaultForServiceType", typeof(bool));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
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

        /// <summary>
        /// Explicit IEntity member returning the Id held by the base Entity.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }
    }
}
