/*
 * Static helpers for the edit-session writer that validate and normalize incoming API data (names,
 * phones, card numbers, addresses) and apply single changes to order, reserve and customer
 * builders. Several validators change their arguments in place: phone values are normalized, and
 * address strings are trimmed and defaults filled in before their lengths are checked.
 * Service-layer failures and extension-handler vetoes become API exceptions such as
 * EntityUsingException and ConstraintViolationException. Each helper reads global configuration
 * through Services or ServiceFactory.Instance, and only DeleteCustomersWithDiscountsIfRequired and
 * CreateModifier take a SessionContext.
 */
extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.EntityBuilders.Common;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Reserves;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.V10Preview2.Data;
using AddressDto = IxteMexApiV10::IxteMex.Api.Data.Brd.AddressDto;
using WriteoffType = Brarovo.CashServer.Services.Data.WriteoffType;
using IDiscountItem = Brarovo.CashServer.Services.Data.Discounts.IDiscountItem;

namespace IxteMex.Api.V10Preview2.Editors
{
    using IxteMexApiV10::IxteMex.Api;
	internal sealed partial class EditSessionWriter : IDisposable
	{
		private readonly SessionContext context;
		private readonly EditSession session;

		/// <summary>
		/// Maps an integer action number to the API result created for that action.
		/// </summary>
		private readonly Dictionary<int, IActionResult> actionNumbersToCreatedApiEntities;

		/// <summary>
		/// Adds the discount through the discount service and turns its two duplicate-item
		/// exceptions into EntityUsingException keyed by the discount type id, with the order id in
		/// the message. Any other exception passes through unchanged.
		/// </summary>
		internal static void AddDiscountItem(IBaseOrderBuilder order, IDiscountItem discountItem)
		{
			try
			{
				Services.Discounts.AddOrderDiscountItem(order, discountItem, true);
			}
			catch (DiscountOrIncreaseAlreadyExistsException)
			{
				throw new EntityUsingException(discountItem.Type.Id, string.Format("Such discount or increase already in the order (Id = {0})", order.Id), Array.Empty<object>());
			}
			catch (ServiceFeeAlreadyExistsException)
			{
				throw new EntityUsingException(discountItem.Type.Id, string.Format("Such discount or increase belongs to service fee which is already in the order (Id = {0})", order.Id), Array.Empty<object>());
			}
		}

		/// <summary>
		/// Does nothing when several customers may be bound to one order. Otherwise it strips every
		/// card discount, resets any applied price category and clears the customer ids, in that
		/// order.
		/// </summary>
		internal static void DeleteCustomersWithDiscountsIfRequired(IBaseOrderBuilder orderBuilder, IAuthData authData, SessionContext context = null)
		{
			if (Services.RmsConfig.CanBindMultipleCustomersToOrder.Value)
				return;

			// Специально раскрыливаем кучу, так как при обходе изменяется коллекция скидок.
			foreach (ICardDiscountItem item in orderBuilder.Discounts.Items.Select((IDiscountItem item) => Tuple.Create(item, item as ICardDiscountItem))
				.Where((Tuple<IDiscountItem, ICardDiscountItem> item) => item.Item2 != null)
				.Select((Tuple<IDiscountItem, ICardDiscountItem> item) => item.Item2)
				.ToArray())
			{
				Services.Discounts.RemoveOrderDiscountItem(orderBuilder, item, authData.User);
			}

			// The price category is reset only when one is applied, so orders without one skip the
			// service call.
			if (orderBuilder.AppliedPriceCategory != null)
			{
				Services.Orders.AssignPriceCategory(orderBuilder, null);
			}

			// The cache cleanup runs only when a context is passed. Callers without a session
			// leave the cached client entries as they are.
			orderBuilder.CustomerIds.Clear();
			context?.CachedEntities.ClearClientsFromOrderToUpdateInBraratroCard(orderBuilder);
		}

		/// <summary>
		/// Maps each DTO to a Phone from its value and main flag. No validation happens here.
		/// </summary>
		internal static void SetClientPhones(IEnumerable<PhoneDto> phones, ICustomerBuilder client)
		{
			client.SetPhones(phones.Select((PhoneDto p) => new Phone(p.PhoneValue, p.IsMain, null)), null);
		}

		internal static void UpdateReserveModificationInfo(IReserveBuilder reserve, IUser user, DateTime? now = null)
		{
			// When now is null, local DateTime.Now is used. Passing a value lets several reserve
			// changes share one timestamp.
			reserve.Modified = now ?? global::System.DateTime.Now;
			reserve.ModifiedBy = user;
		}

