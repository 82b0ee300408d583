/*
 * Converts cash-server assortment, organization and order-related objects into API V10Preview2
 * entity objects, as one part of the partial Projector class. Most overloads follow one pattern:
 * null in gives null out, a source Id already in the shared cache returns the stored API object,
 * and otherwise a new API object is created, put into the cache and only then filled. Related
 * entities are filled by calling other CreateFrom overloads, so one projector builds a connected
 * graph in which each cached entity appears once. Value-like results such as transport settings,
 * containers, modifier parameters, modifiers, deletion methods and comments are not cached and are
 * built fresh on each call. Prices, tax categories, group modifier children and assembly chart
 * products are looked up through Services rather than read from the source object.
 */
extern alias IxteMexApiV10;
using System;
using System.Linq;

using Brarovo.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Framework.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using Brarovo.Framework.Data;
using IxteMex.Api.V10Preview2.Data.Assortment;
using IxteMex.Api.V10Preview2.Data.Orders;
using IxteMex.Api.V10Preview2.Data.Organization;
using IxteMex.Api.V10Preview2.Extensions;
using AccountingMotion = IxteMexApiV10::IxteMex.Api.Data.Assortment.AccountingMotion;
using Color = IxteMexApiV10::IxteMex.Api.Data.View.Color;
using OrderAdjustmentCause = IxteMexApiV10::IxteMex.Api.Data.Orders.OrderAdjustmentCause;
using OrderItemCourse = IxteMexApiV10::IxteMex.Api.Data.Orders.OrderItemCourse;
using ProductExtensions = IxteMex.Api.V10Preview2.Extensions.ProductExtensions;
using RgbColor = Brarovo.CashServer.Services.Data.RgbColor;

// ReSharper disable RedundantNameQualifier

namespace IxteMex.Api.V10Preview2.Data
{
    using IxteMexApiV10::IxteMex.Api;
    internal sealed partial class Projector
    {
        /// <summary>
        /// Maps a cash-server order type to its API form, reusing the cached instance when the same
        /// Id was projected earlier in this projector's lifetime.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Organization.IOrderType CreateFrom(Brarovo.CashServer.Services.Data.IOrderType source)
        {
            // Returning null here lets callers pass optional references straight through without
            // checking them first.
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity apiRes;
            // The cache is keyed only by Id and shared by every entity kind, so the cast assumes
            // the entry stored under this Id is an order type; an entry of another kind under the
            // same Id would make the cast throw.
            if (cache.TryGetValue(source.Id, out apiRes))
                return (IxteMex.Api.V10Preview2.Data.Organization.OrderType) apiRes;

            var orderType = source;
            var apiOrderType = new IxteMex.Api.V10Preview2.Data.Organization.OrderType(orderType.Id);
            // The object goes into the cache before its fields are set, so any nested projection
            // that reaches the same Id gets this instance back instead of creating a second one,
            // and cache.Add cannot meet a duplicate key.
            cache.Add(apiOrderType.Id, apiOrderType);

            apiOrderType.Name = orderType.Name;

            // The service type enum is translated by an extension method, not cast, because the
            // API enum is a separate type.
            apiOrderType.OrderServiceType = orderType.OrderServiceType.ToApiOrderServiceTypes();
            apiOrderType.IsDefaultForServiceType = orderType.DefaultForServiceType;
            // Active is the inverse of the source's Deleted flag, so a deleted order type is still
            // projected but marked inactive.
            apiOrderType.IsActive = !orderType.Deleted;

            return apiOrderType;
        }

        /// <summary>
        /// Transport settings are not cached and carry no Id; each call returns a new object
        /// holding only the server URI.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Organization.ITransportSettings CreateFrom(Brarovo.CashServer.Services.Data.ITransportSettings source)
        {
            if (source == null)
                return null;

            var transportSettings = source;
            var result = new IxteMex.Api.V10Preview2.Data.Organization.TransportSettings
            {
                ServerUri = transportSettings.ServerUri
            };

            return result;
        }

