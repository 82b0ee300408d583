/*
 * Converts API kitchen order lines into server kitchen order DTOs, and opens or closes a user's
 * personal session after permission and role checks. GetKitchenOrderItems first gathers every
 * referenced id, resolves each distinct one once through a singleton service into a lookup
 * dictionary, then filters and maps the lines using those dictionaries only. Opening a session
 * runs the permission check, then the role check, then the users service, all with the same
 * timestamp. Closing a session runs the permission check and then the users service, with no role
 * check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Kitchen;
using IxteMex.Api.Extensions;
using IxteMex.Api.V8Preview6.Editors;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using ApiKitchen = IxteMex.Api.Data.Kitchen;

namespace IxteMex.Api.V8Preview6
{
    /// <summary>
    /// Internal implementation of the restaurant's operations service
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns only the lines that Services.Kitchen.IsKitchenOrderEntry accepts for some
        /// product on them, with their modifiers filtered the same way. Every id used by the
        /// mapping stages below must already be a key in one of the lookup dictionaries, because
        /// those stages read them with the indexer and do no fallback lookup.
        /// </summary>
        private static IReadOnlyCollection<IKitchenOrderCookingItemDto> GetKitchenOrderItems(IReadOnlyCollection<ApiKitchen.IKitchenOrderCookingItemDto> apiItems)
        {
            // OfType keeps only the two concrete kinds, so an input item of any other type is left
            // out of the result.
            var productItems = apiItems.OfType<ApiKitchen.KitchenOrderProductItemDto>().ToList();
            var compoundItems = apiItems.OfType<ApiKitchen.KitchenOrderCompoundItemDto>().ToList();
            // Modifiers from product lines, compound common modifiers and both components are
            // flattened here only so their cooking place, cooking place type and product ids reach
            // the lookup dictionaries. The output modifiers are rebuilt from the original lists
            // further down.
            var modifierItems =
                        productItems.SelectMany(pi => pi.Modifiers)
                        .Concat(compoundItems.SelectMany(ci => ci.CommonModifiers))
                        .Concat(compoundItems.SelectMany(ci => ci.PrimaryComponent.Modifiers))
                        .Concat(compoundItems.Where(ci => ci.SecondaryComponent != null).SelectMany(ci => ci.SecondaryComponent.Modifiers))
                        .ToList();
            // Each distinct cooking place is resolved once, so a place shared by many lines costs
            // only one service lookup. Ids from top-level items and from their modifiers are
            // collected.
            var cookingPlaces =
                        productItems.SelectMany(pi => pi.CookingPlaceId.ToEnumerable())
                        .Concat(compoundItems.SelectMany(ci => ci.CookingPlaceId.ToEnumerable()))
                        .Concat(modifierItems.Select(mi => mi.CookingPlaceId))
                        .Distinct(GuidComparer.Default)
                        .ToDictionary(
                            cookingPlaceId => cookingPlaceId,
                            cookingPlaceId => Services.ServerEntities.GetSingleton<IRestaurantSectionsService>().ById(cookingPlaceId),
                            GuidComparer.Default);
            // Cooking place types are also resolved once per distinct id, including the ids of
            // modifiers.
            var cookingPlaceTypes =
                        productItems.SelectMany(pi => pi.CookingPlaceTypeId.ToEnumerable())
                        .Concat(compoundItems.SelectMany(ci => ci.CookingPlaceTypeId.ToEnumerable()))
                        .Concat(modifierItems.Select(mi => mi.CookingPlaceTypeId))
                        .Distinct(GuidComparer.Default)
                        .ToDictionary(
                            cookingPlaceTypeId => cookingPlaceTypeId,
                            cookingPlaceTypeId => Services.ServerEntities.GetSingleton<ICookingPlaceTypesService>().ById(cookingPlaceTypeId),
                            GuidComparer.Default);
            // Only items that carry a size add an id here, and ByIdOrDefault is used, so a size
            // that does not resolve becomes the default value instead of failing. Modifiers never
            // add a size id.
            var productSizes =
                        productItems.Where(pi => pi.ProductSizeId.HasValue).Select(pi => pi.ProductSizeId.Value)
                        .Concat(compoundItems.Where(ci => ci.ProductSizeId.HasValue).Select(ci => ci.ProductSizeId.Value))
                        .Distinct(GuidComparer.Default)
                        .ToDictionary(
                            productSizeId => productSizeId,
                            productSizeId => Services.ServerEntities.GetSingleton<IProductSizesService>().ByIdOrDefault(productSizeId));
            // Product ids of product lines, both compound components and all modifiers are
            // collected here, so the lookups below find every product they need.
            var products =
                        productItems.SelectMany(pi => pi.ProductId.ToEnumerable())
                        .Concat(compoundItems.SelectMany(ci => ci.PrimaryComponent.ProductId.ToEnumerable()))
                        .Concat(compoundItems.Where(ci => ci.SecondaryComponent != null).Select(ci => ci.SecondaryComponent.ProductId))
                        .Concat(modifierItems.Select(mi => mi.ProductId))
                        .Distinct(GuidComparer.Default)
                        .ToDictionary(
                            productId => productId,
                            productId => Services.ServerEntities.GetSingleton<IProductsService>().ById(productId));
            // One modifier schema is resolved per distinct schema id across compound lines;
            // product lines do not use a schema.
            var modifiersSchemas =
                        compoundItems.Select(pi => pi.ModifierSchemaId)
                        .Distinct(GuidComparer.Default)
                        .ToDictionary(
                            modifierSchemaId => modifierSchemaId,
                            modifierSchemaId => Services.ServerEntities.GetSingleton<IModifiersSchemasService>().ById(modifierSchemaId));
            // A product line is kept if its own product at its cooking place is a kitchen entry,
            // or if any of its modifiers is. For example, a line whose product is not an entry but
            // which has two modifiers, one an entry, is kept with only that one modifier in its
            // list. The line's own fields are copied whether or not its product qualified.
            var kitchenOrderProductItems = productItems.
                Where(pi => Services.Kitchen.IsKitchenOrderEntry(products[pi.ProductId], cookingPlaces[pi.CookingPlaceId]) ||
                            pi.Modifiers.Any(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])))
                .Select(
                    pi => new KitchenOrderProductItemDto(
                            pi.BaseOrderItemId,
                            cookingPlaces[pi.CookingPlaceId],
                            cookingPlaceTypes[pi.CookingPlaceTypeId],
                            pi.CookingTime,
                            pi.PrintTime,
                            pi.ServeGroupNumber,
                            pi.OrderRank,
                            pi.GuestName,
                            pi.Comment == null ? null : new KitchenOrderItemCommentDto(pi.Comment.Comment, pi.Comment.Deleted),
                            pi.ProductSizeId.HasValue ? productSizes[pi.ProductSizeId.Value] : null,
                            products[pi.ProductId],
                            pi.ItemSaleEventId,
                            pi.ItemCookingEventId,
                            pi.Amount,
                            pi.Modifiers.Where(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                                .Select(mi => new KitchenOrderModifierItemDto(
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
                                    mi.ItemCookingEventId,
                                    mi.Amount))
                                .ToList()));
            // A compound line is kept if any of these is a kitchen entry: a common modifier, the
            // primary component's product, a primary modifier, the secondary component's product,
            // or a secondary modifier. Both components are checked against the compound line's own
            // cooking place, while each modifier uses its own cooking place. A kept line always
            // gets its primary component, and its secondary component when one exists, each with
            // only its qualifying modifiers.
            var kitchenOrderCompoundItems = compoundItems.
                Where(ci =>
                      ci.CommonModifiers.Any(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])) ||
                      Services.Kitchen.IsKitchenOrderEntry(products[ci.PrimaryComponent.ProductId], cookingPlaces[ci.CookingPlaceId]) ||
                      ci.PrimaryComponent.Modifiers.Any(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])) ||
                      (ci.SecondaryComponent != null && (Services.Kitchen.IsKitchenOrderEntry(products[ci.SecondaryComponent.ProductId], cookingPlaces[ci.CookingPlaceId]) ||
                                                         ci.SecondaryComponent.Modifiers.Any(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))))
                      )
                .Select(
                    ci => new KitchenOrderCompoundItemDto(
                            ci.BaseOrderItemId,
                            cookingPlaces[ci.CookingPlaceId],
                            cookingPlaceTypes[ci.CookingPlaceTypeId],
                            ci.CookingTime,
                            ci.PrintTime,
                            ci.ServeGroupNumber,
                            ci.OrderRank,
                            ci.GuestName,
                            ci.Comment == null ? null : new KitchenOrderItemCommentDto(ci.Comment.Comment, ci.Comment.Deleted),
                            ci.ProductSizeId.HasValue ? productSizes[ci.ProductSizeId.Value] : null,
                            modifiersSchemas[ci.ModifierSchemaId],
                            ci.CommonModifiers.Where(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                                .Select(mi => new KitchenOrderModifierItemDto(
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
                                    mi.ItemCookingEventId,
                                    mi.Amount))
                                .ToList(),
                            new KitchenOrderCompoundItemComponentDto(
                                ci.PrimaryComponent.BaseCompoundItemComponentId,
                                products[ci.PrimaryComponent.ProductId],
                                ci.PrimaryComponent.ItemSaleEventId,
                                ci.PrimaryComponent.ItemCookingEventId,
                                ci.PrimaryComponent.Amount,
                                ci.PrimaryComponent.Modifiers.Where(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                                    .Select(mi => new KitchenOrderModifierItemDto(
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
                                        mi.ItemCookingEventId,
                                        mi.Amount))
                                    .ToList()),
                            ci.SecondaryComponent == null ? null : new KitchenOrderCompoundItemComponentDto(
                                ci.SecondaryComponent.BaseCompoundItemComponentId,
                                products[ci.SecondaryComponent.ProductId],
                                ci.SecondaryComponent.ItemSaleEventId,
                                ci.SecondaryComponent.ItemCookingEventId,
                                ci.SecondaryComponent.Amount,
                                ci.SecondaryComponent.Modifiers.Where(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                                                            .Select(mi => new KitchenOrderModifierItemDto(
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
                                                                    mi.ItemCookingEventId,
                                                                    mi.Amount))
                                                            .ToList()))
                );
            // Product lines come first and compound lines after them, each group keeping its input
            // order. The two Where/Select queries are deferred, so the IsKitchenOrderEntry calls
            // and DTO construction happen during this ToList, after every dictionary has been
            // built.
            return kitchenOrderProductItems.Concat<IKitchenOrderCookingItemDto>(kitchenOrderCompoundItems).ToList();
        }

        /// <summary>
        /// Returns whatever Services.Users.OpenPersonalSession reports. Permission is checked
        /// before the role, so a caller without permission gets the permission failure even when
        /// the role is also invalid.
        /// </summary>
        private static bool OpenPersonalSession(IUser authorizedUser, IRole role, IUser user)
        {
            // A null user means the authorized user is opening their own session.
            user = user ?? authorizedUser;
            // Passing true makes a self-open require the by-PIN permission; opening another user's
            // session requires the kick permission instead.
            CheckPersonalSessionManagementPermission(user, true, authorizedUser);
            // One timestamp is shared by the role check and the session opening, so the role's
            // availability is judged at the same instant the session starts.
            var now = DateTime.Now;
            // When this check fails it throws ArgumentException, so the session is not opened.
            CheckSessionRole(user, now, role);
            return Services.Users.OpenPersonalSession(user, now, role);
        }

        /// <summary>
        /// Throws ArgumentException unless the role argument matches the schedule setting: no role
        /// when StrictScheduleCheck is off, and otherwise a role that the user has available at the
        /// given time.
        /// </summary>
        private static void CheckSessionRole(IUser user, DateTime now, IRole role)
        {
            // The setting is read on each call instead of being cached, so a change takes effect
            // on the next open.
            if (!Services.ServerEntities.GetSingleton<ISalarySettings>().StrictScheduleCheck)
            {
                // With the check off, any role passed in is rejected instead of being ignored.
                if (role != null)
                    throw new ArgumentException("The restaurant doesn't use roles (UsePersonalRoles is false), therefore the role parameter must be null.", nameof(role));
                // With the check off, no role validation happens at all.
                return;
            }
            // With the check on, a role is mandatory.
            if (role == null)
                throw new ArgumentException("The restaurant uses roles (UsePersonalRoles is true), therefore the role must be specified", nameof(role));
            // Availability is judged at the moment passed in, so the same role can pass or fail
            // depending on when the call is made. Contains uses the collection's equality for
            // IRole.
            if (!user.GetAvailableRoles(now).Contains(role))
                throw new ArgumentException(string.Format("The role {0} ({1}) isn't available for the user {2} ({3}).", role.Name, role.Id, user.Name, user.Id), nameof(role));
        }

        /// <summary>
        /// Demands at most one permission from the authorized user. Opening one's own session needs
        /// the by-PIN permission, and acting on another user needs the kick permission whether
        /// opening or closing. Closing one's own session needs none, because neither branch
        /// matches.
        /// </summary>
        private static void CheckPersonalSessionManagementPermission(IUser user, bool isOpeningSession, IUser authorizedUser)
        {
            // The == compares the two interface references, so two distinct objects for the same
            // person count as different users and trigger the kick permission instead.
            if (user == authorizedUser && isOpeningSession)
            {
                // EditSessionWriter.CheckPermission is called with the action text and the
                // permission to demand; how a denial is reported is decided there.
                EditSessionWriter.CheckPermission(authorizedUser, "open his personal session by pin", Brarovo.Data.Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN);
            }

            // This branch is independent of isOpeningSession, so it applies to both opening and
            // closing sessions of another user.
            if (user != authorizedUser)
            {
                // This is the only branch that can apply when closing, and only when the target is
                // not the authorized user.
                EditSessionWriter.CheckPermission(authorizedUser, "manage personal session of another user", Brarovo.Data.Permission.CAN_KICK_FROM_SESSION);
            }
        }

        /// <summary>
        /// Mirrors OpenPersonalSession without the role check, because closing takes no role. It
        /// returns whatever Services.Users.ClosePersonalSession reports.
        /// </summary>
        private static bool ClosePersonalSession(IUser authorizedUser, IUser user)
        {
            // As with opening, a null user means the authorized user's own session.
            user = user ?? authorizedUser;
            // False marks a close, so closing one's own session passes without a permission
            // demand.
            CheckPersonalSessionManagementPermission(user, false, authorizedUser);
            // The session is closed at the current local time taken at this call.
            return Services.Users.ClosePersonalSession(user, DateTime.Now, false);
        }
    }
}
