/*
 * Serializable comment attached to a kitchen cooking item, holding the text and a deleted flag. It
 * has no Guid base, so it carries no identity of its own and is written as just two keyed entries.
 */
extern alias IxteMexApiV7;
#pragma warning disable 1591

using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V7.Data.Kitchen
{
    [Serializable]
    internal sealed class KitchenOrderCookingItemComment : IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemComment, ISerializable
    {
        public KitchenOrderCookingItemComment()
        {
        }

        public string Comment { get; set; }

        public bool Deleted { get; set; }

        private KitchenOrderCookingItemComment(SerializationInfo info, StreamingContext context)
        {
            Comment = (string)info.GetValue("Comment", typeof(string));
            // Deleted is a plain bool, so a stream that lacks the key fails here with
            // SerializationException instead of defaulting to false.
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");
            info.AddValue("Comment", Comment);
            info.AddValue("Deleted", Deleted);
        }
    }
}
