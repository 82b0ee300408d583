/*
 * Holds a kitchen-order item's comment text and deleted flag, and round-trips both through .NET
 * runtime serialization. GetObjectData writes them under the keys "Comment" and "Deleted", and the
 * private constructor reads them back by the same keys, so renaming a key on only one side breaks
 * deserialization.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Runtime.Serialization;
using IxteMexApiV6::IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V6.Data.Kitchen {

    /// <summary>Kitchen comment for KDS.</summary>
    /// <remarks>
    /// ISerializable is implemented for remoting purpose.
    /// </remarks>
    [Serializable]
    internal sealed class KitchenOrderItemProductComment : IKitchenOrderItemProductComment, ISerializable {
        /// <summary>
        /// Leaves Comment null and Deleted false until they are set.
        /// </summary>
        public KitchenOrderItemProductComment() { }

        /// <summary>
        /// Comment.
        /// </summary>
        public string Comment { get; set; }

        /// <summary>
        /// Deleted.
        /// </summary>
        public bool Deleted { get; set; }

        /// <summary>
        /// For serialization purposes.
        /// </summary>
        private KitchenOrderItemProductComment(SerializationInfo info, StreamingContext context) {
            // GetValue throws SerializationException when a key is missing, so data written
            // without either key cannot be read back.
            Comment = (string)info.GetValue("Comment", typeof(string));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null) {
                throw new ArgumentNullException("info");
            }

            // A null Comment is stored as null and comes back as null.
            info.AddValue("Comment", Comment);
            info.AddValue("Deleted", Deleted);
        }
    }
}
