extern alias IxteMexApiV9;
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using Brarovo.CashServer.Services;
using Brarovo.Data;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMexApiV9::IxteMex.Api.UI;
using Brarovo.Framework;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Orders;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMex.Api.V9.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Payments;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Helpers;

namespace IxteMex.Api.V9.Editors
{
    /// <summary>
    /// Абстракция для сохранения сделанных в сессии изменений.
    /// </summary>
    internal sealed partial class EditSessionWriter : IDisposable
    {
#if REPEAT_OF_EditSessionWriter_Services // a repeat: EditSessionWriter.Services is built in EditSessionWriter.SubmitAndWriteChanges.cs
        private static IServiceFactory Services => ServiceFactory.Instance;
#endif

        private readonly SessionContext context;

        /// <summary>The session whose actions this writer checks and writes (as V10's writer holds it).</summary>
        private readonly EditSession session;

        /// <summary>
        /// Словарь для сопоставления порядковых номеров измененных сущностей с сохраняемыми объектами сессии Front API.
        /// </summary>
        private readonly Dictionary<int, IActionResult> actionNumbersToCreatedApiEntities = new Dictionary<int, IActionResult>();

        /// <summary>
        /// Попытка добавить к заказу дополнительную информацию
        /// </summary>
        /// <param name="order">Билдер заказа.</param>
        /// <param name="discountItem">Дополнительная информация</param>
        internal static void AddDiscountItem(IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.Discounts.IDiscountItem discountItem)
        {
            try
            {
                Services.Discounts.AddOrderDiscountItem(order, discountItem);
            }
            catch (DiscountOrIncreaseAlreadyExistsException)
            {
                throw new EntityUsingException(discountItem.Type.Id,
                    $@"Such discount or increase already in the order (Id = {order.Id})");
            }
            catch (ServiceFeeAlreadyExistsException)
            {
                throw new EntityUsingException(discountItem.Type.Id,
                    $@"Such discount or increase belongs to service fee which is already in the order (Id = {order.Id})");
            }
        }

        /// <summary>
        /// Удаляет карточки лояльности из заказа, если в RMS запрещены заказы с несколькими карточками лояльности
        /// </summary>
        /// <param name="orderBuilder">Заказ, из которого надо удалить карточки</param>
        /// <param name="authData">Данные для отката скидок, если нужно</param>
        internal static void DeleteCustomersWithDiscountsIfRequired(IBaseOrderBuilder orderBuilder, IAuthData authData, SessionContext context = null)
        {
            if (Services.RmsConfig.CanBindMultipleCustomersToOrder.Value)
                return;

            // Only card-based discounts are taken. The ToArray snapshot is required because the
            // loop below removes items from the collection being read, and enumerating it live
            // would fail on modification.
            var cardDiscounts = orderBuilder.Discounts.Items
                .Select(item => new { item, cardDiscount = item as ICardDiscountItem })
                .Where(pair => pair.cardDiscount != null)
                .Select(pair => pair.cardDiscount)
                .ToArray();

            foreach (var cardDiscount in cardDiscounts)
            {
                // authData.User is read on every iteration, so authData must be non-null whenever
                // the order has at least one card discount.
                Services.Discounts.RemoveOrderDiscountItem(orderBuilder, cardDiscount, authData.User);
            }

            // The applied price category is reset along with the card discounts. Skipping this
            // would leave customer-linked pricing on an order with no customers.
            if (orderBuilder.AppliedPriceCategory != null)
            {
                Services.Orders.AssignPriceCategory(orderBuilder, null);
            }

            // Customers are cleared only after their discounts are removed, since removal needs
            // the order state that still holds them. The cache clear is skipped when no context is
            // passed.
            orderBuilder.CustomerIds.Clear();
            context?.CachedEntities.ClearClientsFromOrderToUpdateInBraratroCard(orderBuilder);
        }

        internal static void SetClientPhones(IEnumerable<PhoneDto> phones, ICustomerBuilder client)
        {
            client.SetPhones(phones.Select(p => new Phone(p.PhoneValue, p.IsMain, null)));
        }

        internal static void UpdateReserveModificationInfo(IReserveBuilder reserve, IUser user, DateTime? now = null)
        {
            reserve.Modified = now ?? DateTime.Now;
            reserve.ModifiedBy = user;
        }

