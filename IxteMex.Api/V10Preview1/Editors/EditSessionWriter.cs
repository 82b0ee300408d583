/*
 * Static helpers that an API edit session uses to change orders, clients, reserves and deliveries
 * on the cash server, and to precheck incoming data before RMS entities are built from it. Most of
 * them reach server services through the shared ServiceFactory instance and turn service-level
 * failures into API exceptions such as EntityUsingException and ConstraintViolationException. The
 * precheck helpers validate DTOs and also normalize them in place: phone values are stripped of
 * extra characters, address strings are trimmed and defaults filled in, and then each string goes
 * through PrecheckStringPropertyConstraints. CreateModifier matches a requested modifier against a
 * cooking item's fixed bindings, scales and stop-list-checks its amount, and wraps it in an
 * ActionResult.
 */
extern alias IxteMexApiV10Preview1;
namespace IxteMex.Api.V10Preview1.Editors
{
	using IxteMexApiV10Preview1::IxteMex.Api;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Discounts;
    using Brarovo.CashServer.Services.Data.Orders;
    using Brarovo.CashServer.Services.EntityBuilders;
    using Brarovo.CashServer.Services.EntityBuilders.Common;
    using Brarovo.CashServer.Services.EntityBuilders.Orders;
    using Brarovo.CashServer.Services.EntityBuilders.Reserves;
    using Brarovo.CashServer.Services.Exceptions;
    using Brarovo.CashServer.Services.Extensions;
    using Brarovo.CashServer.Services.Helpers;
    using Brarovo.Data;
    using Brarovo.Framework.Attributes.OperationContracts;
    using Brarovo.Framework.Common;
    using Brarovo.Framework.Common.Collections;
    using Brarovo.Framework.Data;

    using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
    using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
    using IxteMex.Api.Data.Deliveries;
    using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;

    using WriteoffOptions = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.WriteoffOptions;
    using AddressDto = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.AddressDto;

    internal sealed partial class EditSessionWriter : IDisposable
    {
        #region Fields
        /// <summary>
        /// Per-session state; the static helpers below take a SessionContext argument instead of
        /// reading this field.
        /// </summary>
        private readonly SessionContext context;
        private readonly EditSession session;

        /// <summary>
        /// Initialized once from ServiceFactory.Instance, so it is the same factory that
        /// CreateDeletionMethod reads directly.
        /// </summary>
        private static IServiceFactory Services { get; } = ServiceFactory.Instance;
        #endregion

        #region Fields
        /// <summary>
        /// Keyed by action number; holds the result produced for that action within this writer.
        /// </summary>
        private readonly Dictionary<int, IActionResult> actionNumbersToCreatedApiEntities = new Dictionary<int, IActionResult>();
        #endregion

        #region Order member methods
        /// <summary>
        /// Only the two duplicate-related service exceptions are translated; any other exception
        /// from the service call propagates unchanged.
        /// </summary>
        internal static void AddDiscountItem(IBaseOrderBuilder order, IDiscountItem discountItem)
        {
            try
            {
                Services.Discounts.AddOrderDiscountItem(order, discountItem, true);
            }
            catch (DiscountOrIncreaseAlreadyExistsException)
            {
                // The discount type id is reported, so the API caller can see which discount
                // conflicted, while the message names the order.
                throw new EntityUsingException(discountItem.Type.Id, $"Such discount or increase already in the order (Id = {order.Id})");
            }
            catch (ServiceFeeAlreadyExistsException)
            {
                throw new EntityUsingException(discountItem.Type.Id, $"Such discount or increase belongs to service fee which is already in the "
                    + $"order (Id = {order.Id})");
            }
        }

