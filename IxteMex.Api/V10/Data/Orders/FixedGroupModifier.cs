/*
 * Groups fixed child modifiers under one product group, with minimum and maximum amounts for the
 * group. The Items setter is internal, yet the private deserialization constructor restores Items
 * along with the other three values from the keys that GetObjectData writes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10.Data.Orders
{
    /// <summary>
    /// Фиксированный групповой модификатор
    /// </summary>
    [Serializable]
    internal sealed class FixedGroupModifier : IFixedGroupModifier, ISerializable
    {
        public FixedGroupModifier()
        {
        }

        public IProductGroup ProductGroup { get; set; }

        /// <summary>
        /// Outside the assembly the list can only be read. Serialization stores the list and its
        /// elements as their runtime types, so each element must be serializable.
        /// </summary>
        public IReadOnlyList<IFixedChildModifier> Items { get; internal set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }
        
        #region Serialization

        /// <summary>
        /// Restores all four values by key. A stream lacking any key makes GetValue throw.
        /// </summary>
        private FixedGroupModifier(SerializationInfo info, StreamingContext context)
        {
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
            Items = (IReadOnlyList<IFixedChildModifier>)info.GetValue("Items", typeof(IReadOnlyList<IFixedChildModifier>));
            MinimumAmount = (Int32)info.GetValue("MinimumAmount", typeof(Int32));
            MaximumAmount = (Int32)info.GetValue("MaximumAmount", typeof(Int32));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info fails fast with ArgumentNullException.
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("ProductGroup", ProductGroup);
            info.AddValue("Items", Items);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
        }
        #endregion

    }
}