        internal static IOrderDeletionMethod CreateDeletionMethod(string comment, WriteoffOptions writeoffOptions, Brarovo.CashServer.Services.Data.IRemovalType removalType, IUser selectedUser, IUser defaultUser)
        {
            switch (writeoffOptions.WriteoffType)
            {
                case WriteoffOptions.Type.Default:
                    // With WriteoffOptions.Type.Default the removal type decides the method. No
                    // account gives no write-off, and the Cafe flag is tested before
                    // User. A removal type with both flags therefore gets the cafe method.
                    if(removalType.Account == null)
                    {
                        return Services.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
                    }
                    if (removalType.WriteoffType.HasFlag(Brarovo.CashServer.Services.Data.WriteoffType.Cafe))
                    {
                        return Services.Orders.CreateCafeDeletionMethod(removalType, comment);
                    }
                    if (removalType.WriteoffType.HasFlag(Brarovo.CashServer.Services.Data.WriteoffType.User))
                    {
                        // A User write-off is charged to defaultUser. Every other
                        // account-based removal type falls through to selectedUser.
                        return Services.Orders.CreateUserDeletionMethod(removalType, comment, Services.Config.Group.Current, defaultUser);
                    }
                    return Services.Orders.CreateUserDeletionMethod(removalType, comment, Services.Config.Group.Current, selectedUser);
                case WriteoffOptions.Type.Nowriteoff:
                    return Services.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
                case WriteoffOptions.Type.Cafe:
                    return Services.Orders.CreateCafeDeletionMethod(removalType, comment);
                case WriteoffOptions.Type.WithAccount:
                    return Services.Orders.CreateUserDeletionMethod(removalType, comment, Services.Config.Group.Current, defaultUser);
                case WriteoffOptions.Type.WithAccountAndSelectedUser:
                    return Services.Orders.CreateUserDeletionMethod(removalType, comment, Services.Config.Group.Current, selectedUser);
                default:
                    // Any enum value not listed here, including an undefined cast integer, fails
                    // loudly instead of choosing a method silently.
                    throw new InvalidEnumArgumentException("writeoffOptions", (int)writeoffOptions.WriteoffType, typeof(WriteoffOptions.Type));
            }
        }

        internal static TimeSpan GetDefaultDeliveryDuration(bool isDeliveryByCourier)
        {
            // The negation puts the self-service duration first. Couriers use DeliveryRestrictions
            // and pickup uses DeliverySettings, which are two separate config sections.
            return !isDeliveryByCourier
               ? Services.Config.DeliverySettings.DefaultSelfServiceDeliveryDuration
               : Services.Config.DeliveryRestrictions.DefaultDeliveryDuration;
        }

        internal static ActionResult<IChoiceBindingEntryBuilder> CreateModifier(
            Guid id, int amount, int? payableAmount, decimal parentAmount, decimal? predefinedPrice,
            IProduct product, IProductGroup parentGroup,
            IBaseOrderBuilder order,
            ICollection<IFixedSimpleChoiceBinding> simpleBindings,
            ICollection<IFixedGroupChoiceBinding> groupBindings,
            ICookingOrderItemBuilder cookingItem,
            bool generateItemSaleEventIdSecondary, SessionContext context,
            bool newlyAdded = true)
        {
            IChoiceBindingEntryBuilder modifier;
            // A modifier with a parent group must match a fixed group binding that contains the
            // product. Without a group it must match a fixed simple binding. SingleOrDefault
            // throws if more than one binding matches.
            if (parentGroup != null)
            {
                var fixedGroupBinding = groupBindings.SingleOrDefault(b => b.ChildBindings.Select(sb => sb.Product).Contains(product));
                if (fixedGroupBinding == null)
                {
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.EntityAlreadyInUse,
                        @"Cannot find fixed group modifiers '{0}' in order item '{1}' (Id = {2})", parentGroup.Name, cookingItem.GetName(), cookingItem.Id);
                }
                var fixedChildBinding = fixedGroupBinding.ChildBindings.SingleOrDefault(b => Equals(b.Product, product));
                if (fixedChildBinding == null)
                {
                    // These cases only choose the error message; all three throw the same
                    // exception reason. The first case queries every non-deleted product on the
                    // server and runs only for product items.
                    switch (cookingItem)
                    {
                        case IProductOrderItemBuilder _ when Services.ServerEntities.GetAllNotDeleted<IProduct>(p => Equals(p.ModifierSchema, product)).Any():
                            throw new ConstraintViolationException(ConstraintViolationExceptionReason.EntityAlreadyInUse,
                            @"Modifier item '{0}' cannot be applied to the order item '{1}' (Id = {2})", product.Name, cookingItem.GetName(), cookingItem.Id);

                        case ICompoundOrderItemBuilder compoundItem  when compoundItem.ModifierSchema.GroupModifiers.Any(group => group.ProductGroup.Id == parentGroup.Id):
                            throw new ConstraintViolationException(ConstraintViolationExceptionReason.EntityAlreadyInUse,
                            @"Modifier item '{0}' cannot be applied to the order item '{1}' (Id = {2})", product.Name, cookingItem.GetName(), cookingItem.Id);

                        default:
                            throw new ConstraintViolationException(ConstraintViolationExceptionReason.EntityAlreadyInUse,
                            @"Cannot find fixed group modifiers item '{0}' in order item '{1}' (Id = {2})", product.Name, cookingItem.GetName(), cookingItem.Id);
                    }
                }
                // The group binding's Rank is passed so the new entry keeps the group's position.
                modifier = Services.Orders.GetNewChoiceBindingEntry(id, fixedChildBinding, parentGroup, fixedGroupBinding.Rank, generateItemSaleEventIdSecondary);
            }
            else
            {
                var fixedSimpleBinding = simpleBindings.SingleOrDefault(b => Equals(b.Product, product));
                if (fixedSimpleBinding == null)
                {
                    throw new ConstraintViolationException(ConstraintViolationExceptionReason.EntityAlreadyInUse,
                        @"Cannot find fixed simple modifiers item '{0}' in order item '{1}' (Id = {2})", product.Name, cookingItem.GetName(), cookingItem.Id);
                }
                modifier = Services.Orders.GetNewChoiceBindingEntry(id, fixedSimpleBinding, generateItemSaleEventIdSecondary);
            }

