/*
 * Describes a modifier that adds one product directly, with minimum, maximum, default and free
 * amounts, a flag for how its amount relates to the parent and a menu position. It has no Id and
 * is serialized by value under seven keys. GetObjectData and the private constructor must list the
 * same key strings, though the order of the calls does not matter.
 */
extern alias IxteMexApiV10;
#region

using System;
using System.Runtime.Serialization;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using System.Security.Permissions;
using JetBrains.Annotations;

#endregion

namespace IxteMex.Api.V10Preview2.Data.Assortment {
    using IxteMexApiV10::IxteMex.Api;
	[UsedImplicitly]
	[Serializable]
	sealed class SimpleModifier : ISimpleModifier, ISerializable {
        /// <summary>
        /// This public parameterless constructor allows building the object and filling it through
        /// the setters.
        /// </summary>
        public SimpleModifier() { }

        /// <summary>
        /// The runtime calls this constructor when deserializing. All amounts and MenuIndex are
        /// unboxed to non-nullable int, so each comes back as a number, never null.
        /// </summary>
        private SimpleModifier(SerializationInfo info, StreamingContext context) {
            AmountIndependentOfParentAmount = (bool) info.GetValue("AmountIndependentOfParentAmount", typeof (bool));
            Product = (IProduct) info.GetValue("Product", typeof (IProduct));
            MinimumAmount = (int) info.GetValue("MinimumAmount", typeof (int));
            MaximumAmount = (int) info.GetValue("MaximumAmount", typeof (int));
            DefaultAmount = (int) info.GetValue("DefaultAmount", typeof (int));
            FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof (int));
            MenuIndex = (int) info.GetValue("MenuIndex", typeof (int));
		}

		#region ISimpleModifier

		public bool AmountIndependentOfParentAmount { get; set; }

		public IProduct Product { get; set; }

		/// <summary>
		/// The amount properties are stored as given. Nothing here checks that MinimumAmount ≤
		/// DefaultAmount ≤ MaximumAmount.
		/// </summary>
		public int MinimumAmount { get; set; }

		public int MaximumAmount { get; set; }

		public int DefaultAmount { get; set; }

		public int FreeOfChargeAmount { get; set; }

		public int MenuIndex { get; set; }

        /// <summary>
        /// The null check guards only info. Each AddValue key is read back by the matching GetValue
        /// above.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("Product", Product);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
            info.AddValue("MenuIndex", MenuIndex);
		}

		#endregion
	}
}
