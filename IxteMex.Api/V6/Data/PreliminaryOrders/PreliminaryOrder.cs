extern alias IxteMexApiV6;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.PreliminaryOrders;

namespace IxteMex.Api.V6.Data.PreliminaryOrders
{
    /// <summary>
    /// A pre-order carried through serialization. Id goes to the Entity base, and Products holds
    /// the product lines with their sizes and modifiers.
    /// </summary>
    [Serializable]
    internal sealed class PreliminaryOrder : Entity, IPreliminaryOrder, ISerializable, IEntity
    {
        public PreliminaryOrder(Guid id) : base(id)
        {
        }

        public DateTime CreateTime { get; set; }
        public string Number { get; set; }
        public string OriginName { get; set; }
        public IReadOnlyList<IPreliminaryOrderProductItem> Products { get; internal set; }

        Guid IEntity.Id
        {
            get { return Id; }
        }

        #region Serialization

        /// <summary>
        /// Number is a string here, unlike the int Number on KitchenOrder. Changing its type would
        /// make stored data fail to cast back on read.
        /// </summary>
        private PreliminaryOrder(SerializationInfo info, StreamingContext context) : base((Guid) info.GetValue("Id", typeof (Guid)))
        {
            CreateTime = (DateTime) info.GetValue("CreateTime", typeof (DateTime));
            // A null Number or OriginName is written and read back as null. Nothing here turns it
            // into an empty string.
            Number = (string) info.GetValue("Number", typeof (string));
            OriginName = (string) info.GetValue("OriginName", typeof (string));
            // Each product element is rebuilt through PreliminaryOrderProductItem's own
            // ISerializable constructor, which in turn reads Dish, Amount, ProductSize and
            // Modifiers.
            Products = (IReadOnlyList<IPreliminaryOrderProductItem>) info.GetValue("Products", typeof (IReadOnlyList<IPreliminaryOrderProductItem>));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            // Keys written here must match the constructor's GetValue names exactly. CreateTime
            // round-trips with its DateTime value and its Kind.
            info.AddValue("Id", Id);
            info.AddValue("CreateTime", CreateTime);
            info.AddValue("Number", Number);
            info.AddValue("OriginName", OriginName);
            info.AddValue("Products", Products);
        }

        #endregion
    }
}
