/*
 * Holds a delivery cancel cause as a serializable entity with an identifier and a name.
 * GetObjectData writes both under the keys Id and Name, and the private constructor reads the same
 * keys back when the formatter rebuilds the object. Renaming a key on only one side breaks
 * deserialization.
 */
extern alias IxteMexApiV7;
#region using

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using IxteMexApiV7::IxteMex.Api.Exceptions;
using IxteMexApiV7::IxteMex.Api.UI;

#endregion

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Brd
{
    /// <summary>
    /// Причина отмены доставки
    /// </summary>
    [Serializable]
    internal sealed class DeliveryCancelCause : Api.Data.Entity, IxteMexApiV7::IxteMex.Api.Data.Brd.IDeliveryCancelCause, ISerializable, IxteMexApiV7::IxteMex.Api.Data.Common.IEntity
    {
        #region Constructor

        public DeliveryCancelCause(Guid id) :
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

        #endregion

        #region ISerializable Implementation

        private DeliveryCancelCause(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            // A null Name round-trips as null, because casting a null value to string succeeds.
            Name = (string)info.GetValue("Name", typeof(string));
        }

        /// <summary>
        /// Метод, вызываемый для сериализации объекта.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Rejects a null info before anything is written, so no partial data is added.
            if (info == null)
            {
                throw new ArgumentNullException(@"info");
            }

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }

        #endregion

        #region IEntity Implementation

        /// <summary>
        /// Explicit implementation, so the V7 interface Id is the inherited entity Id.
        /// </summary>
        Guid IxteMexApiV7::IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
