/*
 * Represents a guest of an order as an entity with a name and rank, also exposed through a stub
 * interface. It serializes the id, name and rank by key through ISerializable.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Editors.Stubs;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    [Serializable]
    internal sealed class OrderGuestItem : Api.Data.Entity, IOrderGuestItem, ISerializable, IOrderGuestItemStub
    {
        public OrderGuestItem(Guid id) : base(id)
        {
        }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public int Rank { get; set; }

        #region Serialization

        /// <summary>
        /// The id is read under the literal "Id", which must match nameof(Id) in GetObjectData. A
        /// missing key makes GetValue throw, and deserialization fails.
        /// </summary>
        OrderGuestItem(SerializationInfo info, StreamingContext context) :
            base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            Name = (string) info.GetValue(nameof(Name), typeof (string));
            Rank = (int) info.GetValue(nameof(Rank), typeof (int));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException(nameof(info));

            // The order of these calls does not matter, because reading is by name.
            info.AddValue(nameof(Id), Id);
            info.AddValue(nameof(Name), Name);
            info.AddValue(nameof(Rank), Rank);
        }

        #endregion
    }
}
