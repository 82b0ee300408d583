/*
 * Holds a deletion record for an order item: an identifier, a removal type and a comment. Custom
 * serialization writes each property under a string key in GetObjectData and reads the same keys
 * back in the private constructor.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
namespace IxteMex.Api.V4.Data.Orders
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    [Serializable]
    internal sealed class DeletionMethod : IDeletionMethod, ISerializable
    {
        public DeletionMethod()
        {
        }

        public string Id { get; set; }

        public IRemovalType RemovalType { get; set; }

        public string Comment { get; set; }

        private DeletionMethod(SerializationInfo info, StreamingContext context)
        {
            // GetValue throws SerializationException when a key is absent, so renaming a key here
            // or in GetObjectData breaks reading data written earlier.
            Id = (string) info.GetValue("Id", typeof(string));
            RemovalType = (IRemovalType) info.GetValue("RemovalType", typeof(IRemovalType));
            Comment = (string) info.GetValue("Comment", typeof(string));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Id", Id);
            info.AddValue("RemovalType", RemovalType);
            info.AddValue("Comment", Comment);
        }
    }
}
