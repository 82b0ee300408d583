extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization.Sections;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Organization.Sections
{
    /// <summary>
    /// Зал.
    /// </summary>
    [Serializable]
    internal sealed class RestaurantSection : Entity, IRestaurantSection, ISerializable
    {
        /// <summary>
        /// Создает объект типа <see cref="RestaurantSection"/>.
        /// </summary>
        public RestaurantSection(Guid id)
            : base(id)
        { }

        /// <summary>
        /// Получает или устанавливает название.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Столики в зале.
        /// </summary>
        public IReadOnlyList<ITable> Tables { get; internal set; }

        /// <summary>
        /// Возможность добавления к блюду заказа комментария из списка комментариев.
        /// </summary>
        public bool OrderItemCommentsEnabled { get; set; }

        /// <summary>
        /// Возможность группировки блюд заказа в нумерованные группы.
        /// </summary>
        public bool OrderItemsGroupingEnabled { get; set; }

        /// <summary>
        /// Возможность назначения курса для заказа.
        /// </summary>
        public bool KitchenCoursesEnabled { get; set; }

        /// <summary>
        /// Вид заказа, которые используется в данном зале по умолчанию.
        /// </summary>
        public IOrderType DefaultOrderType { get; set; }

        /// <summary>
        /// The base Id is passed to Entity before the section's own fields are read by key.
        /// </summary>
        private RestaurantSection(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            // Tables keeps the serialized list instance, and a null list stays null rather than
            // becoming empty. Its element types must be serializable.
            Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
            OrderItemCommentsEnabled = (bool)info.GetValue("OrderItemCommentsEnabled", typeof(bool));
            OrderItemsGroupingEnabled = (bool)info.GetValue("OrderItemsGroupingEnabled", typeof(bool));
            KitchenCoursesEnabled = (bool)info.GetValue("KitchenCoursesEnabled", typeof(bool));
            // DefaultOrderType is serialized as a nested graph. If the same IOrderType instance is
            // referenced elsewhere in the graph, the formatter restores it as one shared object.
            DefaultOrderType = (IOrderType)info.GetValue("DefaultOrderType", typeof(IOrderType));
        }

        /// <summary>
        /// Link demand for SerializationFormatter.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected before writing.
            if (info == null)
                throw new ArgumentNullException("info");

            // Writes Id for the base constructor call on read.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            // Tables must be written under the same key the constructor reads, or GetValue throws.
            info.AddValue("Tables", Tables);
            info.AddValue("OrderItemCommentsEnabled", OrderItemCommentsEnabled);
            info.AddValue("OrderItemsGroupingEnabled", OrderItemsGroupingEnabled);
            info.AddValue("KitchenCoursesEnabled", KitchenCoursesEnabled);
            info.AddValue("DefaultOrderType", DefaultOrderType);
        }
    }
}
