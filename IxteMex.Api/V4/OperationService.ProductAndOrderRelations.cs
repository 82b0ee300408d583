/*
 * Exposes how products, product groups and orders relate: a product's parent, modifiers and menu
 * sections, a group's parent and children, and an order's guests and product items. Each public
 * method resolves its API object to the server-side source entity through a Get…Source or
 * TryGet…Source helper, reads the related entities from that source, and turns each into an API
 * object with Projector.CreateFrom. Most lookups come in pairs: the plain form uses the Get…Source
 * result directly, while the Try form returns null instead of a list or object when its
 * TryGet…Source helper returns null. Every method throws ArgumentNullException for a null argument
 * before any lookup. Order-item methods build a cache for each call, seeded with the order, and
 * pass it to every projection in that call.
 */
extern alias IxteMexApiV4;
using IxteMexApiV4::IxteMex.Api.V4;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMex.Api.Data;
using IxteMex.Api.Extensions;
using IxteMexApiV4::IxteMex.Api.V4.Data.Assortment;
using IxteMexApiV4::IxteMex.Api.V4.Data.Common;
using IxteMex.Api.V4.Data.Kitchen;
using IxteMexApiV4::IxteMex.Api.V4.Data.Kitchen;
using IxteMex.Api.V4.Data.Orders;
using IxteMexApiV4::IxteMex.Api.V4.Data.Orders;
using IxteMex.Api.V4.Data.Organization;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization;
using IxteMex.Api.V4.Data.Organization.Sections;
using IxteMexApiV4::IxteMex.Api.V4.Data.Organization.Sections;
using IxteMex.Api.V4.Data.Payments;
using IxteMexApiV4::IxteMex.Api.V4.Data.Payments;
using IxteMexApiV4::IxteMex.Api.V4.Exceptions;
using IxteMexApiV4::IxteMex.Api.V4.UI;

using Order = IxteMex.Api.V4.Data.Orders.Order;
using RestaurantSection = IxteMex.Api.V4.Data.Organization.Sections.RestaurantSection;
using Projector = IxteMex.Api.V4.Data.Projector;
using EntityNotFoundException = IxteMexApiV4::IxteMex.Api.V4.Exceptions.EntityNotFoundException;
using Entity = IxteMex.Api.Data.Entity;
using System.Windows;
using Brarovo.CashServer.Services;

namespace IxteMex.Api.V4
{
    using IOperationService = IxteMexApiV4::IxteMex.Api.V4.IOperationService;
    internal sealed partial class OperationService : MarshalByRefObject, IOperationService, IDisposable
    {
        #region Methods

        #region Поиск отношений в дереве продуктов

        /// <summary>
        /// Resolves the product to its source entity and projects that entity's Parent; no null
        /// check is made on the result of GetProductSource.
        /// </summary>
        public IProductGroup GetParentByProduct(IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException("product");

            return Projector.CreateFrom(GetProductSource(product).Parent);
        }
        public IProductGroup TryGetParentByProduct(IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException("product");

            // A null result here makes the method return null rather than project anything, so
            // callers must tell "no source" apart from a real parent.
            var entity = TryGetProductSource(product);
            return entity == null ? null : Projector.CreateFrom(entity.Parent);
        }
        #endregion

        #region Поиск модификаторов
        
