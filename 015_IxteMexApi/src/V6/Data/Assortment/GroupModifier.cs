/*
 * Holds a product group, a read-only list of child items and the group's minimum, maximum and free
 * amounts, and carries all five through ISerializable. GetObjectData writes each property under a
 * named key and the private constructor reads the same keys back. Renaming a key on one side
 * breaks the other.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.Data.Common;
using IxteMexApiV6::IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V6.Data.Assortment
{
    [Serializable]
    internal sealed class GroupModifier : IGroupModifier, ISerializable
    {
        public GroupModifier()
        {
        }

        private GroupModifier(SerializationInfo info, StreamingContext context)
        {
            ProductGroup = (IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup) info.GetValue("ProductGroup", typeof(IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup));
            // The list is stored as a single object, so its runtime type and every element must be
            // serializable themselves. The cast back is to the interface, so any list type that
            // implements it is accepted.
            Items = (IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IChildModifier>)info.GetValue("Items", typeof(IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IChildModifier>));
            MinimumAmount = (int) info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int) info.GetValue("MaximumAmount", typeof(int));
            FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof(int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            info.AddValue("ProductGroup", ProductGroup);
            info.AddValue("Items", Items);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
        }

        public IxteMexApiV6::IxteMex.Api.Data.Assortment.IProductGroup ProductGroup { get; set; }

        /// <summary>
        /// The setter is internal, so only this assembly can assign the list.
        /// </summary>
        public IReadOnlyList<IxteMexApiV6::IxteMex.Api.Data.Assortment.IChildModifier> Items { get; internal set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }
    }
}
