/*
 * Represents a city as a mutable entity that can cross a serialization boundary through
 * ISerializable. An instance is built either from a Guid by the public constructor or by the
 * formatter through the private constructor. That constructor reads back the Id, Name and IsActive
 * values that GetObjectData stored under the same keys. The explicit V7 IEntity.Id hands out the
 * Id inherited from Api.Data.Entity.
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
    /// Город
    /// </summary>
    [Serializable]
    internal sealed class City : Api.Data.Entity, IxteMexApiV7::IxteMex.Api.Data.Brd.ICity, ISerializable, IxteMexApiV7::IxteMex.Api.Data.Common.IEntity
    {
        #region Constructor

        /// <summary>
        /// Name and IsActive keep their defaults, null and false, until they are set.
        /// </summary>
        public City(Guid id) :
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
        /// Активен ли город
        /// </summary>
        public bool IsActive { get; set; }

        #endregion

        #region ISerializable Implementation

        /// <summary>
        /// Called by the formatter during deserialization. The Id is read first because it has to
        /// be passed to the base constructor.
        /// </summary>
        private City(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            IsActive = (bool)info.GetValue("IsActive", typeof(bool));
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
        }

        #endregion

        #region IEntity Implementation

        /// <summary>
        /// The V7 interface view returns the same inherited Id.
        /// </summary>
        Guid IxteMexApiV7::IxteMex.Api.Data.Common.IEntity.Id
        {
            get { return Id; }
        }

        #endregion
    }
}