        /// <summary>
        /// The Select is lazy, and ToList materializes it, so each call returns a new list that the
        /// caller may change freely.
        /// </summary>
        public List<ISimpleModifier> GetSimpleModifiersByProduct(IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException("product");
            return GetProductSource(product).SimpleModifiers.Select(e => Projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Returns null, not an empty list, when the product has no source; an empty list means the
        /// source exists but has no simple modifiers.
        /// </summary>
        public List<ISimpleModifier> TryGetSimpleModifiersByProduct(IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException("product");

            var entity = TryGetProductSource(product);
            return entity == null ? null : entity.SimpleModifiers.Select(e => Projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Same pattern as the simple-modifier lookup, but reads the source's GroupModifiers
        /// collection.
        /// </summary>
        public List<IGroupModifier> GetGroupModifiersByProduct(IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException("product");

            return GetProductSource(product).GroupModifiers.Select(e => Projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Null means the product could not be resolved, while an empty list means it has no group
        /// modifiers.
        /// </summary>
        public List<IGroupModifier> TryGetGroupModifiersByProduct(IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException("product");

            var entity = TryGetProductSource(product);
            return entity == null ? null : entity.GroupModifiers.Select(e => Projector.CreateFrom(e)).ToList();
        }

        #endregion

        #region Products <-> RestaurantSections

        /// <summary>
        /// Lists the restaurant sections that the source's GetIncludedInMenuSections reports, each
        /// projected in the order that call yields them.
        /// </summary>
        public List<IRestaurantSection> GetIncludedInMenuSectionsByProduct(IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException("product");

            return 
                GetProductSource(product)
                .GetIncludedInMenuSections()
                .Select(e =>
                    Projector.CreateFrom(e)
                )
                .ToList();
        }
        /// <summary>
        /// Like the method above, but returns null instead of a list when TryGetProductSource
        /// returns null.
        /// </summary>
        public List<IRestaurantSection> TryGetIncludedInMenuSectionsByProduct(IProduct product)
        {
            if (product == null)
                throw new ArgumentNullException("product");

            var entity = TryGetProductSource(product);
            return
                entity == null
                    ? null
                    : entity
                            .GetIncludedInMenuSections()
                            .Select(e =>
                                Projector.CreateFrom(e)
                            )
                            .ToList();
        }
        #endregion

        #region Поиск отношений в дереве продуктов

        /// <summary>
        /// Mirrors GetParentByProduct for groups, projecting the Parent of the resolved group
        /// source.
        /// </summary>
        public IProductGroup GetParentByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException("productGroup");

            return Projector.CreateFrom(GetProductGroupSource(productGroup).Parent);
        }

        /// <summary>
        /// Returns null when the group cannot be resolved; otherwise projects its Parent exactly as
        /// the plain form does.
        /// </summary>
        public IProductGroup TryGetParentByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException("productGroup");

            var entity = TryGetProductGroupSource(productGroup);
            return entity == null ? null : Projector.CreateFrom(entity.Parent);
        }

        public List<IProduct> GetChildProductsByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException("productGroup");

            // Deleted children are dropped, and the rest are sorted by Position with Name as
            // tie-breaker; for example, positions 2, 1, 1 with names B, C, A come out as A, C, B.
            return
                Services.Products.GetChildProducts(GetProductGroupSource(productGroup))
                .Where(product => !product.Deleted)
                .OrderBy(product => product.Position)
                .ThenBy(product => product.Name)
                .Select(e => Projector.CreateFrom(e))
                .ToList();
        }

        /// <summary>
        /// Null means the group could not be resolved; an empty list means it has no children that
        /// are not deleted.
        /// </summary>
        public List<IProduct> TryGetChildProductsByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException("productGroup");

            var entity = TryGetProductGroupSource(productGroup);
            return
                entity == null
                    ? null
                    : Services.Products.GetChildProducts(entity)
                            .Where(product => !product.Deleted)
                            .OrderBy(product => product.Position)
                            .ThenBy(product => product.Name)
                            .Select(e => Projector.CreateFrom(e))
                            .ToList();
        }

        public List<IProductGroup> GetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException("productGroup");

            var source = GetProductGroupSource(productGroup);

            // Scans every group that is not deleted and keeps those whose Parent equals the
            // resolved source, so the cost grows with the total number of groups; results use the
            // same Position-then-Name order as child products.
            return
                Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                .Where(subGroup => subGroup.Parent == source)
                .OrderBy(subGroup => subGroup.Position)
                .ThenBy(subGroup => subGroup.Name)
                .Select(e => Projector.CreateFrom(e))
                .ToList();
        }

        public List<IProductGroup> TryGetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null)
                throw new ArgumentNullException("productGroup");

            // An unresolved group gives null here, before the full scan of groups is started.
            var source = TryGetProductGroupSource(productGroup);
            if (source == null)
                return null;

            return
                Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>()
                .Where(subGroup => subGroup.Parent == source)
                .OrderBy(subGroup => subGroup.Position)
                .ThenBy(subGroup => subGroup.Name)
                .Select(e => Projector.CreateFrom(e))
                .ToList();
        }
        #endregion

