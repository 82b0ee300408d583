/*
 * Describes a combo offer as data. A ComboSpecification owns ComboGroups, each listing
 * ComboProducts, plus an optional ComboCategory; ComboGroupPricingInfo links a group id to an
 * order item. Constructors reject null for required products and collections. ComboSpecification
 * enforces the rules that separate RMS combos from program combos. Only ComboGroup.ComboSize has a
 * public setter; the other properties are fixed at construction, though the Products and
 * ForbiddenModifiers lists stay mutable.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data.BraratroCard51.Contracts
{
    /// <summary>
    /// Combo category (e.g., Beverages, Desserts, etc.).
    /// </summary>
    public sealed class ComboCategory
    {
        public Guid Id { get; private set; }
        public string Name { get; private set; }

        public ComboCategory(Guid id, string name)
        {
            // Name must be non-null here, whereas ComboGroup's name is not checked.
            if (name == null)
                throw new ArgumentNullException("name");

            Id = id;
            Name = name;
        }

        private bool Equals(ComboCategory other)
        {
            // Only Id is compared, so two categories with the same Id and different names count as
            // equal, which matches GetHashCode.
            return Id.Equals(other.Id);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
            if (ReferenceEquals(this, obj))
                return true;

            return obj is ComboCategory && Equals((ComboCategory)obj);
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }

    /// <summary>
    /// Group of products that can be selected in a combo (e.g., pizza, drink).
    /// </summary>
    public sealed class ComboGroup
    {
        public Guid Id { get; private set; }

        public string Name { get; private set; }

        public bool SkipStep { get; private set; }

        public bool IsMainGroup { get; private set; }

        /// <summary>
        /// Created by the initializer, so the getter never returns null; the constructor then fills
        /// it from products.
        /// </summary>
        public IList<ComboProduct> Products { get; } = new List<ComboProduct>();

        /// <summary>
        /// Null when the caller passes no sizes.
        /// </summary>
        public IReadOnlyCollection<IProductSize> Sizes { get; }

		/// <summary>
		/// The only publicly settable property in this file; the constructor never sets it, so it
		/// starts null.
		/// </summary>
		public IProductSize ComboSize { get; set; }

		public ComboGroup(
            Guid id,
            string name,
            IList<ComboProduct> products,
            bool skipStep,
            bool isMainGroup,
            IReadOnlyCollection<IProductSize> sizes = null)
        {
            if (products == null)
                throw new ArgumentNullException("products");

            Id = id;
            Name = name;
            Products.Set(products);
            SkipStep = skipStep;
            IsMainGroup = isMainGroup;
            Sizes = sizes;
        }
    }

    /// <summary>
    /// Combo group pricing info. Group and product.
    /// </summary>
    public sealed class ComboGroupPricingInfo
    {
        public Guid GroupId { get; private set; }

        public Orders.ICookingOrderItem OrderItem { get; private set; }

        public ComboGroupPricingInfo(Guid groupId, Orders.ICookingOrderItem orderItem)
        {
            // The order item is required; groupId is not checked, so Guid.Empty is accepted.
            if (orderItem == null)
                throw new ArgumentNullException("orderItem");

            GroupId = groupId;
            OrderItem = orderItem;
        }
    }

    /// <summary>
    /// Product in a combo group with its price modification amount.
    /// </summary>
    public sealed class ComboProduct
    {
        public IList<IProduct> ForbiddenModifiers { get; } = new List<IProduct>();

        /// <summary>
        /// Optional sizes available for this product in combo context.
        /// If null, product uses its default sizes.
        /// Mapping is one size to multiple sizes
        /// </summary>
        public IReadOnlyDictionary<IProductSize, IReadOnlyCollection<IProductSize>> Sizes { get; }

		public IProduct Product { get; private set; }

        public decimal PriceModificationAmount { get; private set; }
        
        public int Position { get; }

        /// <summary>
        /// May be null: the RMS converter passes null for products without a scale and for items
        /// that carry a Sizes map instead.
        /// </summary>
        public IProductSize ProductSize { get; private set; }

        public ComboProduct(
            IProduct product,
            decimal priceModificationAmount,
            IProductSize productSize,
            IList<IProduct> forbiddenModifiers,
            int position,
            IReadOnlyDictionary<IProductSize, IReadOnlyCollection<IProductSize>> sizes = null)
        {
            // product and forbiddenModifiers are required; productSize and sizes may be null.
            if (product == null)
                throw new ArgumentNullException("product");
            if (forbiddenModifiers == null)
                throw new ArgumentNullException("forbiddenModifiers");

            Product = product;
            PriceModificationAmount = priceModificationAmount;
			ProductSize = productSize;
            ForbiddenModifiers.Set(forbiddenModifiers);
            Position = position;
            Sizes = sizes;
        }
    }

    /// <summary>
    /// Combo contract.
    /// </summary>
    public sealed class ComboSpecification
    {
		/// <summary>
		/// Original ID (not always coincides with ProgramId).
		/// </summary>
		public Guid SourceActionId { get; }

		public Guid ProgramId { get; }

		public ComboCategory Category { get; }

        public string Name { get; }

        public decimal PriceModification { get; }

        public ComboPriceModificationType PriceModificationType { get; }

        public IReadOnlyCollection<ComboGroup> Groups { get; }

		public int SortOrder { get; }

        /// <summary>
        /// When true, ProgramId is always Guid.Empty, as the constructor enforces.
        /// </summary>
        public bool IsRmsCombo { get; }
        
        /// <summary>
        /// Maximum number of missing optional steps for which an RMS combo is still offered.
        /// </summary>
        public int? ShowHintForMissingSteps { get; }

		public IReadOnlyCollection<IProductSize> Sizes { get; }

        public ComboSpecification(
			Guid sourceActionId,
			Guid programId,
            ComboCategory category,
            string name,
            decimal priceModification,
            ComboPriceModificationType priceModificationType,
            IReadOnlyCollection<ComboGroup> groups,
            int sortOrder,
            bool isRmsCombo = false,
			int? showHintForMissingSteps = default,
			IReadOnlyCollection<IProductSize> sizes = null)
        {
            // Groups must be non-null; category, name and sizes may be null.
            if (groups == null)
                throw new ArgumentNullException("groups");
            // Example: isRmsCombo true with a non-empty programId throws. Non-RMS combos accept
            // any ProgramId.
            if (isRmsCombo && programId != Guid.Empty)
                throw new ArgumentException("RMS combo must have programId == Empty.", "programId");
            // Example: isRmsCombo false with showHintForMissingSteps 2 throws, while null is
            // accepted for either kind.
            if (!isRmsCombo && showHintForMissingSteps.HasValue)
                throw new ArgumentException("showHintForMissingSteps is only supported for RMS combos.", "showHintForMissingSteps");

            SourceActionId = sourceActionId;
            ProgramId = programId;
            Category = category;
            Name = name;
            PriceModification = priceModification;
            PriceModificationType = priceModificationType;
            // Stored by reference, not copied.
            Groups = groups;
			SortOrder = sortOrder;
            IsRmsCombo = isRmsCombo;
			ShowHintForMissingSteps = showHintForMissingSteps;
			Sizes = sizes;
        }
    }
}
