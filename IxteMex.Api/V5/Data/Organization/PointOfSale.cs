/*
 * Holds a point of sale on top of the Entity identifier: whether it is the main one and which
 * concept it belongs to. It serializes these by key through ISerializable.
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
    /// Объект торговой точки
    /// </summary>
    [Serializable]
    internal sealed class PointOfSale : Entity, IPointOfSale, ISerializable
    {
        /// <summary>
        /// Создает объект типа <see cref="PointOfSale"/>.
        /// </summary>
        /// <param name="id">Идентификатор</param>
        public PointOfSale(Guid id) : base(id)
        {}

        /// <summary>
        /// Является ли торговая точка основной
        /// </summary>
        public bool IsMain { get; set; }

        /// <summary>
        /// Концепция
        /// </summary>
        public IConception Conception { get; set; }

        /// <summary>
        /// Runs only during deserialization; the identifier goes to Entity before the remaining
        /// fields are set.
        /// </summary>
        private PointOfSale(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            IsMain = (bool)info.GetValue("IsMain", typeof(bool));
            // The concept is a nested object rebuilt by the formatter. If several points share one
            // concept instance in a graph, the formatter writes it once and returns one shared
            // reference.
            Conception = (IConception)info.GetValue("Conception", typeof(IConception));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("IsMain", IsMain);
            info.AddValue("Conception", Conception);
        }
    }
}
