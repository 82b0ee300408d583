extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Organization
{
    /// <summary>
    /// Тип заказа
    /// </summary>
    [Serializable]
    internal sealed class OrderType : Entity, IOrderType, ISerializable
    {
        /// <summary>
        /// Создает объект типа <see cref="OrderType"/>.
        /// </summary>
        public OrderType(Guid id)
            : base(id)
        { }

        /// <summary>
        /// Получает или устанавливает название.
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Получает или устанавливает тип обслуживания заказа.
        /// </summary>
        public OrderServiceType OrderServiceType { get; set; }

        /// <summary>
        /// Получает или устанавливает значение, 
        /// является ли тип заказа значением "по умолчанию" для типа обслуживания.
        /// </summary>
        public bool IsDefaultForServiceType { get; set; }

        /// <summary>
        /// Получает или устанавливает значение, активен ли данный тип заказа.
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Restores the base Id first, then fields by key. A missing bool or enum entry throws on
        /// the cast.
        /// </summary>
        private OrderType(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            // The enum round-trips as its declared type, so renamed members can break reading of
            // earlier data.
            OrderServiceType = (OrderServiceType)info.GetValue("OrderServiceType", typeof(OrderServiceType));
            IsDefaultForServiceType = (bool)info.GetValue("IsDefaultForServiceType", typeof(bool));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
        }

        /// <summary>
        /// Link demand for the serialization entry point.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Guard against a null info.
            if (info == null)
                throw new ArgumentNullException("info");

            // Id from Entity is written explicitly, because ISerializable skips automatic base
            // serialization.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("OrderServiceType", OrderServiceType);
            info.AddValue("IsDefaultForServiceType", IsDefaultForServiceType);
            info.AddValue("IsActive", IsActive);
        }
    }
}