        /// <summary>
        /// Builds the full API product, including its category, scale, template, unit, tags,
        /// barcodes and containers, each projected through its own overload and the shared cache.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct CreateFrom(Brarovo.CashServer.Services.Data.IProduct source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity apiRes;
            if (cache.TryGetValue(source.Id, out apiRes))
                return (IxteMex.Api.V10Preview2.Data.Assortment.Product) apiRes;

            var product = source;
            var apiProduct = new IxteMex.Api.V10Preview2.Data.Assortment.Product(product.Id);
            // Caching before filling matters here because the nested calls below may reach other
            // cached entities, and reaching this product again returns this same partly filled
            // instance.
            cache.Add(apiProduct.Id, apiProduct);

            apiProduct.Name = product.Name;
            apiProduct.FullName = product.FullName;
            apiProduct.Description = product.Description;
            apiProduct.ForeignName = product.FullNameEnglish;
            apiProduct.DescriptionForeign = product.DescriptionEnglish;
            apiProduct.KitchenName = product.KitchenName;
            apiProduct.FoodValue = product.DefaultFoodValue.ToApiFoodValue();

            // The price comes from the price list service for this product with no second argument
            // supplied, not from a field on the product.
            apiProduct.Price = Services.PriceList.GetPrice(product, null);
            apiProduct.CanSetOpenPrice = product.CalculateCanSetOpenPrice();
            // The source course is cast to the API's nullable enum; when it is null the coalesce
            // gives Unknown, so the API property is never null.
            apiProduct.DefaultCourse = (OrderItemCourse?) product.DefaultCourse ?? OrderItemCourse.Unknown;
            apiProduct.Type = product.Type.ToApiProductType(product);
            apiProduct.Category = CreateFrom(product.Category);
            apiProduct.ItemCategory = CreateFrom(product.ItemCategory);
            apiProduct.IsActive = !product.Deleted;
            apiProduct.MenuIndex = product.Position;
            apiProduct.Number = product.Num;
            // A zero expiration time is reported as null rather than as a zero-length span; any
            // other value is passed through unchanged.
            apiProduct.ExpirationTime = product.ExpirationTime == TimeSpan.Zero ? null : product.ExpirationTime;
            apiProduct.Scale = CreateFrom(product.Scale);
            apiProduct.Template = CreateFrom(product.ModifierSchema);
            apiProduct.MeasuringUnit = CreateFrom(product.MeasuringUnit);
            // The projector itself is handed to the extension so that entities inside the rate
            // schedule go through the same cache.
            apiProduct.RateSchedule = product.RateSchedule.ToApi(this);
            apiProduct.BackgroundColor = product.Color?.ToApiColor();
            apiProduct.FastCode = product.FastCode;
            apiProduct.FontColor = product.FontColor?.ToApiColor();
            // Only the presence of an image id is exposed; the id itself is not copied to the API
            // product.
            apiProduct.HasMenuImage = product.ImageId != null;
            apiProduct.ImmediateCookingStart = product.PrintOnAdd;
            // Method-group Select picks the BarcodeContainer overload by parameter type, and
            // ToList makes the API object hold a finished list rather than a lazy query over the
            // source collection.
            apiProduct.BarcodeContainers = product.Barcodes.Select(CreateFrom).ToList();
            // The tax category is resolved by the price list service with three null arguments and
            // then projected like any other cached entity.
            apiProduct.TaxCategory = CreateFrom(Services.PriceList.GetTaxCategory(product, null, null, null));
            apiProduct.OuterEconomicActivityNomenclatureCode = CreateFrom(product.OuterEconomicActivityNomenclatureCode);
            apiProduct.UseBalanceForSell = product.UseBalanceForSell;
            apiProduct.ProductTags = product.ProductTags.Select(CreateFrom).ToList();
            apiProduct.UzFiscalCode = product.UzFiscalCode;
            apiProduct.CookingPlaceType = CreateFrom(product.CookingPlaceType);
            // When the product has no cooking time, both the normal and the peak times become
            // null.
            apiProduct.CookingTimeNormal = product.CookingTime?.Normal;
            apiProduct.CookingTimePeak = product.CookingTime?.Peak;
            // Package containers are projected uncached, so two products sharing a container get
            // separate API objects for it.
            apiProduct.PackageContainers = product.Containers.Select(CreateFrom).ToList();

