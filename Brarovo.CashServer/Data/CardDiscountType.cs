/*
 * Describes a card discount type. ConvertFrom first reads the fields every discount type shares
 * through the base class, then the card's own settings, and builds the discount kind from the card
 * mode. CreateDiscountItem turns the type into a SimpleDiscountItem linked to any service-charge
 * fee found for it. The Rms conversions send back only the id and the name, and
 * DiscountCardDriver.Instance is the driver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Dictionaries;
using Brarovo.CashServer.Data.Serializing.CashServerCacheTypes;
using Brarovo.CashServer.DiscountSystem;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using DomainEntities = Brarovo.Data;
using Brarovo.Common.Extensions;
using Brarovo.Common.Localization;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using DiscountCardDriver = Brarovo.CashServer.DiscountSystem.DiscountCardDriver;

namespace Brarovo.CashServer.Data
{
    public sealed class CardDiscountType : BaseDiscountType, IRmsAssignable<DiscountCardType>, ICardDiscountType, IRmsCompatible<DiscountCardType>
    {
        private int numOfPrintedDigits;
        private bool printDetailedInPrecheque;
        private int? applicationPriority;
        private bool canBeAppliedSelectively;
        private decimal? minOrderSum;
        [DefaultType(typeof(DiscountByPercent))]
        private IDiscountKind discountKind;
        private bool isBraratroCard51Discount;

        public CardDiscountType()
        {
        }

        /// <summary>
        /// Builds a percent-mode card in code. With isCategorizedDiscount the category map starts
        /// empty, so no category has its own percent until one is added; otherwise the map is null.
        /// </summary>
        public CardDiscountType(
            Guid id,
            string name,
            decimal percent,
            int numOfPrintedDigits,
            bool isCategorizedDiscount,
            bool printDetailedInPrecheque)
            : base(id, name)
        {
            this.numOfPrintedDigits = numOfPrintedDigits;
            this.printDetailedInPrecheque = printDetailedInPrecheque;

            discountKind =
                new DiscountByPercent(
                    percent, isCategorizedDiscount ? new Dictionary<IProductCategory, decimal>() : null);
        }

        public int NumOfPrintedDigits { get { return numOfPrintedDigits; } }

        /// <summary>
        /// Полностью скидывает оплату по карте.
        /// </summary>
        public static readonly decimal FullDiscount = 100;

        public override IDiscountItem CreateDiscountItem(DiscountSource source, IAuthData authData)
        {
            // The service fee lookup may find nothing. In that case the item gets null in place of
            // a service; otherwise it gets the service that the fee maps to this discount type.
            IServiceFee serviceFee = ServiceFactory.Instance.Discounts.TryGetServiceChargeServiceFee(this);
            return new SimpleDiscountItem(
                this,
                source,
                authData,
                serviceFee != null ? serviceFee.DiscountTypeToService[this] : null);
        }

        /// <summary>
        /// Each read builds a new DiscountCardType that carries only Id and Name, the same shape as
        /// ConvertTo.
        /// </summary>
        public override DiscountType RmsDiscountType { get { return new DiscountCardType { Id = Id, NameLocal = Name }; } }

        public bool PrintDetailedInPrecheque { get { return printDetailedInPrecheque; } }

        public int? ApplicationPriority { get { return applicationPriority; } }

        public bool CanBeAppliedSelectively { get { return canBeAppliedSelectively; } }

        public decimal? MinOrderSum { get { return minOrderSum; } }

        /// <summary>
        /// В зависимости от типа скидочной схемы будет создан соответствующий дискаунтер.
        /// </summary>
        public IDiscountKind DiscountKind { get { return discountKind; } }

        public bool IsBraratroCard51Discount { get { return isBraratroCard51Discount; } }

        DiscountCardType IRmsCompatible<DiscountCardType>.ConvertTo()
        {
            return new DiscountCardType { Id = Id, NameLocal = Name };
        }

        public void ConvertFrom(DiscountCardType source, IDeserializationContext cache)
        {
            // The shared fields must be read first: name, activity, period, sections and service
            // types all come from ReadDiscountTypeFields.
            ReadDiscountTypeFields(source, cache);
            numOfPrintedDigits = source.NumOfPrintedDigits;
            printDetailedInPrecheque = source.PrintDetailedInPrecheque;
            applicationPriority = source.ApplicationPriority;
            canBeAppliedSelectively = source.CanBeAppliedSelectively;
            minOrderSum = source.MinOrderSum;
            // The discount kind is rebuilt from the source on every conversion, so it always
            // follows the current card mode.
            discountKind = GetDiscountKind(source, cache);
            isBraratroCard51Discount = source.IsBraratroCard51Discount;
        }

        public override string ToString() => Name;

        /// <summary>
        /// Zero-valued category entries are dropped in every mode. For example, a CategoryToPercent
        /// of {A: 10, B: 0} gives the map {A: 10} in percent mode and the set {A} in the sum modes.
        /// A non-categorised card gets null instead.
        /// </summary>
        private static IDiscountKind GetDiscountKind(DomainEntities.DiscountCardType source, IDeserializationContext cache)
        {
            if (source.Mode == DiscountCardMode.PERCENT)
            {
                Dictionary<IProductCategory, decimal> categoryToPercent = null;
                if (source.IsCategorisedDiscount)
                {
                    // Each key is resolved to the cash server's ProductCategory through the cache.
                    // The keys of the result are those server categories, not the domain objects.
                    categoryToPercent = source.CategoryToPercent
                        .Where(i => i.Value != decimal.Zero)
                        .ToDictionary(kvp => (IProductCategory)cache.GetServerEntityFor<ProductCategory, DomainEntities.ProductCategory>(kvp.Key),
                                      kvp => kvp.Value);
                }
                return new DiscountByPercent(source.Percent.GetValueOrFakeDefault(), categoryToPercent);
            }

            // The sum modes keep only which categories take part, not their percents.
            HashSet<IProductCategory> categories = source.IsCategorisedDiscount
                ? source.CategoryToPercent.Where(i => i.Value != decimal.Zero)
                    .Select(kvp => cache.GetServerEntityFor<ProductCategory, DomainEntities.ProductCategory>(kvp.Key))
                    .ToHashSetImplicit<IProductCategory>()
                : null;

            if (source.Mode == DiscountCardMode.FLEXIBLE_SUM)
                return new DiscountByFlexibleSum(source.IsDiscount, categories);

            if (source.Mode == DiscountCardMode.FIXED_SUM)
                return new DiscountByFixedSum(source.Sum.GetValueOrFakeDefault(), categories);

            // Any mode other than PERCENT, FLEXIBLE_SUM or FIXED_SUM stops the conversion with
            // NotSupportedException.
            throw new NotSupportedException(string.Format("Discount card mode {0} is not supported.", source.Mode));
        }

        public override IDiscountDriver Driver => DiscountCardDriver.Instance;
    }
}
