extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;

namespace IxteMex.Api.V7 {
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Creates a kitchen order from an API request and returns the id given by the kitchen
        /// service. This is allowed only on the main cash register. The order type and waiter are
        /// optional, but if an id is given it must resolve. The table is always required.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.KitchenOrdersAndPersonalSessions.cs
        private Guid CreateKitchenOrder(IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderDto apiKitchenOrder) {
            if (!Services.MainCash.IsMainCash)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.ConstraintViolationException("Kitchen order creating is supported for main cash only.");

            var orderType = apiKitchenOrder.OrderTypeId.HasValue
                ? Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(apiKitchenOrder.OrderTypeId.Value)
                : null;
            // A supplied order type id that does not resolve is rejected, rather than passed on as
            // a missing order type.
            if (apiKitchenOrder.OrderTypeId.HasValue && orderType == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(apiKitchenOrder.OrderTypeId.Value, typeof(IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType));

            var waiter = apiKitchenOrder.WaiterId.HasValue
                ? Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(apiKitchenOrder.WaiterId.Value)
                : null;
            if (apiKitchenOrder.WaiterId.HasValue && waiter == null)
                throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(apiKitchenOrder.WaiterId.Value, typeof(Brarovo.CashServer.Services.Data.IUser));

            // The table id is not nullable, so the table is always looked up and must exist.
            var table = Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(apiKitchenOrder.TableId)
                        ?? throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(apiKitchenOrder.TableId, typeof(Brarovo.CashServer.Services.Data.ITable));

            var kitchenOrderDto = new Brarovo.CashServer.Services.Kitchen.KitchenOrderDto(
                apiKitchenOrder.BaseOrderId,
                apiKitchenOrder.Number,
                orderType,
                table,
                waiter,
                apiKitchenOrder.OrderOpenTime,
                apiKitchenOrder.InitialGuestsCount,
                apiKitchenOrder.ActualGuestsCount,
                GetKitchenOrderItems(apiKitchenOrder.Items));
            return Services.Kitchen.CreateKitchenOrderFromApi(kitchenOrderDto);
        }
#endif

        /// <summary>
        /// Resolves every referenced entity up front, then converts API items into service items.
        /// Items and modifiers that do not belong in the kitchen are dropped. An empty input yields
        /// an empty list.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.KitchenOrdersAndPersonalSessions.cs
        private static IReadOnlyCollection<Brarovo.CashServer.Services.Kitchen.IKitchenOrderCookingItemDto> GetKitchenOrderItems(
            IReadOnlyCollection<IxteMexApiV7::IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemDto> apiItems) {
            // Items are split by concrete type. An item of any other type matches neither OfType
            // call, so it is silently left out of the kitchen order.
            var productItems = apiItems.OfType<IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderProductItemDto>().ToList();
            var compoundItems = apiItems.OfType<IxteMexApiV7::IxteMex.Api.Data.Kitchen.KitchenOrderCompoundItemDto>().ToList();

            // Every cooking place referenced anywhere in the order is collected and resolved once,
            // before any item is built. This covers items, common modifiers and the modifiers of
            // both components. As a result, an unknown id fails the whole request with
            // EntityNotFoundException before anything is sent. It also means the dictionary
            // lookups further down cannot miss. For example, three items at the same section plus
            // one modifier at another section give two lookups.
            var cookingPlaces = productItems.SelectMany(pi => new[] { pi.CookingPlaceId }
                    .Concat(pi.Modifiers.Select(mi => mi.CookingPlaceId)))
                .Concat(compoundItems.SelectMany(ci => new[] { ci.CookingPlaceId }
                    .Concat(ci.CommonModifiers.Select(mi => mi.CookingPlaceId))
                    .Concat(ci.PrimaryComponent.Modifiers.Select(mi => mi.CookingPlaceId))
                    .Concat(ci.SecondaryComponent == null ? Enumerable.Empty<Guid>() : ci.SecondaryComponent.Modifiers.Select(mi => mi.CookingPlaceId))))
                .Distinct(Brarovo.Framework.Common.GuidComparer.Default)
                .ToDictionary(
                    id => id,
                    id => Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(id) ?? throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(Brarovo.CashServer.Services.Data.IRestaurantSection)),
                    Brarovo.Framework.Common.GuidComparer.Default);

            var cookingPlaceTypes = productItems.SelectMany(pi => new[] { pi.CookingPlaceTypeId }
                    .Concat(pi.Modifiers.Select(mi => mi.CookingPlaceTypeId)))
                .Concat(compoundItems.SelectMany(ci => new[] { ci.CookingPlaceTypeId }
                    .Concat(ci.CommonModifiers.Select(mi => mi.CookingPlaceTypeId))
                    .Concat(ci.PrimaryComponent.Modifiers.Select(mi => mi.CookingPlaceTypeId))
                    .Concat(ci.SecondaryComponent == null ? Enumerable.Empty<Guid>() : ci.SecondaryComponent.Modifiers.Select(mi => mi.CookingPlaceTypeId))))
                .Distinct(Brarovo.Framework.Common.GuidComparer.Default)
                .ToDictionary(
                    id => id,
                    id => Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICookingPlaceType>(id) ?? throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(Brarovo.CashServer.Services.Data.ICookingPlaceType)),
                    Brarovo.Framework.Common.GuidComparer.Default);

