/*
 * Carries a modifier group and round-trips it through formatter serialization under fixed string
 * keys. The group holds a product group, an ordered list of child modifiers, minimum, maximum and
 * free-of-charge amounts, and a menu index. The private constructor and GetObjectData must name
 * the same six keys.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;

namespace IxteMex.Api.V8.Data.Assortment
{
    [Serializable]
    internal sealed class GroupModifier : IGroupModifier, ISerializable
    {
        public GroupModifier()
        {
        }

        public IProductGroup ProductGroup { get; set; }

        /// <summary>
        /// Because the setter is internal, only code in this assembly can replace the list, and
        /// other callers see it only through IReadOnlyList.
        /// </summary>
        public IReadOnlyList<IChildModifier> Items { get; internal set; }

        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        public int MenuIndex { get; set; }

        #region Serialize/deserialize

        private GroupModifier(SerializationInfo info, StreamingContext context)
        {
            ProductGroup = (IProductGroup)info.GetValue("ProductGroup", typeof(IProductGroup));
            // GetValue finds the entry by name, so the order of these reads does not have to match
            // the order of the writes.
            Items = (IReadOnlyList<IChildModifier>)info.GetValue("Items", typeof(IReadOnlyList<IChildModifier>));
            MinimumAmount = (int)info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int)info.GetValue("MaximumAmount", typeof(int));
            FreeOfChargeAmount = (int)info.GetValue("FreeOfChargeAmount", typeof(int));
            MenuIndex = (int)info.GetValue("MenuIndex", typeof(int));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
            {
                throw new ArgumentNullException(nameof(info));
            }

            info.AddValue("ProductGroup", ProductGroup);
            // Items is written as one object, so the list's runtime type and each IChildModifier
            // in it, such as ChildModifier, must be serializable by the formatter.
            info.AddValue("Items", Items);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
            info.AddValue("MenuIndex", MenuIndex);
        }

        #endregion
    }
}
