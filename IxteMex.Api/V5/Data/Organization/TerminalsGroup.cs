/*
 * Holds a terminals group on top of the Entity identifier: its name, the ServicePrintOvaldeNexit
 * flag, a default price category and a maximum course number. It serializes these by key through
 * ISerializable. Both the local and the aliased Orders namespaces are imported, and the extern
 * alias keeps same-named namespaces from the two assemblies apart.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;
using IxteMex.Api.V5.Data.Orders;
using IxteMexApiV5::IxteMex.Api.V5.Data.Orders;

namespace IxteMex.Api.V5.Data.Organization
{
    /// <summary>
    /// Группа терминалов
    /// </summary>
    [Serializable]
    internal sealed class TerminalsGroup : Entity, ITerminalsGroup, ISerializable
    {
        /// <summary>
        /// Создает объект типа <see cref="TerminalsGroup"/>.
        /// </summary>
        /// <param name="id">Идентификатор</param>
        public TerminalsGroup(Guid id) : base(id)
        {}

        /// <summary>
        /// Название группы терминалов
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Печатать ли сервисный чек при выходе из заказа
        /// </summary>
        public bool ServicePrintOvaldeNexit { get; set; }

        /// <summary>
        /// Ценовая категория по умолчанию для заказа
        /// </summary>
        public IPriceCategory PriceCategory { get; set; }

        /// <summary>
        /// Максимальное количество курсов
        /// </summary>
        public int MaxCourseNumber { get; set; }

        private TerminalsGroup(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            // The key string repeats the property name exactly, so renaming the property without
            // keeping this key and the one in GetObjectData breaks reading stored data.
            ServicePrintOvaldeNexit = (bool)info.GetValue("ServicePrintOvaldeNexit", typeof(bool));
            // The price category is a nested object rebuilt by the formatter; a null value stays
            // null.
            PriceCategory = (IPriceCategory)info.GetValue("PriceCategory", typeof(IPriceCategory));
            // The int is read back unchanged and its range is not checked here, so zero or a
            // negative count passes through as stored.
            MaxCourseNumber = (int)info.GetValue("MaxCourseNumber", typeof(int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("ServicePrintOvaldeNexit", ServicePrintOvaldeNexit);
            info.AddValue("PriceCategory", PriceCategory);
            info.AddValue("MaxCourseNumber", MaxCourseNumber);
        }
    }
}
