/*
 * Presents a cash-server product to print templates as IProduct. It combines direct reads of the
 * wrapped product, lookups in ServiceFactory services, and wrapping of related entities through
 * the shared WrapContext. Nothing is cached at this level: each property read queries the product
 * or service again, and reference properties re-wrap their targets on every access. Two nested
 * classes build the food value view and copy the nutrition components into immutable objects. The
 * using aliases bind the short interface names to the template model, so cash-server types carry
 * the Data prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.PrintTemplates;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IAccountingCategory = IxteMex.PrintTemplates.RmsEntityWrappers.IAccountingCategory;
using IFoodValue = IxteMex.PrintTemplates.RmsEntityWrappers.IFoodValue;
using IFoodValueComponent = IxteMex.PrintTemplates.RmsEntityWrappers.IFoodValueComponent;
using IMeasuringUnit = IxteMex.PrintTemplates.RmsEntityWrappers.IMeasuringUnit;
using IProduct = IxteMex.PrintTemplates.RmsEntityWrappers.IProduct;
using IProductCategory = IxteMex.PrintTemplates.RmsEntityWrappers.IProductCategory;
using IProductGroup = IxteMex.PrintTemplates.RmsEntityWrappers.IProductGroup;
using IProductTag = IxteMex.PrintTemplates.RmsEntityWrappers.IProductTag;
using IProductTagGroup = IxteMex.PrintTemplates.RmsEntityWrappers.IProductTagGroup;

namespace Brarovo.CashServer.Services.RmsEntityRazorWrappers
{
    internal sealed class Product : IProduct
    {
        [NotNull]
        private readonly Data.IProduct product;
        [NotNull]
        private readonly WrapContext context;

        internal Product([NotNull] Data.IProduct product, [NotNull] WrapContext context)
        {
            if (product == null)
                throw new ArgumentNullException(nameof(product));
            if (context == null)
                throw new ArgumentNullException(nameof(context));

            this.product = product;
            this.context = context;
        }

        public Guid Id => product.Id;

        /// <summary>
        /// When UseForeignNameForMenuAndBills is on and the English full name is not empty,
        /// templates get that full name; otherwise they get the short product Name. Example: with
        /// the setting on but FullNameEnglish empty, the result is product.Name.
        /// </summary>
        public string Name => ServiceFactory.Instance.Config.UseForeignNameForMenuAndBills && !string.IsNullOrEmpty(FullNameForeignLanguage)
                ? FullNameForeignLanguage
                : product.Name;
        public string FullName => product.FullName;
        public string FullNameForeignLanguage => product.FullNameEnglish;
        public string KitchenName => product.KitchenName;
        public IxteMex.PrintTemplates.RmsEntityWrappers.ProductType Type => product.Type.Convert();
        public IProductCategory Category => context.NullSafeWrapOrGetWrapped(product.Category);
        public IAccountingCategory AccountingCategory => context.NullSafeWrapOrGetWrapped(product.AccountingCategory);
        /// <summary>
        /// An empty default food value is reported as null rather than as a wrapper full of zeros.
        /// </summary>
        public IFoodValue FoodValue => product.DefaultFoodValue.IsEmpty ? null : new FoodValueImpl(product.DefaultFoodValue);
        /// <summary>
        /// Uses the non-null-safe wrap call, unlike Category or ProductGroup.
        /// </summary>
        public IMeasuringUnit MeasuringUnit => context.WrapOrGetWrapped(product.MeasuringUnit);
        /// <summary>
        /// Only the four listed product types report a weight; any other type, such as RATE or
        /// SERVICE, gets null.
        /// </summary>
        public decimal? UnitWeight => product.Type.In(Brarovo.Data.ProductType.GOODS, Brarovo.Data.ProductType.DISH, Brarovo.Data.ProductType.MODIFIER, Brarovo.Data.ProductType.PREPARED)
                ? product.UnitWeight
                : null;
        public string Description => product.Description;
        public string DescriptionForeignLanguage => product.DescriptionEnglish;
        public TimeSpan ExpirationPeriod => product.ExpirationTime;
        /// <summary>
        /// Priced by the price list service at read time, not stored on the product.
        /// </summary>
        public decimal SalePrice => ServiceFactory.Instance.PriceList.GetPrice(product, null);
        /// <summary>
        /// Uses the VAT percent of the tax category the price list resolves; if no category is
        /// found, 0 is returned.
        /// </summary>
        public decimal Vat => ServiceFactory.Instance.PriceList.GetTaxCategory(product, null, null, null)?.VatPercent ?? 0;
        public bool IsTimePayProduct => product.IsTimePayProduct;
        public bool UseBalanceForSell => product.UseBalanceForSell;
        public string Article => product.Num;
        public string FastCode => product.FastCode;
        /// <summary>
        /// The product's Parent is exposed as its product group.
        /// </summary>
        public IProductGroup ProductGroup => context.NullSafeWrapOrGetWrapped(product.Parent);
        public bool PrechequePrintable => product.PrechequePrintable;
        public bool ChequePrintable => product.ChequePrintable;
        /// <summary>
        /// A null CookingTime marks the default cooking time; in that case the two time properties
        /// below report TimeSpan.Zero.
        /// </summary>
        public bool UseDefaultCookingTime => product.CookingTime == null;
        public TimeSpan CookingTimeNormal => product.CookingTime?.Normal ?? TimeSpan.Zero;
        public TimeSpan CookingTimePeak => product.CookingTime?.Peak ?? TimeSpan.Zero;
        public bool CookWithMainDish => product.CookWithMainDish;

        public IxteMex.PrintTemplates.RmsEntityWrappers.ICookingPlaceType CookingPlaceType =>
            context.NullSafeWrapOrGetWrapped(product.CookingPlaceType);

        public string UzFiscalCode => product.UzFiscalCode;

        /// <summary>
        /// A lazy projection: each enumeration wraps the tags again through the context.
        /// </summary>
        public IEnumerable<IProductTag> ProductTags =>
            product.ProductTags.Select(pt => context.WrapOrGetWrapped(pt));
        /// <summary>
        /// Allergen names come from the allergen group service, keyed by product Id, and are
        /// evaluated only when the sequence is enumerated.
        /// </summary>
        public IEnumerable<string> Allergens => ServiceFactory.Instance.AllergenGroup
            .GetAllergenGroupsForProduct(product.Id).Select(a => a.Name);

        /// <summary>
        /// Immutable snapshot of one nutrition component, created by FoodValueImpl.Components.
        /// </summary>
        private sealed class FoodValueComponentImpl : IFoodValueComponent
        {
            internal FoodValueComponentImpl(decimal amount, Guid componentId, int priority, string name)
            {
                // A negative amount throws here, which makes reading Components fail for the whole
                // food value.
                if (amount < 0)
                    throw new ArgumentOutOfRangeException(nameof(amount), amount, "Nonnegative value required");
                Amount = amount;
                NutritionComponentId = componentId;
                Priority = priority;
                Name = name;
            }

            public Guid NutritionComponentId { get; }

            public int Priority { get; }

            public decimal Amount { get; }

            public string Name { get; }
        }

        /// <summary>
        /// Reads caloricity and macronutrients from the wrapped food value on every access.
        /// </summary>
        private sealed class FoodValueImpl : IFoodValue
        {
            [NotNull]
            private readonly Data.FoodValue foodValue;

            internal FoodValueImpl([NotNull] Data.FoodValue foodValue)
            {
                if (foodValue == null)
                    throw new ArgumentNullException(nameof(foodValue));
                this.foodValue = foodValue;
            }

            public decimal Caloricity => foodValue.Caloricity;
            public decimal Fat => foodValue.GetFat();
            public decimal Protein => foodValue.GetProtein();
            public decimal Carbohydrate => foodValue.GetCarbohydrate();
            /// <summary>
            /// A null component collection yields null; otherwise a fresh list of copies is built
            /// on each read.
            /// </summary>
            public IEnumerable<IFoodValueComponent> Components => foodValue.Components?.Select(x => new FoodValueComponentImpl(x.Amount, x.NutritionComponentId, x.Priority, x.Name)).ToList();
        }
    }
}
