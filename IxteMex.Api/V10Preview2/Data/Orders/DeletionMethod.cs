/*
 * Describes how an order item is deleted through an id string, a removal type and a comment.
 * GetObjectData and the private constructor copy these by name through ISerializable.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class DeletionMethod : IDeletionMethod, ISerializable
    {
        public DeletionMethod()
        {
        }

        /// <inheritdoc />
        public string Id { get; set; }

        /// <inheritdoc />
        public IRemovalType RemovalType { get; set; }

        /// <inheritdoc />
        public string Comment { get; set; }

        #region Сериализация

        DeletionMethod(SerializationInfo info, StreamingContext context)
        {
            Id = (string) info.GetValue(nameof(Id), typeof(string));
            // The removal type is saved as an object reference, so whatever IRemovalType instance
            // is set must itself be serializable. The RemovalType class in this namespace
            // implements ISerializable for that.
            RemovalType = (IRemovalType) info.GetValue(nameof(RemovalType), typeof(IRemovalType));
            Comment = (string) info.GetValue(nameof(Comment), typeof(string));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is rejected up front instead of failing at the first AddValue.
            if (info == null) throw new ArgumentNullException(nameof(info));

            info.AddValue(nameof(Id), Id);
            info.AddValue(nameof(RemovalType), RemovalType);
            info.AddValue(nameof(Comment), Comment);
        }

        #endregion
    }
}