        /// <summary>
        /// Needed when the configuration allows only one customer per order: customer-bound
        /// discounts, the price category and the customer list are all cleared together.
        /// </summary>
        internal static void DeleteCustomersWithDiscountsIfRequired(IBaseOrderBuilder orderBuilder, IAuthData authData, SessionContext context = null)
        {
            // With multiple customers allowed, nothing is removed and the order is left as it is.
            if (Services.RmsConfig.CanBindMultipleCustomersToOrder.Value)
            {
                return;
            }
            // ToArray takes a snapshot of the card discounts first, so removing items does not
            // change the sequence while it is being enumerated.
            foreach (var discountId in orderBuilder.Discounts.Items.Select(d => d as ICardDiscountItem).Where(d => d != null).ToArray())
            {
                Services.Discounts.RemoveOrderDiscountItem(orderBuilder, discountId, authData.User);
            }
            // The service call is made only when a price category is actually applied.
            if (orderBuilder.AppliedPriceCategory != null)
            {
                Services.Orders.AssignPriceCategory(orderBuilder, null);
            }
            orderBuilder.CustomerIds.Clear();
            // The cache is cleared only when a context is passed; callers without a session
            // context skip this step.
            context?.CachedEntities.ClearClientsFromOrderToUpdateInBraratroCard(orderBuilder);
        }
        #endregion

        #region Client member methods
        internal static void SetClientPhones(IEnumerable<PhoneDto> phones, ICustomerBuilder client)
        {
            // Replaces the client's phones with new Phone values built from the DTOs;
            // PrecheckClientPhones normalizes PhoneValue in place, so when it runs first the
            // normalized strings are what get stored.
            client.SetPhones(phones.Select(p => new Phone(p.PhoneValue, p.IsMain, null)));
        }
        #endregion

        #region Reserve methods
        /// <summary>
        /// Passing now lets a caller stamp several reserves with one timestamp; when it is null the
        /// local current time is used.
        /// </summary>
        internal static void UpdateReserveModificationInfo(IReserveBuilder reserve, IUser user, DateTime? now = null)
        {
            reserve.Modified = now ?? DateTime.Now;
            reserve.ModifiedBy = user;
        }
        #endregion

        #region Order write offs
        /// <summary>
        /// Picks the write-off strategy from the caller's options; the Default option lets the
        /// removal type's own settings decide.
        /// </summary>
        internal static IOrderDeletionMethod CreateDeletionMethod(string comment, WriteoffOptions writeoffOptions, IRemovalType removalType, IUser selectedUser, IUser defaultUser)
        {
            switch (writeoffOptions.WriteoffType)
            {
                case WriteoffOptions.Type.Default:
                    // A removal type without an account means no write-off at all, whatever its
                    // write-off flags say.
                    if (removalType.Account == null)
                    {
                        return ServiceFactory.Instance.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
                    }
                    // The flags are checked in this order, so a removal type carrying both Cafe
                    // and User is written off as Cafe.
                    if (removalType.WriteoffType.HasFlag(WriteoffType.Cafe))
                    {
                        return ServiceFactory.Instance.Orders.CreateCafeDeletionMethod(removalType, comment);
                    }
                    // A User write-off in default mode charges defaultUser; with neither flag set
                    // it falls to the selected user below.
                    if (removalType.WriteoffType.HasFlag(WriteoffType.User))
                    {
                        return ServiceFactory.Instance.Orders.CreateUserDeletionMethod(removalType, comment, ServiceFactory.Instance.Config.Group.Current, defaultUser);
                    }
                    return ServiceFactory.Instance.Orders.CreateUserDeletionMethod(removalType, comment, ServiceFactory.Instance.Config.Group.Current, selectedUser);
                case WriteoffOptions.Type.NoWriteoff:
                    return ServiceFactory.Instance.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
                case WriteoffOptions.Type.AsEmployee:
                    return ServiceFactory.Instance.Orders.CreateCafeDeletionMethod(removalType, comment);
                case WriteoffOptions.Type.AsExternalPerson:
                    return ServiceFactory.Instance.Orders.CreateUserDeletionMethod(removalType, comment, ServiceFactory.Instance.Config.Group.Current, defaultUser);
                case WriteoffOptions.Type.SelectedEmployee:
                    return ServiceFactory.Instance.Orders.CreateUserDeletionMethod(removalType, comment, ServiceFactory.Instance.Config.Group.Current, selectedUser);
                default:
                    // Any value outside the five known options fails here instead of silently
                    // choosing a method.
                    throw new InvalidEnumArgumentException(nameof(writeoffOptions), (int)writeoffOptions.WriteoffType, typeof(WriteoffOptions.Type));
            }
        }
        #endregion

