using System;
using System.Linq;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    public sealed partial class Product
    {
        /// <summary>
        /// Takes the product from the office server's one. Entities whose cash server class is
        /// chosen by the office entity's type (category, item category, measuring unit, modifier
        /// schema, excluded sections) are resolved through the registered server types. Modifiers,
        /// containers and schema additions come apart (SetSimpleModifiers, SetContainersAndBarcodes, ...).
        /// </summary>
        public void ConvertFrom(Brarovo.Data.Product source, IDeserializationContext cache)
        {
            ReadProductTreeEntityFields(source, cache);
            FastCode = source.Code ?? string.Empty;
            Description = source.Description ?? string.Empty;
            PrechequePrintable = source.PrechequePrintable;
            ChequePrintable = source.ChequePrintable;
            Type = source.Type;
            ItemCategory = (IProductItemCategory)cache.TryGetBaseServerEntityFor<ServerEntity>(source.ItemCategory);
            TransferType = source.TransferType;
            TaxCategory = cache.GetServerEntityForIfNotNull<TaxCategory, Brarovo.Data.TaxCategory>(source.TaxCategory);
            CookingPlaceType = cache.GetServerEntityForIfNotNull<CookingPlaceType, Brarovo.Data.CookingPlaceType>(source.PlaceType);
            CookWithMainDish = source.CookWithMainDish;
            Category = (IProductCategory)cache.TryGetBaseServerEntityFor<ServerEntity>(source.Category);
            UseBalanceForSell = source.UseBalanceForSell;
            UseBalanceForInventory = source.UseBalanceForInventory;
            MeasuringUnit = (IMeasuringUnit)cache.TryGetBaseServerEntityFor<ServerEntity>(source.MainUnit);
            // The office server keeps the shelf life in milliseconds, as it does the cooking times.
            ExpirationTime = TimeSpan.FromMilliseconds(source.ExpirationDate ?? 0);
            PrintOnAdd = source.PrintOnAdd;
            FullName = source.FullName;
            FullNameEnglish = source.FullNameEnglish;
            DescriptionEnglish = source.DescriptionEnglish;
            KitchenName = source.NameKitchen;
            AmountIndependentOfParentAmount = source.AmountIndependentOfParentAmount;
            AccountingCategory = cache.GetServerEntityForIfNotNull<AccountingCategory, Brarovo.Data.AccountingCategory>(source.AccountingCategory);
            SalePrice = source.DefaultSalePrice ?? 0m;
            CanSetOpenPrice = source.CanSetOpenPrice;
            DefaultCourse = source.DefaultCourse;
            OuterEconomicActivityNomenclatureCode = cache.GetServerEntityForIfNotNull<OuterEconomicActivityNomenclatureCode, Brarovo.Data.OuterEconomicActivityNomenclatureCode>(source.OuterEconomicActivityNomenclatureCode);
            UzFiscalCode = source.UzFiscalCode;
            CanChangeCookedDishAmount = source.CanChangeAmountCookedDish;
            IsIncludedInMenuDefault = source.DefaultIncludedInMenu;
            IsFlyerProgramCore = source.IsFlyerProgram;
            IsForPurchase = source.CanBuyFromCashdesk;
            InvoiceSupplier = cache.GetServerEntityForIfNotNull<User, Brarovo.Data.User>(source.InvoiceSupplier);
            UnitWeight = source.UnitWeight;
            IsCalculatedUnitWeight = source.IsCalculateUnitWeight;
            Scale = cache.GetServerEntityForIfNotNull<ProductScale, Brarovo.Data.ProductScale>(source.ProductScale);
            ModifierSchema = (IModifierSchema)cache.TryGetBaseServerEntityFor<ServerEntity>(source.ModifierSchema);
            SetExcludedSections(source.ExcludedSections?
                .Select(section => (IRestaurantSection)cache.GetBaseServerEntityFor<ServerEntity>(section))
                .ToList());
            SetFoodValues(GetFoodValuesFrom(source, cache));
            SetCookingTime(source.UseDefaultCookingTime
                ? null
                : new CookingTimeStandard(
                    TimeSpan.FromMilliseconds(source.CookingTimeNormal ?? 0),
                    TimeSpan.FromMilliseconds(source.CookingTimePeak ?? 0)));
            DefaultBarcode = GetDefaultBarcode(source.Barcodes);
            SetDisabledSize(source.DisabledProductSizes?
                .Select(id => (IProductSize)cache.GetExistingServerEntity<ProductSize>(id))
                .ToList());
            SizeFactors = ConvertSizeFactors(source.ProductSizeFactors, Scale, cache);
            SetProductTags(source.ProductTags?
                .Select(tag => (IProductTag)cache.GetServerEntityFor<ProductTag, Brarovo.Data.ProductTag>(tag))
                .ToList());
        }
    }
}
