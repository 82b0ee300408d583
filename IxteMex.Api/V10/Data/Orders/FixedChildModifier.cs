/*
 * Carries the fixed settings of one child modifier: its product, default, minimum, maximum and
 * free-of-charge amounts, a flag for hiding at the default amount, and a flag for independence
 * from the parent's amount. It has no logic of its own. Values set through properties cross
 * runtime serialization, where GetObjectData and the private constructor must agree on the same
 * seven keys and types.
 */
using System;
using System.Runtime.Serialization;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Orders;

namespace IxteMex.Api.V10.Data.Orders
{
    /// <summary>
    /// Фиксированный дочерний модификатор
    /// </summary>
    [Serializable]
    internal sealed class FixedChildModifier : IFixedChildModifier, ISerializable
    {
        public FixedChildModifier()
        {
        }

        public IProduct Product { get; set; }

        public int DefaultAmount { get; set; }

        public bool HideIfDefaultAmount { get; set; }

        /// <summary>
        /// No check here ties MinimumAmount, DefaultAmount and MaximumAmount to each other. For
        /// example, 5, 1 and 3 are stored as given.
        /// </summary>
        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int FreeOfChargeAmount { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        #region Serialization

        /// <summary>
        /// Renaming a key here without renaming it in GetObjectData breaks reading with
        /// SerializationException.
        /// </summary>
        private FixedChildModifier(SerializationInfo info, StreamingContext context)
        {
            Product = (IProduct)info.GetValue("Product", typeof(IProduct));
            DefaultAmount = (Int32)info.GetValue("DefaultAmount", typeof(Int32));
            HideIfDefaultAmount = (Boolean)info.GetValue("HideIfDefaultAmount", typeof(Boolean));
            MinimumAmount = (Int32)info.GetValue("MinimumAmount", typeof(Int32));
            MaximumAmount = (Int32)info.GetValue("MaximumAmount", typeof(Int32));
            FreeOfChargeAmount = (Int32)info.GetValue("FreeOfChargeAmount", typeof(Int32));
            AmountIndependentOfParentAmount = (Boolean)info.GetValue("AmountIndependentOfParentAmount", typeof(Boolean));
        }

        /// <summary>
        /// Only callers granted SerializationFormatter permission may link to this method.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            // Product is written as its runtime type, so that type must itself be serializable for
            // the whole graph to serialize.
            info.AddValue("Product", Product);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("HideIfDefaultAmount", HideIfDefaultAmount);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("FreeOfChargeAmount", FreeOfChargeAmount);
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
        }
        #endregion
    }
}
