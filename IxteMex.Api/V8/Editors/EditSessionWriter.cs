/*
 * Validates input and carries out shared order, customer, reserve and payment steps for a writer
 * that applies an edit session's recorded actions. Most members are static helpers. The string
 * checks all go through PrecheckStringPropertyConstraints, which throws
 * ArgumentOutOfRangeException for a blank value when one is required or for an over-length value.
 * The phone, name, card and address prechecks add format rules on top of it. Service failures such
 * as a duplicate discount or a vetoed payment are rethrown as EntityUsingException carrying an
 * entity id. The instance state is the session context, the session and a map from action numbers
 * to results, and CheckOrdersTypes reads orders already changed through the context's cached
 * entities.
 */
extern alias IxteMexApiV8;
using IDeliveryOrder = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrder;
using WriteoffType = Brarovo.CashServer.Services.Data.WriteoffType;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using JetBrains.Annotations;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Fiscalization;
using Brarovo.CashServer.Services.Data.BraratroCard;
using Brarovo.CashServer.Services.Data.Nomenclature;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.Data.Reserves;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Payments;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Payments;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using Brarovo.LicenseUsageLogger;

namespace IxteMex.Api.V8.Editors {
    internal sealed partial class EditSessionWriter : IDisposable {
        /// <summary>
        /// Shared session context; its cached entities supply the changed orders that
        /// CheckOrdersTypes inspects.
        /// </summary>
        private readonly SessionContext context;
        /// <summary>The session whose recorded actions this writer applies.</summary>
        private readonly EditSession session;
        /// <summary>
        /// Maps an action's number to the result entity recorded for that action.
        /// </summary>
        private readonly Dictionary<int, IActionResult> actionNumbersToCreatedApiEntities;
        /// <summary>
        /// Adds the discount through the discount service with the third argument set to true. Both
        /// duplicate-discount service exceptions become EntityUsingException keyed by the discount
        /// type id, with the order id in the message.
        /// </summary>
        internal static void AddDiscountItem(IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.Discounts.IDiscountItem discountItem) {
            try {
                Services.Discounts.AddOrderDiscountItem(order, discountItem, true);
            } catch (DiscountOrIncreaseAlreadyExistsException) {
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityUsingException(discountItem.Type.Id,
                    String.Format("Such discount or increase already in the order (Id = {0})", order.Id));
            } catch (ServiceFeeAlreadyExistsException) {
                // Same exception type as the plain duplicate case, so callers can tell the two
                // cases apart only by the message text.
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityUsingException(discountItem.Type.Id,
                    String.Format("Such discount or increase belongs to service fee which is already in the order (Id = {0})",
                        order.Id));
            }
        }

       /// <summary>
       /// Does nothing when the configuration allows several customers per order. Otherwise it
       /// removes every card discount, clears the applied price category and empties the customer
       /// id list.
       /// </summary>
       internal static void DeleteCustomersWithDiscountsIfRequired(
            IBaseOrderBuilder orderBuilder, IAuthData authData, SessionContext context = null) {
            if (Services.RmsConfig.CanBindMultipleCustomersToOrder.Value)
                return;
            // The card discounts are copied into an array first, so removing them does not change
            // the sequence being iterated.
            foreach (var discount in
                    orderBuilder.Discounts.Items
                    .Select(it => new { Discount = it, CardDiscount = it as ICardDiscountItem })
                    .Where(it => it.CardDiscount != null)
                    .Select(it => it.CardDiscount)
                    .ToArray()) {
                Services.Discounts.RemoveOrderDiscountItem(orderBuilder, discount, authData.User);
            }
            // The service is called only when a category is set; passing null clears it.
            if (orderBuilder.AppliedPriceCategory != null) {
                Services.Orders.AssignPriceCategory(orderBuilder, null);
            }

            orderBuilder.CustomerIds.Clear();
            // The context is optional; when one is given, this order's clients are also cleared
            // from its cached entities.
            context?.CachedEntities.ClearClientsFromOrderToUpdateInBraratroCard(orderBuilder);
        }

        /// <summary>
        /// Replaces the client's phones with Phone values built from each DTO's value and main
        /// flag.
        /// </summary>
        internal static void SetClientPhones(IEnumerable<PhoneDto> phones, ICustomerBuilder client) {
            client.SetPhones(phones.Select(p => new Phone(p.PhoneValue, p.IsMain)));
        }

        /// <summary>
        /// Stamps the modification time and user; when now is null, the local DateTime.Now is used.
        /// </summary>
        internal static void UpdateReserveModificationInfo(IReserveBuilder reserve, IUser user, DateTime? now = null) {
            reserve.Modified = now ?? DateTime.Now;
            reserve.ModifiedBy = user;
        }

