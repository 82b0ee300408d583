/*
 * Models a street that belongs to a city and carries a string external identifier and a revision
 * number; it is also exposed through the versioned-entity and stub interfaces. Its state
 * round-trips through ISerializable. GetObjectData writes Id plus five properties under fixed
 * keys, and the private constructor reads the same keys back after passing Id to the base
 * constructor. The City reference is stored as an object, so the formatter serializes the
 * referenced city as part of the same object graph.
 */
extern alias IxteMexApiV7;
#region using

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Editors.Stubs;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMexApiV7::IxteMex.Api.UI;

#endregion

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Brd
{
    /// <summary>
    /// Улица
    /// </summary>
    [Serializable]
    internal sealed class Street : Api.Data.Entity, IxteMexApiV7::IxteMex.Api.Data.Brd.IStreet, ISerializable, IEntity, IVersionedEntity, IStreetStub
    {
        #region Constructor

        /// <summary>
        /// Only the Id is set here; Revision starts at 0 and City at null until they are assigned.
        /// </summary>
        public Street(Guid id) :
            base(id)
        {
            // Пусто
        }

        #endregion

        #region Public members

        /// <summary>
        /// Название
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Активна ли улица
        /// </summary>
        public bool IsActive { get; set; }

        /// <summary>
        /// Город, в котором располагается улица
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Brd.ICity City { get; set; }

        /// <summary>
        /// Уникальный идентификатор в синхронизированной с фронтом системе
        /// </summary>
        public string ExternalId { get; set; }

        /// <summary>
        /// Ревизия, отображает последовательность изменений в области объекта
        /// </summary>
        public int Revision { get; set; }

        #endregion

        #region ISerializable Implementation

        private Street(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
            // City comes back as null if it was null when written, because casting null to ICity
            // yields null.
            City = (IxteMexApiV7::IxteMex.Api.Data.Brd.ICity)info.GetValue("City", typeof(IxteMexApiV7::IxteMex.Api.Data.Brd.ICity));
            ExternalId = (string)info.GetValue("ExternalId", typeof(string));
            Revision = (int)info.GetValue("Revision", typeof(int));
        }

        /// <summary>
        /// Метод, вызываемый для сериализации объекта.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(@"info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("IsActive", IsActive);
            // The value is stored with its runtime type, so the assigned ICity implementation must
            // itself be serializable, or the formatter fails while writing the graph.
            info.AddValue("City", City);
            info.AddValue("ExternalId", ExternalId);
            info.AddValue("Revision", Revision);
        }

        #endregion

        #region IEntity Implementation

        Guid IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