        #region Order delivery methods
        /// <summary>
        /// Courier deliveries take their default duration from delivery restrictions, self-service
        /// (pickup) ones from delivery settings.
        /// </summary>
        internal static TimeSpan GetDefaultDeliveryDuration(bool isDeliveryByCourier)
        {
            return
                isDeliveryByCourier
                    ? Services.Config.DeliveryRestrictions.DefaultDeliveryDuration
                    : Services.Config.DeliverySettings.DefaultSelfServiceDeliveryDuration;
        }
        #endregion

        #region CreateModifier

        /// <summary>
        /// Builds a modifier entry for a cooking item, either from a fixed group binding (when
        /// parentGroup is set) or from a fixed simple binding, and returns it wrapped as an order
        /// element result.
        /// </summary>
        internal static ActionResult<IChoiceBindingEntryBuilder> CreateModifier(
            Guid id,
            int amount,
            int? payableAmount,
            decimal parentAmount,
            decimal? predefinedPrice,
            IProduct product,
            IProductGroup parentGroup,
            IBaseOrderBuilder order,
            ICollection<IFixedSimpleChoiceBinding> simpleBindings,
            ICollection<IFixedGroupChoiceBinding> groupBindings,
            ICookingOrderItemBuilder cookingItem,
            bool generateItemSaleEventIdSecondary,
            SessionContext context,
            bool newlyAdded = true)
        {
            IChoiceBindingEntryBuilder modifier;
            if (parentGroup != null)
            {
                // SingleOrDefault also throws if two group bindings match the same group, so a
                // binding is expected at most once per group.
                var groupBinding =
                    groupBindings.SingleOrDefault(
                        x => x.ProductGroup != null && x.ProductGroup.Equals(parentGroup));

                if (groupBinding == null)
                {
                    throw new ConstraintViolationException(
                        $"Cannot find fixed group modifiers '{parentGroup.Name}' in order item '{cookingItem.GetName()}' (Id = {cookingItem.Id})");
                }

                var childBinding =
                    groupBinding.ChildBindings.SingleOrDefault(
                        x => x.Product != null && x.Product.Equals(product));

                // The product is not allowed in the group, so the code picks the most precise
                // error message it can before falling back to the generic one.
                if (childBinding == null)
                {
                    // Если не находим modifier в параметрах группы продукта в схеме исключений, то формируем более внятное сообщение об ошибке
                    if (cookingItem is IProductOrderItemBuilder productOrderItem)
                    {
                        // Looks up the non-deleted product matching the dish; when it exists, the
                        // modifier is reported as not applicable to this item.
                        var children =
                            Services.ServerEntities.GetAllNotDeleted<IProduct>().FirstOrDefault(p => p.Id == productOrderItem.Dish.Id);
                        if (children != null)
                        {
                            throw new ConstraintViolationException(
                                $"Modifier item '{product.Name}' cannot be applied to the order item '{cookingItem.GetName()}' (Id = {cookingItem.Id})");
                        }
                    }
                    else if (cookingItem is ICompoundOrderItemBuilder compoundItem)
                    {
                        // For compound items the error is reported the same way when the item's
                        // modifier schema has group modifiers for this group.
                        var existingGroup = compoundItem.ModifierSchema.GroupModifiers.FirstOrDefault(gb => gb.ProductGroup == parentGroup);
                        if (existingGroup != null)
                        {
                            throw new ConstraintViolationException(
                                $"Modifier item '{product.Name}' cannot be applied to the order item '{cookingItem.GetName()}' (Id = {cookingItem.Id})");
                        }
                    }
                    throw new ConstraintViolationException(
                        $"Cannot find fixed group modifiers item '{product.Name}' in order item '{cookingItem.GetName()}' (Id = {cookingItem.Id})");
                }

                // The group binding's rank is passed along with the child binding so the new entry
                // keeps the group's position.
                modifier = Services.Orders.GetNewChoiceBindingEntry(id, childBinding, parentGroup, groupBinding.Rank, generateItemSaleEventIdSecondary);
            }
            else
            {
                // Without a parent group the product must match exactly one fixed simple binding.
                var simpleBinding = simpleBindings.SingleOrDefault(x => x.Product != null && x.Product.Equals(product));
                if (simpleBinding == null)
                {
                    throw new ConstraintViolationException(
                        $"Cannot find fixed simple modifiers item '{product.Name}' in order item '{cookingItem.GetName()}' (Id = {cookingItem.Id})");
                }
                modifier = Services.Orders.GetNewChoiceBindingEntry(id, simpleBinding, generateItemSaleEventIdSecondary);
            }

            // Runs before the amount is scaled, on the raw requested amount and the parent amount.
            CheckModifierTotalAmount(parentAmount, modifier, amount);
            // Amount-dependent modifiers scale with the parent: amount 2 on a parent of 3 gives 6;
            // an independent modifier stays at 2.
            var parentCoefficient = modifier.IsAmountIndependentOfParentAmount() ? decimal.One : parentAmount;

            var modifierAmount = amount * parentCoefficient;

            // The stop list is consulted only in strict mode, and with the scaled amount, so a
            // parent quantity can push an otherwise allowed modifier over the limit.
            if (Services.Config.CafeSetup.Instance.StopListIsStrict
                && Services.StopList.IsInStopList(product, null, modifierAmount))
            {
                // Selling a stopped product is still possible for a user holding
                // CAN_SELL_STOP_LIST; the message names the product for the permission request.
                CheckPermission(
                    context.User,
                    Permission.CAN_SELL_STOP_LIST,
                    $"Add product from stop list.{Environment.NewLine}Product “{product.Name}” ({product.Id})");
            }
            // Amount and the predefined values are set only after every check has passed, so a
            // failed call leaves the new entry unassigned.
            modifier.Amount = modifierAmount;
            modifier.PredefinedPayableAmount = payableAmount;
            modifier.PredefinedPrice = predefinedPrice;
            return ActionResult.FromOrderElement(order, modifier, cookingItem.ProductSize, p => p.CreateFrom, context, newlyAdded);
        }

