/*
 * Holds a system user on top of the Entity identifier: the name, a session flag and a cell phone
 * number. It serializes these by key through ISerializable.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Security;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV5::IxteMex.Api.V5.Data.Common;

namespace IxteMex.Api.V5.Data.Security
{
    /// <summary>
    /// Пользователь системы
    /// </summary>
    [Serializable]
    internal sealed class User : Entity, IUser, ISerializable
    {
        /// <summary>
        /// Создает объект типа <see cref="User"/>.
        /// </summary>
        /// <param name="id">Идентификатор.</param>
        public User(Guid id)
            : base(id)
        {}

        /// <summary>
        /// Имя пользователя
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Открыта ли сессия
        /// </summary>
        public bool IsSessionOpen { get; set; }

        /// <summary>
        /// Мобильный телефон
        /// </summary>
        public string CellPhone { get; set; }

        /// <summary>
        /// Reads back the four keys written by GetObjectData, with Id passed to Entity first.
        /// </summary>
        private User(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            IsSessionOpen = (bool)info.GetValue("IsSessionOpen", typeof(bool));
            // Strings read back as written, including null when the phone was never set.
            CellPhone = (string)info.GetValue("CellPhone", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Checking info first means a null argument fails before any key is added.
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            // IsSessionOpen is stored as it was at serialization time, so a deserialized user
            // reports that past state, not a live session.
            info.AddValue("IsSessionOpen", IsSessionOpen);
            info.AddValue("CellPhone", CellPhone);
        }
    }
}
