/*
 * Describes one modifier inside a group: the product it adds, default, minimum, maximum and free
 * amounts, and two flags. It has no Id and does not derive from Entity, so it is serialized purely
 * by value through its seven keys. GetObjectData and the private constructor must use the same key
 * strings for the object to round-trip.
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
	sealed class ChildModifier : IChildModifier, ISerializable {
        /// <summary>
        /// This public parameterless constructor lets callers build the object and fill it through
        /// the setters.
        /// </summary>
        public ChildModifier() { }

        /// <summary>
        /// The runtime calls this constructor when deserializing. Every int key is unboxed to a
        /// non-nullable int, so an amount always comes back as a number, 0 when it was written as
        /// 0, never as null.
        /// </summary>
        private ChildModifier(SerializationInfo info, StreamingContext context) {
            AmountIndependentOfParentAmount = (bool) info.GetValue("AmountIndependentOfParentAmount", typeof (bool));
            Product = (IProduct) info.GetValue("Product", typeof (IProduct));
            DefaultAmount = (int) info.GetValue("DefaultAmount", typeof (int));
            HideIfDefaultAmount = (bool) info.GetValue("HideIfDefaultAmount", typeof (bool));
            MinimumAmount = (int) info.GetValue("MinimumAmount", typeof (int));
            MaximumAmount = (int) info.GetValue("MaximumAmount", typeof (int));
            FreeOfChargeAmount = (int) info.GetValue("FreeOfChargeAmount", typeof (int));
        }

		#region IChildModifier

		public bool AmountIndependentOfParentAmount { get; set; }
		
		public IProduct Product { get; set; }
		
		public int DefaultAmount { get; set; }
		
		/// <summary>
		/// This flag is only stored and serialized. Nothing here compares it with DefaultAmount.
		/// </summary>
		public bool HideIfDefaultAmount { get; set; }
		
		public int MinimumAmount { get; set; }
		
         public int MaximumAmount { get; set; }

		public int FreeOfChargeAmount { get; set; }

        /// <summary>
        /// The values written are read back by name in the constructor above. A key spelled
        /// differently on either side makes GetValue throw during deserialization.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context) {
            if (info == null) {
                throw new ArgumentNullException("info");
            }
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
            info.AddValue("Product", Product);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("HideIfDefaultAmount", HideIfDefaultAmount);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
        }

		#endregion
	}
}
