/*
 * Describes a simple modifier that can be attached to a product: the modifier product itself,
 * minimum, maximum and default amounts, and a flag about the parent amount. It round-trips through
 * custom serialization. GetObjectData writes five named values and the private constructor reads
 * them back by the same names.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
namespace IxteMex.Api.V4.Data.Orders
{
    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;

    /// <summary>
    ///     Фиксированный простой модификатор.
    /// </summary>
    [Serializable]
    internal sealed class FixedSimpleModifier : IFixedSimpleModifier, ISerializable
    {
        public FixedSimpleModifier()
        {
        }

        public IProduct Product { get; set; }

        #region Implementation of ISimpleModifierBase

        /// <summary>
        /// Nothing here ties the three amounts together, so a minimum above the maximum, or a
        /// default outside that range, is stored as given.
        /// </summary>
        public int MinimumAmount { get; set; }

        public int MaximumAmount { get; set; }

        public int DefaultAmount { get; set; }

        public bool AmountIndependentOfParentAmount { get; set; }

        #endregion

        private FixedSimpleModifier(SerializationInfo info, StreamingContext context)
        {
            // Product is read back as whatever object was serialized under this key, and it is
            // null if null was written.
            Product = (IProduct) info.GetValue("Product", typeof(IProduct));
            MinimumAmount = (int) info.GetValue("MinimumAmount", typeof(int));
            MaximumAmount = (int) info.GetValue("MaximumAmount", typeof(int));
            DefaultAmount = (int) info.GetValue("DefaultAmount", typeof(int));
            AmountIndependentOfParentAmount = (bool) info.GetValue("AmountIndependentOfParentAmount", typeof(bool));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");

            info.AddValue("Product", Product);
            info.AddValue("MinimumAmount", MinimumAmount);
            info.AddValue("MaximumAmount", MaximumAmount);
            info.AddValue("DefaultAmount", DefaultAmount);
            info.AddValue("AmountIndependentOfParentAmount", AmountIndependentOfParentAmount);
        }
    }
}
