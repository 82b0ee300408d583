/*
 * Describes how an item is deleted with an id string, a removal type and a comment. It saves and
 * restores those three values through ISerializable, under keys named after the properties.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10.Data.Orders
{
    [Serializable]
    sealed class DeletionMethod : IDeletionMethod, ISerializable
    {
        public DeletionMethod()
        {
        }

        public string Id { get; set; }
        public IRemovalType RemovalType { get;  set; }
        public string Comment { get; set; }

        DeletionMethod(SerializationInfo info, StreamingContext context)
        {
            Id = (string)info.GetValue(nameof(Id), typeof(string));
            // The removal type is stored as one nested object. When its runtime type is
            // RemovalType, the formatter writes it through that class's own GetObjectData.
            RemovalType = (IRemovalType)info.GetValue(nameof(RemovalType), typeof(IRemovalType));
            Comment = (string)info.GetValue(nameof(Comment), typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) 
                throw new ArgumentNullException(nameof(info));

            info.AddValue(nameof(Id), Id);
            info.AddValue(nameof(RemovalType), RemovalType);
            info.AddValue(nameof(Comment), Comment);
        }
    }
}
