/*
 * Describes a simple modifier: a product, minimum, maximum, default and free-of-charge amounts,
 * and a flag about the parent amount. Unlike the entity classes it has no Id and no base class, so
 * it is created with a parameterless constructor. It serializes only its own six values, under
 * keys that match the property names.
 */
extern alias IxteMexApiV5;
using IxteMexApiV5::IxteMex.Api.V5;
using IxteMexApiV5::IxteMex.Api.V5.Data.Assortment;
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace IxteMex.Api.V5.Data.Assortment
{
    [Serializable]
    internal sealed class SimpleModifier : ISimpleModifier, ISerializable
    {
        #region construction

        public SimpleModifier()
        {
        }


        #endregion

        #region IModifier

        public Boolean AmountIndependentOfParentAmount { get; set; }

        public IProduct Product { get; set; }

        /// <summary>
        /// The four amounts are independent Int32 values. Nothing here checks that MinimumAmount is
        /// at most DefaultAmount or MaximumAmount, so a default of 5 with a maximum of 3 is kept
        /// and serialized exactly as given.
        /// </summary>
        public Int32 MinimumAmount { get; set; }

        public Int32 MaximumAmount { get; set; }

        public Int32 DefaultAmount { get; set; }

        public Int32 FreeOfChargeAmount { get; set; }

        /// <summary>
        /// There is no base constructor to supply, so all six keys are read in the body.
        /// </summary>
        private SimpleModifier(SerializationInfo info, StreamingContext context) 
		{
			AmountIndependentOfParentAmount = (Boolean)info.GetValue("AmountIndependentOfParentAmount", typeof(Boolean));
			Product = (IProduct)info.GetValue("Product", typeof(IProduct));
			MinimumAmount = (Int32)info.GetValue("MinimumAmount", typeof(Int32));
			MaximumAmount = (Int32)info.GetValue("MaximumAmount", typeof(Int32));
			DefaultAmount = (Int32)info.GetValue("DefaultAmount", typeof(Int32));
			FreeOfChargeAmount = (Int32)info.GetValue("FreeOfChargeAmount", typeof(Int32));
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new ArgumentNullException("info");
			}

			info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
			info.AddValue("Product", Product);
			info.AddValue("MinimumAmount", MinimumAmount);
			info.AddValue("MaximumAmount", MaximumAmount);
			info.AddValue("DefaultAmount", DefaultAmount);
			info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
		}
		#endregion
	}
}