            // The total-amount check runs on the raw amount before any scaling by parentAmount.
            CheckModifierTotalAmount(parentAmount, modifier, amount);

            // Example: amount 2 with parentAmount 3 gives 6 for a dependent modifier. An
            // amount-independent modifier stays at 2.
            var convertedAmount = amount * (modifier.IsAmountIndependentOfParentAmount() ? 1 : parentAmount);

            // The stop list is tested against the converted amount, so it matches the quantity
            // actually stored. With a non-strict stop list no permission is required.
            if (Services.Config.CafeSetup.Instance.StopListIsStrict && Services.StopList.IsInStopList(product, null, convertedAmount))
            {
                CheckPermission(context.User, Permission.CAN_SELL_STOP_LIST,
                    $@"Add product from stop list.{Environment.NewLine}Product “{product.Name}” ({product.Id})");
            }

            // Amount and prices are assigned only after all checks pass, so a rejected modifier
            // never carries partial values.
            modifier.Amount = convertedAmount;
            modifier.PredefinedPayableAmount = payableAmount;
            modifier.PredefinedPrice = predefinedPrice;

            return ActionResult.FromOrderElement(order, modifier, cookingItem.ProductSize,
                p => p.CreateFrom, context, newlyAdded);
        }

        #region NotifyBeforePaymentAdded

        internal static void NotifyBeforePaymentAdded(IBaseOrderBuilder order, Brarovo.CashServer.Services.Data.IPaymentItem payment)
        {
            // The early return skips building the notification when no handler is registered.
            if (!Services.ApiExtensions.Notifications.HasBeforePaymentAddedHandlers)
                return;

            var addedWarnings = Services.ApiExtensions.Notifications.OnBeforePaymentAdded(payment, order, null);
            // Any single warning from a handler blocks the payment. All warnings are joined into
            // one message, one per line.
            if (addedWarnings.Count > 0)
            {
                var joinedWarnings = addedWarnings.Join(Environment.NewLine);
                throw new EntityUsingException(order.Id, $"Cannot add payment of type {payment.BaseType.Name}. {joinedWarnings}");
            }
        }

        #endregion

        #region Precheck

        internal static void PrecheckClientName(string name)
        {
            PrecheckStringPropertyConstraints(name, "name", true, 60);
        }

        internal static void PrecheckPhone(string phone)
        {
            ValidatePhone(phone);
        }

        internal static void PrecheckPhoneExtension(string phoneExtension)
        {
            // All returns true for an empty string, so an empty extension passes. A null extension
            // throws here before the length check runs.
            if (!phoneExtension.All(Char.IsDigit))
            {
                throw new ArgumentException($"Paramter phoneExtension has value '{phoneExtension}', can contain only digits.");
            }

            PrecheckStringPropertyConstraints(phoneExtension, "phoneExtension", false, 10);
        }

        internal static void CheckCardNumber(string cardNumber)
        {
            // The length check allows null, but the regex match that follows needs a non-null
            // string.
            PrecheckStringPropertyConstraints(cardNumber, "cardNumber", false, 60);

            if (!CardUtils.AnySymbolsRegex.IsMatch(cardNumber))
            {
                throw new InvalidOperationException("The card's number has invalid format: " + cardNumber);
            }
        }