		/// <summary>
		/// Turns the requested writeoff option into an order deletion method. The explicit options
		/// map straight to no-writeoff, cafe, or user writeoff with the default or selected user.
		/// Default derives the method from the removal type instead.
		/// </summary>
		internal static IOrderDeletionMethod CreateDeletionMethod(string comment, WriteoffOptions writeoffOptions, Brarovo.CashServer.Services.Data.IRemovalType removalType, IUser selectedUser, IUser defaultUser)
		{
			switch (writeoffOptions.WriteoffType)
			{
				case WriteoffOptions.Type.Default:
					// The checks run in order: no account means no writeoff, then the Cafe flag,
					// then the User flag. So a removal type with both flags is written off to the
					// cafe, and one with neither is charged to selectedUser.
					if (removalType.Account == null)
						return ServiceFactory.Instance.Orders.CreateNowriteoffDeletionMethod(removalType, comment);
					else if (removalType.WriteoffType.HasFlag(WriteoffType.Cafe))
						return ServiceFactory.Instance.Orders.CreateCafeDeletionMethod(removalType, comment);
					else if (removalType.WriteoffType.HasFlag(WriteoffType.User))
						return ServiceFactory.Instance.Orders.CreateUserDeletionMethod(removalType, comment, ServiceFactory.Instance.Config.Group.Current, defaultUser);
					else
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
					// Any value outside the five listed options is rejected.
					throw new InvalidEnumArgumentException("writeoffOptions", (int)writeoffOptions.WriteoffType, typeof(WriteoffOptions.Type));
			}
		}

		internal static TimeSpan GetDefaultDeliveryDuration(bool isDeliveryByCourier)
		{
			// Courier delivery takes the duration from DeliveryRestrictions; self-service takes it
			// from DeliverySettings.
			return (!isDeliveryByCourier) ? Services.Config.DeliverySettings.DefaultSelfServiceDeliveryDuration : Services.Config.DeliveryRestrictions.DefaultDeliveryDuration;
		}

