/*
 * Converts cash-server domain objects into the API's data objects, one CreateFrom overload per
 * source type, with the overload chosen by the argument's static type. Objects that carry an Id go
 * through the shared cache dictionary. The converter looks the Id up first, and on a miss it
 * builds the API object, registers it, and only then fills its fields, recursing into further
 * CreateFrom calls for referenced objects. Value-like objects such as containers, modifiers and
 * comments have no cache entry and are rebuilt on every call. Product conversion also draws on
 * Services.PriceList for price and tax category, and modifier groups draw on Services.Products. On
 * a cache hit the stored instance is returned unchanged, so later calls reflect the source as it
 * was on first conversion.
 */
using System;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.V10.Extensions;
using IOrderType = IxteMex.Api.Data.Organization.IOrderType;

namespace IxteMex.Api.V10.Data
{
    /// <summary>
    /// Класс, который присваивает значения свойств по переданному объекту
    /// </summary>
    internal sealed partial class Projector
    {
        #region Organization

        /// <summary>
        /// The cache is keyed only by Id, so the returned object is the one built by the first call
        /// for that Id; its fields aren't refreshed from this source.
        /// </summary>
        internal IOrderType CreateFrom(Brarovo.CashServer.Services.Data.IOrderType source)
        {
            if (source == null) return null;

            Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                // The cast assumes the cached entity with this Id was produced by this overload;
                // an entity of another API type under the same Id would make the cast throw
                // InvalidCastException.
                return (IOrderType)entity;
            }

            var protoEntity = source;
            var orderType = new Organization.OrderType(protoEntity.Id);
            // Registering before the fields are set lets any nested conversion that reaches the
            // same Id get this instance back instead of constructing a second one.
            this.cache.Add(orderType.Id, orderType);
            orderType.Name = protoEntity.Name;
            orderType.OrderServiceType = protoEntity.OrderServiceType.ToApiOrderServiceTypes();
            orderType.IsDefaultForServiceType = protoEntity.DefaultForServiceType;
            // Deleted is inverted, so a deleted order type is reported as inactive rather than
            // left out.
            orderType.IsActive = !protoEntity.Deleted;
            return orderType;
        }

        /// <summary>
        /// Has no Id check against the cache, so every call yields a new TransportSettings carrying
        /// only the server URI.
        /// </summary>
        internal Api.Data.Organization.ITransportSettings CreateFrom(Brarovo.CashServer.Services.Data.ITransportSettings source)
        {
            if (source == null) return null;

            return new Organization.TransportSettings {ServerUri = source.ServerUri};
        }

        #endregion Organization

        #region Assortment

        /// <summary>
        /// Builds the fullest mapping in the file: scalar fields are copied directly, while
        /// category, scale, template, unit, tax category, tags and other references go through
        /// their own cached overloads, so products that share a category or scale end up pointing
        /// at one API instance.
        /// </summary>
        internal Api.Data.Assortment.IProduct CreateFrom(Brarovo.CashServer.Services.Data.IProduct source)
        {
            if (source == null) return null;

            Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                return (Api.Data.Assortment.IProduct)entity;
            }