        /// <summary>
        /// Maps the requested write-off option to a deletion method from the orders service.
        /// Explicit options ignore the removal type's flags, and both user-based methods use the
        /// current config group.
        /// </summary>
        internal static IOrderDeletionMethod CreateDeletionMethod(
            string comment, WriteoffOptions writeoffOptions, Brarovo.CashServer.Services.Data.IRemovalType removalType, IUser selectedUser, IUser defaultUser) {
            switch (writeoffOptions.WriteoffType) {
                // PreAuto derives the method from the removal type. No account means no write-off;
                // otherwise the Cafe flag is checked before the User flag. The User flag writes
                // off to defaultUser, and with neither flag selectedUser is used. Example: an
                // account with only the User flag set gives CreateUserDeletionMethod with
                // defaultUser.
                case WriteoffOptions.Type.PreAuto:
                    return removalType.Account == null ? 
                        Services.Orders.CreateNowriteoffDeletionMethod(removalType, comment) :
                        removalType.WriteoffType.HasFlag(WriteoffType.Cafe) ?
                            Services.Orders.CreateCafeDeletionMethod(removalType, comment) :
                            removalType.WriteoffType.HasFlag(WriteoffType.User) ? 
                                Services.Orders.CreateUserDeletionMethod(removalType, comment, Services.Config.Group.Current, defaultUser) :
                                Services.Orders.CreateUserDeletionMethod(removalType, comment, Services.Config.Group.Current, selectedUser);
                case WriteoffOptions.Type.NoWriteoff:
                    return Services.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
                case WriteoffOptions.Type.Cafe:
                    return Services.Orders.CreateCafeDeletionMethod(removalType, comment);
                case WriteoffOptions.Type.Current:
                    return Services.Orders.CreateUserDeletionMethod(
                        removalType, comment, Services.Config.Group.Current, defaultUser);
                // Current and User differ only in which user receives the write-off.
                case WriteoffOptions.Type.User:
                    return Services.Orders.CreateUserDeletionMethod(
                        removalType, comment, Services.Config.Group.Current, selectedUser);
                // An unlisted enum value throws InvalidEnumArgumentException carrying its raw
                // numeric value.
                default:
                    throw new InvalidEnumArgumentException("writeoffOptions", (int)writeoffOptions.WriteoffType,
                        typeof(WriteoffOptions.Type));
            }
        }
        
        /// <summary>
        /// Courier delivery takes the delivery restrictions default; self-service takes the
        /// delivery settings default.
        /// </summary>
        internal static TimeSpan GetDefaultDeliveryDuration(bool isDeliveryByCourier) {
            return isDeliveryByCourier
                ? Services.Config.DeliveryRestrictions.DefaultDeliveryDuration
                : Services.Config.DeliverySettings.DefaultSelfServiceDeliveryDuration;
        }

        /// <summary>
        /// Returns early when no handler is registered, so no notification call is made.
        /// </summary>
        internal static void NotifyBeforePaymentAdded(IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IPaymentItem payment) {
            if (!Services.ApiExtensions.Notifications.HasBeforePaymentAddedHandlers)
                return;
            
            var messages = Services.ApiExtensions.Notifications.OnBeforePaymentAdded(payment, order, null);
            // Any returned message vetoes the payment: all messages are joined with newlines into
            // an EntityUsingException keyed by the order id.
            if (messages.Count > 0) {
                var joinedMessages = messages.Join(Environment.NewLine);
                throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityUsingException(order.Id,
                    $"Cannot add payment of type {payment.BaseType.Name}. {joinedMessages}");
            }
        }

        /// <summary>
        /// A name is required, must not be blank and may be at most 60 characters.
        /// </summary>
        internal static void PrecheckClientName([CanBeNull] string name) {
            PrecheckStringPropertyConstraints(name, "name", true, 60);
        }

        /// <summary>
        /// A phone is required, must not be blank and may be at most 40 characters.
        /// </summary>
        internal static void PrecheckPhone([CanBeNull] string phone) {
            PrecheckStringPropertyConstraints(phone, "phone", true, 40);
        }

        /// <summary>
        /// The number is not required to be non-blank, only at most 60 characters long. It must
        /// then match CardUtils.AnySymbolsRegex, or InvalidOperationException is thrown.
        /// </summary>
        internal static void CheckCardNumber(string cardNumber) {
            PrecheckStringPropertyConstraints(cardNumber, "cardNumber", false, 60);
            if (!CardUtils.AnySymbolsRegex.IsMatch(cardNumber)) {
                throw new InvalidOperationException("The card's number has invalid format: " + cardNumber);
            }
        }