        #endregion

        #region Order item revision
        /// <summary>
        /// Lets registered API extension handlers veto a payment before it is added to the order.
        /// </summary>
        internal static void NotifyBeforePaymentAdded(IBaseOrderBuilder order, IPaymentItem payment)
        {
            // Without handlers the notification is skipped entirely.
            if (!Services.ApiExtensions.Notifications.HasBeforePaymentAddedHandlers)
            {
                return;
            }
            var blockingReasons = Services.ApiExtensions.Notifications.OnBeforePaymentAdded(payment, order, null);
            // Any single reason blocks the payment; all reasons are joined one per line into the
            // error message.
            if (blockingReasons.Count > 0)
            {
                var reason = blockingReasons.Join(Environment.NewLine);
                throw new EntityUsingException(order.Id, $"Cannot add payment of type {payment.BaseType.Name}. {reason}");
            }
        }

        #endregion

        #region Precheck client/address properties before creating RMS entity
        /// <summary>
        /// The name is required (not null, empty or whitespace) and limited to 60 characters.
        /// </summary>
        internal static void PrecheckClientName(string name) =>
            // Constraint values must be synced with PropertyExpression.MaxLengthOf* constants in ClientEditor.
            PrecheckStringPropertyConstraints(name, nameof(name), checkForNullEmptyAndWhitespaces: true, maxLength: 60);

        internal static void PrecheckPhone(string phone) => ValidatePhone(phone);

