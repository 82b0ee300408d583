/*
 * Converts API kitchen order items into the server's kitchen DTOs, keeping only the items and
 * modifiers that count as kitchen entries. It also opens and closes employees' personal sessions.
 * GetKitchenOrderItems first builds lookup tables of the entities that the items reference, then
 * filters and rebuilds product items and compound items from those tables. Opening a session runs
 * the permission check, then the role check, then the open call. Closing a session runs only the
 * permission check before the close call.
 */
namespace IxteMex.Api.V8
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Reactive.Linq;

    using Brarovo.Data;
    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.CashServer.Services.Kitchen;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Data;
    using IxteMex.Api.Data;
    using IxteMex.Api.Data.Common;
    using IxteMex.Api.Data.Misc;
    using IxteMex.Api.Data.Nomenclature;
    using IxteMex.Api.Data.Orders.Documents;
    using IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using Brarovo.Comparers;
    using Brarovo.Data.Guests;
    using IxteMex.Api.Data.Loyalty;
    using IxteMex.Api.Exceptions2;
    using IxteMex.Api.Orders;
    using IxteMex.Api.V7;
    using IxteMex.Api.V8.Editors;
    using IxteMex.Common;

    using ApiAddon = IxteMex.Api.Addon;
    using ApiDataEvent = IxteMex.Api.Data.Events.Event;
    using ApiProduct = IxteMex.Api.Data.Nomenclature.Product;
    using ApiProductCategory = IxteMex.Api.Data.Nomenclature.ProductCategory;
    using ApiProductGroup = IxteMex.Api.Data.Nomenclature.ProductGroup;
    using ApiProductType = IxteMex.Api.Data.Nomenclature.ProductType;
    using FrontGroup = Brarovo.Data.Group;
    using FrontOrder = Brarovo.Data.Order;
    using FrontPaymentAddon = Brarovo.Data.PaymentAddon;
    using FrontPaymentType = Brarovo.Data.PaymentType;
    using FrontRefusalReason = Brarovo.Data.DeletionReason;
    using FrontTable = Brarovo.Data.Table;
    using FrontTax = Brarovo.Data.Tax;

    /// <summary>
    /// Класс реализует внутренний интерфейс API для работы нос сменами сотрудников и заказами.
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns all kept product items first and all kept compound items after them, so input
        /// order is preserved only within each kind. Every entity is looked up by id once, into a
        /// dictionary, before any filtering. The filters and constructors below then index those
        /// dictionaries instead of querying per reference.
        /// </summary>
        private static IReadOnlyCollection<IKitchenOrderCookingItemDto> GetKitchenOrderItems(IReadOnlyCollection<IxteMex.Api.Data.Kitchen.IKitchenOrderCookingItemDto> apiItems)
        {
            // OfType silently drops any input item that is neither a product item nor a compound
            // item, so such items never reach the result.
            var productItems = apiItems.OfType<IxteMex.Api.Data.Kitchen.KitchenOrderProductItemDto>().ToList();
            var compoundItems = apiItems.OfType<IxteMex.Api.Data.Kitchen.KitchenOrderCompoundItemDto>().ToList();

            // NOTE: Эту информацию можно запрашивать из методов GetProduct, GetProductSizes и т.д. При количестве в 
            //       тысячу элементов и более запрос будет долгим, так как каждый элемент запрашивается отдельно в БД.
            //       В следующей реализации можно будет вызывать GetProductsToDictionary и т.п., чтобы запрашивать
            //       все необходимые данные за один раз и работать с ними уже в оперативной памяти.
            var cookingPlaces = productItems
                .SelectMany(x => x.DescendantsAndSelf().Select(i => i.CookingPlaceId))
                .Concat(compoundItems.SelectMany(x => x.DescendantsAndSelf().Select(i => i.CookingPlaceId)))
                .Distinct(GuidComparer.Default)
                .ToDictionary(id => id, id => Services.ServerEntities.GetEntityById<IRestaurantSection>(id), GuidComparer.Default);
            // Ids are gathered from each item and all of its descendants. Distinct with
            // GuidComparer runs before ToDictionary, which would otherwise throw on a repeated id.
            // For example, two modifiers cooked at the same place type produce one entry.
            var cookingPlaceTypes = productItems
                .SelectMany(x => x.DescendantsAndSelf().Select(i => i.CookingPlaceTypeId))
                .Concat(compoundItems.SelectMany(x => x.DescendantsAndSelf().Select(i => i.CookingPlaceTypeId)))
                .Distinct(GuidComparer.Default)
                .ToDictionary(id => id, id => Services.ServerEntities.GetEntityById<ICookingPlaceType>(id), GuidComparer.Default);
            // Only top-level items are scanned here, because only their ProductSizeId is read
            // below. Items without a size are skipped and later get a null size. This dictionary
            // uses the default key comparer, not GuidComparer.
            var productSizes = productItems
                .Where(x => x.ProductSizeId.HasValue)
                .Select(x => x.ProductSizeId.Value)
                .Concat(compoundItems.Where(x => x.ProductSizeId.HasValue).Select(x => x.ProductSizeId.Value))
                .Distinct(GuidComparer.Default)
                .ToDictionary(id => id, id => Services.ServerEntities.GetEntityById<IProductSize>(id));
            // Every product id, including modifier product ids, is fetched as an IDish and stored
            // as IProduct. The kitchen DTO constructors take IProduct.
            var products = productItems
                .SelectMany(x => x.DescendantsAndSelf().Select(i => i.ProductId))
                .Concat(compoundItems.SelectMany(x => x.DescendantsAndSelf().Select(i => i.ProductId)))
                .Distinct(GuidComparer.Default).ToDictionary(id => id, id => (IProduct)Services.ServerEntities.GetEntityById<IDish>(id));
            // Modifier schemas belong only to compound items, so product items add no keys here.
            var modifiersSchemas = compoundItems
                .Select(x => x.ModifierSchemaId)
                .Distinct(GuidComparer.Default).ToDictionary(id => id, id => Services.ServerEntities.GetEntityById<IModifierSchema>(id));

            // A product item is kept if the item itself or any of its modifiers is a kitchen
            // entry. Its modifier list then keeps only the kitchen-entry modifiers. For example, a
            // dish at a non-kitchen place with one kitchen modifier and one bar modifier is kept
            // with a single modifier.
            var productCookingItems = productItems
                .Where(pi => Services.Kitchen.IsKitchenOrderEntry(products[pi.ProductId], cookingPlaces[pi.CookingPlaceId]) ||
                    pi.Modifiers.Any(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])))
                .Select(pi => (IKitchenOrderCookingItemDto)new KitchenOrderProductItemDto(pi.BaseOrderItemId, cookingPlaces[pi.CookingPlaceId],
                    cookingPlaceTypes[pi.CookingPlaceTypeId], pi.CookingTime, pi.PrintTime, pi.ServeGroupNumber, pi.OrderRank, pi.GuestName,
                    pi.Comment == null ? null : new KitchenOrderItemCommentDto(pi.Comment.Comment, pi.Comment.Deleted),
                    pi.ProductSizeId.HasValue ? productSizes[pi.ProductSizeId.Value] : null, products[pi.ProductId],
                    pi.ItemSaleEventId, pi.ItemCookingEventId, pi.Amount,
                    pi.Modifiers.Where(m => Services.Kitchen.IsKitchenOrderEntry(products[m.ProductId], cookingPlaces[m.CookingPlaceId]))
                        .Select(mi => new KitchenOrderModifierItemDto(mi.BaseOrderItemId, cookingPlaces[mi.CookingPlaceId],
                            cookingPlaceTypes[mi.CookingPlaceTypeId], mi.CookingTime, mi.IsSeparate, mi.OrderRank, mi.AmountIndependentOfParentAmount,
                            mi.IsHidden, products[mi.ProductId], mi.ItemSaleEventId, mi.ItemCookingEventId, mi.Amount)).ToList()));

            // A compound item is kept if any common modifier, any primary-component modifier, the
            // primary product, any secondary-component modifier, or the secondary product is a
            // kitchen entry. Both component products are checked against the compound item's own
            // cooking place. Each modifier list is filtered the same way as for product items.
            var compoundCookingItems = compoundItems
                .Where(ci =>
                {
                    // NOTE: Если родительский элемент для модификаторов не в списке элементов для кухни,
                    //       то и добавлять его к модификаторам нельзя, даже если сам модификатор на кухне, а все
                    //       родительские элементы нет (в случае, если использован фильтр).
                    var isParentItemForModifiers = ci.CommonModifiers.Any(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])) ||
                        ci.PrimaryComponent.Modifiers.Any(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId]));
                    // The comparison `== true` turns the null produced by `?.` into false when
                    // there is no secondary component. Because `&&` binds tighter than `||`, the
                    // secondary-product test runs only when SecondaryComponent is not null.
                    return isParentItemForModifiers ||
                        Services.Kitchen.IsKitchenOrderEntry(products[ci.PrimaryComponent.ProductId], cookingPlaces[ci.CookingPlaceId]) ||
                        ci.SecondaryComponent?.Modifiers.Any(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])) ==
                            true || ci.SecondaryComponent != null &&
                            Services.Kitchen.IsKitchenOrderEntry(products[ci.SecondaryComponent.ProductId], cookingPlaces[ci.CookingPlaceId]);
                }).Select(ci => (IKitchenOrderCookingItemDto)new KitchenOrderCompoundItemDto(ci.BaseOrderItemId, cookingPlaces[ci.CookingPlaceId],
                    cookingPlaceTypes[ci.CookingPlaceTypeId], ci.CookingTime, ci.PrintTime, ci.ServeGroupNumber, ci.OrderRank, ci.GuestName,
                    ci.Comment == null ? null : new KitchenOrderItemCommentDto(ci.Comment.Comment, ci.Comment.Deleted),
                    ci.ProductSizeId.HasValue ? productSizes[ci.ProductSizeId.Value] : null, modifiersSchemas[ci.ModifierSchemaId],
                    ci.CommonModifiers.Where(mi => Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])).Select(mi =>
                        new KitchenOrderModifierItemDto(mi.BaseOrderItemId, cookingPlaces[mi.CookingPlaceId], cookingPlaceTypes[mi.CookingPlaceTypeId],
                            mi.CookingTime, mi.IsSeparate, mi.OrderRank, mi.AmountIndependentOfParentAmount, mi.IsHidden, products[mi.ProductId],
                            mi.ItemSaleEventId, mi.ItemCookingEventId, mi.Amount)).ToList(),
                    new KitchenOrderCompoundItemComponentDto(ci.PrimaryComponent.BaseCompoundItemComponentId,
                        products[ci.PrimaryComponent.ProductId], ci.PrimaryComponent.ItemSaleEventId, ci.PrimaryComponent.ItemCookingEventId,
                        ci.PrimaryComponent.Amount, ci.PrimaryComponent.Modifiers.Where(mi =>
                            Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])).Select(mi =>
                                new KitchenOrderModifierItemDto(mi.BaseOrderItemId, cookingPlaces[mi.CookingPlaceId],
                                    cookingPlaceTypes[mi.CookingPlaceTypeId], mi.CookingTime, mi.IsSeparate, mi.OrderRank,
                                    mi.AmountIndependentOfParentAmount, mi.IsHidden, products[mi.ProductId], mi.ItemSaleEventId,
                                    mi.ItemCookingEventId, mi.Amount)).ToList()),
                    ci.SecondaryComponent == null ? null : new KitchenOrderCompoundItemComponentDto(ci.SecondaryComponent.BaseCompoundItemComponentId,
                        products[ci.SecondaryComponent.ProductId], ci.SecondaryComponent.ItemSaleEventId, ci.SecondaryComponent.ItemCookingEventId,
                        ci.SecondaryComponent.Amount, ci.SecondaryComponent.Modifiers.Where(mi =>
                            Services.Kitchen.IsKitchenOrderEntry(products[mi.ProductId], cookingPlaces[mi.CookingPlaceId])).Select(mi =>
                                new KitchenOrderModifierItemDto(mi.BaseOrderItemId, cookingPlaces[mi.CookingPlaceId],
                                    cookingPlaceTypes[mi.CookingPlaceTypeId], mi.CookingTime, mi.IsSeparate, mi.OrderRank,
                                    mi.AmountIndependentOfParentAmount, mi.IsHidden, products[mi.ProductId], mi.ItemSaleEventId,
                                    mi.ItemCookingEventId, mi.Amount)).ToList())));

            // Both queries are deferred, so the entity checks and DTO construction actually run
            // here, during ToList.
            return productCookingItems.Concat(compoundCookingItems).ToList();
        }

        /// <summary>
        /// Returns the result of Services.Users.OpenPersonalSession. The permission check comes
        /// first, so a caller without rights gets that error even when the role is invalid.
        /// </summary>
        private static bool OpenPersonalSession(IUser authorizedUser, IRole role, IUser user = null)
        {
            // A null user means the authorized user is opening their own session.
            user = user ?? authorizedUser;
            CheckPersonalSessionManagementPermission(user, true, authorizedUser);
            // One timestamp serves both the role-availability check and the session open, so the
            // role is validated for the same moment the session starts.
            var now = DateTime.Now;
            CheckSessionRole(user, now, role);
            return Services.Users.OpenPersonalSession(user, now, role);
        }

        /// <summary>
        /// Enforces a strict pairing on the role argument. When StrictScheduleCheck is off, the
        /// role must be null. When it is on, the role must be given and must be available to the
        /// user at the given time. Every violation throws an ArgumentException that names the role
        /// parameter.
        /// </summary>
        private static void CheckSessionRole(IUser user, DateTime now, IRole role)
        {
            // The salary settings singleton decides which of the two role rules applies.
            var salarySettings = Services.ServerEntities.GetSingleton<ISalarySettings>();
            if (!salarySettings.StrictScheduleCheck)
            {
                if (role != null)
                {
                    throw new ArgumentException(
                        "The restaurant doesn't use roles (UsePersonalRoles is false), therefore the role parameter must be null.", "role");
                }
                return;
            }
            if (role == null)
            {
                throw new ArgumentException(
                    "The restaurant uses roles (UsePersonalRoles is true), therefore the role must be specified", "role");
            }
            // The role must appear among the roles that GetAvailableRoles returns for this user at
            // this time.
            if (!user.GetAvailableRoles(now).Contains(role))
            {
                throw new ArgumentException($"The role {role.Name} ({role.Id}) isn't available for the user {user.Name} ({user.Id}).", "role");
            }
        }

        /// <summary>
        /// Handles three cases. Opening one's own session requires the PIN-open permission. Opening
        /// or closing another user's session requires the kick permission. Closing one's own
        /// session requires no permission here. The users are compared with `==` on interface
        /// types, which in C# means reference equality. So the same user passed as a different
        /// object instance counts as another user.
        /// </summary>
        private static void CheckPersonalSessionManagementPermission(IUser user, Boolean isOpeningSession, IUser authorizedUser)
        {
            if (user == authorizedUser && isOpeningSession)
            {
                EditSessionWriter.CheckPermission(authorizedUser, "open his personal session by pin", Permission.CAN_OPEN_PESONAL_SESSION_BY_PIN);
            }
            if (user != authorizedUser)
            {
                EditSessionWriter.CheckPermission(authorizedUser, "manage personal session of another user", Permission.CAN_KICK_FROM_SESSION);
            }
        }

        /// <summary>
        /// Closing passes isOpeningSession as false. This means a user closing their own session is
        /// not checked at all, while closing someone else's session still needs the kick
        /// permission.
        /// </summary>
        private static bool ClosePersonalSession(IUser authorizedUser, IUser user)
        {
            // As in OpenPersonalSession, a null user defaults to the authorized user.
            user = user ?? authorizedUser;
            CheckPersonalSessionManagementPermission(user, false, authorizedUser);
            // The close time is the local server time taken at the moment of the call.
            return Services.Users.ClosePersonalSession(user, DateTime.Now, false);
        }
    }
}