            var protoEntity = source;
            var product = new Assortment.Product(protoEntity.Id);
            // The product is cached before the reference fields below are resolved, so a chain of
            // conversions that comes back to this product stops at this partially filled instance.
            this.cache.Add(product.Id, product);
            product.Name = protoEntity.Name;
            product.FullName = protoEntity.FullName;
            product.Description = protoEntity.Description;
            product.ForeignName = protoEntity.FullNameEnglish;
            product.DescriptionForeign = protoEntity.DescriptionEnglish;
            product.KitchenName = protoEntity.KitchenName;
            product.FoodValue = protoEntity.DefaultFoodValue.ToApiFoodValue();
            // The price is looked up from the price list service at conversion time rather than
            // read from the product, with null passed for the second argument.
            product.Price = Services.PriceList.GetPrice(protoEntity, null);
            product.CanSetOpenPrice = protoEntity.CalculateCanSetOpenPrice();
            // A null DefaultCourse becomes Undefined; a set value is cast by its underlying
            // number, so the two enums must keep matching numeric values.
            product.DefaultCourse = (Api.Data.Orders.OrderItemCourse?)protoEntity.DefaultCourse ?? Api.Data.Orders.OrderItemCourse.Undefined;
            product.Type = protoEntity.Type.ToApiProductType(protoEntity);
            product.Category = this.CreateFrom(protoEntity.Category);
            product.ItemCategory = this.CreateFrom(protoEntity.ItemCategory);
            product.IsActive = !protoEntity.Deleted;
            product.MenuIndex = protoEntity.Position;
            product.Number = protoEntity.Num;
            // A zero expiration time means none is set and becomes null; for example 00:30:00 is
            // passed through as thirty minutes, while 00:00:00 gives null.
            product.ExpirationTime = protoEntity.ExpirationTime != TimeSpan.Zero ? protoEntity.ExpirationTime : null;
            product.Scale = this.CreateFrom(protoEntity.Scale);
            product.Template = this.CreateFrom(protoEntity.ModifierSchema);
            product.MeasuringUnit = this.CreateFrom(protoEntity.MeasuringUnit);
            // The rate schedule is converted by an extension method that receives this projector,
            // so whatever it creates can share this cache.
            product.RateSchedule = protoEntity.RateSchedule.ToApi(this);
            product.BackgroundColor = protoEntity.Color?.ToApiColor();
            product.FastCode = protoEntity.FastCode;
            product.FontColor = protoEntity.FontColor?.ToApiColor();
            // Only the presence of an image is exposed; the image Id itself is not copied to the
            // API product.
            product.HasMenuImage = protoEntity.ImageId != null;
            product.ImmediateCookingStart = protoEntity.PrintOnAdd;
            // The method group resolves to the BarcodeContainer overload; each source barcode
            // yields one new entry, and a null element yields a null entry.
            product.BarcodeContainers = protoEntity.Barcodes.Select(CreateFrom).ToList();
            // The tax category also comes from the price list service, with the three trailing
            // arguments passed as null, and is then mapped through the cached tax category
            // overload.
            product.TaxCategory = this.CreateFrom(Services.PriceList.GetTaxCategory(protoEntity, null, null, null));
            product.OuterEconomicActivityNomenclatureCode = this.CreateFrom(protoEntity.OuterEconomicActivityNomenclatureCode);
            product.UseBalanceForSell = protoEntity.UseBalanceForSell;
            // Tags go through the cached ProductTag overload, so the same tag on several products
            // is one shared instance, together with its group.
            product.ProductTags = protoEntity.ProductTags.Select(CreateFrom).ToList();
            product.UzFiscalCode = protoEntity.UzFiscalCode;
            product.CookingPlaceType = this.CreateFrom(protoEntity.CookingPlaceType);
            // If CookingTime is null, both the normal and the peak cooking times become null.
            product.CookingTimeNormal = protoEntity.CookingTime?.Normal;
            product.CookingTimePeak = protoEntity.CookingTime?.Peak;
            // Package containers aren't cached, so each product receives its own Container objects
            // even when the sources are identical.
            product.PackageContainers = protoEntity.Containers.Select(CreateFrom).ToList();
            return product;
        }

        /// <summary>
        /// Builds a fresh pair of barcode text and container each call; a null source container
        /// leaves Container null.
        /// </summary>
        internal Api.Data.Assortment.IBarcodeContainer CreateFrom(Brarovo.CashServer.Services.Data.BarcodeContainer source)
        {
            if (source == null) return null;

            return new Assortment.BarcodeContainer {Barcode = source.Barcode, Container = CreateFrom(source.Container)};
        }

        internal Api.Data.Assortment.IContainer CreateFrom(Brarovo.CashServer.Services.Data.IContainer source)
        {
            if (source == null) return null;

            return new Assortment.Container {Name = source.Name, Amount = source.Amount};
        }

        /// <summary>
        /// Copies only display data (name, position, number, colours, image flag, fast code); it
        /// has no references to resolve, so registration order matters only for repeat lookups.
        /// </summary>
        internal Api.Data.Assortment.IProductGroup CreateFrom(Brarovo.CashServer.Services.Data.IProductGroup source)
        {
            if (source == null) return null;

            Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                return (Api.Data.Assortment.IProductGroup)entity;
            }

            var protoEntity = source;
            var productGroup = new Assortment.ProductGroup(protoEntity.Id);
            this.cache.Add(productGroup.Id, productGroup);
            productGroup.Name = protoEntity.Name;
            productGroup.MenuIndex = protoEntity.Position;
            productGroup.Number = protoEntity.Num;
            // Colours are optional: a null source colour stays null instead of being converted.
            productGroup.BackgroundColor = protoEntity.Color?.ToApiColor();
            productGroup.FontColor = protoEntity.FontColor?.ToApiColor();
            productGroup.HasMenuImage = protoEntity.ImageId != null;
            productGroup.FastCode = protoEntity.FastCode;
            return productGroup;
        }

        internal Api.Data.Assortment.IProductCategory CreateFrom(Brarovo.CashServer.Services.Data.IProductCategory source)
        {
            if (source == null) return null;

            Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                return (Api.Data.Assortment.IProductCategory)entity;
            }

            var protoEntity = source;
            var productCategory = new Assortment.ProductCategory(protoEntity.Id);
            this.cache.Add(productCategory.Id, productCategory);
            productCategory.Name = protoEntity.Name;
            return productCategory;
        }

        internal Api.Data.Assortment.IProductItemCategory CreateFrom(Brarovo.CashServer.Services.Data.IProductItemCategory source)
        {
            if (source == null) return null;

            Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                return (Api.Data.Assortment.IProductItemCategory)entity;
            }

            var protoEntity = source;
            var productItemCategory = new Assortment.ProductItemCategory(protoEntity.Id);
            this.cache.Add(productItemCategory.Id, productItemCategory);
            productItemCategory.Code = protoEntity.Code;
            return productItemCategory;
        }

        /// <summary>
        /// The scale is registered before its DefaultSize is resolved, and that size goes through
        /// the ProductSize cache, so the scale's default and other references to that size share
        /// one object.
        /// </summary>
        internal Api.Data.Assortment.IProductScale CreateFrom(Brarovo.CashServer.Services.Data.IProductScale source)
        {
            if (source == null) return null;

            Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                return (Api.Data.Assortment.IProductScale)entity;
            }

            var protoEntity = source;
            var productScale = new Assortment.ProductScale(protoEntity.Id);
            this.cache.Add(productScale.Id, productScale);
            productScale.Name = protoEntity.Name;
            productScale.DefaultSize = this.CreateFrom(protoEntity.DefaultSize);
            return productScale;
        }

        internal Api.Data.Assortment.IMeasuringUnit CreateFrom(Brarovo.CashServer.Services.Data.IMeasuringUnit source)
        {
            if(source == null) return null;

            Api.Data.Entity entity;
            if(this.cache.TryGetValue(source.Id, out entity))
            {
                return (Api.Data.Assortment.IMeasuringUnit)entity;
            }

            var protoEntity = source;
            var measuringUnit = new Assortment.MeasuringUnit(protoEntity.Id);
            this.cache.Add(measuringUnit.Id, measuringUnit);
            measuringUnit.FullName = protoEntity.FullName;
            measuringUnit.Name = protoEntity.Name;
            measuringUnit.Code = protoEntity.Code;
            return measuringUnit;
        }

        internal Api.Data.Assortment.IProductSize CreateFrom(Brarovo.CashServer.Services.Data.IProductSize source)
        {
            if (source == null) return null;

            Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                return (Api.Data.Assortment.IProductSize)entity;
            }

            var protoEntity = source;
            var productSize = new Assortment.ProductSize(protoEntity.Id);
            this.cache.Add(productSize.Id, productSize);
            productSize.Name = protoEntity.Name;
            productSize.KitchenName = protoEntity.KitchenName;
            // The source Index becomes MenuIndex, the same role Position plays for products and
            // groups.
            productSize.MenuIndex = protoEntity.Index;
            return productSize;
        }

        internal Api.Data.Assortment.IProductTag CreateFrom(Brarovo.CashServer.Services.Data.IProductTag source)
        {
            if (source == null) return null;

            Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                return (Api.Data.Assortment.IProductTag)entity;
            }

            var protoEntity = source;
            // The tag's Value comes from the source Name, and Group is resolved through the cached
            // tag group overload, so tags in one group point at the same group instance.
            var productTag = new Assortment.ProductTag(protoEntity.Id);
            this.cache.Add(productTag.Id, productTag);
            productTag.Value = protoEntity.Name;
            productTag.Group = this.CreateFrom(protoEntity.ProductTagGroup);
            return productTag;
        }

        internal Api.Data.Assortment.IProductTagGroup CreateFrom(Brarovo.CashServer.Services.Data.IProductTagGroup source)
        {
            if (source == null) return null;

            Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                return (Api.Data.Assortment.IProductTagGroup)entity;
            }

            var protoEntity = source;
            var productTagGroup = new Assortment.ProductTagGroup(protoEntity.Id);
            this.cache.Add(productTagGroup.Id, productTagGroup);
            productTagGroup.Name = protoEntity.Name;
            return productTagGroup;
        }

        /// <summary>
        /// A modifier schema becomes a compound item template: IsSplittable maps to
        /// AllowProductsCombining, and the scale is resolved through the shared ProductScale cache.
        /// </summary>
        internal Api.Data.Assortment.ICompoundItemTemplate CreateFrom(Brarovo.CashServer.Services.Data.IModifierSchema source)
        {
            if (source == null) return null;

            Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                return (Api.Data.Assortment.ICompoundItemTemplate)entity;
            }

            var protoEntity = source;
            var compoundItemTemplate = new Assortment.CompoundItemTemplate(protoEntity.Id);
            this.cache.Add(compoundItemTemplate.Id, compoundItemTemplate);
            compoundItemTemplate.Name = protoEntity.Name;
            compoundItemTemplate.AllowProductsCombining = protoEntity.IsSplittable;
            compoundItemTemplate.Scale = this.CreateFrom(protoEntity.Scale);
            return compoundItemTemplate;
        }

        /// <summary>
        /// Not cached; Product and ProductGroup are each optional here, and a null one is simply
        /// left null by its overload.
        /// </summary>
        internal Api.Data.Assortment.ITemplatedModifierParams CreateFrom(Brarovo.CashServer.Services.Data.IModifierSchemaAddition source)
        {
            if (source == null) return null;

            return new Assortment.TemplatedModifierParams
            {
                Product = this.CreateFrom(source.Product),
                ProductGroup = this.CreateFrom(source.ProductGroup),
                DefaultAmount = source.DefaultAmount,
                FreeOfChargeAmount = source.FreeOfChargeAmount,
                MinimumAmount = source.MinimumAmount,
                MaximumAmount = source.MaximumAmount,
            };
        }

        /// <summary>
        /// Expects source.Product to be non-null, because AmountIndependentOfParentAmount is read
        /// from it directly before the product itself is converted.
        /// </summary>
        internal Api.Data.Assortment.ISimpleModifier CreateFrom(Brarovo.CashServer.Services.Data.ISimpleChoiceBinding source)
        {
            if (source == null) return null;

            return new Assortment.SimpleModifier()
            {
                AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
                Product = this.CreateFrom(source.Product),
                MinimumAmount = source.MinimumAmount,
                MaximumAmount = source.MaximumAmount,
                DefaultAmount = source.DefaultAmount,
                FreeOfChargeAmount = source.FreeOfChargeAmount,
                MenuIndex = source.Rank,
            };
        }

        /// <summary>
        /// priceCategory is used only to select the child bindings; the group modifier itself
        /// stores no price category.
        /// </summary>
        internal Api.Data.Assortment.IGroupModifier CreateFrom(Brarovo.CashServer.Services.Data.IGroupChoiceBinding source, Brarovo.CashServer.Services.Data.IClientPriceCategory priceCategory)
        {
            if (source == null) return null;

            return new Assortment.GroupModifier
            {
                ProductGroup = this.CreateFrom(source.ProductGroup),
                Items = Services.Products.GetChildBindings(source, null, priceCategory, null, false).Select(this.CreateFrom).ToList(),
                MinimumAmount = source.MinimumAmount,
                MaximumAmount = source.MaximumAmount,
                FreeOfChargeAmount = source.FreeOfChargeAmount,
                MenuIndex = source.Rank
            };
        }

        /// <summary>
        /// Like the simple modifier, this expects a non-null source.Product, since one of its
        /// properties is read before conversion.
        /// </summary>
        internal Api.Data.Assortment.IChildModifier CreateFrom(Brarovo.CashServer.Services.Data.IChildChoiceBinding source)
        {
            if (source == null) return null;

            return new Assortment.ChildModifier()
            {
                AmountIndependentOfParentAmount = source.Product.AmountIndependentOfParentAmount,
                Product = this.CreateFrom(source.Product),
                DefaultAmount = source.DefaultAmount,
                HideIfDefaultAmount = source.HideIfDefaultAmount,
                MinimumAmount = source.MinimumAmount,
                MaximumAmount = source.MaximumAmount,
                FreeOfChargeAmount = source.FreeOfChargeAmount,
            };
        }

        /// <summary>
        /// The chart is registered before its items are converted, so items that reach this chart
        /// again get the same instance.
        /// </summary>
        internal Api.Data.Assortment.IAssemblyChart CreateFrom(AssemblyChart source)
        {
            if (source == null) return null;

            Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                return (Api.Data.Assortment.IAssemblyChart)entity;
            }

            var protoEntity = source;
            var assemblyChart = new Assortment.AssemblyChart(protoEntity.Id);
            this.cache.Add(assemblyChart.Id, assemblyChart);
            // The product is fetched again from ServerEntities by the Id of the chart's product,
            // and that fetched object is then converted, so protoEntity.Product must be non-null.
            assemblyChart.Product = this.CreateFrom(Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IProduct>(protoEntity.Product.Id));
            assemblyChart.DateFrom = protoEntity.DateFrom;
            assemblyChart.DateTo = protoEntity.DateTo;
            assemblyChart.AssembledAmount = protoEntity.AssembledAmount;
            assemblyChart.TechnologyDescription = protoEntity.TechnologyDescription;
            assemblyChart.Description = protoEntity.Description;
            assemblyChart.Appearance = protoEntity.Appearance;
            assemblyChart.Organoleptic = protoEntity.Organoleptic;
            assemblyChart.OutputComment = protoEntity.OutputComment;
            // An image counts only if a Picture exists and its ImageId is not the empty Guid;
            // HasImage and ImageId use the same test, so HasImage is true exactly when ImageId is
            // non-null.
            assemblyChart.HasImage = protoEntity.Picture != null && protoEntity.Picture.ImageId != default(Guid);
            assemblyChart.ImageId = protoEntity.Picture != null && protoEntity.Picture.ImageId != default(Guid) ? protoEntity.Picture.ImageId : null;
            assemblyChart.ProductSizeAssemblyStrategy = protoEntity.ProductSizeAssemblyStrategy.ToApiProductSizeAssemblyStrategy();
            // Each item goes through the AssemblyChartItem overload below, which returns the
            // cached instance for an item Id that has been seen before.
            assemblyChart.Items = protoEntity.Items.Select(this.CreateFrom).ToList();
            return assemblyChart;
        }

        /// <summary>
        /// Follows the same cache-then-populate rule as the other entity overloads, written as an
        /// if/else with one return; the cast on a cache hit has the same Id-uniqueness requirement.
        /// </summary>
        internal Api.Data.Assortment.IAssemblyChartItem CreateFrom(AssemblyChartItem source)
        {
            if (source == null)
            {
                return null;
            }

            Api.Data.Assortment.IAssemblyChartItem assemblyChartItem;

            Api.Data.Entity cacheEntity;
            if (this.cache.TryGetValue(source.Id, out cacheEntity))
            {
                assemblyChartItem = (Api.Data.Assortment.IAssemblyChartItem)cacheEntity;
            }
            else
            {
                var newItem = new Assortment.AssemblyChartItem(source.Id);
                this.cache.Add(newItem.Id, newItem);
                // As for the chart, the ingredient product is fetched by Id through ServerEntities
                // and then converted, which requires source.Product to be non-null.
                newItem.Product = this.CreateFrom(Services.ServerEntities.Get<Brarovo.CashServer.Services.Data.IProduct>(source.Product.Id));
                newItem.AmountIn = source.AmountIn;
                newItem.AmountMiddle = source.AmountMiddle;
                newItem.AmountOut = source.AmountOut;
                // A missing size specification gives a null ProductSize; otherwise the size is
                // looked up with TryGet by its Id before conversion.
                newItem.ProductSize = this.CreateFrom(source.ProductSizeSpecification != null ? Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(source.ProductSizeSpecification.Id) : null);
                // The explicit Int32 conversion drops any fractional part toward zero, for example
                // a weight of 2.7 becomes SortOrder 2.
                newItem.SortOrder = (Int32)source.SortWeight;
                assemblyChartItem = newItem;
            }

            return assemblyChartItem;
        }

        #endregion Assortment

        #region Orders

        internal Api.Data.Orders.IRemovalType CreateFrom(Brarovo.CashServer.Services.Data.IRemovalType source)
        {
            if (source == null) return null;

            Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                return (Api.Data.Orders.IRemovalType)entity;
            }

            var protoEntity = source;
            var removalType = new Orders.RemovalType(protoEntity.Id);
            this.cache.Add(removalType.Id, removalType);
            removalType.Name = protoEntity.Name;
            // The write-off type enum is mapped by an extension method, and ReasonRequired becomes
            // CommentRequired.
            removalType.WriteoffType = protoEntity.WriteoffType.ToApiWriteoffType();
            removalType.CommentRequired = protoEntity.ReasonRequired;
            return removalType;
        }

        internal Api.Data.Orders.IDeletionMethod CreateFrom(Brarovo.CashServer.Services.Data.IOrderDeletionMethod source)
        {
            if (source == null) return null;

            // The deletion method is rebuilt on each call and keeps the source Id as a plain
            // field, but its RemovalType comes from the cache, so deletion methods with the same
            // removal type share it.
            return new Orders.DeletionMethod { Id = source.Id, RemovalType = this.CreateFrom(source.RemovalType), Comment = source.Comment };
        }

        internal Api.Data.Orders.IOrderCookingItemComment CreateFrom(Brarovo.CashServer.Services.Data.IProductOrderItemComment source)
        {
            if (source == null) return null;

            // Not cached; a comment marked deleted is still returned, with Deleted set, so
            // consumers must filter it themselves.
            return new Orders.OrderCookingItemComment { Comment = source.Comment, Deleted = source.Deleted };
        }

        internal Api.Data.Orders.IOrderGuestItem CreateFrom(Brarovo.CashServer.Services.Data.IBaseOrderGuest source)
        {
            if (source == null) return null;

            Api.Data.Entity entity;
            if (this.cache.TryGetValue(source.Id, out entity))
            {
                return (Api.Data.Orders.IOrderGuestItem)entity;
            }

            var protoEntity = source;
            var orderGuestItem = new Orders.OrderGuestItem(protoEntity.Id);
            this.cache.Add(orderGuestItem.Id, orderGuestItem);
            orderGuestItem.Name = protoEntity.Name;
            // Guest order comes from OrderRank; the guest object is cached by Id like other
            // entities, so repeated references to one guest share a single instance.
            orderGuestItem.Rank = protoEntity.OrderRank;
            return orderGuestItem;
        }

        #endregion Orders
    }
}
