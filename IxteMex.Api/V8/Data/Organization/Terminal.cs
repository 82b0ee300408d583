/*
 * Represents a terminal as an Entity with a Guid id and a name, and serializes exactly those two
 * values under the keys "Id" and "Name".
 */
extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Common;

namespace IxteMex.Api.V8.Data.Organization
{
    [Serializable]
    internal sealed class Terminal : IxteMex.Api.Data.Entity, IxteMexApiV8::IxteMex.Api.Data.Organization.ITerminal, ISerializable, IEntity
    {
        public Terminal(Guid id) : base(id)
        {
        }

        public string Name { get; set; }

        #region Serialize/deserialize

        /// <summary>
        /// "Id" is read inside the base-constructor call, since Entity receives its id as a
        /// constructor argument and that call runs before the body sets Name.
        /// </summary>
        private Terminal(SerializationInfo info, StreamingContext context)
            : base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // The id must be written, because the private constructor needs it to rebuild the
            // Entity base.
            info.AddValue("Id", Id);
            info.AddValue("Name", Name);
        }

        #endregion

        /// <summary>
        /// Explicitly implements IEntity.Id by returning the inherited Id.
        /// </summary>
        Guid IEntity.Id
        {
            get { return Id; }
        }
    }
}
