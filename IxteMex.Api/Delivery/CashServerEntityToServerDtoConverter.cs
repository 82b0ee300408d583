/*
 * Converts terminal-side delivery, customer, stop-list, workload and delivery-duration objects
 * into DTOs, mostly through overloads of the single extension name WriteFields. Five public
 * WriteFields overloads take an order, a full stop list, a stop-list diff, a terminal workload and
 * the front delivery settings. Every other converter is private and is reached from these. An
 * order is converted in two passes into one DTO: first the delivery-level fields, then
 * WriteOrderFields adds discounts, filtered payments, guests, combos, flattened items with ranks,
 * and manual conditions. The only outside state read is the current conception from
 * ServiceFactory, and discount ids come from Guid.NewGuid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Brarovo.Data;
using IxteMex.Api.Data.Assortment;
using IxteMex.Api.Data.Brd;
using IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Orders;
using IxteMex.Api.Data.Payments;
using IxteMex.Api.Data.Security;
using Brarovo.Framework.Common;
using IAddress = IxteMex.Api.Data.Brd.IAddress;
using AddressDto = Brarovo.Data.AddressDto;

namespace IxteMex.Api.Delivery
{
	/// <summary>
	/// Overloads are chosen by the static type of the receiver, and each one throws
	/// ArgumentNullException on a null receiver. Optional sources are therefore guarded with ?. at
	/// the call site, so an absent courier, client or marketing source becomes a null DTO field
	/// instead of an exception.
	/// </summary>
	internal static class CashServerEntityToServerDtoConverter
	{
		/// <summary>
		/// Builds the whole delivery-level DTO in one object initializer and then hands the same
		/// instance to WriteOrderFields. OrderType and BraratroCard51Info with its Coupons are
		/// dereferenced without guards, so they must be non-null. References that may be absent,
		/// such as Client, Address, CancelCause, Courier, DeliveryOperator and
		/// ExternalCourierServiceData, are guarded and map to null.
		/// </summary>
		[NotNull]
		public static DeliveryOrderDto WriteFields([NotNull] this IDeliveryOrder delivery)
		{
			if (delivery == null) throw new ArgumentNullException("delivery");

			// The current conception is read from the global service, not from the order, so it
			// reflects the terminal's setting at conversion time.
			var conception = ServiceFactory.Instance.ConfigService.CurrentConception;
			// IsSelfService is true only for the DeliveryPickup service type. Durations are cast
			// from double minutes to long, which truncates: a Duration of 1h30m30s gives
			// TotalMinutes 90.5 and is sent as 90. Location is set only when both latitude and
			// longitude are present, and is null when either is missing. The coupon is the first
			// coupon's number, or null when there are none. Address is written into a new
			// DeliveryAddressDto, and the cast gets back that same instance.
			var deliveryOrderDto = new DeliveryOrderDto
			{
				DeliveryId = delivery.DeliveryId,
				SourceId = delivery.SourceId,
				MovedToDeliveryId = delivery.MovedToDeliveryId,
				MovedFromDeliveryId = delivery.MovedFromDeliveryId,
				MovedToTerminalGroupId = delivery.MovedToTerminalGroupId,
				MovedFromTerminalGroupId = delivery.MovedFromTerminalGroupId,
				IsAsap = delivery.IsAsap,
				IsSelfService = delivery.OrderType.OrderServiceType == OrderServiceTypes.DeliveryPickup,
				OrderType = new OrderTypeDto(delivery.OrderType.Id) {Name = delivery.OrderType.Name},
				Customer = delivery.Client?.WriteFields(),
				CustomerName = delivery.ClientName,
				Address = (DeliveryAddressDto) (delivery.Address?.WriteFields(new DeliveryAddressDto())),
				Comment = delivery.Comment,
				CreatedTime = delivery.CreateTime,
				DeliveryDate = delivery.ExpectedDeliverTime,
				ConfirmTime = delivery.ConfirmTime,
				PrintTime = delivery.PrintTime,
				PackedTime = delivery.PackedTime,
				BillTime = delivery.BillTime,
				SendTime = delivery.SendTime,
				CookingFinishTime = delivery.CookingFinishTime,
				ActualTime = delivery.ActualDeliverTime,
				DeliveryDurationInMinutes = (long?) (delivery.Duration != null ? delivery.Duration.Value.TotalMinutes : default(double?)),
				CloseTime = delivery.DeliveryCloseTime,
				DeliveryNumber = delivery.Number.ToString(System.Globalization.CultureInfo.InvariantCulture),
				DeliveryStatus = delivery.DeliveryStatus.ToDtoStatus(),
				EmailAddress = delivery.Email,
				PhoneNumber = delivery.Phone,
				PhoneExtension = delivery.PhoneExtension,
				Problem = new DeliveryProblemDto(delivery.HasProblem) {Problem = delivery.ProblemComment},
				DeliveryCancelCause = delivery.CancelCause?.WriteFields(),
				DeliveryCancelComment = delivery.CancelComment,
				MarketingSource = delivery.MarketingSource?.WriteFields(),
				Courier = delivery.Courier?.WriteFields(),
				EcsData = delivery.ExternalCourierServiceData?.WriteFields(),
				IsCourierSelectedManually = delivery.IsCourierSelectedManually,
				DeliveryOperator = delivery.DeliveryOperator?.WriteFields(),
				Conception = conception != null ? new ConceptionDto(conception.Id, conception.Name) : null,
				SourceKey = delivery.OriginName,
				PersonsCount = delivery.EstimatedGuestsCount,
				SplitBetweenPersons = delivery.SplitBetweenPersons,
				IndexInCourierRoute = delivery.IndexInCourierRoute,
				Location = (delivery.Latitude != null) && (delivery.Longitude != null)
					? new OrderLocationDto(delivery.Latitude.Value, delivery.Longitude.Value)
					: null,
				Zone = delivery.Zone,
				IsCustomerAuthorizedInBraratroBiz = delivery.IsCustomerAuthorizedInBraratroBiz,
				PredictedCookingCompleteTime = delivery.PredictedCookingCompleteTime,
				PredictedDeliveryTime = delivery.PredictedDeliveryTime,
				EstimatedTimeOfArrival = delivery.EstimatedTimeOfArrival,
				BraratroCard5Coupon = delivery.BraratroCard51Info.Coupons.FirstOrDefault()?.Number,
				CustomApiData = delivery.CustomApiData,
				LastDefaultTerminalDeliveryDurationInMinutes = (delivery.ExpectedDuration.HasValue ? (long?)delivery.ExpectedDuration.GetValueOrDefault().TotalMinutes : default(long?)),
				LastVerifiedDeliveryRestrictionsHash = delivery.LastVerifiedDeliveryRestrictionsHash
			};

			// Order-level fields, discounts, payments, guests, combos and items are filled into
			// the same DTO after the delivery fields.
			WriteOrderFields(delivery, deliveryOrderDto);

			return deliveryOrderDto;
		}

		/// <summary>
		/// The steps run in a fixed order: id and sum, discounts, payments, guests, combos, items,
		/// ranks, then manual conditions. Ranks must come after the items, because the rank loop
		/// walks the DeliveryOrderItems collection that the item step fills.
		/// </summary>
		private static void WriteOrderFields([NotNull] IDeliveryOrder order, [NotNull] DeliveryOrderDto deliveryOrderDto)
		{
			if (order == null) throw new ArgumentNullException(nameof(order));
			if (deliveryOrderDto == null) throw new ArgumentNullException(nameof(deliveryOrderDto));

			deliveryOrderDto.OrderId = order.Id;
			deliveryOrderDto.OrderSum = order.ResultSum;

			WriteOrderDiscounts(deliveryOrderDto, order);

			// Only payment kinds the converter below can map are sent; others are dropped silently
			// rather than letting the conversion throw.
			deliveryOrderDto.PaymentItems.Set(order.Payments.Where(PaymentItemCanBeSentToServer).Select(WriteFields));
			deliveryOrderDto.DeliveryGuestItems.Set(order.Guests.Select(g => g.WriteFields()));
			// Combos go out as their own list. Items do not nest inside them but point back
			// through ComboId and ComboGroupId, which are filled when the items are converted.
			deliveryOrderDto.DeliveryComboItems.Set(order.Combos.Select(WriteFields));
			// Items are matched to the combo whose root items hold their id. SingleOrDefault
			// throws if an item belongs to more than one combo. A compound item can expand into
			// two rows, so SelectMany flattens these into one list.
			deliveryOrderDto.DeliveryOrderItems.Set(order.Items.Cast<IOrderCookingItem>().SelectMany(i => i.ConvertOrderItemToDto(order.Combos.SingleOrDefault(c => c.OrderRootItemsByGroups.ContainsValue(i.Id)))));
			// Ranks follow the final flattened order, so the two halves of a split item get
			// consecutive ranks, primary first. Rank numbering starts at zero.
			int rank = 0;
			foreach (var deliveryOrderItemDto in deliveryOrderDto.DeliveryOrderItems) deliveryOrderItemDto.Rank = rank++;

			// Manual conditions are passed through as the order's BraratroCard51Info holds them,
			// with no per-element conversion.
			deliveryOrderDto.AppliedManualConditions.Set(order.BraratroCard51Info.AppliedManualConditions);
		}

		/// <summary>
		/// Accepts a payment either by one of four kinds or by one of seven additional-data types.
		/// The "is" test is false on null, so a payment with no additional data passes only through
		/// the kind check. For example, a Cash payment with null data passes, while a payment of an
		/// unlisted kind with null data is rejected.
		/// </summary>
		private static bool PaymentItemCanBeSentToServer([NotNull] IPaymentItem paymentItem)
		{
			if (paymentItem == null) throw new ArgumentNullException("paymentItem");

			// Keep this list in step with the branches of the payment conversion below. A kind
			// accepted here with no matching branch there ends in ArgumentOutOfRangeException.
			if (paymentItem.Type.Kind.In(PaymentTypeKind.Cash, PaymentTypeKind.SmartSale, PaymentTypeKind.Sberbank, PaymentTypeKind.TrPos))
				return true;
			if (paymentItem.AdditionalData is CreditPaymentItemAdditionalData)
				return true;
			if (paymentItem.AdditionalData is WeldelixPaymentItemAdditionalData)
				return true;
			if (paymentItem.AdditionalData is CardPaymentItemAdditionalData)
				return true;
			if (paymentItem.AdditionalData is ExternalPaymentItemAdditionalData)
				return true;
			if (paymentItem.AdditionalData is WriteoffPaymentItemAdditionalData)
				return true;
			if (paymentItem.AdditionalData is VoucherPaymentItemAdditionalData)
				return true;
			if (paymentItem.AdditionalData is BraratroCard51PaymentItemAdditionalData)
				return true;
			// A rejected payment is simply left out of PaymentItems. Nothing is logged, and the
			// order sum is still ResultSum.
			return false;
		}

		/// <summary>
		/// Every branch sends the payment id, its type as id plus name, and its sum. All branches
		/// except Weldelix also pass the prepay, preliminary, external, processed-externally and
		/// fiscalized-externally flags. The additionalData and chequeAdditionalInfo arguments are
		/// null in every branch. Type must be non-null, since both the kind checks and
		/// Type.WriteFields read it.
		/// </summary>
		[NotNull]
		private static DeliveryPaymentItemDto WriteFields([NotNull] this IPaymentItem paymentItem)
		{
			if (paymentItem == null) throw new ArgumentNullException("paymentItem");

			// Cash, Sbrf, SmartSale and Trpos are chosen by payment kind, the rest by the type of
			// their additional data. The order of checks decides which DTO a payment gets when
			// both a kind and a data type match.
			if (paymentItem.Type.Kind == PaymentTypeKind.Cash)
			{
				return new CashDeliveryPaymentItemDto(paymentItem.Id, paymentItem.Type.WriteFields(), paymentItem.Sum, paymentItem.IsPrepay, paymentItem.IsPreliminary, paymentItem.IsExternal, paymentItem.IsProcessedExternally, paymentItem.IsFiscalizedExternally,
					additionalData: null,
					chequeAdditionalInfo: null,
					organizationDetailsInfo: Convert(paymentItem.OrganizationDetailsInfo));
			}
			// The counteragent is sent as a UserDto holding only the user id; no name is set here.
			var creditPaymentItemAdditionalData = paymentItem.AdditionalData as CreditPaymentItemAdditionalData;
			if (creditPaymentItemAdditionalData != null)
			{
				return new CreditDeliveryPaymentItemDto(paymentItem.Id, paymentItem.Type.WriteFields(), paymentItem.Sum, paymentItem.IsPrepay, paymentItem.IsPreliminary, paymentItem.IsExternal, paymentItem.IsProcessedExternally, paymentItem.IsFiscalizedExternally,
					additionalData: null,
					chequeAdditionalInfo: null,
					organizationDetailsInfo: Convert(paymentItem.OrganizationDetailsInfo),
					counteragent: new UserDto((creditPaymentItemAdditionalData).CounteragentUserId));
			}
			var weldelixPaymentItemAdditionalData = paymentItem.AdditionalData as WeldelixPaymentItemAdditionalData;
			if (weldelixPaymentItemAdditionalData != null)
			{
				// This DTO takes no prepay or external flags, and its organization details are set
				// after construction.
				return new WeldelixDeliveryPaymentItemDto(paymentItem.Id, paymentItem.Type.WriteFields(), paymentItem.Sum, weldelixPaymentItemAdditionalData.WeldelixCardNumber) {OrganizationDetailsInfo = Convert(paymentItem.OrganizationDetailsInfo)};
			}
			// Because the data-type checks for Credit, Weldelix and Card come before the Sberbank,
			// SmartSale and TrPos kind checks, a Sberbank-kind payment carrying
			// CardPaymentItemAdditionalData becomes a CardDeliveryPaymentItemDto, not an Sbrf one.
			// A Cash-kind payment becomes a CashDeliveryPaymentItemDto whatever its additional
			// data.
			var cardPaymentItemAdditionalData = paymentItem.AdditionalData as CardPaymentItemAdditionalData;
			if (cardPaymentItemAdditionalData != null)
			{
				return new CardDeliveryPaymentItemDto(paymentItem.Id, paymentItem.Type.WriteFields(), paymentItem.Sum, paymentItem.IsPrepay, paymentItem.IsPreliminary, paymentItem.IsExternal, paymentItem.IsProcessedExternally, paymentItem.IsFiscalizedExternally,
					additionalData: null,
					chequeAdditionalInfo: null,
					organizationDetailsInfo: Convert(paymentItem.OrganizationDetailsInfo),
					cardNumber: cardPaymentItemAdditionalData.CardNumber,
					customData: cardPaymentItemAdditionalData.CustomData);
			}
			// The three kind-based branches here ignore additional data entirely and carry only
			// the common fields.
			if (paymentItem.Type.Kind == PaymentTypeKind.Sberbank)
			{
				return new SbrfDeliveryPaymentItemDto(paymentItem.Id, paymentItem.Type.WriteFields(), paymentItem.Sum, paymentItem.IsPrepay, paymentItem.IsPreliminary, paymentItem.IsExternal, paymentItem.IsProcessedExternally, paymentItem.IsFiscalizedExternally,
					additionalData: null,
					chequeAdditionalInfo: null,
					organizationDetailsInfo: Convert(paymentItem.OrganizationDetailsInfo));
			}
			if (paymentItem.Type.Kind == PaymentTypeKind.SmartSale)
			{
				return new SmartSaleDeliveryPaymentItemDto(paymentItem.Id, paymentItem.Type.WriteFields(), paymentItem.Sum, paymentItem.IsPrepay, paymentItem.IsPreliminary, paymentItem.IsExternal, paymentItem.IsProcessedExternally, paymentItem.IsFiscalizedExternally,
					additionalData: null,
					chequeAdditionalInfo: null,
					organizationDetailsInfo: Convert(paymentItem.OrganizationDetailsInfo));
			}
			if (paymentItem.Type.Kind == PaymentTypeKind.TrPos)
			{
				return new TrposDeliveryPaymentItemDto(paymentItem.Id, paymentItem.Type.WriteFields(), paymentItem.Sum, paymentItem.IsPrepay, paymentItem.IsPreliminary, paymentItem.IsExternal, paymentItem.IsProcessedExternally, paymentItem.IsFiscalizedExternally,
					additionalData: null,
					chequeAdditionalInfo: null,
					organizationDetailsInfo: Convert(paymentItem.OrganizationDetailsInfo));
			}
			// External payments add only their CustomData to the common fields.
			var externalPaymentItemAdditionalData = paymentItem.AdditionalData as ExternalPaymentItemAdditionalData;
			if (externalPaymentItemAdditionalData != null)
			{
				return new ExternalApiDeliveryPaymentItemDto(paymentItem.Id, paymentItem.Type.WriteFields(), paymentItem.Sum, paymentItem.IsPrepay, paymentItem.IsPreliminary, paymentItem.IsExternal, paymentItem.IsProcessedExternally, paymentItem.IsFiscalizedExternally,
					additionalData: null,
					chequeAdditionalInfo: null,
					organizationDetailsInfo: Convert(paymentItem.OrganizationDetailsInfo),
					customData: externalPaymentItemAdditionalData.CustomData);
			}
			// Reason and Ratio are copied unchanged from the write-off data.
			var writeoffPaymentItemAdditionalData = paymentItem.AdditionalData as WriteoffPaymentItemAdditionalData;
			if (writeoffPaymentItemAdditionalData != null)
			{
				return new WriteoffDeliveryPaymentItemDto(paymentItem.Id, paymentItem.Type.WriteFields(), paymentItem.Sum, paymentItem.IsPrepay, paymentItem.IsPreliminary, paymentItem.IsExternal, paymentItem.IsProcessedExternally, paymentItem.IsFiscalizedExternally,
					additionalData: null,
					chequeAdditionalInfo: null,
					organizationDetailsInfo: Convert(paymentItem.OrganizationDetailsInfo),
					reason: writeoffPaymentItemAdditionalData.Reason,
					ratio: writeoffPaymentItemAdditionalData.Ratio);
			}
			// Only the voucher count is added. Individual voucher details are not sent.
			var voucherAdditionalData = paymentItem.AdditionalData as VoucherPaymentItemAdditionalData;
			if (voucherAdditionalData != null)
			{
				return new VoucherDeliveryPaymentItemDto(paymentItem.Id, paymentItem.Type.WriteFields(), paymentItem.Sum, paymentItem.IsPrepay, paymentItem.IsPreliminary, paymentItem.IsExternal, paymentItem.IsProcessedExternally, paymentItem.IsFiscalizedExternally,
					additionalData: null,
					chequeAdditionalInfo: null,
					organizationDetailsInfo: Convert(paymentItem.OrganizationDetailsInfo),
					count: voucherAdditionalData.Count);
			}
			// Credential is copied as is, and the search scope is mapped through
			// BraratroCard51SearchScopeConverter.
			var braratroCard51PaymentItemAdditionalData = paymentItem.AdditionalData as BraratroCard51PaymentItemAdditionalData;
			if (braratroCard51PaymentItemAdditionalData != null)
			{
				return new BraratroCard51DeliveryPaymentItemDto(paymentItem.Id, paymentItem.Type.WriteFields(), paymentItem.Sum, paymentItem.IsPrepay, paymentItem.IsPreliminary, paymentItem.IsExternal, paymentItem.IsProcessedExternally, paymentItem.IsFiscalizedExternally,
					additionalData: null,
					chequeAdditionalInfo: null,
					organizationDetailsInfo: Convert(paymentItem.OrganizationDetailsInfo),
					credential: braratroCard51PaymentItemAdditionalData.Credential,
					searchScope: BraratroCard51SearchScopeConverter.ToDto(braratroCard51PaymentItemAdditionalData.SearchScope));
			}
			// Reached only for payments the filter above would have rejected, or when the two
			// methods disagree.
			throw new ArgumentOutOfRangeException("paymentItem", paymentItem, $"Payment item with additional data of type {paymentItem.AdditionalData?.GetType().FullName ?? "(null)"} is unexpected.");
		}

		/// <summary>
		/// Sends the payment type as its id with the name attached.
		/// </summary>
		[NotNull]
		private static PaymentTypeDto WriteFields([NotNull] this IPaymentType paymentType)
		{
			if (paymentType == null) throw new ArgumentNullException("paymentType");

			return new PaymentTypeDto(paymentType.Id) {Name = paymentType.Name};
		}

		/// <summary>
		/// Returns null for a null source. Otherwise it copies Name, Code, AccountingReasonCode,
		/// Address and CustomerId, and passes null for the three remaining constructor slots.
		/// </summary>
		[CanBeNull]
		private static OrganizationDetailsInfoDto Convert(OrganizationDetailsInfo source)
		{
			return source == null
				? null
				: new OrganizationDetailsInfoDto(source.Name, source.Code, source.AccountingReasonCode, null, source.Address, null, null, source.CustomerId);
		}

		/// <summary>
		/// Yields one row for a product item, wrapped by AsSequence, and one or two rows for a
		/// compound item. A null combo is allowed and leaves ComboId and ComboGroupId null on every
		/// row.
		/// </summary>
		[NotNull]
		private static IEnumerable<DeliveryOrderItemDto> ConvertOrderItemToDto([NotNull] this IOrderCookingItem orderItem, IOrderCombo combo)
		{
			if (orderItem == null) throw new ArgumentNullException("orderItem");

			var productItem = orderItem as IOrderProductItem;
			// Any cooking item that is not a product item is assumed to be compound; the cast
			// throws for any other kind.
			return productItem == null
				? ConvertCompoundOrderItemToDto((IOrderCompoundItem) orderItem, combo)
				: ConvertProductOrderItemToDto(productItem, combo).AsSequence();
		}

		/// <summary>
		/// Produces the single row for a plain product, always marked MainPiece. The Single lookup
		/// for ComboGroupId throws when the item's id appears in no group of the combo, or in more
		/// than one. Guest is dereferenced without a guard, so every item must have a guest.
		/// </summary>
		[NotNull]
		private static DeliveryOrderItemDto ConvertProductOrderItemToDto([NotNull] this IOrderProductItem orderItem, IOrderCombo combo)
		{
			if (orderItem == null) throw new ArgumentNullException("orderItem");

			var deliveryOrderItemDto = new DeliveryOrderItemDto(orderItem.Id, orderItem.Product.WriteFields(), orderItem.Amount, orderItem.Price, orderItem.Cost, orderItem.Status.ToDtoStatus())
			{
				PricePredefined = orderItem.IsPricePredefined,
				Deleted = orderItem.Deleted,
				DeletionMethod = orderItem.DeletionMethod?.WriteFields(),
				Comment = orderItem.Comment == null || orderItem.Comment.Deleted ? null : orderItem.Comment.Comment,
				GuestId = orderItem.Guest.Id,
				Waiter = orderItem.Waiter?.WriteFields(),
				Size = orderItem.Size?.WriteFields(),
				MainPiece = true,
				ComboId = combo?.Id,
				ComboGroupId = combo?.OrderRootItemsByGroups.Single(cg => cg.Value == orderItem.Id).Key.GroupId
			};

			// Modifier amounts are scaled against this item's own amount and are never marked
			// common.
			deliveryOrderItemDto.Modifiers.Set(orderItem.AssignedModifiers.Select(m => m.WriteFields(orderItem.Amount, false)));

			return deliveryOrderItemDto;
		}

		/// <summary>
		/// This is an iterator, so none of its body, including the argument check and the
		/// combo-group lookup, runs until the caller enumerates the result. An exception from it
		/// therefore surfaces at enumeration, not at the call.
		/// </summary>
		[NotNull]
		private static IEnumerable<DeliveryOrderItemDto> ConvertCompoundOrderItemToDto([NotNull] this IOrderCompoundItem orderItem, IOrderCombo combo)
		{
			if (orderItem == null) throw new ArgumentNullException("orderItem");

			var comboId = combo?.Id;
			// The same rule as for product items applies: the compound item's own id, not a
			// component id, must sit in exactly one group of the combo.
			var comboGroupId = combo?.OrderRootItemsByGroups.Single(cg => cg.Value == orderItem.Id).Key.GroupId;
			var primaryComponent = orderItem.PrimaryComponent;
			var secondaryComponent = orderItem.SecondaryComponent;
			var compoundItemAmount = orderItem.Amount;
			// A split item has two components sharing the item's amount, so each gets half: an
			// item of amount 1 split in two gives components of 0.5 each. An unsplit item keeps
			// the whole amount.
			var componentsAmount = orderItem.SecondaryComponent != null ? orderItem.Amount / 2 : orderItem.Amount;

			// Common modifiers are scaled against the whole compound item and marked common; they
			// are attached to the primary component only, so the server sees them once. The
			// secondary component carries only its own modifiers.
			var modifiersOfCompoundItem = orderItem.CommonModifiers.Select(m => m.WriteFields(compoundItemAmount, true))
				.Concat(primaryComponent.Modifiers.Select(m => m.WriteFields(componentsAmount, false)));

			// The row id, product, price, cost and PricePredefined come from the primary
			// component. Status, deletion, comment, guest, waiter and size come from the compound
			// item as a whole. Splitted is true only when a secondary component exists.
			var primaryItemDto = new DeliveryOrderItemDto(primaryComponent.Id, primaryComponent.Product.WriteFields(), componentsAmount, primaryComponent.Price, primaryComponent.Cost, orderItem.Status.ToDtoStatus())
			{
				PricePredefined = primaryComponent.IsPricePredefined,
				Deleted = orderItem.Deleted,
				DeletionMethod = orderItem.DeletionMethod?.WriteFields(),
				Comment = orderItem.Comment == null || orderItem.Comment.Deleted ? null : orderItem.Comment.Comment,
				GuestId = orderItem.Guest.Id,
				Waiter = orderItem.Waiter?.WriteFields(),
				Size = orderItem.Size?.WriteFields(),
				Splitted = secondaryComponent != null,
				OrderItemsAggregationId = orderItem.Id,
				MainPiece = true,
				ComboId = comboId,
				ComboGroupId = comboGroupId
			};
			primaryItemDto.Modifiers.Set(modifiersOfCompoundItem);
			yield return primaryItemDto;

			// A second row is produced only for a split item. Both rows carry the compound item's
			// id in OrderItemsAggregationId, which is what ties the halves together, and the same
			// combo id and group.
			if (secondaryComponent != null)
			{
				var modifiersOfSecondaryComponent = secondaryComponent.Modifiers.Select(m => m.WriteFields(componentsAmount, false));

				// The secondary row reuses the compound item's status, comment, guest and deletion
				// data, and is the only row with MainPiece false. Its amount is the same halved
				// amount as the primary row's.
				var secondaryItemDto = new DeliveryOrderItemDto(secondaryComponent.Id, secondaryComponent.Product.WriteFields(), componentsAmount, secondaryComponent.Price, secondaryComponent.Cost, orderItem.Status.ToDtoStatus())
				{
					PricePredefined = secondaryComponent.IsPricePredefined,
					Deleted = orderItem.Deleted,
					DeletionMethod = orderItem.DeletionMethod?.WriteFields(),
					Comment = orderItem.Comment == null || orderItem.Comment.Deleted ? null : orderItem.Comment.Comment,
					GuestId = orderItem.Guest.Id,
					Waiter = orderItem.Waiter?.WriteFields(),
					Size = orderItem.Size?.WriteFields(),
					Splitted = true,
					OrderItemsAggregationId = orderItem.Id,
					MainPiece = false,
					ComboId = comboId,
					ComboGroupId = comboGroupId
				};
				secondaryItemDto.Modifiers.Set(modifiersOfSecondaryComponent);
				yield return secondaryItemDto;
			}
		}

		/// <summary>
		/// Sends the size as its id and name.
		/// </summary>
		[NotNull]
		private static ProductSizeDto WriteFields([NotNull] this IProductSize productSize)
		{
			if (productSize == null) throw new ArgumentNullException("productSize");

			return new ProductSizeDto(productSize.Id, productSize.Name);
		}

		/// <summary>
		/// A guest is sent only as its id and name. Items refer to it through GuestId.
		/// </summary>
		[NotNull]
		private static DeliveryOrderGuestDto WriteFields([NotNull] this IOrderGuestItem orderGuest)
		{
			if (orderGuest == null) throw new ArgumentNullException("orderGuest");

			return new DeliveryOrderGuestDto(orderGuest.Id, orderGuest.Name);
		}

		/// <summary>
		/// Each applied discount becomes its own DTO, in the order AppliedDiscounts yields them.
		/// </summary>
		private static void WriteOrderDiscounts([NotNull] DeliveryOrderDto deliveryOrderDto, [NotNull] IDeliveryOrder order)
		{
			if (deliveryOrderDto == null) throw new ArgumentNullException(nameof(deliveryOrderDto));
			if (order == null) throw new ArgumentNullException(nameof(order));

			deliveryOrderDto.Discounts.Set(order.AppliedDiscounts.Select(d => d.WriteFields()));
		}

		/// <summary>
		/// Discount and its DiscountType must be non-null. The applied sum is sent as
		/// DiscountOrIncreaseSum.
		/// </summary>
		[NotNull]
		private static DeliveryDiscountDto WriteFields([NotNull] this IAppliedDiscountItem appliedDiscount)
		{
			if (appliedDiscount == null) throw new ArgumentNullException("appliedDiscount");

			// The discount gets a fresh id on every conversion, so repeated sends of the same
			// order carry different discount ids.
			return new DeliveryDiscountDto(Guid.NewGuid(), appliedDiscount.Discount.DiscountType.WriteFields()) {DiscountOrIncreaseSum = appliedDiscount.DiscountSum};
		}

		[NotNull]
		private static DiscountCardTypeDto WriteFields([NotNull] this IDiscountType discountType)
		{
			if (discountType == null) throw new ArgumentNullException("discountType");

			return new DiscountCardTypeDto(discountType.Id) {Name = discountType.Name};
		}

		/// <summary>
		/// The combo's amount, price, source action, program and guest are copied as they stand.
		/// Membership of items is not listed here but carried on the items.
		/// </summary>
		[NotNull]
		private static DeliveryOrderComboDto WriteFields([NotNull] this IOrderCombo orderCombo)
		{
			if (orderCombo == null) throw new ArgumentNullException("orderCombo");

			return new DeliveryOrderComboDto(orderCombo.Id, orderCombo.Name, orderCombo.Amount, orderCombo.Price, orderCombo.SourceActionId, orderCombo.ProgramId, orderCombo.GuestId);
		}

		/// <summary>
		/// RemovalType is dereferenced without a guard, so a deletion method must always have one.
		/// </summary>
		[NotNull]
		private static DeletionMethodDto WriteFields([NotNull] this IDeletionMethod deletionMethod)
		{
			if (deletionMethod == null) throw new ArgumentNullException("deletionMethod");

			return new DeletionMethodDto(new RemovalTypeDto(deletionMethod.RemovalType.Id) {Name = deletionMethod.RemovalType.Name}, deletionMethod.Comment);
		}

		/// <summary>
		/// Unless the modifier's amount is independent of its parent, the amount is divided by the
		/// parent amount and rounded with decimal Math.Round, which rounds halves to even. For
		/// example, 3 / 2 = 1.5 becomes 2, and 5 / 2 = 2.5 becomes 2. A parent amount of zero on
		/// that path throws DivideByZeroException. ModifierGroup is optional and maps to null.
		/// </summary>
		[NotNull]
		private static DeliveryOrderItemModifierDto WriteFields([NotNull] this IOrderModifierItem modifierOrderItem, decimal parentAmount, bool isCommon)
		{
			if (modifierOrderItem == null) throw new ArgumentNullException("modifierOrderItem");

			return new DeliveryOrderItemModifierDto(
				modifierOrderItem.Id,
				modifierOrderItem.AmountIndependentOfParentAmount ? modifierOrderItem.Amount : Math.Round(modifierOrderItem.Amount / parentAmount),
				modifierOrderItem.Price,
				modifierOrderItem.Cost,
				modifierOrderItem.Product.WriteFields())
			{
				ModifierGroup = modifierOrderItem.ProductGroup?.WriteFields(),
				PricePredefined = modifierOrderItem.IsPricePredefined,
				Deleted = modifierOrderItem.Deleted,
				DeletionMethod = modifierOrderItem.DeletionMethod?.WriteFields(),
				Common = isCommon
			};
		}

		/// <summary>
		/// Fills the DTO passed in and returns that same instance. This lets the delivery path pass
		/// a DeliveryAddressDto and the customer path an AddressDto, each casting the result back.
		/// A missing region leaves both RegionId and RegionName null.
		/// </summary>
		[NotNull]
		private static IAddressDto WriteFields([NotNull] this IAddress address, [NotNull] IAddressDto addressDto)
		{
			if (address == null) throw new ArgumentNullException("address");
			if (addressDto == null) throw new ArgumentNullException("addressDto");

			addressDto.Line1 = address.Line1;
			addressDto.Line2 = address.Line2;
			addressDto.RegionId = address.Region?.Id;
			addressDto.RegionName = address.Region?.Name;
			// Street is required; a null street throws.
			addressDto.Street = address.Street.WriteFields();
			addressDto.House = address.House;
			addressDto.Building = address.Building;
			addressDto.Flat = address.Flat;
			addressDto.Entrance = address.Entrance;
			addressDto.Floor = address.Floor;
			addressDto.Doorphone = address.Doorphone;
			addressDto.Index = address.Index;
			addressDto.ExternalCartographyId = address.ExternalCartographyId;
			addressDto.AdditionalInfo = address.AdditionalInfo;

			return addressDto;
		}

		/// <summary>
		/// Builds the customer in stages: the BraratroNet info, blacklist info and linked
		/// counteragent first, then the main DTO, then the marketing source, addresses, phones and
		/// emails. The main address flag can be set only after the address list has been built.
		/// </summary>
		[NotNull]
		private static CustomerDto WriteFields([NotNull] this IClient client)
		{
			if (client == null) throw new ArgumentNullException("client");

			// An empty id is sent as null, so "no account" is not sent as a zero guid.
			var braratroNetInfoDto = new CustomerBraratroNetInfoDto(client.BraratroBizId != Guid.Empty ? client.BraratroBizId : null);
			var blackListInfoDto = new BlackListInfoDto(client.InBlacklist, client.BlacklistReason);
			var counteragent = client.LinkedCounteragent?.WriteFields();

			// The second constructor argument is false and PersonalDataStatus is PROVIDED for
			// every customer converted here. Several slots are passed as null. Gender goes through
			// ToDtoGender.
			var customerDto = new CustomerDto(client.Id, false, client.Name, client.Surname, client.Nick, client.Comment, client.CardNumber, client.BirthDate, null, client.ReceivesOrderStatusNotifications, client.ReceivesLoyaltySystemNotifications, client.ReceivesPromotionalNotifications, client.PersonalDataConsent, PersonalDataStatus.PROVIDED, client.ConsentDateFrom, client.ConsentDateTo, client.ProcessingDateFrom, client.ProcessingDateTo, client.Gender.ToDtoGender(), client.LastOrderDate, null, braratroNetInfoDto, blackListInfoDto, client.DateCreated, counteragent, null);

			customerDto.MarketingSource = client.MarketingSource?.WriteFields();

			// Each address is written into a fresh AddressDto, keeping the client's order.
			// MainAddressIndex below depends on that order.
			customerDto.Addresses.Set(client.Addresses.Select(a => (AddressDto) a.WriteFields(new AddressDto())));
			// MainAddressIndex is a position in the address list just built, in the client's
			// order. An index out of range throws.
			if (client.MainAddressIndex != null) customerDto.Addresses[client.MainAddressIndex.Value].IsMain = true;

			// Phones are sent with a null comment, while emails keep their comment. Both keep
			// their IsMain flag.
			customerDto.Phones.Set(client.Phones.Select(WriteFields));
			customerDto.Emails.Set(client.Emails.Select(WriteFields));

			return customerDto;
		}

		[NotNull]
		private static CustomerPhoneDto WriteFields([NotNull] this IPhone phone)
		{
			if (phone == null) throw new ArgumentNullException("phone");

			return new CustomerPhoneDto(phone.Value, comment: null, isMain: phone.IsMain);
		}

		[NotNull]
		private static CustomerEmailDto WriteFields([NotNull] this IEmail email)
		{
			if (email == null) throw new ArgumentNullException("email");

			return new CustomerEmailDto(email.Value, email.Comment, email.IsMain);
		}

		/// <summary>
		/// City is dereferenced without a guard, so every street must have a city.
		/// </summary>
		[NotNull]
		private static StreetDto WriteFields([NotNull] this IStreet street)
		{
			if (street == null) throw new ArgumentNullException("street");

			// The street is marked deleted when it is inactive.
			return new StreetDto(street.Id, street.Name) {CityId = street.City.Id, CityName = street.City.Name, IsDeleted = !street.IsActive};
		}

		[NotNull]
		private static ProductDto WriteFields([NotNull] this IProduct product)
		{
			if (product == null) throw new ArgumentNullException("product");

			return new ProductDto(product.Id) {Name = product.Name};
		}

		[NotNull]
		private static ProductGroupDto WriteFields([NotNull] this IProductGroup productGroup)
		{
			if (productGroup == null) throw new ArgumentNullException("productGroup");

			return new ProductGroupDto(productGroup.Id) {Name = productGroup.Name};
		}

		/// <summary>
		/// Each dictionary entry becomes one item pairing the product with its decimal value. An
		/// empty dictionary still produces a full update, just with no items.
		/// </summary>
		[NotNull]
		public static StopListDto WriteFields(this IDictionary<IProduct, decimal> stopList)
		{
			if (stopList == null) throw new ArgumentNullException("stopList");

			// A full list replaces the stop list on the server, so nothing is excluded.
			return new StopListDto(isFullUpdate: true)
			{
				ExcludedProducts = new HashSet<ProductDto>(),
				Items = new HashSet<StopListItemDto>(stopList.Select(i => new StopListItemDto(i.Key.WriteFields(), i.Value)))
			};
		}

		/// <summary>
		/// RemovedItems holds products and AddedOrChangedItems holds product-to-value pairs. Each
		/// is converted the same way as in the full list.
		/// </summary>
		[NotNull]
		public static StopListDto WriteFields([NotNull] this StopListDiff stopListDiff)
		{
			if (stopListDiff == null) throw new ArgumentNullException(nameof (stopListDiff));

			// A diff sends removed products as exclusions and added or changed ones as items;
			// products absent from both are left unchanged.
			return new StopListDto(isFullUpdate: false)
			{
				ExcludedProducts = new HashSet<ProductDto>(stopListDiff.RemovedItems.Select(i => i.WriteFields())),
				Items = new HashSet<StopListItemDto>(stopListDiff.AddedOrChangedItems.Select(i => new StopListItemDto(i.Key.WriteFields(), i.Value)))
			};
		}

		/// <summary>
		/// Both workload lists are materialized with ToList, so the DTO does not hold lazy queries
		/// over the source.
		/// </summary>
		[NotNull]
		public static DeliveryTerminalWorkloadDto WriteFields([NotNull] this IDeliveryTerminalWorkload deliveryTerminalWorkload)
		{
			if (deliveryTerminalWorkload == null) throw new ArgumentNullException("deliveryTerminalWorkload");

			return new DeliveryTerminalWorkloadDto
			{
				KitchenWorkload = deliveryTerminalWorkload.KitchenWorkload.Select(WriteFields).ToList(),
				CourierWorkload = deliveryTerminalWorkload.CourierWorkload.Select(WriteFields).ToList(),
				IsTimePeak = deliveryTerminalWorkload.IsTimePeak
			};
		}

		/// <summary>
		/// The cooking place type is required and is sent as its id and name, together with the
		/// workload minutes and the cook count.
		/// </summary>
		[NotNull]
		private static KitchenWorkloadDto WriteFields([NotNull] this IKitchenWorkload kitchenWorkload)
		{
			if (kitchenWorkload == null) throw new ArgumentNullException(nameof (kitchenWorkload));

			return new KitchenWorkloadDto(kitchenWorkload.CookingPlaceType.WriteFields(), kitchenWorkload.KitchenWorkloadInMinutes, kitchenWorkload.CookCount);
		}

		/// <summary>
		/// Each duration is converted to whole minutes by truncation, so 30.75 minutes is sent as
		/// 30. A null duration stays null.
		/// </summary>
		[NotNull]
		public static TerminalDeliveryDurationDto WriteFields([NotNull] this IFrontDeliverySettings settings)
		{
			if (settings == null) throw new ArgumentNullException("settings");

			return new TerminalDeliveryDurationDto
			{
				CourierDeliveryTime = (long?) settings.CourierDeliveryDuration?.TotalMinutes,
				SelfServiceDeliveryTime = (long?) settings.SelfServiceDeliveryDuration?.TotalMinutes
			};
		}

		[NotNull]
		private static CookingPlaceTypeDto WriteFields([NotNull] this ICookingPlaceType cookingPlaceType)
		{
			if (cookingPlaceType == null) throw new ArgumentNullException("cookingPlaceType");

			return new CookingPlaceTypeDto(cookingPlaceType.Id, cookingPlaceType.Name);
		}

		/// <summary>
		/// The courier is required and is sent as a UserDto with its id and name, together with the
		/// delivery count.
		/// </summary>
		[NotNull]
		private static CourierWorkloadDto WriteFields([NotNull] this ICourierWorkload courierWorkload)
		{
			if (courierWorkload == null) throw new ArgumentNullException("courierWorkload");

			return new CourierWorkloadDto(courierWorkload.Courier.WriteFields(), courierWorkload.DeliveriesCount);
		}

		/// <summary>
		/// Only id and name are sent, whether the user is a courier, operator or waiter.
		/// </summary>
		[NotNull]
		private static UserDto WriteFields([NotNull] this IUser user)
		{
			if (user == null) throw new ArgumentNullException("user");

			return new UserDto(user.Id) {Name = user.Name};
		}

		/// <summary>
		/// Service is required. Courier is optional, and when it is absent all three courier fields
		/// are null.
		/// </summary>
		[NotNull]
		private static DeliveryExternalCourierServiceDataDto WriteFields([NotNull] this IExternalCourierServiceData externalCourierServiceData)
		{
			if (externalCourierServiceData == null) throw new ArgumentNullException("externalCourierServiceData");

			return new DeliveryExternalCourierServiceDataDto
			{
				ServiceId = externalCourierServiceData.Service.Id,
				ServiceName = externalCourierServiceData.Service.Name,
				CourierName = externalCourierServiceData.Courier?.Name,
				CourierPhone = externalCourierServiceData.Courier?.Phone,
				CourierComment = externalCourierServiceData.Courier?.Comment
			};
		}

		/// <summary>
		/// The cancel cause is sent as its id with the name attached.
		/// </summary>
		[NotNull]
		private static DeliveryCancelCauseDto WriteFields([NotNull] this IDeliveryCancelCause deliveryCancelCause)
		{
			if (deliveryCancelCause == null) throw new ArgumentNullException("deliveryCancelCause");

			return new DeliveryCancelCauseDto (deliveryCancelCause.Id) {Name = deliveryCancelCause.Name};
		}

		/// <summary>
		/// The marketing source is sent as its id and name. Both orders and customers use this
		/// converter.
		/// </summary>
		[NotNull]
		private static MarketingSourceDto WriteFields([NotNull] this IMarketingSource marketingSource)
		{
			if (marketingSource == null) throw new ArgumentNullException("marketingSource");

			return new MarketingSourceDto(marketingSource.Id, marketingSource.Name);
		}
	}
}
