/*
 * Turns kitchen order items received through the API into the server's kitchen order DTOs, and
 * opens and closes personal sessions with a role check. GetKitchenOrderItems first gathers every
 * id referenced by product items, compound items, their modifiers and components into lookup maps
 * of server entities, then filters and projects through those maps, keeping only what the kitchen
 * service reports as kitchen order entries. OpenPersonalSession runs CheckSessionRole before
 * opening and uses one timestamp for both. The methods are static and keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.Framework.Common;
using IxteMex.Api.Extensions;
using ApiKitchen = IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V7Preview5 {
    /// <summary>
    /// Holds only static helpers; none of them reads or writes instance fields.
    /// </summary>
    sealed class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Input items that are neither product nor compound DTOs are dropped by the two OfType
        /// splits. The result lists the kept product items first, then the kept compound items,
        /// each group in input order. An empty input gives an empty list.
        /// </summary>
        static IReadOnlyCollection<IKitchenOrderCookingItemDto> GetKitchenOrderItems(
            IReadOnlyCollection<IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemDto> apiItems) {
            var productItems = apiItems.OfType<ApiKitchen.KitchenOrderProductItemDto>().ToList();
            var compoundItems = apiItems.OfType<ApiKitchen.KitchenOrderCompoundItemDto>().ToList();

            // Maps each distinct cooking place id, from an item or any of its modifiers, to its
            // section, fetching each entity once. For compound items this includes common
            // modifiers and both components' modifiers. The Where skips a null secondary
            // component. Distinct runs first because ToDictionary throws on a repeated key.
            var cookingPlaces = productItems.SelectMany(pi => pi.CookingPlaceId.Yield())
                .Concat(productItems.SelectMany(pi => pi.Modifiers.Select(mi => mi.CookingPlaceId)))
                .Concat(compoundItems.SelectMany(ci => ci.CookingPlaceId.Yield()))
                .Concat(compoundItems.SelectMany(ci => ci.CommonModifiers.Select(mi => mi.CookingPlaceId)))
                .Concat(compoundItems.SelectMany(ci => ci.PrimaryComponent.Modifiers.Select(mi => mi.CookingPlaceId)))
                .Concat(compoundItems.Where(ci => ci.SecondaryComponent != null).SelectMany(ci => ci.SecondaryComponent.Modifiers.Select(mi => mi.CookingPlaceId)))
                .Distinct(GuidComparer.Default)
                .ToDictionary(
                    id => id,
                    id => ServiceFactory.Instance.ServerEntities.GetDeletedOrExisting<IRestaurantSection>(id),
                    GuidComparer.Default);
            // Same collection as the cooking places, but for cooking place types. The projections
            // read this map with the same item and modifier ids as the cooking place map.
            var cookingPlaceTypes = productItems.SelectMany(pi => pi.CookingPlaceTypeId.Yield())
                .Concat(productItems.SelectMany(pi => pi.Modifiers.Select(mi => mi.CookingPlaceTypeId)))
                .Concat(compoundItems.SelectMany(ci => ci.CookingPlaceTypeId.Yield()))
                .Concat(compoundItems.SelectMany(ci => ci.CommonModifiers.Select(mi => mi.CookingPlaceTypeId)))
                .Concat(compoundItems.SelectMany(ci => ci.PrimaryComponent.Modifiers.Select(mi => mi.CookingPlaceTypeId)))
                .Concat(compoundItems.Where(ci => ci.SecondaryComponent != null).SelectMany(ci => ci.SecondaryComponent.Modifiers.Select(mi => mi.CookingPlaceTypeId)))
                .Distinct(GuidComparer.Default)
                .ToDictionary(
                    id => id,
                    id => ServiceFactory.Instance.ServerEntities.GetDeletedOrExisting<ICookingPlaceType>(id),
                    GuidComparer.Default);
            // Only non-null size ids are collected. The projections read this map only when
            // ProductSizeId has a value, so a missing size becomes a null argument rather than a
            // failed lookup.
            var productSizes =
                productItems.Where(pi => pi.ProductSizeId != null).Select(pi => pi.ProductSizeId.Value)
                    .Concat(compoundItems.Where(ci => ci.ProductSizeId != null).Select(ci => ci.ProductSizeId.Value))
                    .Distinct(GuidComparer.Default)
                    .ToDictionary(
                        id => id,
                        id => ServiceFactory.Instance.ServerEntities.GetDeletedOrExisting<IProductSize>(id));
            // Ids from items, their modifiers and compound components are collected, since the
            // filters and projections index this map by all of them.
            var products = productItems.SelectMany(pi => pi.ProductId.Yield())
                .Concat(productItems.SelectMany(pi => pi.Modifiers.Select(mi => mi.ProductId)))
                .Concat(compoundItems.SelectMany(ci => ci.ProductId.Yield()))
                .Concat(compoundItems.SelectMany(ci => ci.CommonModifiers.Select(mi => mi.ProductId)))
                .Concat(compoundItems.SelectMany(ci => ci.PrimaryComponent.ProductId.Yield()
                    .Concat(ci.PrimaryComponent.Modifiers.Select(mi => mi.ProductId))))
                .Concat(compoundItems.Where(ci => ci.SecondaryComponent != null).SelectMany(ci => ci.SecondaryComponent.ProductId.Yield()
                    .Concat(ci.SecondaryComponent.Modifiers.Select(mi => mi.ProductId))))
                .Distinct(GuidComparer.Default)
                .ToDictionary(
                    id => id,
                    id => ServiceFactory.Instance.ServerEntities.GetDeletedOrExisting<IProduct>(id));

            // One schema id per compound item. Product items carry no schema, so this map is read
            // only by the compound projection.
            var modifiersSchemas = compoundItems.Select(ci => ci.ModifierSchemaId)
                .Distinct(GuidComparer.Default)
                .ToDictionary(
                    id => id,
                    id => ServiceFactory.Instance.ServerEntities.GetDeletedOrExisting<IModifierSchema>(id));

            // This is a deferred query and runs only when the final ToList enumerates it. A
            // product item is kept when its own product at its cooking place is a kitchen entry,
            // or when any of its modifiers is. Each kept item's modifier list is filtered the same
            // way and materialized per item. For example, suppose an item's product is not an
            // entry, modifier A is and modifier B is not. The item is kept, with a modifier list
            // holding only A.
            var docItems = from pi in productItems
                           where ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[pi.ProductId], cookingPlaces[pi.CookingPlaceId]) ||
                                 pi.Modifiers.Any(mi => ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                           select new KitchenOrderProductItemDto(
                               pi.BaseOrderItemId,
                               cookingPlaces[pi.CookingPlaceId],
                               cookingPlaceTypes[pi.CookingPlaceTypeId],
                               pi.CookingTime,
                               pi.PrintTime,
                               pi.ServeGroupNumber,
                               pi.OrderRank,
                               pi.GuestName,
                               pi.Comment == null ? null : new KitchenOrderItemCommentDto(pi.Comment.Comment, pi.Comment.Deleted),
                               pi.ProductSizeId == null ? null : productSizes[pi.ProductSizeId.Value],
                               products[pi.ProductId],
                               pi.ItemSaleEventId,
                               pi.Amount,
                               (from mi in pi.Modifiers
                                where ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])
                                select new KitchenOrderModifierItemDto(
                                    mi.BaseOrderItemId,
                                    cookingPlaces[mi.CookingPlaceId],
                                    cookingPlaceTypes[mi.CookingPlaceTypeId],
                                    mi.CookingTime,
                                    mi.IsSeparate,
                                    mi.OrderRank,
                                    mi.AmountIndependentOfParentAmount,
                                    mi.IsHidden,
                                    products[mi.ProductId],
                                    mi.ItemSaleEventId,
                                    mi.Amount)).ToList());

            // A compound item is kept when any common modifier, the primary or secondary
            // component's product, or any component modifier is a kitchen entry. Component
            // products are tested against the compound item's own cooking place, while modifiers
            // use their own. A null secondary component is skipped in the test and becomes a null
            // argument in the projection. The common modifiers and the modifiers of each component
            // are filtered the same way as in the product projection.
            var compoundOrderItems = from ci in compoundItems
                                     where ci.CommonModifiers.Any(mi => ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])) ||
                                           ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[ci.PrimaryComponent.ProductId], cookingPlaces[ci.CookingPlaceId]) ||
                                           ci.PrimaryComponent.Modifiers.Any(mi => ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])) ||
                                           (ci.SecondaryComponent != null && (ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[ci.SecondaryComponent.ProductId], cookingPlaces[ci.CookingPlaceId]) ||
                                               ci.SecondaryComponent.Modifiers.Any(mi => ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))))
                                     select new KitchenOrderCompoundItemDto(
                                         ci.BaseOrderItemId,
                                         cookingPlaces[ci.CookingPlaceId],
                                         cookingPlaceTypes[ci.CookingPlaceTypeId],
                                         ci.CookingTime,
                                         ci.PrintTime,
                                         ci.ServeGroupNumber,
                                         ci.OrderRank,
                                         ci.GuestName,
                                         ci.Comment == null ? null : new KitchenOrderItemCommentDto(ci.Comment.Comment, ci.Comment.Deleted),
                                         ci.ProductSizeId == null ? null : productSizes[ci.ProductSizeId.Value],
                                         modifiersSchemas[ci.ModifierSchemaId],
                                         (from mi in ci.CommonModifiers
                                          where ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])
                                          select new KitchenOrderModifierItemDto(
                                              mi.BaseOrderItemId,
                                              cookingPlaces[mi.CookingPlaceId],
                                              cookingPlaceTypes[mi.CookingPlaceTypeId],
                                              mi.CookingTime,
                                              mi.IsSeparate,
                                              mi.OrderRank,
                                              mi.AmountIndependentOfParentAmount,
                                              mi.IsHidden,
                                              products[mi.ProductId],
                                              mi.ItemSaleEventId,
                                              mi.Amount)).ToList(),
                                         new KitchenOrderCompoundItemComponentDto(
                                             ci.PrimaryComponent.BaseCompoundItemComponentId,
                                             products[ci.PrimaryComponent.ProductId],
                                             ci.PrimaryComponent.ItemSaleEventId,
                                             ci.PrimaryComponent.Amount,
                                             (from mi in ci.PrimaryComponent.Modifiers
                                              where ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])
                                              select new KitchenOrderModifierItemDto(
                                                  mi.BaseOrderItemId,
                                                  cookingPlaces[mi.CookingPlaceId],
                                                  cookingPlaceTypes[mi.CookingPlaceTypeId],
                                                  mi.CookingTime,
                                                  mi.IsSeparate,
                                                  mi.OrderRank,
                                                  mi.AmountIndependentOfParentAmount,
                                                  mi.IsHidden,
                                                  products[mi.ProductId],
                                                  mi.ItemSaleEventId,
                                                  mi.Amount)).ToList()),
                                         ci.SecondaryComponent == null ? null : new KitchenOrderCompoundItemComponentDto(
                                             ci.SecondaryComponent.BaseCompoundItemComponentId,
                                             products[ci.SecondaryComponent.ProductId],
                                             ci.SecondaryComponent.ItemSaleEventId,
                                             ci.SecondaryComponent.Amount,
                                             (from mi in ci.SecondaryComponent.Modifiers
                                              where ServiceFactory.Instance.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])
                                              select new KitchenOrderModifierItemDto(
                                                  mi.BaseOrderItemId,
                                                  cookingPlaces[mi.CookingPlaceId],
                                                  cookingPlaceTypes[mi.CookingPlaceTypeId],
                                                  mi.CookingTime,
                                                  mi.IsSeparate,
                                                  mi.OrderRank,
                                                  mi.AmountIndependentOfParentAmount,
                                                  mi.IsHidden,
                                                  products[mi.ProductId],
                                                  mi.ItemSaleEventId,
                                                  mi.Amount)).ToList()));

            // The explicit type argument lets both DTO kinds share one sequence. ToList is where
            // both deferred queries run, so every IsKitchenOrderEntry call happens here. The
            // entity maps were already built eagerly above.
            return docItems.Concat<IKitchenOrderCookingItemDto>(compoundOrderItems)
                .ToList();
        }

        /// <summary>
        /// Returns the session service's Open result. A failed role check throws ArgumentException
        /// before any session is opened.
        /// </summary>
        static bool OpenPersonalSession(IUser user, IRole role) {
            // Captured once so the role availability check and the session open see the same
            // instant.
            var now = DateTime.Now;
            // Проверяем наличие роли, чтобы "различать" старые и новые вызовы OpenPersonalSession
            CheckSessionRole(user, now, role);
            return Services.PersonalSessions.Open(user, now, role);
        }

        /// <summary>
        /// Two modes are chosen by the StrictScheduleCheck flag of the salary settings singleton.
        /// When the flag is off, role must be null and nothing else is checked. When it is on, role
        /// must be non-null and must appear in the user's roles available at now. Every rejection
        /// throws ArgumentException naming the "role" parameter. For example, with the flag on, a
        /// role missing from GetAvailableRoles(now) makes the call throw.
        /// </summary>
        static void CheckSessionRole(IUser user, DateTime now, IRole role) {
            var useRoles = Services.ServerEntities.GetSingleton<ISalarySettings>().StrictScheduleCheck;
            if (!useRoles) {
                if (role != null) {
                    throw new ArgumentException("The restaurant doesn't use roles (UsePersonalRoles is false), therefore the role parameter must be null.", "role");
                }
                return;
            }

            if (role == null) {
                throw new ArgumentException("The restaurant uses roles (UsePersonalRoles is true), therefore the role must be specified", "role");
            }
            if (!user.GetAvailableRoles(now).Contains(role)) {
                throw new ArgumentException(
                    $"The role {role.Name} ({role.Id}) isn't available for the user {user.Name} ({user.Id}).", "role");
            }
        }

        /// <summary>
        /// Closes at the current local time with a fixed false argument and returns the session
        /// service's result.
        /// </summary>
        static bool ClosePersonalSession(IUser user) {
            return Services.PersonalSessions.Close(user, DateTime.Now, false);
        }

        /// <summary>
        /// Returns GetActiveRoles, which takes no time argument. CheckSessionRole instead validates
        /// against the time-based GetAvailableRoles(now).
        /// </summary>
        static IEnumerable<IRole> GetUserRoles(IUser user) {
            return user.GetActiveRoles();
        }
    }
}
