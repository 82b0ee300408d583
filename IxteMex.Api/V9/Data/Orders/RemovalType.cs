/*
 * Describes a kind of removal as an entity with a name, a write-off type and a CommentRequired
 * flag, and round-trips the id and those three values through runtime serialization.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V9.Data.Orders
{
    [Serializable]
    internal sealed class RemovalType: Entity, IRemovalType, ISerializable
    {
        public RemovalType(Guid id): base(id)
        {
        }

        // <inheritdoc />
        public string Name { get; set; }

        // <inheritdoc />
        public WriteoffType WriteoffType { get; set; }

        // <inheritdoc />
        public bool CommentRequired { get; set; }

        #region Serialization members

        /// <summary>
        /// Id is read in the base initializer so the Entity base gets it first. Name, WriteoffType
        /// and CommentRequired follow, and any missing key throws SerializationException.
        /// </summary>
        private RemovalType(SerializationInfo info, StreamingContext context) :
            base((Guid)info.GetValue("Id", typeof(Guid)))
        {
            Name = (string)info.GetValue("Name", typeof(string));
            WriteoffType = (WriteoffType)info.GetValue("WriteoffType", typeof(WriteoffType));
            CommentRequired = (bool)info.GetValue("CommentRequired", typeof(bool));
        }

        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Id must be written because the constructor reads it before anything else.
            info.AddValue("Id", this.Id);
            info.AddValue("Name", Name);
            info.AddValue("WriteoffType", WriteoffType);
            info.AddValue("CommentRequired", CommentRequired);
        }

        /// <summary>
        /// Explicitly implements IEntity.Id with the base Id.
        /// </summary>
        Guid IEntity.Id => this.Id;

        #endregion
    }
}
