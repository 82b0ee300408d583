/*
 * Holds a group modifier behind IGroupModifier: a product group, a read-only list of child
 * modifiers, and minimum, maximum and free-of-charge amounts. GetObjectData writes five keyed
 * values, and the private constructor reads them back. The list travels as one object, with its
 * elements serialized through their own types.
 */
extern alias IxteMexApiV6;
using IxteMexApiV6::IxteMex.Api.Data.Assortment;
using IxteMexApiV6::IxteMex.Api.V6;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V6.Data.Assortment
{
    [Serializable]
    internal sealed class GroupModifier : IGroupModifier, ISerializable 
    {
        /// <summary>
        /// Leaves ProductGroup and Items null and the amounts at zero. Items can then be set only
        /// inside this assembly.
        /// </summary>
        public GroupModifier()
        {
        }

        public IProductGroup ProductGroup { get; set; }

        /// <summary>
        /// The internal setter limits assignment to this assembly, so outside code only reads the
        /// list through IReadOnlyList.
        /// </summary>
        public IReadOnlyList<IChildModifier> Items { get; internal set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        private GroupModifier(SerializationInfo info, StreamingContext context)
        {
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
            // The cast succeeds for whatever concrete list was written, as long as it implements
            // IReadOnlyList<IChildModifier>. A null list is written and read back as null.
            Items = (IReadOnlyList<IChildModifier>)info.GetValue("Items", typeof(IReadOnlyList<IChildModifier>));
            MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
            FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
        }

        /// <summary>
        /// LinkDemand requires the direct caller to hold the SerializationFormatter permission.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null) throw new ArgumentNullException("info");

            info.AddValue("ProductGroup", ProductGroup);
            info.AddValue("Items", Items);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
        }
    }
}
