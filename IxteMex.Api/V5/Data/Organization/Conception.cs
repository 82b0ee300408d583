/*
 * Holds a concept's name and code on top of the Entity identifier, and serializes all three under
 * the keys Id, Name and Code.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Organization;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;

namespace IxteMex.Api.V5.Data.Organization
{
    /// <summary>
    /// Объект концепции
    /// </summary>
    [Serializable]
    internal sealed class Conception : Entity, IConception, ISerializable
    {
        /// <summary>
        /// Создает объект типа <see cref="Conception"/>.
        /// </summary>
        /// <param name="id">Идентификатор</param>
        public Conception(Guid id) : base(id)
        {}

        /// <summary>
        /// Название концепции
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Код концепции
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// The identifier must be read inside the base-constructor call because Entity receives it
        /// only through its constructor; Name and Code are set afterwards.
        /// </summary>
        private Conception(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            Code = (string)info.GetValue("Code", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Id must be added explicitly, because with ISerializable only the values added here
            // are stored, and the constructor above needs it for the base call.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
            info.AddValue("Code", Code);
        }
    }
}