        internal static void PrecheckClientPhones(IReadOnlyCollection<PhoneDto> phones)
        {
            const int maxPhonesCount = 100;

            // The null-item check must run before the PhoneValue and IsMain lookups below, which
            // would otherwise dereference a null item.
            CheckCollectionDoesNotContainNullItems(phones, "phones");

            if (phones.Count == 0)
            {
                throw new ArgumentOutOfRangeException("phones", "phones collection should contain at least one item.");
            }

            if (phones.Count > maxPhonesCount)
            {
                throw new ConstraintViolationException(ConstraintViolationExceptionReason.PropertyValueTooLong,
                    "phones collection should contain at most {0} items.", maxPhonesCount);
            }

            if (phones.Any(phone => phone.PhoneValue == null))
            {
                throw new ArgumentException("collection contains item which PhoneValue property is null.", nameof(phones));
            }

            // checking the list has main phone only when it's not empty
            if (phones.Any() && phones.All(phone => !phone.IsMain))
            {
                throw new ArgumentException("phones does not contain a main phone");
            }

            // AtLeast(2) stops at the second main phone. Together with the check above, exactly
            // one main phone is required.
            if (phones.Where(p => p.IsMain).AtLeast(2))
            {
                throw new ArgumentOutOfRangeException("phones", "phones collection can contain at most one main phone (Property IsMain = true)");
            }

            foreach (var phone in phones)
            {
                // Each cleaned value is written back into the DTO, so callers store the normalized
                // phone and not the raw input.
                phone.PhoneValue = phone.PhoneValue.RemoveExtraCharsFromPhoneString();
                ValidatePhone(phone.PhoneValue);
            }
        }

        private static void ValidatePhone(string phone)
        {
            phone = phone.RemoveExtraCharsFromPhoneString();
            // Only one leading '+' is dropped. Its length is not counted, so "+" plus 15 digits is
            // accepted.
            var phoneWithoutPlus = phone.Skip(phone.StartsWith("+") ? 1 : 0).ToArray();

            // A null phone is assumed to be rejected by this check. An empty or whitespace result
            // after cleaning is also rejected.
            PrecheckStringPropertyConstraints(
                new string(phoneWithoutPlus), "phone.PhoneValue", true, 15);

            if (!phoneWithoutPlus.All(Char.IsDigit))
            {
                throw new ArgumentException($"Paramter phone has value '{phone}', can start with '+' and only contain digits.");
            }
        }


        internal static void CheckCollectionDoesNotContainNullItems<T>(IEnumerable<T> collection, string collectionName)
            where T : class
        {
            if (collection.Contains(null))
            {
                throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain null values");
            }
        }

        internal static void CheckMainAddressIndexIsInAddressesRange(int? mainAddressIndex, int addressesCount)
        {
            if (mainAddressIndex.HasValue)
            {
                // Null means no main address and always passes. Zero addresses with index 0 fails,
                // because the valid range is 0 to count-1.
                if (mainAddressIndex.Value < 0 || mainAddressIndex.Value >= addressesCount)
                {
                    throw new ArgumentOutOfRangeException(
                        nameof(mainAddressIndex), mainAddressIndex, $"Main address index doesn't correspond to addresses count ({addressesCount}).");
                }
            }
        }

