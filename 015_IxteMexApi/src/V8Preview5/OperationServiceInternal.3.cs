/*
 * Turns kitchen order items received through the API into server-side kitchen order DTOs, and
 * opens or closes a user's personal session. The conversion first gathers every cooking place,
 * cooking place type, product size, product and modifier schema id the items mention, and resolves
 * each distinct id to a server object once. It then rebuilds the items from those lookups, keeping
 * only items and modifiers that count as kitchen order entries. Both session methods fall back to
 * the authorized user when no target user is given and check permissions before calling
 * Services.Users. Opening a session also checks the requested role first.
 */
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Extensions;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Kitchen;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.V8Preview5.Editors;
using ICashServerUser = Brarovo.CashServer.Services.Data.IUser;
using ApiKitchen = IxteMex.Api.Data.Kitchen;
using System;
using Brarovo.CashServer.Services;

namespace IxteMex.Api.V8Preview5
{
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Product items come out first, then compound items, each group keeping its input order.
        /// An item survives only if it or at least one of its modifiers is a kitchen order entry.
        /// Inside a surviving item, only the qualifying modifiers are copied.
        /// </summary>
        private static IReadOnlyCollection<IKitchenOrderCookingItemDto> GetKitchenOrderItems(
            IReadOnlyCollection<ApiKitchen.IKitchenOrderCookingItemDto> apiItems)
        {
            // Elements of any other concrete type match neither OfType call and are dropped. Both
            // lists are materialized because each is enumerated several times below.
            var kitchenOrderProductItems = apiItems.OfType<ApiKitchen.KitchenOrderProductItemDto>().ToList();
            var kitchenOrderCompoundItems = apiItems.OfType<ApiKitchen.KitchenOrderCompoundItemDto>().ToList();

            // Every id later read from these dictionaries must be collected here, because the
            // indexer throws KeyNotFoundException for a missing key. Distinct comes before
            // ToDictionary because ToDictionary throws on a duplicate key. A missing secondary
            // component adds an empty array. Two items at the same cooking place therefore cause
            // one GetServerObjectById call.
            var cookingPlaces =
                kitchenOrderProductItems.SelectMany(pi => new[] { pi.CookingPlaceId }
                    .Concat(pi.Modifiers.Select(mi => mi.CookingPlaceId)))
                    .Concat(kitchenOrderCompoundItems.SelectMany(ci => new[] { ci.CookingPlaceId }
                        .Concat(ci.CommonModifiers.Select(mi => mi.CookingPlaceId))
                        .Concat(ci.PrimaryComponent.Modifiers.Select(mi => mi.CookingPlaceId))
                        .Concat(ci.SecondaryComponent?.Modifiers.Select(mi => mi.CookingPlaceId)
                                ?? new Guid[0])))
                    .Distinct(GuidComparer.Default)
                    .ToDictionary(id => id, id => GetServerObjectById<IRestaurantSection>(id), GuidComparer.Default);
            // Walks the same item, modifier and component paths as cookingPlaces, but collects
            // cooking place type ids. Each distinct type is resolved once.
            var cookingPlaceTypes =
                kitchenOrderProductItems.SelectMany(pi => new[] { pi.CookingPlaceTypeId }
                    .Concat(pi.Modifiers.Select(mi => mi.CookingPlaceTypeId)))
                    .Concat(kitchenOrderCompoundItems.SelectMany(ci => new[] { ci.CookingPlaceTypeId }
                        .Concat(ci.CommonModifiers.Select(mi => mi.CookingPlaceTypeId))
                        .Concat(ci.PrimaryComponent.Modifiers.Select(mi => mi.CookingPlaceTypeId))
                        .Concat(ci.SecondaryComponent?.Modifiers.Select(mi => mi.CookingPlaceTypeId)
                                ?? new Guid[0])))
                    .Distinct(GuidComparer.Default)
                    .ToDictionary(id => id, id => GetServerObjectById<ICookingPlaceType>(id), GuidComparer.Default);
            // Only items with a size id contribute. The later lookups are guarded by the same null
            // check, so an item without a size gets a null size rather than a dictionary lookup.
            var productSizes =
                kitchenOrderProductItems.Where(pi => pi.ProductSizeId != null)
                    .Select(pi => pi.ProductSizeId.Value)
                    .Concat(kitchenOrderCompoundItems.Where(ci => ci.ProductSizeId != null)
                        .Select(ci => ci.ProductSizeId.Value))
                    .Distinct(GuidComparer.Default)
                    .ToDictionary(id => id, id => GetServerObjectById<IProductSize>(id));
            // EMPTY_PRODUCT_ID is filtered out before resolving. When a compound item has no
            // secondary component, the primary product id is listed twice. For example, {P, P}
            // plus modifiers M1 and M2 collapses to {P, M1, M2} after Distinct.
            var products =
                kitchenOrderProductItems.SelectMany(pi => new[]
                { pi.ProductId }.Concat(pi.Modifiers.Select(pi1 => pi1.ProductId))
                    .Where(productId => productId != PaymentItem.EMPTY_PRODUCT_ID))
                    .Concat(kitchenOrderCompoundItems.SelectMany(ci => new[]
                    {
                        ci.PrimaryComponent.ProductId,
                        ci.SecondaryComponent?.ProductId ?? ci.PrimaryComponent.ProductId
                    }.Concat(ci.PrimaryComponent.Modifiers.Select(pi1 => pi1.ProductId))
                        .Concat(ci.SecondaryComponent?.Modifiers.Select(pi1 => pi1.ProductId)
                                ?? new Guid[0])
                        .Concat(ci.CommonModifiers.Select(mi => mi.ProductId))
                        .Where(productId => productId != PaymentItem.EMPTY_PRODUCT_ID)))
                    .Distinct(GuidComparer.Default)
                    .ToDictionary(id => id, id => GetServerObjectById<IProduct>(id));
            // One modifier schema is resolved per distinct compound item schema id. Product items
            // carry no schema.
            var modifiersSchemas =
                kitchenOrderCompoundItems.Select(ci => ci.ModifierSchemaId)
                    .Distinct(GuidComparer.Default)
                    .ToDictionary(id => id, id => GetServerObjectById<IModifierSchema>(id));

            // A compound item is kept if any of these qualifies: a common modifier, the primary
            // product, a primary modifier, the secondary product, or a secondary modifier.
            // Component products are tested against the compound item's own cooking place, since
            // components carry no cooking place of their own. Once an item is kept, its primary
            // component DTO is always built, even if only a modifier qualified. The secondary
            // component DTO is built whenever one exists.
            return
                kitchenOrderProductItems
                    .Where(
                        pi =>
                            Services.Kitchen.IsKitchenOrderEntry(products[pi.ProductId], cookingPlaces[pi.CookingPlaceId])
                                || pi.Modifiers.Any(
                                    mi =>
                                        Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId],
                                            cookingPlaces[mi.CookingPlaceId])))
                    .Select(pi => (IKitchenOrderCookingItemDto)
                        new KitchenOrderProductItemDto(
                        pi.BaseOrderItemId,
                        cookingPlaces[pi.CookingPlaceId],
                        cookingPlaceTypes[pi.CookingPlaceTypeId],
                        pi.CookingTime,
                        pi.PrintTime,
                        pi.ServeGroupNumber,
                        pi.OrderRank,
                        pi.GuestName,
                        pi.Comment != null
                            ? new KitchenOrderItemCommentDto(pi.Comment.Comment, pi.Comment.Deleted)
                            : null,
                        pi.ProductSizeId != null ? productSizes[pi.ProductSizeId.Value] : null,
                        products[pi.ProductId],
                        pi.ItemSaleEventId,
                        pi.ItemCookingEventId,
                        pi.Amount,
                        pi.Modifiers.Where(
                            mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId],
                                cookingPlaces[mi.CookingPlaceId]))
                            .Select(
                                mi =>
                                    new KitchenOrderModifierItemDto(mi.BaseOrderItemId,
                                        cookingPlaces[mi.CookingPlaceId],
                                        cookingPlaceTypes[mi.CookingPlaceTypeId],
                                        mi.CookingTime,
                                        mi.IsSeparate,
                                        mi.OrderRank,
                                        mi.AmountIndependentOfParentAmount,
                                        mi.IsHidden,
                                        products[mi.ProductId],
                                        mi.ItemSaleEventId,
                                        mi.ItemCookingEventId,
                                        mi.Amount)).ToList()))
                    .Concat(
                    kitchenOrderCompoundItems
                        .Where(
                            ci =>
                                ci.CommonModifiers.Any(
                                    mi =>
                                        Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId],
                                            cookingPlaces[mi.CookingPlaceId])) ||
                                Services.Kitchen.IsKitchenOrderEntry(products[ci.PrimaryComponent.ProductId],
                                    cookingPlaces[ci.CookingPlaceId]) ||
                                ci.PrimaryComponent.Modifiers.Any(
                                    mi =>
                                        Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId],
                                            cookingPlaces[mi.CookingPlaceId])) ||
                                ci.SecondaryComponent != null &&
                                (Services.Kitchen.IsKitchenOrderEntry(products[ci.SecondaryComponent.ProductId],
                                    cookingPlaces[ci.CookingPlaceId]) ||
                                    ci.SecondaryComponent.Modifiers.Any(
                                        mi =>
                                            Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId],
                                                cookingPlaces[mi.CookingPlaceId]))))
                        .Select(ci => (IKitchenOrderCookingItemDto)
                            new KitchenOrderCompoundItemDto(
                            ci.BaseOrderItemId,
                            cookingPlaces[ci.CookingPlaceId],
                            cookingPlaceTypes[ci.CookingPlaceTypeId],
                            ci.CookingTime,
                            ci.PrintTime,
                            ci.ServeGroupNumber,
                            ci.OrderRank,
                            ci.GuestName,
                            ci.Comment != null
                                ? new KitchenOrderItemCommentDto(ci.Comment.Comment, ci.Comment.Deleted)
                                : null,
                            ci.ProductSizeId != null ? productSizes[ci.ProductSizeId.Value] : null,
                            modifiersSchemas[ci.ModifierSchemaId],
                            ci.CommonModifiers
                                .Where(mi =>
                                    Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId],
                                        cookingPlaces[mi.CookingPlaceId]))
                                .Select(
                                    mi =>
                                        new KitchenOrderModifierItemDto(mi.BaseOrderItemId,
                                            cookingPlaces[mi.CookingPlaceId],
                                            cookingPlaceTypes[mi.CookingPlaceTypeId],
                                            mi.CookingTime,
                                            mi.IsSeparate,
                                            mi.OrderRank,
                                            mi.AmountIndependentOfParentAmount,
                                            mi.IsHidden,
                                            products[mi.ProductId],
                                            mi.ItemSaleEventId,
                                            mi.ItemCookingEventId,
                                            mi.Amount)).ToList(),
                            new KitchenOrderCompoundItemComponentDto(
                                ci.PrimaryComponent.BaseCompoundItemComponentId,
                                products[ci.PrimaryComponent.ProductId],
                                ci.PrimaryComponent.ItemSaleEventId,
                                ci.PrimaryComponent.ItemCookingEventId,
                                ci.PrimaryComponent.Amount,
                                ci.PrimaryComponent.Modifiers
                                    .Where(mi =>
                                        Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId],
                                            cookingPlaces[mi.CookingPlaceId]))
                                    .Select(
                                        mi =>
                                            new KitchenOrderModifierItemDto(mi.BaseOrderItemId,
                                                cookingPlaces[mi.CookingPlaceId],
                                                cookingPlaceTypes[mi.CookingPlaceTypeId],
                                                mi.CookingTime,
                                                mi.IsSeparate,
                                                mi.OrderRank,
                                                mi.AmountIndependentOfParentAmount,
                                                mi.IsHidden,
                                                products[mi.ProductId],
                                                mi.ItemSaleEventId,
                                                mi.ItemCookingEventId,
                                                mi.Amount)).ToList()),
                            ci.SecondaryComponent != null
                                ? new KitchenOrderCompoundItemComponentDto(
                                ci.SecondaryComponent.BaseCompoundItemComponentId,
                                products[ci.SecondaryComponent.ProductId],
                                ci.SecondaryComponent.ItemSaleEventId,
                                ci.SecondaryComponent.ItemCookingEventId,
                                ci.SecondaryComponent.Amount,
                                ci.SecondaryComponent.Modifiers
                                    .Where(mi =>
                                        Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId],
                                            cookingPlaces[mi.CookingPlaceId]))
                                    .Select(
                                        mi =>
                                            new KitchenOrderModifierItemDto(mi.BaseOrderItemId,
                                                cookingPlaces[mi.CookingPlaceId],
                                                cookingPlaceTypes[mi.CookingPlaceTypeId],
                                                mi.CookingTime,
                                                mi.IsSeparate,
                                                mi.OrderRank,
                                                mi.AmountIndependentOfParentAmount,
                                                mi.IsHidden,
                                                products[mi.ProductId],
                                                mi.ItemSaleEventId,
                                                mi.ItemCookingEventId,
                                                mi.Amount)).ToList())
                                : null))).ToList<IKitchenOrderCookingItemDto>();
        }

        /// <summary>
        /// Returns whatever Services.Users.OpenPersonalSession returns. Order matters: the
        /// permission check, then the role check, then the open. Any failing check throws, so no
        /// session is opened.
        /// </summary>
        private static bool OpenPersonalSession(ICashServerUser authorizedUser, IRole role, ICashServerUser user)
        {
            // A null user means the authorized user opens their own session. This also selects the
            // pin permission check below.
            user = user ?? authorizedUser;
            CheckPersonalSessionManagementPermission(user, true, authorizedUser);
            // The clock is read once. The role availability check and the session opening then use
            // the same instant.
            var now = DateTime.Now;
            CheckSessionRole(user, now, role);
            return Services.Users.OpenPersonalSession(user, now, role);
        }

        /// <summary>
        /// The StrictScheduleCheck flag of the ISalarySettings singleton decides the rule. When it
        /// is false, the role must be null. When it is true, the role must be given and must be
        /// among the roles the user has available at the given time. Each violation throws an
        /// ArgumentException whose parameter name is "role".
        /// </summary>
        private static void CheckSessionRole(CashServer.Services.Data.IUser user, DateTime now, IRole role)
        {
            // This is the branch where roles are not in use. A null role passes without any
            // further check.
            if (!Services.ServerEntities.GetSingleton<ISalarySettings>().StrictScheduleCheck)
            {
                if (role != null)
                {
                    throw new ArgumentException(
                        "The restaurant doesn't use roles (UsePersonalRoles is false), therefore the role parameter must be null.",
                        "role");
                }
                return;
            }
            // From here on StrictScheduleCheck is true, so a role is mandatory.
            if (role == null)
            {
                throw new ArgumentException(
                    "The restaurant uses roles (UsePersonalRoles is true), therefore the role must be specified",
                    "role");
            }
            // Availability is evaluated at the caller's time. A role the user can take on at
            // another time is still rejected now.
            if (!user.GetAvailableRoles(now).Contains(role))
            {
                throw new ArgumentException(
                    string.Format("The role {0} ({1}) isn't available for the user {2} ({3}).",
                        role.Name, role.Id, user.Name, user.Id), "role");
            }
        }

        /// <summary>
        /// Covers three cases. Opening your own session needs CAN_OPEN_PESONAL_SESSION_BY_PIN.
        /// Opening or closing another user's session needs CAN_KICK_FROM_SESSION. Closing your own
        /// session needs no permission here. The checks are done through
        /// EditSessionWriter.CheckPermission.
        /// </summary>
        private static void CheckPersonalSessionManagementPermission(ICashServerUser user, bool isOpeningSession,
            ICashServerUser authorizedUser)
        {
            // The operands are interface types, so == is reference equality. A different object
            // instance representing the same user would take the "another user" branch.
            if (user == authorizedUser && isOpeningSession)
                EditSessionWriter.CheckPermission(authorizedUser, "open his personal session by pin",
                    Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN);

            // This check applies to both opening and closing, because it does not look at
            // isOpeningSession.
            if (user != authorizedUser)
                EditSessionWriter.CheckPermission(authorizedUser, "manage personal session of another user",
                    Permission.CAN_KICK_FROM_SESSION);
        }

        /// <summary>
        /// A null user means the authorized user closes their own session, which needs no
        /// permission. The result of Services.Users.ClosePersonalSession is returned as is, using
        /// the current time.
        /// </summary>
        private static bool ClosePersonalSession(ICashServerUser authorizedUser, ICashServerUser user)
        {
            user = user ?? authorizedUser;
            CheckPersonalSessionManagementPermission(user, false, authorizedUser);
            return Services.Users.ClosePersonalSession(user, DateTime.Now, false);
        }
    }
}
