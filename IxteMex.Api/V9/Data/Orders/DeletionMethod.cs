/*
 * Describes how an item was removed, as an id, a removal type and a comment, and writes and
 * restores those three values by name for runtime serialization.
 */
extern alias IxteMexApiV9;
using System;
using System.Runtime.Serialization;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V9.Data.Orders
{
    [Serializable]
    internal sealed class DeletionMethod : IDeletionMethod, ISerializable
    {
        public DeletionMethod()
        {
        }

        // <inheritdoc />
        public string Id { get; set; }

        // <inheritdoc />
        public IRemovalType RemovalType { get; set; }

        // <inheritdoc />
        public string Comment { get; set; }

        #region Serialization members

        private DeletionMethod(SerializationInfo info, StreamingContext context)
        {
            Id = (string)info.GetValue("Id", typeof(string));
            // RemovalType is itself ISerializable, so it is rebuilt through its own constructor as
            // part of the same object graph and may still be incomplete while this constructor
            // runs.
            this.RemovalType = (IRemovalType)info.GetValue("RemovalType", typeof(IRemovalType));
            Comment = (string)info.GetValue("Comment", typeof(string));
        }

        /// <summary>
        /// The LinkDemand lets only direct callers granted the serialization-formatter permission
        /// under code access security link to GetObjectData.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("RemovalType", this.RemovalType);
            info.AddValue("Comment", Comment);
        }

        #endregion
    }
}