        internal static void PrecheckAddress(IxteMexApiV9::IxteMex.Api.Data.Brd.AddressDto address, bool requireLine1WhenStreetEmpty = true)
        {
            // A missing address counts as valid and nothing is logged or changed.
            if (address == null)
            {
                return;
            }

            // Logging happens before trimming and defaulting, so the log shows the address exactly
            // as the API received it.
            LogAddress(address);

            var isStreetIdEmpty = DeliveryAddressHelper.IsEmptyOrDefaultStreetId(address.StreetId);

            if (requireLine1WhenStreetEmpty)
            {
                // An address must be locatable either by street Id or by Line1. Callers can
                // disable this check through the parameter.
                if (isStreetIdEmpty && address.Line1.IsNullOrWhiteSpace())
                {
                    throw new ArgumentOutOfRangeException("address", $"Both {nameof(address.Line1)} = '{address.Line1}' is not filled " +
                        $"and {nameof(address.StreetId)} = {address.StreetId} is {(address.StreetId == Guid.Empty ? "empty" : "default street Id")}. " +
                        $"Fill {nameof(address.Line1)} with a proper value or pass a valid street Id in {nameof(address.StreetId)} field.");
                }
            }

            // Trimming comes before the House default and the length checks. A whitespace-only
            // House therefore becomes "-", and lengths are measured without padding.
            TrimAddressStringProperties(address);

            /* В GT1305 было согласовано, что при заполнении заголовка заказа без указания дома фронт поставит знак прочерка.
             * Здесь, однако нужно учитывать, что были примеры, когда грузились кастомные сервера, которые пробивали адреса
             * без указания дома, т.к. мы в РМС запрещаем сам ввод таких адресов. Поэтому здесь при отсутствии указания дома
             * ставим знак прочерка. */
            if (address.House.IsNullOrEmpty())
            {
                address.House = "-";
            } 

            /* Standardise the EMPTY_STREET_ID value, treating it as NULL. */
            if (isStreetIdEmpty)
            {
                // isStreetIdEmpty was computed before this normalization, so both Guid.Empty and
                // the default street Id end up as the same stored value.
                address.StreetId = PredefinedGuids.EMPTY_STREET_ID.Id;
            }

            // Every field here is optional, so null passes and only the maximum length is
            // enforced. ExternalCartographyId is not trimmed, so its padding counts toward its
            // length.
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

        private static void LogAddress(IxteMexApiV9::IxteMex.Api.Data.Brd.AddressDto address)
        {
            if (address == null)
            {
                return;
            }

            LogFactory.Instance.GetLogger<EditSessionWriter>().Info($"Recieved following address data via API:" +
                                                                    $"\r\nline1: {address.Line1}," +
                                                                    $"\r\nline2: {address.Line2}," +
                                                                    $"\r\nhouse: {address.House}," +
                                                                    $"\r\nbuilding: {address.Building}," +
                                                                    $"\r\nflat: {address.Flat}," +
                                                                    $"\r\nentrance: {address.Entrance}," +
                                                                    $"\r\nfloor: {address.Floor}," +
                                                                    $"\r\ndoorphone: {address.Doorphone}," +
                                                                    $"\r\nindex: {address.Index}," +
                                                                    $"\r\nexternalCartographyId: {address.ExternalCartographyId}," +
                                                                    $"\r\nadditionalInfo: {address.AdditionalInfo}," +
                                                                    $"\r\nstreetId: {address.StreetId}," +
                                                                    $"\r\nregion: {address.RegionId}," +
                                                                    $"\r\nisMain: {address.IsMain}," +
                                                                    $"\r\ntitle: {address.Title}," +
                                                                    $"\r\nsubtitle: {address.Subtitle}," +
                                                                    $"\r\ndistance: {address.Distance}");
        }

        private static void TrimAddressStringProperties(IxteMexApiV9::IxteMex.Api.Data.Brd.AddressDto address)
        {
            address.Line1 = address.Line1.TrimSafe();
            address.Line2 = address.Line2.TrimSafe();
            address.House = address.House.TrimSafe();
            address.Building = address.Building.TrimSafe();
            address.Flat = address.Flat.TrimSafe();
            address.Entrance = address.Entrance.TrimSafe();
            address.Floor = address.Floor.TrimSafe();
            address.Doorphone = address.Doorphone.TrimSafe();
            // This uses a null-conditional Trim rather than TrimSafe; a null Index stays null.
            address.Index = address.Index?.Trim();
            address.AdditionalInfo = address.AdditionalInfo.TrimSafe();
        }

        internal static void PrecheckStringPropertyConstraints(string parameterValue, string parameterName, bool checkForNullEmptyAndWhitespaces, int maxLength)
        {
            // When the flag is false, null, empty and whitespace all pass, and only the maximum
            // length is enforced.
            if (checkForNullEmptyAndWhitespaces && parameterValue.IsNullOrWhiteSpace())
            {
                throw new ArgumentOutOfRangeException(parameterName + " cannot be null or empty or whitespace");
            }

            // Length counts UTF-16 characters, so a string exactly maxLength long passes.
            if (parameterValue != null && parameterValue.Length > maxLength)
            {
                throw new ArgumentOutOfRangeException(
                    $"{parameterName} length is {parameterValue.Length}, but it cannot be greater than {maxLength}");
            }
        }

        internal static void CheckPrimaryComponent(ICompoundOrderItemBuilder compoundItem, bool isPostCheck = false)
        {
            if (compoundItem.PrimaryComponent != null)
            {
                return;
            }

            // The post-check wording is for validation after a session's changes are applied. It
            // says the component had to come in the same session.
            var hint = isPostCheck ? "Primary component should have been added within the same session." : "Add a primary component first.";
            throw new ConstraintViolationException($"Compound item “{compoundItem.ModifierSchema.Name}” ({compoundItem.Id}) doesn't have primary component. {hint}");
        }

        #endregion Precheck
    }
}