        /// <summary>
        /// Accepts digits only and at most 10 characters; an empty extension passes both checks.
        /// </summary>
        internal static void PrecheckPhoneExtension(string phoneExtension)
        {
            if (!phoneExtension.All(char.IsDigit))
            {
                throw new ArgumentException("Paramter phoneExtension has value '" + phoneExtension + "', can contain only digits.");
            }

            // Constraint values must be synced with PropertyExpression.MaxLengthOf* constants in ClientEditor
            PrecheckStringPropertyConstraints(phoneExtension, nameof(phoneExtension), checkForNullEmptyAndWhitespaces: false, maxLength: 10);
        }

        /// <summary>
        /// The number is length-checked first (up to 60 characters, null allowed there) and then
        /// matched against the card format pattern.
        /// </summary>
        internal static void CheckCardNumber(string cardNumber)
        {
            // Constraint values must be synced with PropertyExpression.MaxLengthOfCardNumber constant in ClientEditor
            PrecheckStringPropertyConstraints(cardNumber, nameof(cardNumber), checkForNullEmptyAndWhitespaces: false, maxLength: 60);

            if (!CardUtils.AnySymbolsRegex.IsMatch(cardNumber))
            {
                throw new InvalidOperationException($"The card's number has invalid format: {cardNumber}");
            }
        }

        /// <summary>
        /// Checks run in a fixed order: null items, empty collection, more than 100 items, null
        /// values, no main phone, several main phones, and finally per-phone format.
        /// </summary>
        internal static void PrecheckClientPhones(IReadOnlyCollection<PhoneDto> phones)
        {
            const int maxPhonesCollectionSize = 100;

            // EditClientPhones, DeleteClientPhone must fail here if client has no phones
            CheckCollectionDoesNotContainNullItems(phones, nameof(phones));
            if (phones.Count == 0)
            {
                throw new ArgumentOutOfRangeException(nameof(phones), "phones collection should contain at least one item.");
            }

            if (phones.Count > maxPhonesCollectionSize)
            {
                throw new ConstraintViolationException($"phones collection should contain at most {maxPhonesCollectionSize} items.");
            }

            // Null values are rejected before the main-phone checks and before normalization,
            // which calls methods on PhoneValue.
            if (phones.Any(phone => phone.PhoneValue == null))
            {
                throw new ArgumentException("collection contains item which PhoneValue property is null.", nameof(phones));
            }

            // Проверка не PhoneValue, а IsMain поэтому условие не объединяются
            if (phones.Any() && phones.All(phone => !phone.IsMain))
            {
                throw new ArgumentException("phones does not contain a main phone");
            }

            // Exactly one main phone is allowed: none fails above, two or more fail here.
            if (phones.Where(p => p.IsMain).AtLeast(2))
            {
                throw new ArgumentOutOfRangeException(nameof(phones), "phones collection can contain at most one main phone (Property IsMain = true)");
            }

            // Mutates the caller's DTOs: each PhoneValue is replaced by its normalized form before
            // it is validated.
            foreach (var phone in phones)
            {
                phone.PhoneValue = phone.PhoneValue.RemoveExtraCharsFromPhoneString();
                ValidatePhone(phone.PhoneValue);
            }
        }
        #endregion

        #region Precheck utility methods (public/static/internal so that can be accessed from other classes as well, e.g. AddressHelper)
        /// <summary>
        /// A valid phone is an optional leading '+' followed by 1 to 15 digits, measured after
        /// extra characters are removed.
        /// </summary>
        private static void ValidatePhone(string phone)
        {
            phone = phone.RemoveExtraCharsFromPhoneString();
            // The '+' is excluded from the length and digit checks: "+123456789012345" gives 15
            // digits and passes.
            var startIndex = phone.StartsWith("+") ? 1 : 0;
            var substring = phone.Skip(startIndex).ToArray();
            // Constraint values must be synced with PropertyExpression.MaxLengthOfPhoneValue constant in ClientEditor
            PrecheckStringPropertyConstraints(new string(substring), "phone.PhoneValue", checkForNullEmptyAndWhitespaces: true, maxLength: 15);
            // Runs after the length check, so an over-long value reports its length rather than a
            // bad character.
            if (!substring.All(char.IsDigit))
            {
                throw new ArgumentException("Paramter phone has value '" + phone + "', can start with '+' and only contain digits.");
            }
        }

