/*
 * These are private helpers of the operation service that read cash-server entities through the
 * shared Services facade and turn them into V8 API data with a new V8.Data.Projector on each call.
 * The two sync helpers merge the live entities and the deleted entities newer than a revision into
 * one change set, along with the next revision to ask from. The other helpers read an order's
 * external data and donation types, filter products and modifier bindings, and build the
 * hierarchical menu and the quick-menu pages. Product visibility is checked with
 * Services.Products.IsVisibleInCurrentDepartment, and modifier bindings with
 * Services.Products.IsValid, which is given only the price category.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.DataTransferObjects;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using ServicesData = Brarovo.CashServer.Services.Data;
using ServicesDataOrders = Brarovo.CashServer.Services.Data.Orders;
using ServicesOrders = Brarovo.CashServer.Services.Data.Orders;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    /// <summary>
    /// Операции. Их можно упорядочить по группам.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Получает кухонные заказы, которые были добавлены, изменены или удалены начиная с указанной ревизии
        /// </summary>
        private static ChangedEntities<IKitchenOrder> GetChangedKitchenOrders(int revisionFrom)
        {
            // Only orders whose SyncRevision is strictly greater than revisionFrom are read. So
            // when the caller passes back the revision this method returned last time, it gets
            // only the newer changes.
            IReadOnlyList<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder> kitchenOrders
                = Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(order => order.SyncRevision > revisionFrom);

            // Maps each deleted order's id to the revision at which it was deleted. That revision,
            // not SyncRevision, is the one used for deletions in the change set.
            IReadOnlyDictionary<Guid, int> deletedOrders = Services.FrontEntities.GetDeletedSynchronizedFrontEntities<Brarovo.CashServer.Services.Data.Kitchen.IKitchenOrder>(revisionFrom);

            var projector = new V8.Data.Projector();

            // An id that is both in the live list and in the deleted map is reported only as a
            // deletion, with a null entity. This way a client never gets the same order as both
            // changed and removed.
            var changes =
                kitchenOrders
                    .Where(o => !deletedOrders.ContainsKey(o.Id))
                    .Select(o => new {Entity = new ChangedEntity<IKitchenOrder>(o.Id, projector.CreateFrom(o)), Revision = o.SyncRevision})
                    .Concat(deletedOrders.Select(o => new {Entity = new ChangedEntity<IKitchenOrder>(o.Key, null), Revision = o.Value}))
                    .ToList();

            // The result revision is the highest revision among all included changes. For example,
            // changes at 12 and 15 plus a deletion at 14 give 15. When there are no changes,
            // revisionFrom is returned unchanged, so the caller's cursor stays where it was.
            if(changes.Count > 0)
                return new ChangedEntities<IKitchenOrder>(
                    changes.Select(e => e.Entity).ToList(),
                    changes.Max(e => e.Revision));

            return new ChangedEntities<IKitchenOrder>(Array.Empty<ChangedEntity<IKitchenOrder>>(), revisionFrom);
        }

        /// <summary>
        /// Получает бронирования, которые были добавлены, изменены или удалены начиная с указанной ревизии
        /// </summary>
        private static ChangedEntities<IReserve> GetChangedReserves(int revisionFrom)
        {
            // Follows the same steps as GetChangedKitchenOrders, applied to reserve entities:
            // strictly newer live entries, deletions taking precedence, and the maximum revision,
            // or revisionFrom when nothing changed.
            var reserves
                = Services.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.IReserveEntity>(reserve => reserve.SyncRevision > revisionFrom);

            IReadOnlyDictionary<Guid, int> deletedReserves = Services.FrontEntities.GetDeletedSynchronizedFrontEntities<Brarovo.CashServer.Services.Data.IReserveEntity>(revisionFrom);

            var projector = new V8.Data.Projector();

            var changes =
                reserves
                    .Where(o => !deletedReserves.ContainsKey(o.Id))
                    .Select(o => new {Entity = new ChangedEntity<IReserve>(o.Id, projector.CreateFrom(o)), Revision = o.SyncRevision})
                    .Concat(deletedReserves.Select(o => new {Entity = new ChangedEntity<IReserve>(o.Key, null), Revision = o.Value}))
                    .ToList();

            if(changes.Count > 0)
                return new ChangedEntities<IReserve>(
                    changes.Select(e => e.Entity).ToList(),
                    changes.Max(e => e.Revision));

            return new ChangedEntities<IReserve>(Array.Empty<ChangedEntity<IReserve>>(), revisionFrom);
        }

        // Attachments

        [CanBeNull]
        private static string TryGetOrderExternalDataByKey(ServicesDataOrders.IBaseOrder order, [NotNull] string key)
        {
            // A null, empty or whitespace-only key is rejected before the lookup. The order itself
            // is not checked here.
            if(string.IsNullOrWhiteSpace(key))
                throw new ArgumentException("key must be non-empty string.");

            // Returns null when the lookup finds no entry for the key, and also when the entry's
            // Data is null. Callers cannot tell these two cases apart.
            return order.ExternalData.GetOrDefault(key)?.Data;
        }

        [NotNull]
        private static IReadOnlyList<string> GetOrderAllExternalData([NotNull]ServicesDataOrders.IBaseOrder order, bool isPublicOnly)
        {
            // When isPublicOnly is false, every entry's Data is returned. When it is true, only
            // entries marked IsPublic are returned. The result is copied into a list in the order
            // of ExternalData.Values, so later changes to the order do not affect it.
            return !isPublicOnly
                       ? order.ExternalData.Values.Select(v => v.Data).ToList()
                       : order.ExternalData.Values.Where(v => v.IsPublic).Select(v => v.Data).ToList();
        }

        // donation

        [NotNull]
        private static IReadOnlyList<ServicesData.IDonationType> GetDonationTypesCompatibleWith(ServicesOrders.IBaseOrderEntity order)
        {
            // A null order fails here with ArgumentNullException rather than inside the extension
            // call.
            if(order == null)
                throw new ArgumentNullException(nameof(order));

            return order.GetAvailableDonationTypes(true);
        }

        ///<summary>
        /// Доступные продукты. Продукты, доступные к продаже сейчас (не скрытые, не удаленные, подходящие под ограничения, заданные расписаниями).
        ///</summary>
        private static IEnumerable<ServicesData.IProduct> GetActiveProducts()
        {
            // Leaves out deleted products and the two predefined rounding products by id, then
            // keeps those visible in the current department. The Where is deferred, so the
            // visibility check runs each time the sequence is enumerated.
            return Services.ServerEntities.GetAllNotDeleted<ServicesData.IProduct>(
                    product =>
                    product.Id != PredefinedGuids.PRODUCT_ROUNDING_DOWN_GUID.Id &&
                    product.Id != PredefinedGuids.PRODUCT_ROUNDING_PRICE_PER_UNIT_GUID.Id)
                        .Where(product => Services.Products.IsVisibleInCurrentDepartment(product));
        }

        ///<summary>
        /// Все продукты из доступных отображаемых отделов.
        ///</summary>
        private static IEnumerable<ServicesData.IProduct> GetAllProducts()
        {
            // Unlike GetActiveProducts, this keeps deleted products and the rounding products.
            // Only the department visibility filter is applied.
            return Services.ServerEntities.GetAll<ServicesData.IProduct>()
                        .Where(product => Services.Products.IsVisibleInCurrentDepartment(product));
        }

        ///<summary>
        /// Модификаторы-радиокнопки, доступные для продукта.
        ///</summary>
        private static IEnumerable<ServicesData.ISimpleChoiceBinding> GetSimpleModifiers([NotNull] ServicesData.IProduct product,
            [CanBeNull] ServicesData.IClientPriceCategory priceCategory)
        {
            if(product == null)
                throw new ArgumentNullException(nameof(product));

            // The result is lazy. IsValid runs for each binding when the caller enumerates, using
            // the price category passed here (which may be null).
            return product.SimpleModifiers.Where(m => Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        ///<summary>
        /// Модификаторы-список, доступные для продукта.
        ///</summary>
        private static IEnumerable<ServicesData.IGroupChoiceBinding> GetGroupModifiers([NotNull] ServicesData.IProduct product,
            [CanBeNull] ServicesData.IClientPriceCategory priceCategory)
        {
            if(product == null)
                throw new ArgumentNullException(nameof(product));

            // Applies the same validity filter as GetSimpleModifiers, this time to the product's
            // list-type bindings.
            return product.GroupModifiers.Where(m => Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        ///<summary>
        /// Модификаторы-радиокнопки не будут задвоены при множественном выборе, доступные для схемы модификаторов.
        ///</summary>
        private static IEnumerable<ServicesData.ISimpleChoiceBinding> GetCommonSimpleModifiers([NotNull] ServicesData.IModifierSchema modifierSchema,
                                                                                                     [CanBeNull] ServicesData.IClientPriceCategory priceCategory)
        {
            if(modifierSchema == null)
                throw new ArgumentNullException(nameof(modifierSchema));

            // Keeps only non-splittable bindings. GetSplittableSimpleModifiers keeps the
            // splittable ones, so together the two split the schema's valid simple bindings with
            // no overlap.
            return modifierSchema.SimpleModifiers.Where(m => !m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        ///<summary>
        /// Модификаторы-списки не будут задвоены при множественном выборе, доступные для схемы модификаторов.
        ///</summary>
        private static IEnumerable<ServicesData.IGroupChoiceBinding> GetCommonGroupModifiers([NotNull] ServicesData.IModifierSchema modifierSchema,
                                                                                                  [CanBeNull] ServicesData.IClientPriceCategory priceCategory)
        {
            if(modifierSchema == null)
                throw new ArgumentNullException(nameof(modifierSchema));

            // Keeps only the non-splittable bindings and is the complement of
            // GetSplittableGroupModifiers over the schema's valid group bindings.
            return modifierSchema.GroupModifiers.Where(m => !m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        ///<summary>
        /// Модификаторы-радиокнопки будут задвоены при множественном выборе, доступные для схемы модификаторов.
        ///</summary>
        private static IEnumerable<ServicesData.ISimpleChoiceBinding> GetSplittableSimpleModifiers([NotNull] ServicesData.IModifierSchema modifierSchema,
            [CanBeNull] ServicesData.IClientPriceCategory priceCategory)
        {
            if(modifierSchema == null)
                throw new ArgumentNullException(nameof(modifierSchema));

            // Keeps only bindings with IsSplittable set, checked against the same IsValid filter
            // as the common variant.
            return modifierSchema.SimpleModifiers.Where(m => m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
        }

        ///<summary>
        /// Модификаторы-списки будут задвоены при множественном выборе, доступные для схемы модификаторов.
        ///</summary>
        private static IEnumerable<ServicesData.IGroupChoiceBinding> GetSplittableGroupModifiers([NotNull] ServicesData.IModifierSchema modifierSchema,
            [CanBeNull] ServicesData.IClientPriceCategory priceCategory)
        {
            if(modifierSchema == null)
                throw new ArgumentNullException(nameof(modifierSchema));

            // Keeps only the splittable group bindings, filtered by IsValid with the given price
            // category.
            return modifierSchema.GroupModifiers.Where(m => m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false));
        }
        /// <summary>
        /// Данные иерархического меню из доступных отображаемых отделов
        /// </summary>
        private static HierarchicalMenu GetHierarchicalMenu()
        {
            var projector = new V8.Data.Projector();
            // Only top-level entries are included (Parent == null): groups that are not deleted
            // and are visible, and active products. Both are sorted by Position with Name as the
            // tie-break, so entries with equal positions keep a stable order.
            return new HierarchicalMenu
            {
                ProductGroups =
                    Services.ServerEntities.GetAllNotDeleted<ServicesData.IProductGroup>()
                        .Where(productGroup => productGroup.Parent == null)
                        .Where(productGroup => Services.Products.IsVisibleInCurrentDepartment(productGroup))
                        .OrderBy(productGroup => productGroup.Position).ThenBy(productGroup => productGroup.Name).Select(projector.CreateFrom).ToList(),
                Products =
                    GetActiveProducts()
                        .Where(product => product.Parent == null)
                        .OrderBy(product => product.Position).ThenBy(product => product.Name).Select(projector.CreateFrom).ToList(),
            };
        }

        /// <summary>
        /// Получает данные быстрого меню
        /// </summary>
        /// <param name="restaurantSection">Зал</param>
        /// <param name="dayOfWeek">День недели</param>
        private IReadOnlyList<IQuickMenuPage> GetQuickMenu(ServicesData.IRestaurantSection restaurantSection, DayOfWeek dayOfWeek)
        {
            if(restaurantSection == null)
                throw new ArgumentNullException(nameof(restaurantSection));

            // A null result means the section has no fast menu, and the caller gets an empty page
            // list.
            var quickLabels = Services.Orders.GetFastMenuQuickLabels(restaurantSection);
            if(quickLabels == null)
                return Array.Empty<IQuickMenuPage>();

            var projector = new V8.Data.Projector();
            // Labels are indexed first by day, then by page position. Page i takes dayLabels[i],
            // so the day's label collections must line up with PageNames by index.
            var dayLabels = quickLabels.Labels[dayOfWeek];
            return quickLabels.PageNames.Select((pageName, index) => CreateQuickMenuPage(pageName, dayLabels[index], projector)).ToList();
        }

        private static IQuickMenuPage CreateQuickMenuPage(string pageName, IReadOnlyCollection<ServicesData.ILabel> labels, V8.Data.Projector projector)
        {
            if (pageName == null)
                throw new ArgumentNullException(nameof(pageName));
            if (labels == null)
                throw new ArgumentNullException(nameof(labels));
            if (projector == null)
                throw new ArgumentNullException(nameof(projector));

            // Each page is a fixed grid of 8 rows by 3 columns. A label's RowIndex and ColumnIndex
            // must fall inside it, or an IndexOutOfRangeException is thrown. Cells with no label
            // stay null. If two labels share a cell, the later one wins.
            var quickMenuItems = new IQuickMenuItem[8, 3];
            foreach(var label in labels)
            {
                // A label whose product id resolves to nothing, or to a deleted entity, leaves its
                // cell empty.
                var productTreeEntity = Services.ServerEntities.TryGet<ServicesData.IProductTreeEntity>(label.ProductId);

                if(productTreeEntity != null && !productTreeEntity.Deleted)
                {
                    // Any tree entity that is not an IProduct is cast to IProductGroup and
                    // projected as a group item.
                    quickMenuItems[label.RowIndex, label.ColumnIndex] = productTreeEntity is ServicesData.IProduct
                        ? new V8.Data.Assortment.QuickMenuProductItem { Product = projector.CreateFrom((ServicesData.IProduct)productTreeEntity) }
                        : new V8.Data.Assortment.QuickMenuProductGroupItem { ProductGroup = projector.CreateFrom((ServicesData.IProductGroup)productTreeEntity) };
                }
            }

            return new V8.Data.Assortment.QuickMenuPage { Name = pageName, Items = quickMenuItems };
        }
    }
}