        /// <summary>
        /// Checks run in this order: no null entries, 1 to 100 items, no null PhoneValue, a main
        /// phone present, at most one main phone, and then each value's own string limits.
        /// </summary>
        internal static void PrecheckClientPhones(IReadOnlyCollection<PhoneDto> phones) {
            const int maxPhonesAmount = 100;
            CheckCollectionDoesNotContainNullItems(phones, "phones");
            if (phones.Count == 0) {
                throw new ArgumentOutOfRangeException("phones", "phones collection should contain at least one item.");
            }
            // Too many items raises ConstraintViolationException, while an empty collection raises
            // ArgumentOutOfRangeException.
            if (phones.Count > maxPhonesAmount) {
                throw new ConstraintViolationException(
                    "phones collection should contain at most {0} items.", maxPhonesAmount);
            }
            if (phones.Any(phone => phone.PhoneValue == null)) {
                throw new ArgumentException("collection contains item which PhoneValue property is null.", "phones");
            }
            if (phones.Any()) {
                if (phones.All(phone => !phone.IsMain)) {
                    throw new ArgumentException("phones does not contain a main phone");
                }
            }
            // Example: two phones that are both marked main pass the earlier check but fail here
            // with ArgumentOutOfRangeException.
            if (phones.Where(p => p.IsMain).AtLeast(2)) {
                throw new ArgumentOutOfRangeException("phones",
                    "phones collection can contain at most one main phone (Property IsMain = true)");
            }

            // Every value is already known to be non-null here, so this enforces the non-blank
            // rule and the 40-character limit.
            phones.ForEach(phone => PrecheckStringPropertyConstraints(phone.PhoneValue, "phone.PhoneValue", true, 40));
        }
        
        /// <summary>
        /// The class constraint allows null to be passed to Contains; the first null found fails
        /// the whole collection.
        /// </summary>
        internal static void CheckCollectionDoesNotContainNullItems<T>(IEnumerable<T> collection, string collectionName)
            where T : class {
            if (collection.Contains(null)) {
                throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain null values");
            }
        }
        
        /// <summary>
        /// A missing index passes; otherwise the index must lie in [0, addressesCount). Example:
        /// with 3 addresses, index 2 passes and 3 throws; with 0 addresses any index throws.
        /// </summary>
        internal static void CheckMainAddressIndexIsInAddressesRange(int? mainAddressIndex, int addressesCount) {
            if (mainAddressIndex.HasValue) {
                if (mainAddressIndex.Value < 0 || mainAddressIndex.Value >= addressesCount)
                    throw new ArgumentOutOfRangeException(
                        nameof(mainAddressIndex), mainAddressIndex,
                        $"Main address index doesn't correspond to addresses count ({addressesCount}).");
            }
        }
        
        /// <summary>
        /// A null address passes as no address. The DTO is modified, because an empty House becomes
        /// "-" before the checks run.
        /// </summary>
        internal static void PrecheckAddress([CanBeNull] AddressDto address) {
            if (address == null)
                return;

            var  settings = ServiceFactory.Instance.Config.CorporatedProps.AddressShowTypeSettings;
            // International mode applies only when the new format is on and the show type is CITY,
            // INTERNATIONAL or NOPOSTCODE.
            var useInternational = settings.UseNewFormat
                && settings.AddressShowType.In(Brarovo.Data.AddressShowType.CITY, Brarovo.Data.AddressShowType.INTERNATIONAL, Brarovo.Data.AddressShowType.NOPOSTCODE);

            // Because of this default, House always passes the required non-blank check in the
            // non-international branch.
            if (address.House.IsNullOrEmpty()) {
                address.House = "-";
            }
            var maxHouseLength = DeliveryAddressHelper.MaxHouseLength();
            
            Services.License.IsRegionalFeatureAllowed(Brarovo.Data.RegionalFeatureId.UAE_ADDRESSING_SYSTEM);
            
            // International mode accepts the street either as an id or as free text in Line1;
            // after that, Line1 and House are limited only by length.
            if (useInternational) {
                var nullOrEmpty = address.Line1.IsNullOrEmpty();
                var idValid = address.StreetId != Guid.Empty; 
        
                if (nullOrEmpty && !idValid) {
                    // It's all fine if address.StreetId == Guid.Empty and address.Line1 != null && address.Line1 != ""
                    // There is no "Street" field in International addressing model, therefore you need to set this "Street" via address.Line1
                    throw new ArgumentOutOfRangeException(nameof(address), @"address.Line1 is empty and address.StreetId has Guid.Empty. Fill one of these fields.");            
                }
                PrecheckStringPropertyConstraints(address.Line1, "address.Line1", false, 500);
                PrecheckStringPropertyConstraints(address.House, "address.House", false, maxHouseLength);
            } else {
                // Outside international mode a street id is mandatory and House must be non-blank.
                if (address.StreetId == Guid.Empty) {
                    throw new ArgumentOutOfRangeException(nameof(address), @"address.StreetId cannot be Guid.Empty.");
                }
                PrecheckStringPropertyConstraints(address.House, "address.House", true, maxHouseLength);
            }

            // The remaining fields are optional and only length-limited; the flat and house limits
            // come from DeliveryAddressHelper.
            PrecheckStringPropertyConstraints(address.Building, "address.Building", false, 10);
            PrecheckStringPropertyConstraints(address.Flat, "address.Flat", false, DeliveryAddressHelper.MaxFlatLength());
            PrecheckStringPropertyConstraints(address.Entrance, "address.Entrance", false, 10);
            PrecheckStringPropertyConstraints(address.Floor, "address.Floor", false, 10);
            PrecheckStringPropertyConstraints(address.Doorphone, "address.Doorphone", false, 10);
            PrecheckStringPropertyConstraints(address.Index, "address.Index", false, 10);
            PrecheckStringPropertyConstraints(address.ExternalCartographyId, "address.ExternalCartographyId", false, 100);
            PrecheckStringPropertyConstraints(address.AdditionalInfo, "address.AdditionalInfo", false, 500);
        }
        