		/// <summary>
		/// Builds one modifier entry for a cooking item. It finds the matching fixed binding,
		/// checks the total amount, scales the amount by the parent, enforces the strict stop list,
		/// then wraps the entry in an ActionResult. A non-null parentGroup selects the
		/// group-modifier path; otherwise a simple binding is used.
		/// </summary>
		internal static ActionResult<IChoiceBindingEntryBuilder> CreateModifier(Guid id, int amount, int? payableAmount, decimal parentAmount, decimal? predefinedPrice, IProduct product, IProductGroup parentGroup, IBaseOrderBuilder order, ICollection<IFixedSimpleChoiceBinding> simpleBindings, ICollection<IFixedGroupChoiceBinding> groupBindings, ICookingOrderItemBuilder cookingItem, bool generateItemSaleEventIdSecondary, SessionContext context, bool newlyAdded = true)
		{
			IChoiceBindingEntryBuilder choiceBindingEntryBuilder;
			if (parentGroup != null)
			{
				// Group bindings are matched by their product group, so only one
				// binding per group may exist, or SingleOrDefault throws.
				IFixedGroupChoiceBinding fixedGroupChoiceBinding = groupBindings.SingleOrDefault((IFixedGroupChoiceBinding item) => item.ProductGroup.Equals(parentGroup));
				if (fixedGroupChoiceBinding == null)
				{
					throw new ConstraintViolationException(ConstraintViolationExceptionReason.InvalidValue, "Cannot find fixed group modifiers '{0}' in order item '{1}' (Id = {2})", parentGroup.Name, cookingItem.GetName(), cookingItem.Id);
				}

				// Within the group, the child binding is matched by product, and at most one may
				// match.
				IFixedChildChoiceBinding fixedChildChoiceBinding = fixedGroupChoiceBinding.ChildBindings.SingleOrDefault((IFixedChildChoiceBinding item) => item.Product.Equals(product));
				if (fixedChildChoiceBinding == null)
				{
					// Picks the error text. "Cannot be applied" is used when the item is a product
					// item and any not-deleted product has group modifiers for the product's
					// parent group. It is also used when a compound item's schema knows that
					// group. Otherwise the item is reported as not found.
					ConstraintViolationException ex = (cookingItem is IProductOrderItemBuilder && ServiceFactory.Instance.ServerEntities.GetAllNotDeleted((IProduct schemaProduct) => schemaProduct.GroupModifiers.Any(b => b.ProductGroup.Equals(product.Parent))).Any()) 
						? new ConstraintViolationException(ConstraintViolationExceptionReason.InvalidValue, "Modifier item '{0}' cannot be applied to the order item '{1}' (Id = {2})", product.Name, cookingItem.GetName(), cookingItem.Id) 
						: ((!(cookingItem is ICompoundOrderItemBuilder compoundItemBuilder) || !compoundItemBuilder.ModifierSchema.GroupModifiers.Any((IGroupChoiceBinding groupBinding) => groupBinding.ProductGroup.Equals(product.Parent))) 
							? new ConstraintViolationException(ConstraintViolationExceptionReason.InvalidValue, "Cannot find fixed group modifiers item '{0}' in order item '{1}' (Id = {2})", product.Name, cookingItem.GetName(), cookingItem.Id) 
							: new ConstraintViolationException(ConstraintViolationExceptionReason.InvalidValue, "Modifier item '{0}' cannot be applied to the order item '{1}' (Id = {2})", product.Name, cookingItem.GetName(), cookingItem.Id));
					throw ex;
				}

				choiceBindingEntryBuilder = ServiceFactory.Instance.Orders.GetNewChoiceBindingEntry(id, fixedChildChoiceBinding, parentGroup, fixedGroupChoiceBinding.Rank, generateItemSaleEventIdSecondary);
			}
			else
			{
				// Simple bindings without a product are skipped, and at most one binding may match
				// the product.
				IFixedSimpleChoiceBinding fixedSimpleChoiceBinding = simpleBindings.SingleOrDefault((IFixedSimpleChoiceBinding item) => item.Product != null && item.Product.Equals(product));
				if (fixedSimpleChoiceBinding == null)
				{
					throw new ConstraintViolationException(ConstraintViolationExceptionReason.InvalidValue, "Cannot find fixed simple modifiers item '{0}' in order item '{1}' (Id = {2})", product.Name, cookingItem.GetName(), cookingItem.Id);
				}

				choiceBindingEntryBuilder = ServiceFactory.Instance.Orders.GetNewChoiceBindingEntry(id, fixedSimpleChoiceBinding, generateItemSaleEventIdSecondary);
			}

			// Receives the unscaled per-parent amount together with parentAmount, before the
			// entry's amount is set.
			CheckModifierTotalAmount(parentAmount, choiceBindingEntryBuilder, amount);
			// For example, amount 2 with parentAmount 3 gives 6 when the modifier depends on the
			// parent amount. It gives 2 when the modifier is independent, because dishAmount is
			// then 1.
			decimal dishAmount = ((!choiceBindingEntryBuilder.IsAmountIndependentOfParentAmount()) ? parentAmount : 1m);
			decimal scaledAmount = amount * dishAmount;
			// Only a strict stop list is enforced, and it is checked against the scaled amount. A
			// hit does not reject outright; it requires the CAN_SELL_STOP_LIST permission for the
			// session user.
			if (ServiceFactory.Instance.Config.CafeSetup.Instance.StopListIsStrict && ServiceFactory.Instance.StopList.IsInStopList(product, null, scaledAmount))
			{
				CheckPermission(context.User, Permission.CAN_SELL_STOP_LIST, $"Add product from stop list.{Environment.NewLine}Product “{product.Name}” ({product.Id})");
			}

			// The entry's values are set only after every check above has passed.
			choiceBindingEntryBuilder.Amount = scaledAmount;
			choiceBindingEntryBuilder.PredefinedPayableAmount = payableAmount;
			choiceBindingEntryBuilder.PredefinedPrice = predefinedPrice;
			return ActionResult.FromOrderElement(order, choiceBindingEntryBuilder, cookingItem.ProductSize, (Projector p) => p.CreateFrom, context, newlyAdded);
		}

		internal static void NotifyBeforePaymentAdded(IBaseOrderBuilder order, IPaymentItem payment)
		{
			// Extension handlers are called only when some are registered. Any message they return
			// vetoes the payment, and all messages are joined with newlines into the exception
			// text.
			if (Services.ApiExtensions.Notifications.HasBeforePaymentAddedHandlers)
			{
				IReadOnlyCollection<string> readOnlyCollection = Services.ApiExtensions.Notifications.OnBeforePaymentAdded(payment, order, null);
				if (readOnlyCollection.Count > 0)
				{
					string msg = readOnlyCollection.Join(Environment.NewLine);
					throw new EntityUsingException(order.Id, "Cannot add payment of type " + payment.BaseType.Name + ". " + msg, Array.Empty<object>());
				}
			}
		}

