/*
 * Static helpers for an edit-session writer that check and normalise incoming API data and turn it
 * into order changes. Phone, address, card-number and plain string inputs pass through the
 * Precheck and Check methods, which throw on bad values and rewrite some DTO fields in place.
 * CreateModifier, CreateDeletionMethod and AddDiscountItem build or add order elements through the
 * cash-server services and turn service conflicts into API exceptions. The static members do not
 * read the instance fields; a SessionContext is passed in where one is needed. PrecheckAddress and
 * PrecheckClientPhones change the DTOs they get, so callers should use those objects only after
 * the precheck has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using IxteMex.Api.Exceptions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using AddressDto = IxteMex.Api.Data.Brd.AddressDto;
using DiscountOrIncreaseAlreadyExistsException = Brarovo.CashServer.Services.Exceptions.DiscountOrIncreaseAlreadyExistsException;
using Permission = Brarovo.Data.Permission;
using PhoneDto = IxteMex.Api.Data.Brd.PhoneDto;
using PredefinedGuids = Brarovo.Data.PredefinedGuids;
using ServiceFeeAlreadyExistsException = Brarovo.CashServer.Services.Exceptions.ServiceFeeAlreadyExistsException;
using WriteoffOptions = IxteMex.Api.Data.Orders.WriteoffOptions;

namespace IxteMex.Api.V10.Editors
{
    /// <summary>
    /// Умеет создавать order element-ы по data-объектам и применять их к открытой сессии.
    /// </summary>
    internal sealed partial class EditSessionWriter : IDisposable
    {
        /// <summary>
        /// Session context held by this writer instance; the static helpers below receive their own
        /// SessionContext argument instead of reading this field.
        /// </summary>
        private readonly SessionContext context;
        /// <summary>The session whose recorded actions this writer applies.</summary>
        private readonly EditSession session;
        private readonly Dictionary<int, IActionResult> actionNumbersToCreatedApiEntities;

        /// <summary>
        /// Adds the discount through the discount service and turns its two "already exists"
        /// conflicts into EntityUsingException keyed by the discount type id, with the order id in
        /// the message; any other exception passes through unchanged.
        /// </summary>
        internal static void AddDiscountItem(
            IBaseOrderBuilder order,
            IDiscountItem discountItem)
        {
            try {
                Services.Discounts.AddOrderDiscountItem(order, discountItem);
            }
            catch (DiscountOrIncreaseAlreadyExistsException) {
                throw new EntityUsingException(
                    discountItem.Type.Id,
                    string.Format(
                        "Such discount or increase already in the order (Id = {0})",
                        order.Id));
            }
            catch (ServiceFeeAlreadyExistsException) {
                throw new EntityUsingException(
                    discountItem.Type.Id,
                    string.Format(
                        "Such discount or increase belongs to service fee which is already in the order (Id = {0})",
                        order.Id));
            }
        }

        /// <summary>
        /// When only one customer may be bound to an order, this unbinds customers: it removes card
        /// discounts, drops any applied price category, clears the customer ids and, if a context
        /// is given, clears the cached clients for the order; when several customers are allowed it
        /// does nothing.
        /// </summary>
        internal static void DeleteCustomersWithDiscountsIfRequired(IBaseOrderBuilder orderBuilder, IAuthData authData, SessionContext context = null) {
            if (Services.RmsConfig.CanBindMultipleCustomersToOrder.Value) {
                return;
            }
            // The card discount items are copied into an array first, so the loop does not
            // enumerate the collection that RemoveOrderDiscountItem changes.
            foreach (var discountItem in orderBuilder.Discounts.Items.Select(item => item as ICardDiscountItem).Where(item => item != null).ToArray()) {
                Services.Discounts.RemoveOrderDiscountItem(orderBuilder, discountItem, authData.User);
            }

            if (orderBuilder.AppliedPriceCategory != null) {
                Services.Orders.AssignPriceCategory(orderBuilder, null);
            }
            orderBuilder.CustomerIds.Clear();
            // A null context skips the cache update.
            context?.CachedEntities.ClearClientsFromOrderToUpdateInBraratroCard(orderBuilder);
        }

        /// <summary>
        /// Each PhoneDto becomes a Phone that keeps the value and IsMain flag, with null as the
        /// third argument.
        /// </summary>
        internal static void SetClientPhones(IEnumerable<PhoneDto> phones, ICustomerBuilder client) {
            client.SetPhones(phones.Select(p => new Phone(p.PhoneValue, p.IsMain, null)));
        }

        /// <summary>
        /// When no time is passed, the local clock is read; callers can pass one time to stamp
        /// several changes the same way.
        /// </summary>
        internal static void UpdateReserveModificationInfo(IReserveBuilder reserve, IUser user, DateTime? now = null) {
            reserve.Modified = now ?? DateTime.Now;
            reserve.ModifiedBy = user;
        }

        /// <summary>
        /// Chooses how deleted order items are written off: the explicit WriteoffType wins, and
        /// only Type.Default derives the method from the removal type's account and flags.
        /// </summary>
        internal static IOrderDeletionMethod CreateDeletionMethod(
            string comment,
            WriteoffOptions writeoffOptions,
            IRemovalType removalType,
            IUser selectedUser,
            IUser defaultUser) {

            switch (writeoffOptions.WriteoffType) {
                case WriteoffOptions.Type.Default:
                    // A removal type without an account never writes off, whatever its flags are.
                    if (removalType.Account == null) {
                        return Services.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
                    } else {
                        // Cafe is checked before User, so a type with both flags gets the cafe
                        // method; for example, User alone charges defaultUser, and neither flag
                        // charges selectedUser.
                        if (removalType.WriteoffType.HasFlag(WriteoffType.Cafe)) {
                            return Services.Orders.CreateCafeDeletionMethod(
                                removalType,
                                comment);
                        } else if (removalType.WriteoffType.HasFlag(WriteoffType.User)) {
                            return Services.Orders.CreateUserDeletionMethod(
                                removalType,
                                comment,
                                Services.Config.Group.Current,
                                defaultUser);
                        } else {
                            return Services.Orders.CreateUserDeletionMethod(
                                removalType,
                                comment,
                                Services.Config.Group.Current,
                                selectedUser);
                        }
                    }
                case WriteoffOptions.Type.NoWriteoff:
                    return Services.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
                case WriteoffOptions.Type.AsEmployee:
                    return Services.Orders.CreateCafeDeletionMethod(
                        removalType,
                        comment);
                case WriteoffOptions.Type.AsExternalPerson:
                    return Services.Orders.CreateUserDeletionMethod(
                        removalType,
                        comment,
                        Services.Config.Group.Current,
                        defaultUser);
                case WriteoffOptions.Type.SelectedEmployee:
                    return Services.Orders.CreateUserDeletionMethod(
                        removalType,
                        comment,
                        Services.Config.Group.Current,
                        selectedUser);
                // An unknown WriteoffType value is rejected with InvalidEnumArgumentException
                // instead of defaulting to some method.
                default:
                    throw new InvalidEnumArgumentException(
                        "writeoffOptions",
                        (int)writeoffOptions.WriteoffType,
                        typeof(WriteoffOptions.Type));
            }
        }

        /// <summary>
        /// Courier delivery takes its default duration from the delivery restrictions, and
        /// self-service takes it from the delivery settings.
        /// </summary>
        internal static TimeSpan GetDefaultDeliveryDuration(bool isDeliveryByCourier) {
            return isDeliveryByCourier ?
                Services.Config.DeliveryRestrictions.DefaultDeliveryDuration :
                Services.Config.DeliverySettings.DefaultSelfServiceDeliveryDuration;
        }

        /// <summary>
        /// Builds a modifier entry for a cooking item from its fixed bindings: a group binding when
        /// parentGroup is set, otherwise a simple binding. It scales the amount by the parent
        /// amount, checks the stop list, sets the predefined amounts and wraps the entry in an
        /// ActionResult.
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
            bool newlyAdded = true) {

            IChoiceBindingEntryBuilder modifier;
            if (parentGroup != null) {
                // SingleOrDefault throws if more than one group binding matches parentGroup; no
                // match becomes FixedModifierNotFound.
                var fixedGroupBinding = groupBindings.SingleOrDefault(b => b.ProductGroup.Equals(parentGroup));
                if (fixedGroupBinding == null)
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.FixedModifierNotFound, "Cannot find fixed group modifiers '{0}' in order item '{1}' (Id = {2})",
                        parentGroup.Name, cookingItem.GetName(), cookingItem.Id);

                var fixedChildBinding = fixedGroupBinding.ChildBindings.SingleOrDefault(b => b.Product.Equals(product));
                if (fixedChildBinding == null) {
                    // All three branches throw FixedModifierNotFound and differ only in message.
                    // When the product's parent group is used as a group modifier (by any
                    // not-deleted product for product items, or by this item's schema for compound
                    // items), the message says the item cannot be applied.
                    if (cookingItem is IProductOrderItemBuilder && Services.ServerEntities.GetAllNotDeleted<IProduct>().Any(g => g.GroupModifiers.Any(b => b.ProductGroup.Equals(product.Parent)))) {
                        // ordered modifier item: not a product, but product group that contains product
                        throw new ConstraintViolationException(ConstraintViolationExceptionReason.FixedModifierNotFound, "Modifier item '{0}' cannot be applied to the order item '{1}' (Id = {2})", 
                            product.Name, cookingItem.GetName(), cookingItem.Id);
                    } else if (cookingItem is ICompoundOrderItemBuilder && ((ICompoundOrderItemBuilder)cookingItem).ModifierSchema.GroupModifiers.Any(groupModifier => groupModifier.ProductGroup.Equals(product.Parent))) {
                        // ordered modifier item: not a product, but product group that contains product
                        throw new ConstraintViolationException(ConstraintViolationExceptionReason.FixedModifierNotFound, "Modifier item '{0}' cannot be applied to the order item '{1}' (Id = {2})", 
                            product.Name, cookingItem.GetName(), cookingItem.Id);
                    } else {
                        throw new ConstraintViolationException(ConstraintViolationExceptionReason.FixedModifierNotFound, "Cannot find fixed group modifiers item '{0}' in order item '{1}' (Id = {2})",
                            product.Name, cookingItem.GetName(), cookingItem.Id);
                    }
                }
				
                // The group binding's Rank is passed along with the child binding, so the entry
                // keeps the group's position.
                modifier = Services.Orders.GetNewChoiceBindingEntry(id, fixedChildBinding, parentGroup, fixedGroupBinding.Rank, generateItemSaleEventIdSecondary);
            } else {
                var fixedSimpleBinding = simpleBindings.SingleOrDefault(b => b.Product.Equals(product));
                if (fixedSimpleBinding == null)
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.FixedModifierNotFound, "Cannot find fixed simple modifiers item '{0}' in order item '{1}' (Id = {2})",
                        product.Name, cookingItem.GetName(), cookingItem.Id);
                modifier = Services.Orders.GetNewChoiceBindingEntry(id, fixedSimpleBinding, generateItemSaleEventIdSecondary);
            }

            // The check runs on the unscaled amount, before it is multiplied by the parent amount.
            CheckModifierTotalAmount(parentAmount, modifier, amount);

            // With amount 2 and parentAmount 3 the entry gets 6; if the modifier's amount is
            // independent of its parent, the entry gets 2.
            var parentAmountForModifier = modifier.IsAmountIndependentOfParentAmount()
                ? 1
                : parentAmount;

            var itemAmount = amount * parentAmountForModifier;

            // The stop-list check uses the scaled amount and only runs when the stop list is
            // strict; then the user must hold CAN_SELL_STOP_LIST, so context must not be null on
            // this path.
            if (Services.Config.CafeSetup.Instance.StopListIsStrict && Services.StopList.IsInStopList(product, null, itemAmount)) {
                EditSessionWriter.CheckPermission(context.User, Permission.CAN_SELL_STOP_LIST,
                    string.Format("Add product from stop list.{0}Product “{1}” ({2})", Environment.NewLine, product.Name, product.Id));
            }

            modifier.Amount = itemAmount;
            modifier.PredefinedPayableAmount = payableAmount;
            modifier.PredefinedPrice = predefinedPrice;

            // The result uses the cooking item's product size and may be marked as newly added or
            // not.
            return ActionResult.FromOrderElement(
                order,
                modifier,
                cookingItem.ProductSize,
                p => p.CreateFrom,
                context,
                newlyAdded);
        }

        /// <summary>
        /// Gives extension handlers a chance to veto a payment; if none are registered it returns
        /// at once without building a notification.
        /// </summary>
        internal static void NotifyBeforePaymentAdded(IBaseOrderBuilder order, IPaymentItem payment) {
            if (!Services.ApiExtensions.Notifications.HasBeforePaymentAddedHandlers) {
                return;
            }
            var messages = Services.ApiExtensions.Notifications.OnBeforePaymentAdded(payment, order, null);

            // Any message from any handler blocks the payment, and all messages are joined one per
            // line into a single EntityUsingException.
            if (messages.Count > 0) {
                var message = messages.Join(Environment.NewLine);
                throw new EntityUsingException(order.Id, $"Cannot add payment of type {payment.BaseType.Name}. {message}");
            }
        }

        /// <summary>
        /// A client name is required (not null, empty or whitespace) and at most 60 characters.
        /// </summary>
        internal static void PrecheckClientName(string name) {
            PrecheckStringPropertyConstraints(name, "name", true, 60);
        }

        internal static void PrecheckPhone(string phone) {
            ValidatePhone(phone);
        }

        /// <summary>
        /// Digits are checked before length; an empty extension passes both checks because the
        /// length check does not require a value, and the limit is 10 characters.
        /// </summary>
        internal static void PrecheckPhoneExtension(string phoneExtension) {
            if (!phoneExtension.All(char.IsDigit)) {
                throw new ArgumentException("Paramter phoneExtension has value '" + phoneExtension + "', can contain only digits.");
            }
            PrecheckStringPropertyConstraints(phoneExtension, "phoneExtension", false, 10);
        }

        /// <summary>
        /// The number may be omitted for the length check but must be at most 60 characters, and
        /// then must match CardUtils.AnySymbolsRegex or an InvalidOperationException is thrown.
        /// </summary>
        internal static void CheckCardNumber(string cardNumber) {
            PrecheckStringPropertyConstraints(cardNumber, "cardNumber", false, 60);
            if (!CardUtils.AnySymbolsRegex.IsMatch(cardNumber)) {
                throw new InvalidOperationException("The card's number has invalid format: " + cardNumber);
            }
        }

        /// <summary>
        /// The checks run in order: no null items, between 1 and 100 phones, no null PhoneValue,
        /// exactly one main phone, then each value is normalised and validated.
        /// </summary>
        internal static void PrecheckClientPhones(IReadOnlyCollection<PhoneDto> phones) {
            const int maxPhonesCount = 100;
            CheckCollectionDoesNotContainNullItems(phones, "phones");
            if (phones.Count == 0) {
                throw new ArgumentOutOfRangeException("phones", "phones collection should contain at least one item.");
            }
            if (phones.Count > maxPhonesCount) {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.Validation, "phones collection should contain at most {0} items.", maxPhonesCount);
            }
            if (phones.Any(phone => phone.PhoneValue == null)) {
                throw new ArgumentException("collection contains item which PhoneValue property is null.", "phones");
            }
            if (phones.Any()) {
                // Together with the check below, this allows exactly one phone with IsMain set.
                if (phones.All(phone => !phone.IsMain)) {
                    throw new ArgumentException("phones does not contain a main phone");
                }
            }
            if (phones.Where(p => p.IsMain).AtLeast(2)) {
                throw new ArgumentOutOfRangeException("phones", "phones collection can contain at most one main phone (Property IsMain = true)");
            }
            foreach (var phone in phones) {
                // The normalised value is written back into the DTO, so later code that reads the
                // phones sees the cleaned string.
                phone.PhoneValue = phone.PhoneValue.RemoveExtraCharsFromPhoneString();
                ValidatePhone(phone.PhoneValue);
            }
        }

        /// <summary>
        /// After RemoveExtraCharsFromPhoneString, one leading '+' is dropped and the rest must be 1
        /// to 15 characters, all digits; for example, '+' followed by 15 digits passes and 16
        /// digits fail.
        /// </summary>
        private static void ValidatePhone(string phone) {
            phone = phone.RemoveExtraCharsFromPhoneString();

            char[] phoneChars = phone.Skip(phone.StartsWith("+") ? 1 : 0).ToArray();

            // phone cannot be more than 15 symbols, not counting the leading '+' character
            PrecheckStringPropertyConstraints(new string(phoneChars), "phone.PhoneValue", true, 15);
            if (!phoneChars.All(char.IsDigit)) {
                throw new ArgumentException("Paramter phone has value '" + phone + "', can start with '+' and only contain digits.");
            }
        }

        /// <summary>
        /// Uses Contains(null), so it needs a reference type and reports the collection name in the
        /// exception.
        /// </summary>
        internal static void CheckCollectionDoesNotContainNullItems<T>(IEnumerable<T> collection, string collectionName) where T : class {
            if (collection.Contains(null)) {
                throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain null values");
            }
        }

        /// <summary>
        /// A null index is allowed; otherwise it must be in [0, addressesCount). With 3 addresses,
        /// 0 to 2 pass and 3 or -1 throw; with no addresses, any value throws.
        /// </summary>
        internal static void CheckMainAddressIndexIsInAddressesRange(int? mainAddressIndex, int addressesCount) {
            if (mainAddressIndex.HasValue && (mainAddressIndex.Value < 0 || mainAddressIndex.Value >= addressesCount)) {
                throw new ArgumentOutOfRangeException("mainAddressIndex", mainAddressIndex,
                    String.Format("Main address index doesn't correspond to addresses count ({0}).", addressesCount));
            }
        }

        /// <summary>
        /// Checks a delivery address and normalises it in place: it logs the input, requires Line1
        /// when no real street is given (unless the caller turns that off), trims fields, fills
        /// defaults and then enforces length limits.
        /// </summary>
        internal static void PrecheckAddress(AddressDto address, bool requireLine1WhenStreetEmpty = true) {
            if (address == null) {
                // constraint on client api level
                return;
            }

            // The address is logged before trimming and defaults, so the log shows the values as
            // received.
            LogAddress(address);

            // Computed before StreetId is rewritten below, so the Line1 rule sees the street id as
            // sent.
            bool isStreetEmpty = DeliveryAddressHelper.IsEmptyOrDefaultStreetId(address.StreetId);

            // The message says whether StreetId was Guid.Empty or the default street id.
            if (requireLine1WhenStreetEmpty && isStreetEmpty && address.Line1.IsNullOrWhiteSpace()) {
                throw new ArgumentOutOfRangeException("address", 
                    $"Both Line1 = '{address.Line1}' is not filled and StreetId = {address.StreetId} is {(address.StreetId == Guid.Empty ? "empty" : "default street Id")}. " + 
                    "Fill Line1 with a proper value or pass a valid street Id in StreetId field.");
            }
            
            TrimAddressStringProperties(address); // trimming should done before any checking so it can uncover blank inputs treated as not blank without this;

            // A missing House becomes "-", so it is never empty after the precheck.
            if (address.House.IsNullOrEmpty()) {
                address.House = "-";
            }

            // Both an empty and a default street id are replaced by the predefined empty-street
            // id.
            if (isStreetEmpty) {
                address.StreetId = PredefinedGuids.EMPTY_STREET_ID.Id;
            }

            // The length limits for House and Flat come from DeliveryAddressHelper; the other
            // fields have fixed limits of 10 or 500, and ExternalCartographyId has 100.
            PrecheckStringPropertyConstraints(address.Line1, "address.Line1", false, 500);
            PrecheckStringPropertyConstraints(address.House, "address.House", false, DeliveryAddressHelper.MaxHouseLength());
            PrecheckStringPropertyConstraints(address.Building, "address.Building", false, 10);
            PrecheckStringPropertyConstraints(address.Index, "address.Index", false, 10);
            PrecheckStringPropertyConstraints(address.Flat, "address.Flat", false, DeliveryAddressHelper.MaxFlatLength());
            PrecheckStringPropertyConstraints(address.Entrance, "address.Entrance", false, 10);
            PrecheckStringPropertyConstraints(address.Floor, "address.Floor", false, 10);
            PrecheckStringPropertyConstraints(address.Doorphone, "address.Doorphone", false, 10);
            PrecheckStringPropertyConstraints(address.ExternalCartographyId, "address.ExternalCartographyId", false, 100);
            PrecheckStringPropertyConstraints(address.AdditionalInfo, "address.AdditionalInfo", false, 500);
        }

        /// <summary>
        /// Writes every address field as one info line per field.
        /// </summary>
        private static void LogAddress(AddressDto address) {
            if (address == null) {
                return;
            }

            LogFactory.Instance.GetLogger<EditSessionWriter>().Info("Recieved following address data via API:\r\n" +
                $"line1: {address.Line1},\r\n" +
                $"line2: {address.Line2},\r\n" +
                $"house: {address.House},\r\n" +
                $"building: {address.Building},\r\n" +
                $"flat: {address.Flat},\r\n" +
                $"entrance: {address.Entrance},\r\n" +
                $"floor: {address.Floor},\r\n" +
                $"doorphone: {address.Doorphone},\r\n" +
                $"index: {address.Index},\r\n" +
                $"externalCartographyId: {address.ExternalCartographyId},\r\n" +
                $"additionalInfo: {address.AdditionalInfo},\r\n" +
                $"streetId: {address.StreetId},\r\n" +
                $"region: {address.RegionId},\r\n" +
                $"isMain: {false},\r\n" +
                $"title: {address.Title},\r\n" +
                $"subtitle: {address.Subtitle},\r\n" +
                $"distance: {address.Distance}"
            );
        }

        /// <summary>
        /// Each listed string property is replaced by its TrimSafe result.
        /// </summary>
        private static void TrimAddressStringProperties(AddressDto address) {
            address.Line1 = address.Line1.TrimSafe();
            address.Line2 = address.Line2.TrimSafe();
            address.House = address.House.TrimSafe();
            address.Building = address.Building.TrimSafe();
            address.Flat = address.Flat.TrimSafe();
            address.Entrance = address.Entrance.TrimSafe();
            address.Floor = address.Floor.TrimSafe();
            address.Doorphone = address.Doorphone.TrimSafe();
            address.Index = address.Index.TrimSafe();
            address.AdditionalInfo = address.AdditionalInfo.TrimSafe();
        }

        /// <summary>
        /// When checkForNullEmptyAndWhitespaces is true, null, empty and whitespace-only values are
        /// rejected; otherwise null passes. The length check counts every character, so with
        /// maxLength 10 an 11-character value throws.
        /// </summary>
        internal static void PrecheckStringPropertyConstraints(string parameterValue, string parameterName, bool checkForNullEmptyAndWhitespaces, int maxLength) {
            if (checkForNullEmptyAndWhitespaces && parameterValue.IsNullOrWhiteSpace())
                throw new ArgumentOutOfRangeException(parameterName + " cannot be null or empty or whitespace");

            if (parameterValue != null && parameterValue.Length > maxLength)
                throw new ArgumentOutOfRangeException(string.Format("{0} length is {1}, but it cannot be greater than {2}",
                    parameterName, parameterValue.Length, maxLength));
        }

        /// <summary>
        /// Passes when the compound item has a primary component; otherwise it throws
        /// ConstraintViolationException. isPostCheck only changes the hint at the end of the
        /// message.
        /// </summary>
        internal static void CheckPrimaryComponent(ICompoundOrderItemBuilder compoundItem, bool isPostCheck = false) {
            if (compoundItem.PrimaryComponent != null) {
                return;
            }
            var postCheckMessage = isPostCheck ? "Primary component should have been added within the same session." : "Add a primary component first.";
            throw new ConstraintViolationException(string.Format("Compound item “{0}” ({1}) doesn't have primary component. {2}", compoundItem.ModifierSchema.Name, compoundItem.Id, postCheckMessage));
        }
    }
}
