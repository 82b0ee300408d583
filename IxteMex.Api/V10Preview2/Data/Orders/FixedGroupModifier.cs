/*
 * Gathers fixed child modifiers under one product group, with minimum and maximum amounts that
 * apply to the whole group, for the V10 IFixedGroupModifier contract. Items holds the children as
 * IFixedChildModifier. Serialization writes that list as one value, so each child that is a
 * FixedChildModifier goes through its own GetObjectData.
 */
extern alias IxteMexApiV10;
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
    /// <summary>
    /// Фиксированный модификатор группы
    /// </summary>
    [Serializable]
    internal sealed class FixedGroupModifier : IFixedGroupModifier, ISerializable
    {
        public FixedGroupModifier() { }

        public IProductGroup ProductGroup { get; set; }

        /// <summary>
        /// Only code in this assembly can replace the list; outside readers see it through the
        /// read-only interface. It is null until it is assigned.
        /// </summary>
        public IReadOnlyList<IFixedChildModifier> Items { get; internal set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }


        #region Serialization & Deserialization
        
        private FixedGroupModifier(SerializationInfo info, StreamingContext context)
        {
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
            // The list is read back through the interface type, so whatever list class was
            // serialized is restored and then cast to IReadOnlyList.
            Items = (IReadOnlyList<IFixedChildModifier>)info.GetValue("Items", typeof(IReadOnlyList<IFixedChildModifier>));
            MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }
            info.AddValue("ProductGroup", ProductGroup);
            info.AddValue("Items", Items);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
        }
        #endregion
    }
}