        /// <summary>
        /// When checkForNullEmptyAndWhitespaces is false, null passes, because only non-null values
        /// have their length checked. Example: "  " with the flag false and maxLength 10 passes;
        /// with the flag true it throws.
        /// </summary>
        internal static void PrecheckStringPropertyConstraints(
            [CanBeNull] string parameterValue, [NotNull] string parameterName,
            bool checkForNullEmptyAndWhitespaces, int maxLength) {
            if (checkForNullEmptyAndWhitespaces) {
                if (parameterValue.IsNullOrWhiteSpace()) {
                    throw new ArgumentOutOfRangeException(parameterName + " cannot be null or empty or whitespace");
                }
            }
            if (parameterValue != null) {
                if (parameterValue.Length > maxLength) {
                    throw new ArgumentOutOfRangeException(String.Format("{0} length is {1}, but it cannot be greater than {2}",
                        parameterName, parameterValue.Length, maxLength));
                }
            }
        }

        /// <summary>
        /// Passes when a primary component exists. isPostCheck only changes the hint in the
        /// message; the exception thrown is the same.
        /// </summary>
        internal static void CheckPrimaryComponent(ICompoundOrderItemBuilder compoundItem, bool isPostCheck = false) {
            if (compoundItem.PrimaryComponent != null)
                return;

            string suggestion = isPostCheck
                ? "Primary component should have been added within the same session."
                : "Add a primary component first.";
            throw new ConstraintViolationException($@"Compound item “{compoundItem.ModifierSchema.Name}” ({compoundItem.Id}) doesn't have primary component. {suggestion}");
        }
        
        private void CheckOrdersTypes() {
            // This check only runs when the setting is NoRequirementAndAssignedAutomatically. Any other value returns at once
            // without checking changed orders.
            if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements != OrderTypeFillRequirements.NoRequirementAndAssignedAutomatically) {
                return;
            }

            // The check is also skipped when no non-deleted order type of the Common service type
            // exists.
            if (Services.ServerEntities.GetAllNotDeleted<IOrderType>().Where(it => it.OrderServiceType == OrderServiceTypes.Common).IsEmpty()) {
                return;
            }

            // Delivery orders are exempt; the first other changed order with no type raises
            // OrderWithoutTypeException.
            var orderWithoutOrderType = context.CachedEntities.ChangedOrders.Where(order => !(order is IDeliveryOrder))
                                               .FirstOrDefault(o => o.OrderType == null);
            if (orderWithoutOrderType != null) {
                throw new OrderWithoutTypeException(
                    String.Format(
                        $"Order #{orderWithoutOrderType.Number} ({orderWithoutOrderType.Id}) doesn't have order type, which is mandatory according to the settings. {nameof(IxteMexApiV8::IxteMex.Api.Editors.IEditSession.SetOrderType)} should have been called within the same edit session."));
            }
        }
        
        /// <summary>
        /// Delivery orders and orders that already have a type always pass. Otherwise this relies
        /// on the enum's ordering: it throws when the configured requirement compares less than or
        /// equal to the given one and a Common order type exists.
        /// </summary>
        public static void CheckOrderTypeFilledIfRequired(IBaseOrder order, OrderTypeFillRequirements requirements) {
            if (order is IDeliveryOrder || order.OrderType != null) {
                return;
            }

            if (Services.Config.CafeSetup.Instance.OrderTypeFillRequirements <= requirements
                && Services.ServerEntities.GetAllNotDeleted<IOrderType>().Any(it => it.OrderServiceType == OrderServiceTypes.Common)) {
                throw new OrderWithoutTypeException("Order type cannot be null.");
            }
        }
    }
}