            return apiProduct;
        }

        /// <summary>
        /// Barcode containers are not cached; each call builds a new pair of the barcode text and
        /// its projected container.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.IBarcodeContainer CreateFrom(Brarovo.CashServer.Services.Data.BarcodeContainer source)
        {
            if (source == null)
                return null;

            var barcodeArticle = source;
            var result = new IxteMex.Api.V10Preview2.Data.Assortment.BarcodeContainer()
            {
                Barcode = barcodeArticle.Barcode,
                Container = CreateFrom(barcodeArticle.Container)
            };

            return result;
        }

        /// <summary>
        /// Containers are treated as values: no Id, no cache, just name and amount copied.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.IContainer CreateFrom(Brarovo.CashServer.Services.Data.IContainer source)
        {
            if (source == null)
                return null;

            var container = source;
            var result = new IxteMex.Api.V10Preview2.Data.Assortment.Container()
            {
                Name = container.Name,
                Amount = container.Amount
            };

            return result;
        }

        /// <summary>
        /// Product groups are cached by Id, so every product or modifier that points at the same
        /// group gets one shared API group.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductGroup CreateFrom(Brarovo.CashServer.Services.Data.IProductGroup source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity apiRes;
            if (cache.TryGetValue(source.Id, out apiRes))
                return (IxteMex.Api.V10Preview2.Data.Assortment.ProductGroup) apiRes;

            var group = source;
            var apiGroup = new IxteMex.Api.V10Preview2.Data.Assortment.ProductGroup(group.Id);
            cache.Add(apiGroup.Id, apiGroup);

            apiGroup.Name = group.Name;
            apiGroup.MenuIndex = group.Position;
            apiGroup.Number = group.Num;
            // Colors are optional; a null source color leaves the API color null instead of
            // calling the converter.
            apiGroup.BackgroundColor = group.Color?.ToApiColor();
            apiGroup.FontColor = group.FontColor?.ToApiColor();
            apiGroup.HasMenuImage = group.ImageId != null;
            apiGroup.FastCode = group.FastCode;