        #region Поиск элементов в заказе

        #region Guests
        public List<IOrderItemGuest> GetGuestsByOrder(IOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            var source = GetOrderSource(order);
            // Seeds the cache with the order under its own Id; the cast throws
            // InvalidCastException if the passed IOrder is not an Entity. The same dictionary goes
            // to every guest projection in this call.
            var cache = new Dictionary<Guid, Entity> {{order.Id, (Entity) order}};
            return
                source.Guests.Select(e =>
                    Projector.CreateFrom(e, cache, order, source)
                )
                .ToList();
        }

        /// <summary>
        /// Returns null when TryGetOrderSource returns null; otherwise projects every guest with a
        /// cache built the same way as in GetGuestsByOrder.
        /// </summary>
        public List<IOrderItemGuest> TryGetGuestsByOrder(IOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            var source = TryGetOrderSource(order);
            if (source == null)
                return null;

            var cache = new Dictionary<Guid, Entity> { { order.Id, (Entity)order } };
            return
                source.Guests.Select(e =>
                    Projector.CreateFrom(e, cache, order, source)
                )
                .ToList();
        }

        public IOrderItemGuest GetGuestByOrder(IOrder order, Guid id)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            var source = GetOrderSource(order);
            var cache = new Dictionary<Guid, Entity> { { order.Id, (Entity)order } };
            // Where runs before Select, so only the guest with the matching Id is projected;
            // Single throws InvalidOperationException when no guest has that Id or when more than
            // one does.
            return
                source.Guests.Where(i => i.Id == id).Select(e =>
                    Projector.CreateFrom(e, cache, order, source)
                )
                .Single();
        }

        public IOrderItemGuest TryGetGuestByOrder(IOrder order, Guid id)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            // EntityNotFoundException thrown anywhere in the block, whether by the order lookup or
            // during projection, is turned into a null result.
            try 
            {
                var source = TryGetOrderSource(order);
                if (source == null)
                    return null;

                var cache = new Dictionary<Guid, Entity> { { order.Id, (Entity)order } };
                // SingleOrDefault yields null when no guest has the Id, but still throws
                // InvalidOperationException if more than one matches, and that exception is not
                // caught below.
                return
                    source.Guests.Where(i => i.Id == id).Select(e =>
                        Projector.CreateFrom(e, cache, order, source)
                    )
                    .SingleOrDefault();
            } 
            catch (EntityNotFoundException)
            {
                // Callers cannot tell this null apart from "order not found" or "guest not found".
                return null;
            }
        }

        #endregion
        #region Products
        public List<IOrderItemProduct> GetProductsByOrder(IOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            var source = GetOrderSource(order);
            var cache = new Dictionary<Guid, Entity> { { order.Id, (Entity)order } };
            // Product items come from GetLegacyItems rather than a plain collection, and each is
            // projected with the shared cache, the order and its source.
            return
                source.GetLegacyItems().Select(e =>
                    Projector.CreateFrom(e, cache, order, source)
                )
                .ToList();
        }

        /// <summary>
        /// Null means the order could not be resolved; an empty list means it resolved but
        /// GetLegacyItems yielded nothing.
        /// </summary>
        public List<IOrderItemProduct> TryGetProductsByOrder(IOrder order)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            var source = TryGetOrderSource(order);
            if (source == null)
                return null;

            var cache = new Dictionary<Guid, Entity> { { order.Id, (Entity)order } };
            return
                source.GetLegacyItems().Select(e =>
                    Projector.CreateFrom(e, cache, order, source)
                )
                .ToList();
        }

        public IOrderItemProduct GetProductByOrder(IOrder order, Guid id)
        {
            if (order == null)
                throw new ArgumentNullException("order");

            var source = GetOrderSource(order);
            var cache = new Dictionary<Guid, Entity> { { order.Id, (Entity)order } };
            // Filters the legacy items by Id before projecting; Single throws
            // InvalidOperationException if the Id matches no item or more than one.
            return
                source.GetLegacyItems().Where(i => i.Id == id).Select(e =>
                    Projector.CreateFrom(e, cache, order, source)
                )
                .Single();
        }
        #endregion

        #endregion

        #endregion
    }
}