            // Only items that specify a size contribute, so an order with no sized items yields an
            // empty dictionary. Items without a size get a null size below rather than a lookup.
            var productSizes = productItems.Where(pi => pi.ProductSizeId.HasValue).Select(pi => pi.ProductSizeId.Value)
                .Concat(compoundItems.Where(ci => ci.ProductSizeId.HasValue).Select(ci => ci.ProductSizeId.Value))
                .Distinct(Brarovo.Framework.Common.GuidComparer.Default)
                .ToDictionary(
                    id => id,
                    id => Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(id) ?? throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(Brarovo.CashServer.Services.Data.IProductSize)));

            // Products come from item products, the component products of compound items, and all
            // modifier products. A compound item's own product id is not collected; only its
            // components are. The lookups below index this dictionary for every product and
            // modifier, so each such id must appear here.
            var products = productItems.SelectMany(pi => new[] { pi.ProductId }
                    .Concat(pi.Modifiers.Select(mi => mi.ProductId)))
                .Concat(compoundItems.SelectMany(ci => new[] { ci.PrimaryComponent.ProductId }
                    .Concat(ci.SecondaryComponent == null ? Enumerable.Empty<Guid>() : new[] { ci.SecondaryComponent.ProductId })
                    .Concat(ci.CommonModifiers.Select(mi => mi.ProductId))
                    .Concat(ci.PrimaryComponent.Modifiers.Select(mi => mi.ProductId))
                    .Concat(ci.SecondaryComponent == null ? Enumerable.Empty<Guid>() : ci.SecondaryComponent.Modifiers.Select(mi => mi.ProductId))))
                .Distinct(Brarovo.Framework.Common.GuidComparer.Default)
                .ToDictionary(
                    id => id,
                    id => Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(id) ?? throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(Brarovo.CashServer.Services.Data.IProduct)));

            // Only compound items have a modifier schema, and each one must resolve. Product items
            // never index this dictionary.
            var modifiersSchemas = compoundItems.Select(ci => ci.ModifierSchemaId)
                .Distinct(Brarovo.Framework.Common.GuidComparer.Default)
                .ToDictionary(
                    id => id,
                    id => Services.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IModifierSchema>(id) ?? throw new IxteMexApiV7::IxteMex.Api.Exceptions.EntityNotFoundException(id, typeof(Brarovo.CashServer.Services.Data.IModifierSchema)));

            // A product item is sent when either the product itself or at least one of its
            // modifiers is a kitchen entry. An item whose own product is not a kitchen entry can
            // still be sent to carry its kitchen modifiers. Modifiers are filtered again below, so
            // only kitchen modifiers travel with the item.
            IEnumerable<Brarovo.CashServer.Services.Kitchen.KitchenOrderProductItemDto> productOrderItems = productItems
                .Where(pi => Services.Kitchen.IsKitchenOrderEntry(products[pi.ProductId], cookingPlaces[pi.CookingPlaceId])
                             || pi.Modifiers.Any(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])))
                .Select(pi => new Brarovo.CashServer.Services.Kitchen.KitchenOrderProductItemDto(
                    pi.BaseOrderItemId,
                    cookingPlaces[pi.CookingPlaceId],
                    cookingPlaceTypes[pi.CookingPlaceTypeId],
                    pi.CookingTime,
                    pi.PrintTime,
                    pi.ServeGroupNumber,
                    pi.OrderRank,
                    pi.GuestName,
                    pi.Comment == null ? null : new Brarovo.CashServer.Services.Kitchen.KitchenOrderItemCommentDto(pi.Comment.Comment, pi.Comment.Deleted),
                    pi.ProductSizeId.HasValue ? productSizes[pi.ProductSizeId.Value] : null,
                    products[pi.ProductId],
                    pi.ItemSaleEventId,
                    pi.ItemCookingEventId,
                    pi.Amount,
                    pi.Modifiers
                        .Where(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                        .Select(mi => new Brarovo.CashServer.Services.Kitchen.KitchenOrderModifierItemDto(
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
                            mi.Amount)).ToList()));

            // A compound item is sent when any part of it is a kitchen entry: a common modifier,
            // either component, or a modifier of either component. Both components are checked
            // against the compound item's own cooking place, because components carry no cooking
            // place of their own. The secondary-component checks are skipped when there is no
            // secondary component.
            IEnumerable<Brarovo.CashServer.Services.Kitchen.KitchenOrderCompoundItemDto> compoundOrderItems = compoundItems
                .Where(ci => ci.CommonModifiers.Any(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])) ||
                             Services.Kitchen.IsKitchenOrderEntry(products[ci.PrimaryComponent.ProductId], cookingPlaces[ci.CookingPlaceId]) ||
                             ci.PrimaryComponent.Modifiers.Any(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])) ||
                             ci.SecondaryComponent != null && (
                                 Services.Kitchen.IsKitchenOrderEntry(products[ci.SecondaryComponent.ProductId], cookingPlaces[ci.CookingPlaceId]) ||
                                 ci.SecondaryComponent.Modifiers.Any(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))))
                .Select(ci => new Brarovo.CashServer.Services.Kitchen.KitchenOrderCompoundItemDto(
                    ci.BaseOrderItemId,
                    cookingPlaces[ci.CookingPlaceId],
                    cookingPlaceTypes[ci.CookingPlaceTypeId],
                    ci.CookingTime,
                    ci.PrintTime,
                    ci.ServeGroupNumber,
                    ci.OrderRank,
                    ci.GuestName,
                    ci.Comment == null ? null : new Brarovo.CashServer.Services.Kitchen.KitchenOrderItemCommentDto(ci.Comment.Comment, ci.Comment.Deleted),
                    ci.ProductSizeId.HasValue ? productSizes[ci.ProductSizeId.Value] : null,
                    modifiersSchemas[ci.ModifierSchemaId],
                    ci.CommonModifiers
                        .Where(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                        .Select(mi => new Brarovo.CashServer.Services.Kitchen.KitchenOrderModifierItemDto(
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
                            mi.Amount)).ToList(),
                    new Brarovo.CashServer.Services.Kitchen.KitchenOrderCompoundItemComponentDto(
                        ci.PrimaryComponent.BaseCompoundItemComponentId,
                        products[ci.PrimaryComponent.ProductId],
                        ci.PrimaryComponent.ItemSaleEventId,
                        ci.PrimaryComponent.ItemCookingEventId,
                        ci.PrimaryComponent.Amount,
                        ci.PrimaryComponent.Modifiers
                            .Where(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                            .Select(mi => new Brarovo.CashServer.Services.Kitchen.KitchenOrderModifierItemDto(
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
                                mi.Amount)).ToList()),
                    ci.SecondaryComponent == null ? null : new Brarovo.CashServer.Services.Kitchen.KitchenOrderCompoundItemComponentDto(
                        ci.SecondaryComponent.BaseCompoundItemComponentId,
                        products[ci.SecondaryComponent.ProductId],
                        ci.SecondaryComponent.ItemSaleEventId,
                        ci.SecondaryComponent.ItemCookingEventId,
                        ci.SecondaryComponent.Amount,
                        ci.SecondaryComponent.Modifiers
                            .Where(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]))
                            .Select(mi => new Brarovo.CashServer.Services.Kitchen.KitchenOrderModifierItemDto(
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
                                mi.Amount)).ToList())));

            // Product items come first, then compound items, and the relative order within each
            // group is kept. ToList forces all the deferred filtering and mapping to run here.
            // This is also where a failed lookup or IsKitchenOrderEntry call would surface.
            return productOrderItems.Concat<Brarovo.CashServer.Services.Kitchen.IKitchenOrderCookingItemDto>(compoundOrderItems).ToList();
        }