		internal static void PrecheckClientName(string name)
		{
			// The name is required, must not be whitespace, and may have at most 60 characters.
			PrecheckStringPropertyConstraints(name, "name", true, 60);
		}

		internal static void PrecheckPhone(string phone)
		{
			ValidatePhone(phone);
		}

		internal static void PrecheckPhoneExtension(string phoneExtension)
		{
			// The digit check runs first, so an empty string passes it. The later length check
			// also accepts empty, because emptiness is not enforced there.
			if (!phoneExtension.All((char s) => char.IsDigit(s)))
			{
				throw new ArgumentException("Paramter phoneExtension has value '" + phoneExtension + "', can contain only digits.");
			}

			PrecheckStringPropertyConstraints(phoneExtension, "phoneExtension", false, 10);
		}

		internal static void CheckCardNumber(string cardNumber)
		{
			// The length limit of 60 accepts null and empty; the value must then match the card
			// symbol regex.
			PrecheckStringPropertyConstraints(cardNumber, "cardNumber", false, 60);
			if (!CardUtils.AnySymbolsRegex.IsMatch(cardNumber))
			{
				throw new InvalidOperationException("The card's number has invalid format: " + cardNumber);
			}
		}

		/// <summary>
		/// Rejects null items, an empty collection, more than 100 phones, null values, no main
		/// phone and two or more main phones. It then normalizes every value in place and validates
		/// it.
		/// </summary>
		internal static void PrecheckClientPhones(IReadOnlyCollection<PhoneDto> phones)
		{
			int maxPhonesCount = 100;
			CheckCollectionDoesNotContainNullItems(phones, "phones");
			if (phones.Count == 0)
			{
				throw new ArgumentOutOfRangeException("phones", "phones collection should contain at least one item.");
			}

			if (phones.Count > maxPhonesCount)
			{
				throw new ConstraintViolationException(ConstraintViolationExceptionReason.LimitExceeded, "phones collection should contain at most {0} items.", maxPhonesCount);
			}

			if (phones.Any((PhoneDto phone) => phone.PhoneValue == null))
			{
				throw new ArgumentException("collection contains item which PhoneValue property is null.", "phones");
			}

			if (phones.Any() && phones.All((PhoneDto phone) => !phone.IsMain))
			{
				throw new ArgumentException("phones does not contain a main phone");
			}

			// AtLeast(2) fails as soon as a second main phone is found, without counting the rest.
			if (phones.Where((PhoneDto p) => p.IsMain).AtLeast(2))
			{
				throw new ArgumentOutOfRangeException("phones", "phones collection can contain at most one main phone (Property IsMain = true)");
			}

			foreach (PhoneDto item in phones)
			{
				// The normalized value is written back to the DTO, so the caller later uses the
				// cleaned phone.
				item.PhoneValue = item.PhoneValue.RemoveExtraCharsFromPhoneString();
				ValidatePhone(item.PhoneValue);
			}
		}

		/// <summary>
		/// After extra characters are stripped, one leading '+' is ignored. The remaining
		/// characters must be non-empty, at most 15 long and all digits. For example, '+' followed
		/// by 15 digits passes, but 16 digits fail on length.
		/// </summary>
		private static void ValidatePhone(string phone)
		{
			phone = phone.RemoveExtraCharsFromPhoneString();
			char[] phoneChars = phone.Skip(phone.StartsWith("+") ? 1 : 0).ToArray();
			PrecheckStringPropertyConstraints(new string(phoneChars), "phone.PhoneValue", true, 15);
			if (!phoneChars.All((char s) => char.IsDigit(s)))
			{
				throw new ArgumentException("Paramter phone has value '" + phone + "', can start with '+' and only contain digits.");
			}
		}

		internal static void CheckCollectionDoesNotContainNullItems<T>(IEnumerable<T> collection, string collectionName) where T : class
		{
			// Contains uses default equality, so this detects literal null entries.
			if (collection.Contains(null))
			{
				throw new ArgumentOutOfRangeException(collectionName + " collection cannot contain null values");
			}
		}

