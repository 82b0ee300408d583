/*
 * Describes a group of fixed child modifiers tied to a product group, with a minimum and maximum
 * amount for the whole group, and round-trips it through custom serialization. Items is written as
 * one value, so each element is serialized by whatever its own concrete type supports.
 */
extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V9.Data.Orders
{
    [Serializable]
	sealed class FixedGroupModifier : IFixedGroupModifier, ISerializable
    {
        public IProductGroup ProductGroup { get; set; }

        /// <summary>
        /// Only code in this assembly or the deserialization constructor can assign a new list.
        /// Outside callers read it through IReadOnlyList and cannot replace it.
        /// </summary>
        public IReadOnlyList<IFixedChildModifier> Items { get; internal set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }


        public FixedGroupModifier()
        {
        }

        private FixedGroupModifier(SerializationInfo info, StreamingContext context)
        {
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
            // Comes back as the list object the formatter saved. If GetObjectData wrote a null
            // Items, it is restored as null.
            Items = (IReadOnlyList<IFixedChildModifier>)info.GetValue("Items", typeof(IReadOnlyList<IFixedChildModifier>));
            MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
        }

        // Реализация ISerializable.
        #region Implementation of ISerializable

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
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
