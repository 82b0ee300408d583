extern alias IxteMexApiV8;
using System;
using System.Runtime.Serialization;
using IxteMexApiV8::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V8.Data.Orders
{
    /// <summary>
    /// Cooking comment attached to an item. Deleted marks the comment as removed and keeps the
    /// text.
    /// </summary>
    [Serializable]
    internal sealed class OrderCookingItemComment : IOrderCookingItemComment, ISerializable
    {
        public OrderCookingItemComment() {}

        // <inheritdoc />
        public string Comment { get; set; }

        // <inheritdoc />
        public bool Deleted { get; set; }

        #region Serialization members

        /// <summary>
        /// Keys must match GetObjectData exactly. A rename on one side breaks round-tripping.
        /// </summary>
        private OrderCookingItemComment(SerializationInfo info, StreamingContext context)
        {
            Comment = (string)info.GetValue("Comment", typeof(string));
            Deleted = (bool)info.GetValue("Deleted", typeof(bool));
        }

        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Comment", Comment);
            info.AddValue("Deleted", Deleted);
        }

        #endregion
    }
}
