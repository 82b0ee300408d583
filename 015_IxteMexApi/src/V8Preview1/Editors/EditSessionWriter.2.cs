/*
 * Validation and setup helpers for the edit session writer. The static members build an order
 * deletion method from writeoff options, pick default delivery durations and precheck caller input
 * (names, phones, card numbers, addresses, string lengths) by throwing argument exceptions before
 * anything is written. The instance members check the orders and delivery orders changed in the
 * session, read through the shared `context` field's CachedEntities. They throw
 * ConstraintViolationException or OrderWithoutTypeException, or demand a permission, when a
 * session breaks a rule. Most string prechecks go through PrecheckStringPropertyConstraints, so
 * its null and length rules apply to all of them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Exceptions;
using WriteoffOptions = IxteMex.Api.Data.Orders.WriteoffOptions;

namespace IxteMex.Api.V8Preview1.Editors
{
    internal sealed partial class EditSessionWriter : IDisposable
    {
        /// <summary>
        /// Maps the requested writeoff type to one of three deletion methods: no writeoff, cafe, or
        /// user with the current group. Smart derives the choice from removalType. For example, a
        /// removal type with an account and only the User flag set gets a user method bound to
        /// defaultUser, not selectedUser.
        /// </summary>
        internal static IOrderDeletionMethod CreateDeletionMethod(
            string comment,
            WriteoffOptions writeoffOptions,
            IRemovalType removalType,
            IUser selectedUser,
            IUser defaultUser)
        {
            switch (writeoffOptions.WriteoffType)
            {
                case WriteoffOptions.Type.Smart:
                {
                    // With no account, Smart always chooses no writeoff, whatever writeoff flags
                    // the removal type carries.
                    if (removalType.Account == null)
                    {
                        return Services.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
                    }

                    // Cafe is tested before User, so a removal type with both flags is written off
                    // to the cafe.
                    if (removalType.WriteoffType.HasFlag(WriteoffType.Cafe))
                    {
                        return Services.Orders.CreateCafeDeletionMethod(removalType, comment);
                    }

                    if (removalType.WriteoffType.HasFlag(WriteoffType.User))
                    {
                        return Services.Orders.CreateUserDeletionMethod(
                            removalType,
                            comment,
                            Services.Config.Group.Current,
                            defaultUser);
                    }

                    // Reached when the removal type has an account but neither flag; the user
                    // deletion method is built with the caller-selected user, as for
                    // UserAndRestaurantGroup.
                    return Services.Orders.CreateUserDeletionMethod(
                        removalType,
                        comment,
                        Services.Config.Group.Current,
                        selectedUser);
                }

                case WriteoffOptions.Type.NoWriteoff:
                {
                    return Services.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
                }

                case WriteoffOptions.Type.Cafe:
                {
                    return Services.Orders.CreateCafeDeletionMethod(removalType, comment);
                }

                case WriteoffOptions.Type.User:
                {
                    return Services.Orders.CreateUserDeletionMethod(
                        removalType,
                        comment,
                        Services.Config.Group.Current,
                        defaultUser);
                }

                case WriteoffOptions.Type.UserAndRestaurantGroup:
                {
                    return Services.Orders.CreateUserDeletionMethod(
                        removalType,
                        comment,
                        Services.Config.Group.Current,
                        selectedUser);
                }

                // An undefined enum value is reported with its numeric value and the enum type.
                default:
                {
                    throw new InvalidEnumArgumentException(
                        "writeoffOptions",
                        (int)writeoffOptions.WriteoffType,
                        typeof(WriteoffOptions.Type));
                }
            }
        }

        /// <summary>
        /// Courier deliveries and self-service deliveries read their default durations from
        /// different config sections (restrictions and settings).
        /// </summary>
        internal static TimeSpan GetDefaultDeliveryDuration(bool isDeliveryByCourier)
        {
            return isDeliveryByCourier
                ? Services.Config.DeliveryRestrictions.DefaultDeliveryDuration
                : Services.Config.DeliverySettings.DefaultSelfServiceDeliveryDuration;
        }

        /// <summary>
        /// The client name is required and may not be blank; it may be at most 60 characters.
        /// </summary>
        internal static void PrecheckClientName(string name)
        {
            PrecheckStringPropertyConstraints(name, "name", true, 60);
        }

        internal static void PrecheckPhone(string phone)
        {
            PrecheckStringPropertyConstraints(phone, "phone", true, 40);
        }

        /// <summary>
        /// Unlike the name and phone, the card number is not checked for blank values. It is
        /// limited to 60 characters and must then match CardUtils.AnySymbolsRegex, or an
        /// InvalidOperationException carrying the value is thrown.
        /// </summary>
        internal static void CheckCardNumber(string cardNumber)
        {
            PrecheckStringPropertyConstraints(
                cardNumber,
                "cardNumber",
                false,
                60);

            if (!CardUtils.AnySymbolsRegex.IsMatch(cardNumber))
            {
                throw new InvalidOperationException("The card's number has invalid format: " + cardNumber);
            }
        }

        /// <summary>
        /// Checks run in order: no null items, at least one item, no null PhoneValue, a main phone
        /// present, at most one main phone, then each value non-blank and at most 40 characters.
        /// The first failing rule decides which exception is thrown.
        /// </summary>
        internal static void PrecheckClientPhones(IReadOnlyCollection<PhoneDto> phones)
        {
            CheckCollectionDoesNotContainNullItems(phones, "phones");
            if (phones.Count == 0)
            {
                throw new ArgumentOutOfRangeException("phones", "phones collection should contain at least one item");
            }

            if (phones.Any(phone => phone.PhoneValue == null))
            {
                throw new ArgumentException("collection contains item which PhoneValue property is null.", "phones");
            }

            if (phones.Any() && phones.All(phone => !phone.IsMain))
            {
                throw new ArgumentException("phones does not contain a main phone");
            }

            // Two or more phones flagged IsMain are rejected, so together with the check above
            // exactly one main phone is required.
            if (phones.Where(p => p.IsMain).AtLeast(2))
            {
                throw new ArgumentOutOfRangeException(
                    "phones",
                    "phones collection can contain at most one main phone (Property IsMain = true)");
            }

            phones.ForEach(phone => PrecheckStringPropertyConstraints(
                phone.PhoneValue,
                "phone.PhoneValue",
                true,
                40));
        }

        /// <summary>
        /// Contains(null) uses the default equality, so any null reference item triggers the
        /// exception, which carries the collection name.
        /// </summary>
        internal static void CheckCollectionDoesNotContainNullItems<T>(IEnumerable<T> collection, string collectionName) where T : class
        {
            if (collection.Contains(null))
            {
                throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain null values");
            }
        }

        /// <summary>
        /// A null index means no main address was chosen and passes. Otherwise it must lie in
        /// 0..addressesCount-1. For example, with 3 addresses index 3 throws, and with 0 addresses
        /// every non-null index throws.
        /// </summary>
        internal static void CheckMainAddressIndexIsInAddressesRange(int? mainAddressIndex, int addressesCount)
        {
            if (mainAddressIndex != null)
            {
                if (mainAddressIndex.Value < 0 || mainAddressIndex.Value >= addressesCount)
                {
                    throw new ArgumentOutOfRangeException(
                        "mainAddressIndex",
                        mainAddressIndex,
                        string.Format("Main address index doesn't correspond to addresses count ({0}).", addressesCount));
                }
            }
        }

        /// <summary>
        /// A null address is allowed and skips every check; a non-null one must name a street,
        /// because an empty StreetId is rejected.
        /// </summary>
        internal static void PrecheckAddress(AddressDto address)
        {
            if (address == null)
                return;

            if (address.StreetId == Guid.Empty)
            {
                throw new ArgumentOutOfRangeException("address", "address.StreetId cannot be Guid.Empty.");
            }

            // The regional addressing feature widens House from 10 to 500 characters and Flat from
            // 10 to 100. House is the only address part that must be non-blank.
            var isOapFeatureEnabled = Services.License.IsRegionalFeatureAllowed(RegionalFeatureId.UAE_ADDRESSING_SYSTEM);

            PrecheckStringPropertyConstraints(
                address.House, "address.House", true, isOapFeatureEnabled ? 500 : 10);
            PrecheckStringPropertyConstraints(
                address.Building, "address.Building", false, 10);
            PrecheckStringPropertyConstraints(
                address.Flat, "address.Flat", false, isOapFeatureEnabled ? 100 : 10);
            PrecheckStringPropertyConstraints(
                address.Entrance, "address.Entrance", false, 10);
            PrecheckStringPropertyConstraints(
                address.Floor, "address.Floor", false, 10);
            PrecheckStringPropertyConstraints(
                address.Doorphone, "address.Doorphone", false, 10);
            PrecheckStringPropertyConstraints(
                address.Index, "address.Index", false, 10);
            PrecheckStringPropertyConstraints(
                address.ExternalCartographyId, "address.ExternalCartographyId", false, 100);
            PrecheckStringPropertyConstraints(
                address.AdditionalInfo, "address.AdditionalInfo", false, 500);
        }

        /// <summary>
        /// When checkForNullEmptyAndWhitespaces is false, null passes both checks and empty or
        /// whitespace values only face the length limit. Length is counted in string characters.
        /// For example, "ABCDEFGHIJK" (11) with maxLength 10 throws and reports "length is 11".
        /// </summary>
        internal static void PrecheckStringPropertyConstraints(
            string parameterValue,
            string parameterName,
            bool checkForNullEmptyAndWhitespaces,
            int maxLength)
        {
            if (checkForNullEmptyAndWhitespaces && parameterValue.IsNullOrWhiteSpace())
            {
                throw new ArgumentOutOfRangeException(parameterName + " cannot be null or empty or whitespace");
            }

            if (parameterValue != null && parameterValue.Length > maxLength)
            {
                throw new ArgumentOutOfRangeException(
                    string.Format(
                        "{0} length is {1}, but it cannot be greater than {2}",
                        parameterName,
                        parameterValue.Length,
                        maxLength));
            }
        }

        /// <summary>
        /// Passes only when the compound item already has a primary component. isPostCheck just
        /// switches the hint between "add one first" and "should have been added in this session".
        /// </summary>
        internal static void CheckPrimaryComponent(ICompoundOrderItemBuilder compoundItem, bool isPostCheck = false)
        {
            if (compoundItem.PrimaryComponent != null)
            {
                return;
            }

            string hintText = isPostCheck ? "Primary component should have been added within the same session." : "Add a primary component first.";
            string exceptionText = string.Format(
                "Compound item “{0}” ({1}) doesn't have primary component. {2}",                
                compoundItem.ModifierSchema.Name,
                compoundItem.Id,
                hintText);

            throw new ConstraintViolationException(exceptionText);
        }

        /// <summary>
        /// The check returns early unless the configured fill requirement is DoNothing and at least
        /// one non-deleted dine-in order type exists. Only then must every changed non-delivery
        /// order carry an order type.
        /// </summary>
        private void CheckOrdersTypes()
        {
            if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements != OrderTypeFillRequirements.DoNothing ||
                Services.ServerEntities.GetAllNotDeleted<IOrderType>(
                    orderType => orderType.OrderServiceType == OrderServiceTypes.DineIn).IsEmpty())
            {
                return;
            }

            // FirstOrDefault means only the first untyped order is reported, even if several lack
            // a type.
            var wrongOrder = context.CachedEntities.ChangedOrders
                .Where(order => !(order is IDeliveryOrderBuilder))
                .FirstOrDefault(o => o.OrderType == null);

            if (wrongOrder != null)
            {
                throw new OrderWithoutTypeException(wrongOrder.Id, string.Format(
                    "Order #{0} ({1}) doesn't have order type, which is mandatory according to the settings. {2} should have been called within the same edit session.",
                    wrongOrder.Number,
                    wrongOrder.Id,
                    nameof(ISetOrderType.SetOrderType)));
            }
        }

        /// <summary>
        /// Deliveries and orders that already have a type always pass. Otherwise the check compares
        /// the enum values as integers. It is skipped when the configured requirement is
        /// numerically greater than the passed one, or when no non-deleted dine-in order type
        /// exists. Otherwise a null type throws.
        /// </summary>
        public static void CheckOrderTypeFilledIfRequired(IBaseOrderBuilder order, OrderTypeFillRequirements requirements)
        {
            if (order is IDeliveryOrderBuilder || order.OrderType != null)
            {
                return;
            }

            if ((int)Services.Config.CafeSetup.Instance.OrderTypeFillRequirements > (int)requirements ||
                Services.ServerEntities.GetAllNotDeleted<IOrderType>().All(
                    orderType => orderType.OrderServiceType != OrderServiceTypes.DineIn))
            {
                return;
            }

            throw new OrderWithoutTypeException(order.Id, "Order type cannot be null.");
        }

        /// <summary>
        /// Requires OPEN_MULTIPLE_ORDERS_ON_TABLE only when the session puts an order on a table
        /// that another active order also uses. Only orders with no reserve, or with a waiter,
        /// count on either side, and stored orders that are written off, closed or deliveries are
        /// ignored.
        /// </summary>
        private void CheckMultipleOrdersOnTable()
        {
            var ordersList = context.CachedEntities.ChangedOrders
                .Where(order => order.ReserveId == Guid.Empty || order.Waiter != null)
                .ToList();
            // With no relevant changed orders there is nothing new to check, so the database query
            // below is avoided.
            if(ordersList.IsEmpty())
            {
                return;
            }

            var serviceOrders = Services.Orders.GetAllNotDeletedOrders()
                .Where(
                    order =>
                        order.Status.NotIn(OrderStatus.WrittenOff, OrderStatus.Closed) &&
                        !(order is IDeliveryOrder) &&
                        (order.ReserveId == Guid.Empty || order.Waiter != null))
                .ToList();

            // The left join by Id pairs each changed order with its stored version. A table counts
            // as newly occupied if the order is new, or if the stored version did not hold it
            // already. This lets orders that only keep their tables pass untouched.
            var newOccupiedTables = ordersList
                .LeftOuterJoin(serviceOrders, order => order.Id, order => order.Id)
                .SelectMany(
                    pair =>
                        pair.Second.IsEmpty
                            ? pair.First.Tables
                            : pair.First.Tables.Except(pair.Second.Value.Tables))
                .ToHashSet();

            if (newOccupiedTables.IsEmpty())
            {
                return;
            }

            // The full outer join merges changed and stored orders, preferring the changed version
            // when both exist. Each table is paired with its order id, only the newly occupied
            // tables are kept, and orders per table are counted. For example, changed order A
            // moving onto T5 while stored order B sits there gives T5 a count of 2.
            var allOccupiedTables = ordersList
                .FullOuterJoin(serviceOrders, order => order.Id, order => order.Id)
                .Select(pair => pair.First.HasValue
                    ? new {OrderId = pair.First.Value.Id, Tables = pair.First.Value.Tables}
                    : new {OrderId = pair.Second.Value.Id, Tables = pair.Second.Value.Tables})
                .SelectMany(order => order.Tables.Select(table => table.MakePair(order.OrderId)))
                .Where(pair => newOccupiedTables.Contains(pair.First))
                .GroupBy(
                    pair => pair.First,
                    pair => pair.Second,
                    (table, ordersId) => ordersId.Count()).ToList();

            if (allOccupiedTables.Any(ordersOnTable => ordersOnTable > 1))
            {
                CheckPermission(
                    context.User,
                    "Access denied. User must have {0} permission to open multiple orders on table",
                    Permission.OPEN_MULTIPLE_ORDERS_ON_TABLE);
            }
        }

        /// <summary>
        /// Regular and delivery orders changed in the session must both pass the guest rules.
        /// </summary>
        private void CheckOrdersHaveGuests()
        {
            context.CachedEntities.ChangedOrders
                .Concat(context.CachedEntities.ChangedDeliveryOrders)
                .ForEach(CheckOrderHasGuests);
        }

        /// <summary>
        /// Each order needs at least one guest, and the estimated count may not be below the number
        /// added. For example, InitialGuestsAmount 2 with 3 guests throws.
        /// </summary>
        private static void CheckOrderHasGuests(IBaseOrderBuilder order)
        {
            if (order.Guests.Count == 0)
            {
                throw new ConstraintViolationException(string.Format(
                    "Order #{0} ({1}) doesn't have guests. Each order must contain at least one guest, which should be added within the same edit session.",
                    order.Number,
                    order.Id));
            }

            if (order.InitialGuestsAmount < order.Guests.Count)
            {
                throw new ConstraintViolationException(
                    "Estimated guests count {0} is less than added guests count {1}.",
                    order.InitialGuestsAmount,
                    order.Guests.Count);
            }
        }

        private void CheckDeliveriesStatusAndTimeConstraints()
        {
            context.CachedEntities.ChangedDeliveryOrders.ForEach(CheckDeliveryStatusAndTimeConstraints);
        }

        /// <summary>
        /// Cancelled deliveries skip all time checks. For the others, ConfirmTime must be set
        /// exactly when the status is not Unconfirmed, and ActualTime exactly when the status is
        /// Ready or later. This relies on the numeric order of DeliveryStatus values.
        /// </summary>
        private static void CheckDeliveryStatusAndTimeConstraints(IDeliveryOrderBuilder deliveryOrder)
        {
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException("deliveryOrder");
            }

            if (deliveryOrder.Delivery.Status == DeliveryStatus.Cancelled)
            {
                return;
            }

            if (deliveryOrder.Delivery.Status != DeliveryStatus.Unconfirmed)
            {
                if (deliveryOrder.Delivery.ConfirmTime == null)
                {
                    throw new ConstraintViolationException(
                        "Confirm time should be specified for confirmed delivery {0}.",
                        deliveryOrder.Id);
                }
            }

            if (deliveryOrder.Delivery.Status == DeliveryStatus.Unconfirmed)
            {
                if (deliveryOrder.Delivery.ConfirmTime != null)
                {
                    throw new ConstraintViolationException(
                        "Confirm time should not be specified for unconfirmed delivery {0}.",
                        deliveryOrder.Id);
                }
            }

            // The comparison uses enum order, so every status after Ready in the enum also
            // requires an actual delivery time.
            if (deliveryOrder.Delivery.Status >= DeliveryStatus.Ready)
            {
                if (deliveryOrder.Delivery.ActualTime == null)
                {
                    throw new ConstraintViolationException(
                        "Actual deliver time should be specified for delivered delivery {0}.",
                        deliveryOrder.Id);
                }
            }

            if (deliveryOrder.Delivery.Status < DeliveryStatus.Ready)
            {
                if (deliveryOrder.Delivery.ActualTime != null)
                {
                    throw new ConstraintViolationException(
                        "Actual deliver time should not be specified for not delivered delivery {0}.",
                        deliveryOrder.Id);
                }
            }
        }

        private void CheckDeliveriesPropertyAndOrderTypes()
        {
            context.CachedEntities.ChangedDeliveryOrders.ForEach(this.CheckDeliveryPropertyAndOrderType);
        }

        /// <summary>
        /// Every changed delivery needs an order type. Courier deliveries need an address, and
        /// self-service deliveries may have neither an address nor a courier. Deliveries of any
        /// type must contain at least one item.
        /// </summary>
        private void CheckDeliveryPropertyAndOrderType(IDeliveryOrderBuilder deliveryOrder)
        {
            if (deliveryOrder == null)
            {
                throw new ArgumentNullException("deliveryOrder");
            }

            var orderType = deliveryOrder.OrderType;
            if (orderType == null)
            {
                throw new ConstraintViolationException("Delivery ({0}) must have order type.", deliveryOrder.Id);
            }

            if (orderType.OrderServiceType == OrderServiceTypes.DeliveryByCourier && deliveryOrder.Delivery.Address == null)
            {
                throw new ConstraintViolationException("Delivery by courier ({0}) must have address.", deliveryOrder.Id);
            }

            if (orderType.OrderServiceType == OrderServiceTypes.SelfService)
            {
                if (deliveryOrder.Delivery.Address != null)
                {
                    throw new ConstraintViolationException("Self service delivery ({0}) must not have address.", deliveryOrder.Id);
                }

                if (deliveryOrder.Delivery.Courier != null)
                {
                    throw new ConstraintViolationException("Self service delivery ({0}) must not have courier.", deliveryOrder.Id);
                }
            }
            
            // The items check runs after the type and address checks, so a delivery failing those
            // is reported for them rather than for being empty.
            if (deliveryOrder.Items.IsEmpty())
            {
                throw new ConstraintViolationException(string.Format(
                    "Delivery #{0} ({1}) doesn't have items. Add some product, because empty deliveries don't make sense.",
                    deliveryOrder.Number,
                    deliveryOrder.Id));
            }
        }
    }
}
