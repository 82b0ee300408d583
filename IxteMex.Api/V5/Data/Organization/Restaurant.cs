/*
 * Holds a restaurant's company name, department identifier, currency settings and down-rounding
 * flag on top of the Entity identifier. It serializes them by key through ISerializable, with the
 * currency settings travelling as a nested serializable object.
 */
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
    /// Ресторан
    /// </summary>
    [Serializable]
    internal sealed class Restaurant : Entity, IRestaurant, ISerializable
    {
        /// <summary>
        /// Создает объект типа <see cref="Restaurant"/>.
        /// </summary>
        /// <param name="id">Идентификатор</param>
        public Restaurant(Guid id) : base(id)
        {}

        /// <summary>
        /// Название компании
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// Идентификатор подразделения
        /// </summary>
        public Guid DepartmentId { get; set; }

        /// <summary>
        /// Настройки валюты
        /// </summary>
        public ICurrencySettings Currency { get; set; }

        /// <summary>
        /// Округлять ли сумму заказа в меньшую сторону
        /// </summary>
        public bool IsRoundingDownOrderSum { get; set; }

        private Restaurant(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            CompanyName = (string)info.GetValue("CompanyName", typeof(string));
            // DepartmentId is a Guid that is boxed when stored and unboxed here; it is kept
            // separate from the entity's own Id key.
            DepartmentId = (Guid)info.GetValue("DepartmentId", typeof(Guid));
            // Currency returns through the formatter as the object GetObjectData stored; if that
            // object is a CurrencySettings, its own keyed constructor rebuilds it.
            Currency = (ICurrencySettings)info.GetValue("Currency", typeof(ICurrencySettings));
            IsRoundingDownOrderSum = (bool)info.GetValue("IsRoundingDownOrderSum", typeof(bool));
        }

        /// <summary>
        /// Callers that bind to GetObjectData need the serialization-formatter permission; the
        /// formatter calls this method while walking the object graph.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("CompanyName", CompanyName);
            info.AddValue("DepartmentId", DepartmentId);
            info.AddValue("Currency", Currency);
            info.AddValue("IsRoundingDownOrderSum", IsRoundingDownOrderSum);
        }
    }
}