#endif

        /// <summary>
        /// Opens a personal session for the given user, or for the authorized user when no user is
        /// given. Permissions are checked before the role, and both checks run before the session
        /// is opened. Either check throws on failure, so no session is opened.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.KitchenOrdersAndPersonalSessions.cs
        private static bool OpenPersonalSession(Brarovo.CashServer.Services.Data.IUser authorizedUser, Brarovo.CashServer.Services.Data.IRole role,
                                                Brarovo.CashServer.Services.Data.IUser user) {
            user = user ?? authorizedUser;
            CheckPersonalSessionManagementPermission(user, isOpeningSession: true, authorizedUser: authorizedUser);
            // A single timestamp is used for both the role availability check and the session
            // opening, so the two steps cannot disagree at a boundary.
            var now = DateTime.Now;
            CheckSessionRole(user, now, role);
            return Services.Users.OpenPersonalSession(user, now, role);
        }
#endif

        /// <summary>
        /// When the StrictScheduleCheck setting is off, the role must be null. When it is on, the
        /// role is required and must be one of the user's roles available at the given time.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.KitchenOrdersAndPersonalSessions.cs
        private static void CheckSessionRole(
            Brarovo.CashServer.Services.Data.IUser user, DateTime now, Brarovo.CashServer.Services.Data.IRole role)
        {
            if (!Services.ServerEntities.GetSingleton<Brarovo.CashServer.Services.Data.ISalarySettings>().StrictScheduleCheck)
            {
                if (role != null)
                    throw new ArgumentException(
                        $"The restaurant doesn't use roles ({nameof(Brarovo.CashServer.Services.Data.ISalarySettings.UsePersonalRoles)} is false), therefore the {nameof(role)} parameter must be null.", nameof(role));
                return;
            }
            if (role == null)
                throw new ArgumentException($"The restaurant uses roles ({nameof(Brarovo.CashServer.Services.Data.ISalarySettings.UsePersonalRoles)} is true), therefore the {nameof(role)} must be specified", nameof(role));

            if (!user.GetAvailableRoles(now).Contains(role))
                throw new ArgumentException($"The role {role.Name} ({role.Id}) isn't available for the user {user.Name} ({user.Id}).", nameof(role));
        }
#endif

        /// <summary>
        /// Opening your own session requires the permission to open a personal session by PIN.
        /// Acting on another user's session, whether opening or not, requires the permission to
        /// kick from a session. Closing your own session requires neither permission here.
        /// </summary>
#if REPEAT_OF_OperationServiceInternal
        // a repeat: the built copy stands in OperationServiceInternal.KitchenOrdersAndPersonalSessions.cs
        private static void CheckPersonalSessionManagementPermission(Brarovo.CashServer.Services.Data.IUser user, bool isOpeningSession, Brarovo.CashServer.Services.Data.IUser authorizedUser) {
            if (user == authorizedUser && isOpeningSession)
                Editors.EditSessionWriter.CheckPermission(authorizedUser, "open his personal session by pin", Brarovo.Data.Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN);
            // Users are compared by reference, so this relies on both users being the same
            // resolved instance.
            if (user != authorizedUser)
                Editors.EditSessionWriter.CheckPermission(authorizedUser, "manage personal session of another user", Brarovo.Data.Permission.CAN_KICK_FROM_SESSION);
        }
#endif
    }
}