            return apiGroup;
        }

        /// <summary>
        /// Categories carry only a name, but caching still gives each category Id a single API
        /// object across all products.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductCategory CreateFrom(Brarovo.CashServer.Services.Data.IProductCategory source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity apiRes;
            if (cache.TryGetValue(source.Id, out apiRes))
                return (IxteMex.Api.V10Preview2.Data.Assortment.ProductCategory) apiRes;

            var category = source;
            var apiCategory = new IxteMex.Api.V10Preview2.Data.Assortment.ProductCategory(category.Id);
            cache.Add(apiCategory.Id, apiCategory);

            apiCategory.Name = category.Name;

            return apiCategory;
        }

        /// <summary>
        /// Item categories carry only a code and are cached by Id like the other entities.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductItemCategory CreateFrom(Brarovo.CashServer.Services.Data.IProductItemCategory source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity apiRes;
            if (cache.TryGetValue(source.Id, out apiRes))
                return (IxteMex.Api.V10Preview2.Data.Assortment.ProductItemCategory) apiRes;

            var itemCat = source;
            var apiItemCat = new IxteMex.Api.V10Preview2.Data.Assortment.ProductItemCategory(itemCat.Id);
            cache.Add(apiItemCat.Id, apiItemCat);

            apiItemCat.Code = itemCat.Code;

            return apiItemCat;
        }

        /// <summary>
        /// A scale's default size is projected through the size overload, so that size object is
        /// shared with any other use of the same size Id.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductScale CreateFrom(Brarovo.CashServer.Services.Data.IProductScale source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity apiRes;
            if (cache.TryGetValue(source.Id, out apiRes))
                return (IxteMex.Api.V10Preview2.Data.Assortment.ProductScale) apiRes;

            var productScale = source;
            var apiProductScale = new IxteMex.Api.V10Preview2.Data.Assortment.ProductScale(productScale.Id);
            cache.Add(apiProductScale.Id, apiProductScale);

            apiProductScale.Name = productScale.Name;
            apiProductScale.DefaultSize = CreateFrom(productScale.DefaultSize);


            return apiProductScale;
        }

        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.IMeasuringUnit CreateFrom(Brarovo.CashServer.Services.Data.IMeasuringUnit source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity apiRes;
            if (cache.TryGetValue(source.Id, out apiRes))
                return (IxteMex.Api.V10Preview2.Data.Assortment.MeasuringUnit) apiRes;

            var measUnit = source;
            var apiMeasUnit = new IxteMex.Api.V10Preview2.Data.Assortment.MeasuringUnit(measUnit.Id);
            cache.Add(apiMeasUnit.Id, apiMeasUnit);

            apiMeasUnit.FullName = measUnit.FullName;
            apiMeasUnit.Name = measUnit.Name;
            apiMeasUnit.Code = measUnit.Code;

            return apiMeasUnit;
        }

        /// <summary>
        /// The API menu index is taken from the size's Index property.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize CreateFrom(Brarovo.CashServer.Services.Data.IProductSize source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity apiRes;
            if (cache.TryGetValue(source.Id, out apiRes))
                return (IxteMex.Api.V10Preview2.Data.Assortment.ProductSize) apiRes;

            var productSize = source;
            var apiProductSize = new IxteMex.Api.V10Preview2.Data.Assortment.ProductSize(productSize.Id);
            cache.Add(apiProductSize.Id, apiProductSize);

            apiProductSize.Name = productSize.Name;
            apiProductSize.KitchenName = productSize.KitchenName;
            apiProductSize.MenuIndex = productSize.Index;

            return apiProductSize;
        }

        /// <summary>
        /// The tag's Name becomes its API Value, and its group is projected through the cached tag
        /// group overload, so tags in one group share a group object.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductTag CreateFrom(Brarovo.CashServer.Services.Data.IProductTag source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity apiRes;
            if (cache.TryGetValue(source.Id, out apiRes))
                return (IxteMex.Api.V10Preview2.Data.Assortment.ProductTag) apiRes;

            var productTag = source;
            var apiProductTag = new IxteMex.Api.V10Preview2.Data.Assortment.ProductTag(productTag.Id);
            cache.Add(apiProductTag.Id, apiProductTag);

            apiProductTag.Value = productTag.Name;
            apiProductTag.Group = CreateFrom(productTag.ProductTagGroup);

            return apiProductTag;
        }

        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductTagGroup CreateFrom(Brarovo.CashServer.Services.Data.IProductTagGroup source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity apiRes;
            if (cache.TryGetValue(source.Id, out apiRes))
                return (IxteMex.Api.V10Preview2.Data.Assortment.ProductTagGroup) apiRes;

            var productTagGroup = source;
            var apiProductTagGroup = new IxteMex.Api.V10Preview2.Data.Assortment.ProductTagGroup(productTagGroup.Id);
            cache.Add(apiProductTagGroup.Id, apiProductTagGroup);

            apiProductTagGroup.Name = productTagGroup.Name;

            return apiProductTagGroup;
        }

        /// <summary>
        /// A modifier schema becomes an API compound item template; its IsSplittable flag is
        /// exposed as AllowProductsCombining.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.ICompoundItemTemplate CreateFrom(Brarovo.CashServer.Services.Data.IModifierSchema source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity apiRes;
            if (cache.TryGetValue(source.Id, out apiRes))
                return (IxteMex.Api.V10Preview2.Data.Assortment.CompoundItemTemplate) apiRes;

            var productTemplate = source;
            var apiProductTemplate = new IxteMex.Api.V10Preview2.Data.Assortment.CompoundItemTemplate(productTemplate.Id);
            cache.Add(apiProductTemplate.Id, apiProductTemplate);

            apiProductTemplate.Name = productTemplate.Name;
            apiProductTemplate.AllowProductsCombining = productTemplate.IsSplittable;

            // The template's scale goes through the cached scale overload, so a product and its
            // template that use the same scale refer to one API scale.
            apiProductTemplate.Scale = CreateFrom(productTemplate.Scale);

            return apiProductTemplate;
        }

        /// <summary>
        /// Modifier schema additions are not cached; product and product group are each projected
        /// independently and either may come back null.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.ITemplatedModifierParams CreateFrom(Brarovo.CashServer.Services.Data.IModifierSchemaAddition source)
        {
            if (source == null)
                return null;

            var addition = source;
            var apiAddition = new IxteMex.Api.V10Preview2.Data.Assortment.TemplatedModifierParams();

            apiAddition.Product = CreateFrom(addition.Product);
            apiAddition.ProductGroup = CreateFrom(addition.ProductGroup);
            apiAddition.DefaultAmount = addition.DefaultAmount;
            apiAddition.FreeOfChargeAmount = addition.FreeOfChargeAmount;
            apiAddition.MinimumAmount = addition.MinimumAmount;
            apiAddition.MaximumAmount = addition.MaximumAmount;

            return apiAddition;
        }

        /// <summary>
        /// Simple modifiers are rebuilt on each call; the source product is read for
        /// AmountIndependentOfParentAmount before projection, so the binding must have a non-null
        /// product.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.ISimpleModifier CreateFrom(Brarovo.CashServer.Services.Data.ISimpleChoiceBinding source)
        {
            if (source == null)
                return null;

            var binding = source;
            var apiBinding = new IxteMex.Api.V10Preview2.Data.Assortment.SimpleModifier();

            apiBinding.AmountIndependentOfParentAmount = binding.Product.AmountIndependentOfParentAmount;
            apiBinding.Product = CreateFrom(binding.Product);
            apiBinding.MinimumAmount = binding.MinimumAmount;
            apiBinding.MaximumAmount = binding.MaximumAmount;
            apiBinding.DefaultAmount = binding.DefaultAmount;
            apiBinding.FreeOfChargeAmount = binding.FreeOfChargeAmount;
            // The binding's Rank is exposed as the modifier's menu position.
            apiBinding.MenuIndex = binding.Rank;

            return apiBinding;
        }

        /// <summary>
        /// The group's child items are not read from the binding but fetched from the products
        /// service using the given price category, then each is projected through the child binding
        /// overload.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.IGroupModifier CreateFrom(Brarovo.CashServer.Services.Data.IGroupChoiceBinding source, IClientPriceCategory priceCategory)
        {
            if (source == null)
                return null;

            var binding = source;
            var apiBinding = new IxteMex.Api.V10Preview2.Data.Assortment.GroupModifier();

            apiBinding.ProductGroup = CreateFrom(binding.ProductGroup);
            // The other arguments to GetChildBindings are fixed null and false here, and ToList
            // materializes the children at projection time.
            apiBinding.Items = Services.Products.GetChildBindings(source, null, priceCategory, null, false).Select(CreateFrom).ToList();
            apiBinding.MinimumAmount = binding.MinimumAmount;
            apiBinding.MaximumAmount = binding.MaximumAmount;
            apiBinding.FreeOfChargeAmount = binding.FreeOfChargeAmount;
            apiBinding.MenuIndex = binding.Rank;

            return apiBinding;
        }

        /// <summary>
        /// Child modifiers repeat the simple modifier mapping and add HideIfDefaultAmount; they
        /// also read the product's flag directly, so the binding's product must be present.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.IChildModifier CreateFrom(Brarovo.CashServer.Services.Data.IChildChoiceBinding source)
        {
            if (source == null)
                return null;

            var binding = source;
            var apiBinding = new IxteMex.Api.V10Preview2.Data.Assortment.ChildModifier();

            apiBinding.AmountIndependentOfParentAmount = binding.Product.AmountIndependentOfParentAmount;
            apiBinding.Product = CreateFrom(binding.Product);
            apiBinding.DefaultAmount = binding.DefaultAmount;
            apiBinding.HideIfDefaultAmount = binding.HideIfDefaultAmount;
            apiBinding.MinimumAmount = binding.MinimumAmount;
            apiBinding.MaximumAmount = binding.MaximumAmount;
            apiBinding.FreeOfChargeAmount = binding.FreeOfChargeAmount;

            return apiBinding;
        }

        /// <summary>
        /// Assembly charts come from the data layer type, so the product is resolved by Id through
        /// ServerEntities into the cash-server product type and then projected with the cached
        /// product overload.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.IAssemblyChart CreateFrom(Brarovo.Data.AssemblyChart source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity apiRes;
            if (cache.TryGetValue(source.Id, out apiRes))
                return (IxteMex.Api.V10Preview2.Data.Assortment.AssemblyChart) apiRes;

            var assemblyChart = source;
            var apiAssemblyChart = new IxteMex.Api.V10Preview2.Data.Assortment.AssemblyChart(assemblyChart.Id);
            cache.Add(apiAssemblyChart.Id, apiAssemblyChart);

            // Get is used for the product, unlike the TryGet used for item sizes.
            apiAssemblyChart.Product = CreateFrom(Services.ServerEntities.Get<IProduct>(assemblyChart.Product.Id));
            apiAssemblyChart.DateFrom = assemblyChart.DateFrom;
            apiAssemblyChart.DateTo = assemblyChart.DateTo;
            apiAssemblyChart.AssembledAmount = assemblyChart.AssembledAmount;
            apiAssemblyChart.TechnologyDescription = assemblyChart.TechnologyDescription;
            apiAssemblyChart.Description = assemblyChart.Description;
            apiAssemblyChart.Appearance = assemblyChart.Appearance;
            apiAssemblyChart.Organoleptic = assemblyChart.Organoleptic;
            apiAssemblyChart.OutputComment = assemblyChart.OutputComment;
            // An image counts only when a picture exists and its id is not Guid.Empty; a picture
            // with an empty id gives HasImage false.
            apiAssemblyChart.HasImage = assemblyChart.Picture != null && assemblyChart.Picture.ImageId != Guid.Empty;
            // The same test gives ImageId: the id when both conditions hold, otherwise null, so
            // HasImage is true exactly when ImageId is set.
            apiAssemblyChart.ImageId = (assemblyChart.Picture != null && assemblyChart.Picture.ImageId != Guid.Empty) ? assemblyChart.Picture.ImageId : null;
            apiAssemblyChart.ProductSizeAssemblyStrategy = assemblyChart.ProductSizeAssemblyStrategy.ToApiProductSizeAssemblyStrategy();
            // Each item goes through the assembly chart item overload, so items are cached by
            // their own Ids.
            apiAssemblyChart.Items = assemblyChart.Items.Select(CreateFrom).ToList();

            return apiAssemblyChart;
        }

        /// <summary>
        /// Assembly chart items resolve their product through ServerEntities by Id, like the chart
        /// itself does.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Assortment.IAssemblyChartItem CreateFrom(Brarovo.Data.AssemblyChartItem source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity apiRes;
            if (cache.TryGetValue(source.Id, out apiRes))
                return (IxteMex.Api.V10Preview2.Data.Assortment.AssemblyChartItem) apiRes;

            var assemblyChartItem = source;
            var apiAssemblyChartItem = new IxteMex.Api.V10Preview2.Data.Assortment.AssemblyChartItem(assemblyChartItem.Id);
            cache.Add(apiAssemblyChartItem.Id, apiAssemblyChartItem);

            apiAssemblyChartItem.Product = CreateFrom(Services.ServerEntities.Get<IProduct>(assemblyChartItem.Product.Id));
            apiAssemblyChartItem.AmountIn = assemblyChartItem.AmountIn;
            apiAssemblyChartItem.AmountMiddle = assemblyChartItem.AmountMiddle;
            apiAssemblyChartItem.AmountOut = assemblyChartItem.AmountOut;
            // A missing size specification gives null; otherwise TryGet resolves the size by Id,
            // and a size it cannot find also ends as null through the null check in the size
            // overload.
            apiAssemblyChartItem.ProductSize = CreateFrom(assemblyChartItem.ProductSizeSpecification != null ? Services.ServerEntities.TryGet<IProductSize>(assemblyChartItem.ProductSizeSpecification.Id) : null);
            // The sort order is the source sort weight cast to int.
            apiAssemblyChartItem.SortOrder = (int) assemblyChartItem.SortWeight;

            return apiAssemblyChartItem;
        }

        /// <summary>
        /// Removal types are cached by Id; the write-off type is translated by an extension, and
        /// ReasonRequired is exposed as CommentRequired.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Orders.IRemovalType CreateFrom(Brarovo.CashServer.Services.Data.IRemovalType source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity apiRes;
            if (cache.TryGetValue(source.Id, out apiRes))
                return (IxteMex.Api.V10Preview2.Data.Orders.RemovalType) apiRes;

            var removalType = source;
            var apiRemovalType = new IxteMex.Api.V10Preview2.Data.Orders.RemovalType(removalType.Id);
            cache.Add(apiRemovalType.Id, apiRemovalType);

            apiRemovalType.Name = removalType.Name;
            apiRemovalType.WriteoffType = removalType.WriteoffType.ToApiWriteoffType();
            apiRemovalType.CommentRequired = removalType.ReasonRequired;

            return apiRemovalType;
        }

        /// <summary>
        /// Deletion methods keep the source Id but are not cached, so each call builds a new object
        /// while its removal type is shared through the cache.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Orders.IDeletionMethod CreateFrom(Brarovo.CashServer.Services.Data.IOrderDeletionMethod source)
        {
            if (source == null)
                return null;

            var deletionMethod = source;
            var result = new IxteMex.Api.V10Preview2.Data.Orders.DeletionMethod()
            {
                Id = deletionMethod.Id,
                RemovalType = CreateFrom(deletionMethod.RemovalType),
                Comment = deletionMethod.Comment
            };

            return result;
        }

        /// <summary>
        /// Item comments are not cached; only the text and the deleted flag are copied.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderCookingItemComment CreateFrom(Brarovo.CashServer.Services.Data.IProductOrderItemComment source)
        {
            if (source == null)
                return null;

            var comment = source;
            var result = new IxteMex.Api.V10Preview2.Data.Orders.OrderCookingItemComment()
            {
                Comment = comment.Comment,
                Deleted = comment.Deleted
            };

            return result;
        }

        /// <summary>
        /// Guests are cached by Id, so every order item pointing at the same guest gets one API
        /// guest object.
        /// </summary>
        internal IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderGuestItem CreateFrom(Brarovo.CashServer.Services.Data.IBaseOrderGuest source)
        {
            if (source == null)
                return null;

            IxteMex.Api.Data.Entity apiRes;
            if (cache.TryGetValue(source.Id, out apiRes))
                return (IxteMex.Api.V10Preview2.Data.Orders.OrderGuestItem) apiRes;

            var guest = source;
            var apiGuest = new IxteMex.Api.V10Preview2.Data.Orders.OrderGuestItem(guest.Id);
            cache.Add(apiGuest.Id, apiGuest);

            apiGuest.Name = guest.Name;
            // The guest's OrderRank becomes the API Rank.
            apiGuest.Rank = guest.OrderRank;

            return apiGuest;
        }
    }
}
