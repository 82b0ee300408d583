/*
 * Links a supplier user to a native product and a container id, and adds a cost price and an
 * allowable price deviation. Both constructors set the cost price to 0.0 and the deviation to 10
 * first. A new record therefore has a value in both until a caller changes them. The Supplier and
 * NativeProduct setters refuse null, while the public constructor assigns those fields directly.
 */
using System;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("SupplierInfo"), RootEntity]
    public class SupplierInfo : PersistedEntity
    {
        #region Constructors

        protected SupplierInfo()
        {
            // Same defaults as the public constructor: CostPrice becomes 0.0 and
            // AllowablePriceDeviation becomes 10, with the int widened to decimal? on assignment.
            var defCostPrice = 0.0M;
            var defAllowablePriceDeviation = 10;
			costPrice = defCostPrice;
            allowablePriceDeviation = defAllowablePriceDeviation;
        }

        /// <summary>
        /// ContainerId is a non-nullable Guid, unlike the optional ids used elsewhere, so it always
        /// holds some value.
        /// </summary>
        public SupplierInfo(Guid id, User supplier, Product nativeProduct, Guid containerId) : base(id)
        {
            var defCostPrice = 0.0M;
            var defAllowablePriceDeviation = 10;
            costPrice = defCostPrice;
            allowablePriceDeviation = defAllowablePriceDeviation;
            this.supplier = supplier;
            this.nativeProduct = nativeProduct;
            this.containerId = containerId;
        }

        #endregion

        #region Properties

        [NotNullField]
        private User supplier;

        public User Supplier
        {
            get { return supplier; }
            set
            {
                // Throws ArgumentNullException, so a supplier set through the property cannot be
                // cleared. The same rule guards NativeProduct.
                if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                supplier = value;
            }
        }

        [NotNullField]
        private Product nativeProduct;

        public Product NativeProduct
        {
            get { return nativeProduct; }
            set
            {
                if (value == null) throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                nativeProduct = value;
            }
        }

        private Guid containerId;

        public Guid ContainerId
        {
            get { return containerId; }
            set { containerId = value; }
        }

        [HasDefaultValue]
        private Decimal? costPrice;

        public Decimal? CostPrice
        {
            get { return costPrice; }
            set { costPrice = value; }
        }

        /// <summary>
        /// Nullable, so a caller may set it back to null after the constructor's default of 10.
        /// </summary>
        [HasDefaultValue]
        private Decimal? allowablePriceDeviation;

        public Decimal? AllowablePriceDeviation
        {
            get { return allowablePriceDeviation; }
            set { allowablePriceDeviation = value; }
        }

        #endregion
    }
}