        /// <summary>
        /// Fails when the collection holds at least one null item.
        /// </summary>
        internal static void CheckCollectionDoesNotContainNullItems<T>(IEnumerable<T> collection, string collectionName) where T : class
        {
            if (collection.Contains(null))
            {
                throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain null values");
            }
        }

        /// <summary>
        /// A null index means no main address; otherwise it must be 0 to addressesCount - 1, e.g.
        /// with 3 addresses an index of 3 fails and with no addresses any index fails.
        /// </summary>
        internal static void CheckMainAddressIndexIsInAddressesRange(int? mainAddressIndex, int addressesCount)
        {
            if (mainAddressIndex != null && (mainAddressIndex < 0 || mainAddressIndex >= addressesCount))
            {
                throw new ArgumentOutOfRangeException(nameof(mainAddressIndex), mainAddressIndex, $"Main address index doesn't correspond to addresses count ({addressesCount}).");
            }
        }

        /// <summary>
        /// Validates and normalizes an address in place; a null address is accepted as no address.
        /// </summary>
        internal static void PrecheckAddress(AddressDto address, bool requireLine1WhenStreetEmpty = true)
        {
            if (address == null)
            {
                return;
            }

            // Logged before trimming, so the log shows the values as they arrived.
            LogAddress(address);

            // Computed before StreetId is replaced below, so the Line1 rule sees the street id the
            // caller sent.
            var streetIdIsEmpty = DeliveryAddressHelper.IsEmptyOrDefaultStreetId(address.StreetId);

            // A free-text Line1 is the only location left when there is no real street, unless the
            // caller turns this rule off.
            if (requireLine1WhenStreetEmpty && streetIdIsEmpty && address.Line1.IsNullOrWhiteSpace())
            {
                throw new ArgumentOutOfRangeException(
                    nameof(address),
                    $"Both {nameof(address.Line1)} = '{address.Line1}' is not filled and {nameof(address.StreetId)} = {address.StreetId} " +
                    $"is {(address.StreetId == Guid.Empty ? "empty" : "default street Id")}. " +
                    "Fill Line1 with a proper value or pass a valid street Id in StreetId field.");
            }

            // Trimming comes before the defaults and length checks, so surrounding whitespace does
            // not count toward the limits.
            TrimAddressStringProperties(address);

            if (address.House.IsNullOrEmpty())
            {
                // An empty house becomes "-", so the stored house value is never empty.
                address.House = "-";
            }

            if (streetIdIsEmpty)
            {
                // Both an empty Guid and the default street id are stored as the predefined empty
                // street id.
                address.StreetId = PredefinedGuids.EMPTY_STREET_ID.Id;
            }

            // Constraint values must be synced with PropertyExpression.MaxLengthOf* constants in ClientEditor
            PrecheckStringPropertyConstraints(address.Line1, "address.Line1", checkForNullEmptyAndWhitespaces: false, maxLength: 500);
            // House and flat limits come from DeliveryAddressHelper instead of constants, so they
            // follow that helper's settings.
            PrecheckStringPropertyConstraints(address.House, "address.House", checkForNullEmptyAndWhitespaces: false, maxLength: DeliveryAddressHelper.MaxHouseLength());
            PrecheckStringPropertyConstraints(address.Building, "address.Building", checkForNullEmptyAndWhitespaces: false, maxLength: 10);
            PrecheckStringPropertyConstraints(address.Index, "address.Index", checkForNullEmptyAndWhitespaces: false, maxLength: 10);
            PrecheckStringPropertyConstraints(address.Flat, "address.Flat", checkForNullEmptyAndWhitespaces: false, maxLength: DeliveryAddressHelper.MaxFlatLength());
            PrecheckStringPropertyConstraints(address.Entrance, "address.Entrance", checkForNullEmptyAndWhitespaces: false, maxLength: 10);
            PrecheckStringPropertyConstraints(address.Floor, "address.Floor", checkForNullEmptyAndWhitespaces: false, maxLength: 10);
            PrecheckStringPropertyConstraints(address.Doorphone, "address.Doorphone", checkForNullEmptyAndWhitespaces: false, maxLength: 10);
            PrecheckStringPropertyConstraints(address.ExternalCartographyId, "address.ExternalCartographyId", checkForNullEmptyAndWhitespaces: false, maxLength: 100);
            PrecheckStringPropertyConstraints(address.AdditionalInfo, "address.AdditionalInfo", checkForNullEmptyAndWhitespaces: false, maxLength: 500);
        }

