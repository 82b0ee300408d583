/*
 * Describes a group of modifiers: the product group they come from, the child modifier rows,
 * amount limits and a menu position. It has no Id of its own. GetObjectData writes six keys and
 * the private constructor reads the same six back. The Items list and the ProductGroup reference
 * travel inside the same serialized graph.
 */
extern alias IxteMexApiV10;
#region

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using System.Security.Permissions;
using JetBrains.Annotations;

#endregion

namespace IxteMex.Api.V10Preview2.Data.Assortment {
    using IxteMexApiV10::IxteMex.Api;
	[UsedImplicitly]
	[Serializable]
	sealed class GroupModifier : IGroupModifier, ISerializable {
		public GroupModifier() { }

        /// <summary>
        /// This deserialization constructor reads Items as IReadOnlyList&lt;IChildModifier&gt;. The
        /// stored object must be castable to that interface, or the cast throws
        /// InvalidCastException.
        /// </summary>
        private GroupModifier(SerializationInfo info, StreamingContext context) {
            ProductGroup = (IProductGroup) info.GetValue("ProductGroup", typeof (IProductGroup));
            Items = (IReadOnlyList<IChildModifier>) info.GetValue("Items", typeof (IReadOnlyList<IChildModifier>));
            MinimumAmount = (int) info.GetValue("MinimumAmount", typeof (int));
            MaximumAmount = (int) info.GetValue("MaximumAmount", typeof (int));
            FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof (int));
            MenuIndex = (int) info.GetValue("MenuIndex", typeof (int));
        }

		#region IGroupModifier

		public IProductGroup ProductGroup { get; set; }

		/// <summary>
		/// The setter is internal, so only code inside this assembly, such as the constructor
		/// above, can replace the list.
		/// </summary>
		public IReadOnlyList<IChildModifier> Items { get; internal set; }

		public int MinimumAmount { get; set; }

		public int MaximumAmount { get; set; }

		public int FreeOfChargeAmount { get; set; }

		public int MenuIndex { get; set; }

        /// <summary>
        /// The key strings here must match those read in the constructor. Adding a property without
        /// a matching AddValue leaves it at its default after a round trip.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            info.AddValue("ProductGroup", ProductGroup);
            info.AddValue("Items", Items);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
            info.AddValue("MenuIndex", MenuIndex);
        }

		#endregion
	}
}