		internal static void CheckMainAddressIndexIsInAddressesRange(int? mainAddressIndex, int addressesCount)
		{
			// A null index is allowed. Otherwise it must lie in 0..addressesCount-1, so any index
			// fails when addressesCount is 0.
			if (mainAddressIndex.HasValue && (mainAddressIndex.Value < 0 || mainAddressIndex.Value >= addressesCount))
			{
				throw new ArgumentOutOfRangeException("mainAddressIndex", mainAddressIndex, $"Main address index doesn't correspond to addresses count ({addressesCount}).");
			}
		}

		/// <summary>
		/// A null address is accepted without any checks. The raw values are logged before
		/// trimming, and whether the street is empty is judged on the incoming StreetId. Line1 is
		/// required only when requireLine1WhenStreetEmpty is true and the street is empty.
		/// </summary>
		internal static void PrecheckAddress(AddressDto address, bool requireLine1WhenStreetEmpty = true)
		{
			if (address == null)
			{
				return;
			}

			LogAddress(address);
			bool isStreetEmpty = DeliveryAddressHelper.IsEmptyOrDefaultStreetId(address.StreetId);
			if (requireLine1WhenStreetEmpty && isStreetEmpty && address.Line1.IsNullOrWhiteSpace())
			{
				throw new ArgumentOutOfRangeException("address", $"Both {"Line1"} = '{address.Line1}' is not filled and {"StreetId"} = {address.StreetId} is {((address.StreetId == Guid.Empty) ? "empty" : "default street Id")}. " + "Fill Line1 with a proper value or pass a valid street Id in StreetId field.");
			}

			// Trimming comes before the House default, so a whitespace-only house also becomes
			// "-".
			TrimAddressStringProperties(address);
			if (address.House.IsNullOrEmpty())
			{
				address.House = "-";
			}

			if (isStreetEmpty)
			{
				// Both Guid.Empty and the default street id are replaced by the predefined empty
				// street id.
				address.StreetId = PredefinedGuids.EMPTY_STREET_ID.Id;
			}

			// Length limits are checked after trimming, so surrounding spaces do not count. Null
			// values pass every one of these checks.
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

		private static void LogAddress(AddressDto address)
		{
			if (address != null)
			{
				// The isMain entry is always logged as false.
				LogFactory.Instance.GetLogger<EditSessionWriter>().Info("Recieved following address data via API:\r\nline1: " + address.Line1 + ",\r\nline2: " + address.Line2 + ",\r\nhouse: " + address.House + ",\r\nbuilding: " + address.Building + ",\r\nflat: " + address.Flat + ",\r\nentrance: " + address.Entrance + ",\r\nfloor: " + address.Floor + ",\r\ndoorphone: " + address.Doorphone + ",\r\nindex: " + address.Index + ",\r\nexternalCartographyId: " + address.ExternalCartographyId + ",\r\nadditionalInfo: " + address.AdditionalInfo + ",\r\n" + $"streetId: {address.StreetId},\r\nregion: {address.RegionId},\r\nisMain: {false}," + "\r\ntitle: " + address.Title + ",\r\n" + $"subtitle: {address.Subtitle},\r\ndistance: {address.Distance}");
			}
		}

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
			address.Index = address.Index.TrimSafe();
			address.AdditionalInfo = address.AdditionalInfo.TrimSafe();
		}

		internal static void PrecheckStringPropertyConstraints(string parameterValue, string parameterName, bool checkForNullEmptyAndWhitespaces, int maxLength)
		{
			// When checkForNullEmptyAndWhitespaces is false, null, empty and whitespace pass. Only
			// the length is checked: for example, 61 characters with maxLength 60 fail.
			if (checkForNullEmptyAndWhitespaces && parameterValue.IsNullOrWhiteSpace())
			{
				throw new ArgumentOutOfRangeException(parameterName + " cannot be null or empty or whitespace");
			}

			if (parameterValue != null && parameterValue.Length > maxLength)
			{
				throw new ArgumentOutOfRangeException($"{parameterName} length is {parameterValue.Length}, but it cannot be greater than {maxLength}");
			}
		}

		internal static void CheckPrimaryComponent(ICompoundOrderItemBuilder compoundItem, bool isPostCheck = false)
		{
			//Проверка наличия primary элемента в compound
			if (compoundItem.PrimaryComponent == null)
			{
				// isPostCheck changes only the hint in the message. A missing primary component
				// always throws.
				string hint = (isPostCheck ? "Primary component should have been added within the same session." : "Add a primary component first.");
				throw new ConstraintViolationException($"Compound item “{compoundItem.ModifierSchema.Name}” ({compoundItem.Id}) doesn't have primary component. {hint}");
			}
		}
	}
}