        /// <summary>
        /// Writes every address field to the info log in one message.
        /// </summary>
        private static void LogAddress(AddressDto address)
        {
            if (address == null)
            {
                return;
            }

            LogFactory.Instance.GetLogger<EditSessionWriter>()
                .Info($@"Recieved following address data via API:
line1: {address.Line1},
line2: {address.Line2},
house: {address.House},
building: {address.Building},
flat: {address.Flat},
entrance: {address.Entrance},
floor: {address.Floor},
doorphone: {address.Doorphone},
index: {address.Index},
externalCartographyId: {address.ExternalCartographyId},
additionalInfo: {address.AdditionalInfo},
{$"streetId: {address.StreetId},"}
{$"region: {address.RegionId},"}
{$"isMain: {false},"}
title: {address.Title},
{$"subtitle: {address.Subtitle},"}
{$"distance: {address.Distance}"}");
        }

        /// <summary>
        /// Reassigns each text field with its trimmed value.
        /// </summary>
        private static void TrimAddressStringProperties(AddressDto address)
        {
            address.Line1 = address.Line1.TrimSafe();
            address.Line2 = address.Line2.TrimSafe();
            address.House = address.House.TrimSafe();
            address.Building = address.Building.TrimSafe();
            address.Flat = address.Flat.TrimSafe();
            address.Entrance = address.Entrance.TrimSafe();
            address.Floor = address.Floor.TrimSafe();
            address.Doorphone = address.Doorphone.TrimSafe();
            address.Index = address.Index;
            address.AdditionalInfo = address.AdditionalInfo.TrimSafe();
        }

        /// <summary>
        /// With checkForNullEmptyAndWhitespaces false, null and blank values pass and only the
        /// length limit applies.
        /// </summary>
        internal static void PrecheckStringPropertyConstraints(string parameterValue, string parameterName, bool checkForNullEmptyAndWhitespaces, int maxLength)
        {
            if (checkForNullEmptyAndWhitespaces && parameterValue.IsNullOrWhiteSpace())
            {
                throw new ArgumentOutOfRangeException(parameterName + " cannot be null or empty or whitespace");
            }

            // The length is counted in UTF-16 characters: with maxLength 10 an 11-character value
            // fails, and null is never length-checked.
            if (parameterValue != null && parameterValue.Length > maxLength)
            {
                throw new ArgumentOutOfRangeException($"{parameterName} length is {parameterValue.Length}, but it cannot be greater than {maxLength}");
            }
        }
        #endregion

        /// <summary>
        /// A compound item needs a primary component before anything else is added; isPostCheck
        /// only changes the hint in the message.
        /// </summary>
        internal static void CheckPrimaryComponent(ICompoundOrderItemBuilder compoundItem, bool isPostCheck = false)
        {
            if (compoundItem.PrimaryComponent != null)
            {
                return;
            }

            // After the session the hint says the component was due within it; before, it asks the
            // caller to add one first.
            var actionMessage = isPostCheck ? "Primary component should have been added within the same session." : "Add a primary component first.";
            throw new ConstraintViolationException($"Compound item “{compoundItem.ModifierSchema.Name}” ({compoundItem.Id}) doesn't have primary component. {actionMessage}");
        }
    }
}
