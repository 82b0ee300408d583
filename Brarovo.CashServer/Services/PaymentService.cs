using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Brarovo.CashServer.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Entities;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Deliveries;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.Licensing;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Currency;
using DocumentType = Brarovo.CashServer.Services.Data.Documents.DocumentType;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Сервис, позволяющий выполнять операции с заказами, связанные с оплатой и бонусами.
	/// </summary>
	internal sealed class PaymentService : ServiceBase, IPaymentService
	{
		#region Fields

		/// <summary>
		/// Менеджер сущностей.
		/// </summary>
		private readonly IEntitiesManager entitiesManager;

		/// <summary>
		/// Конфиг.
		/// </summary>
		private readonly IConfigService configService;

		/// <summary>
		/// Сервис лицензирования.
		/// </summary>
		private readonly ILicensingService licensingService;

		/// <summary>
		/// Сервис заказов.
		/// </summary>
		private readonly IOrderService orderService;

		/// <summary>
		/// Сервис взаимодействия с пользователем.
		/// </summary>
		private readonly IUserInteractionService userInteractionService;

		#endregion

		/// <summary>
		/// Создает экземпляр сервиса.
		/// </summary>
		public PaymentService(IEntitiesManager entitiesManager, IConfigService configService,
			ILicensingService licensingService,
			IOrderService orderService, IUserInteractionService userInteractionService, IServiceProvider serviceProvider) : base(serviceProvider)
		{
			this.entitiesManager = entitiesManager;
			this.configService = configService;
            this.licensingService = licensingService;
			this.orderService = orderService;
			this.userInteractionService = userInteractionService;
		}

		/// <summary>
		/// Проверяет совместимость платежей и категорий товаров.
		/// </summary>
		/// <param name="orderPayments">Список платежей.</param>
		/// <param name="orderItems">Список товаров.</param>
		/// <param name="appliedDiscountItems">Список примененных скидок.</param>
		/// <param name="changeSum">Сдача.</param>
		/// <param name="order">Заказ.</param>
		/// <param name="orderPrices">Цены позиций заказа.</param>
		/// <param name="orderTaxes">Налоги заказа.</param>
		/// <returns>True, если совместимы.</returns>
		public bool CheckPaymentsAndProductCategoriesCompatibility(IList<IPaymentItem> orderPayments, IEnumerable<IRootOrderItem> orderItems, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItems, decimal changeSum, IBaseOrder order, IOrderPrices orderPrices, IOrderTaxes orderTaxes)
		{
			if (orderPayments == null)
			{
				throw new ArgumentNullException(nameof(orderPayments));
			}
			if (orderItems == null)
			{
				throw new ArgumentNullException(nameof(orderItems));
			}
			if (appliedDiscountItems == null)
			{
				throw new ArgumentNullException(nameof(appliedDiscountItems));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (orderPrices == null)
			{
				throw new ArgumentNullException(nameof(orderPrices));
			}
			if (orderTaxes == null)
			{
				throw new ArgumentNullException(nameof(orderTaxes));
			}

			// Per-category net cost: the sum of each entry's result sum, including child items,
			// grouped by category. Entries whose result sum is zero or negative are skipped
			// entirely, so their VAT is not subtracted either. Entries with a null category form
			// their own group with a null key.
			var productCategoryCosts =
				orderItems.WithIncludedChildren().GroupBy(x => x.Category).Select(
					productGroups =>
					{
						var cost = 0m;
						productGroups.ForEach(
							entry =>
							{
								var orderEntryResultSum = orderService.GetOrderEntryResultSum(entry, order, orderPrices, appliedDiscountItems, orderTaxes);
								if (orderEntryResultSum <= decimal.Zero)
								{
									return;
								}
								cost += orderEntryResultSum;

								var guestId = (entry as RootOrderItemBuilder)?.GuestId;
								// When the order uses split VAT, the category cost excludes the
								// entry's tax. This is included VAT when no tax is added on top,
								// and excluded tax otherwise, so payments are compared with the
								// net amount.
								if (order.VatInvoiceParameters?.IsSplitVat == true)
								{
									cost -= order.IsTaxIncluded(OrderTaxTypeIncluded.Vat)
										? orderService.GetIncludedVatSumForOrderEntry(entry, order, orderPrices, appliedDiscountItems, orderTaxes)
										: orderService.GetExcludedTaxSumForOrderEntry(entry, order, orderPrices, orderTaxes, true);
								}
								else if (order.PaymentSplitMode == PaymentSplitMode.SplitByDish && configService.CashServerConfig.EnableSplitOrderForSplitByDishPayment
									&& guestId.HasValue && order.DetailedVatInvoiceParameters?.TryGetValue(guestId.Value, out var parameters) == true && parameters.IsSplitVat)
								{
									// The same net-of-tax rule applies per guest in by-dish split
									// mode. It only takes effect when the config flag is on, the
									// entry is a RootOrderItemBuilder carrying a guest id, and
									// that guest's invoice parameters have split VAT.
									cost -= order.IsTaxIncluded(OrderTaxTypeIncluded.Vat)
										? orderService.GetIncludedVatSumForOrderEntry(entry, order, orderPrices, appliedDiscountItems, orderTaxes)
										: orderService.GetExcludedTaxSumForOrderEntry(entry, order, orderPrices, orderTaxes, true);
								}
							});
						return (productGroups.Key, cost);
					}).ToList();
			// Only positive payments are kept for the category checks. Change is subtracted from a
			// change-capable or card-donation payment, unless it is a prepayment or automatic, so
			// that payment counts only the amount actually kept. Example: 1000 cash against 850 of
			// change-bearing payment with change 150 counts as 850.
			var payments = orderPayments.Where(paymentItem => paymentItem.Sum > 0)
				.Select(
					paymentItem => new
					{
						PaymentType = paymentItem.Type,
						Sum = (paymentItem.CanDisplayChange() || paymentItem.Type.IsDonationByCardAvailableFor(order)) &&
							(!paymentItem.Prepay && !paymentItem.IsAutomatic) ? paymentItem.Sum - changeSum : paymentItem.Sum
					}).ToList();
			var paymentsSum = orderPayments.Sum(payment => payment.Sum);
			var itemsSum = productCategoryCosts.Sum(item => item.Item2);
			var negativeItemsSum = orderPayments.Where(s => s.Sum < 0).Sum(s => s.Sum);
			Log.InfoFormat("Order Payments Sum = {0}; Change Sum = {1}; ItemsSum = {2}; Negative Payments Sum = {3}.", paymentsSum, changeSum, itemsSum, negativeItemsSum);
			var orderResultSum = ServiceBase.Services.Orders.GetResultSum(order, orderPrices, appliedDiscountItems);
			var nondiscountRoundingSum = ServiceBase.Services.Discounts.GetNondiscountRoundingSum(order.Payments, orderResultSum);
			LogOrderCalculationDetails(orderPayments, orderItems, appliedDiscountItems, order, orderPrices, orderTaxes, orderResultSum, nondiscountRoundingSum);
			// Balance rule: total payments, less change and less the non-discount rounding, must
			// equal the item cost plus the negative payments. Example: payments 1000, change 150,
			// rounding 0, items 850 and no negative payments gives 850 = 850. Any mismatch throws
			// an exception instead of returning false, and no message is shown to the user.
			if (paymentsSum - changeSum - nondiscountRoundingSum != itemsSum + negativeItemsSum)
			{
				throw new PaymentServiceException("Payments sum considering change not equal to total items sum");
			}
			// Change can be attributed to exactly one payment. If change is positive and zero or
			// several payments could carry it, the change deduction in the list above would be
			// ambiguous, so the call fails.
			if (changeSum > 0 && orderPayments.Count(p => !p.Prepay && !p.IsAutomatic && (p.CanDisplayChange() || p.Type.IsDonationByCardAvailableFor(order))) != 1)
			{
				throw new InvalidOperationException("Only one payment with change allowed");
			}
			// First pass, by payment: each payment must fit within the cost of the categories it
			// may pay for. A card-donation payment counts all categories.
			foreach (var payment in payments)
			{
				var productCategorySum = productCategoryCosts
					.Where(item => !payment.PaymentType.IsIncompatibleWithCategory(item.Item1) || payment.PaymentType.IsDonationByCardAvailableFor(order))
					.Sum(item => item.Item2);
				// Rounding is subtracted only for cash payment types, because cash is where the
				// rounding sum is absorbed. Other types are compared as they are.
				if (payment.Sum - (payment.PaymentType.TransactionType == TransactionType.CASH ? nondiscountRoundingSum : decimal.Zero) > productCategorySum)
				{
					userInteractionService.ShowOk(
						string.Format(
							PaymentPageLocalResources.OrderContainsProductsOfIncompatibleCategoryWithPaymentFormat,
							payment.PaymentType.Name,
							productCategorySum.MoneyToString()),
						PaymentPageLocalResources.OrderContainsProductsOfIncompatibleCategoryTitle);
					return false;
				}
			}
			// Second pass, by category: each category's cost plus the rounding must be covered by
			// the compatible payments combined. The first uncovered category shows a message and
			// returns false. Different message texts are used when no compatible payment exists at
			// all and for the null category.
			foreach (var categoryCost in productCategoryCosts)
			{
				var compatiblePaymentsSum = payments
					.Where(item => item.Sum > decimal.Zero && !item.PaymentType.IsIncompatibleWithCategory(categoryCost.Item1))
					.Sum(paymentItem => paymentItem.Sum);
				if (categoryCost.Item2 + nondiscountRoundingSum <= compatiblePaymentsSum)
				{
					continue;
				}
				if (compatiblePaymentsSum == decimal.Zero)
				{
					userInteractionService.ShowOk(
						categoryCost.Item1 != null
							? string.Format(PaymentPageLocalResources.ProductCategoryCannotBePaidWithPaymentsFormat, categoryCost.Item1.Name)
							: PaymentPageLocalResources.ProductWithoutCategoryCannotBePaidWithPaymentsFormat,
						PaymentPageLocalResources.OrderContainsProductsOfIncompatibleCategoryTitle);
				}
				else
				{
					userInteractionService.ShowOk(
						categoryCost.Item1 != null
							? string.Format(PaymentPageLocalResources.ProductCategorySumExceedsOfCompatiblePaymentsFormat, categoryCost.Item1.Name)
							: PaymentPageLocalResources.ProductWithoutCategorySumExceedsOfCompatiblePaymentsFormat,
						PaymentPageLocalResources.OrderContainsProductsOfIncompatibleCategoryTitle);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Получает сумму товаров, с которой принимается оплата указанным способом.
		/// </summary>
		/// <param name="paymentType">Способ оплаты.</param>
		/// <param name="appliedDiscountItems">Список примененных в заказе скидок.</param>
		/// <param name="order">Заказ.</param>
		/// <param name="orderPrices">Цены позиций заказа.</param>
		/// <param name="orderTaxes">Рассчитанные налоги заказа.</param>
		/// <param name="guestId">Для какого гостя считать сумму. Если null, то для всех гостей.</param>
		/// <returns>Сумма товаров для заказа.</returns>
		public decimal GetItemsSumCompatibleWithPayment(IPaymentType paymentType, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItems, IBaseOrder order, IOrderPrices orderPrices, IOrderTaxes orderTaxes, Guid? guestId = null)
		{
			if (appliedDiscountItems == null)
			{
				throw new ArgumentNullException(nameof(appliedDiscountItems));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}
			// When a guest id is given, only that guest's top-level items are taken, and their
			// children follow them. Entries in compatible categories are summed at their result
			// sum, so negative entries lower the total.
			return order.Items.Where(x =>
				!guestId.HasValue || x.GuestId == guestId)
				.WithIncludedChildren()
				.Where(entry => !paymentType.IsIncompatibleWithCategory(entry.Category))
				.Sum(entry => orderService.GetOrderEntryResultSum(entry, order, orderPrices, appliedDiscountItems, orderTaxes));
		}

		/// <summary>
		/// Получает сумму товаров, с которой не принимается оплата указанным способом.
		/// </summary>
		/// <param name="paymentType">Способ оплаты.</param>
		/// <param name="appliedDiscountItems">Список примененных в заказе скидок.</param>
		/// <param name="order">Заказ.</param>
		/// <param name="orderPrices">Цены позиций заказа.</param>
		/// <param name="orderTaxes">Налоги заказа.</param>
		/// <returns>Сумма товаров.</returns>
		public decimal GetItemsSumIncompatibleWithPayment(IPaymentType paymentType, IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItems, IBaseOrder order, IOrderPrices orderPrices, IOrderTaxes orderTaxes)
		{
			if (appliedDiscountItems == null)
			{
				throw new ArgumentNullException(nameof(appliedDiscountItems));
			}
			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}
			// This is the mirror of the compatible sum. For any given payment type, the two
			// results add up to the full result sum of the order's entries, children included.
			return order.Items
				.WithIncludedChildren()
				.Where(entry => paymentType.IsIncompatibleWithCategory(entry.Category))
				.Sum(entry => orderService.GetOrderEntryResultSum(entry, order, orderPrices, appliedDiscountItems, orderTaxes));
		}

		/// <summary>
		/// Вычисление максимальной суммы платежа.
		/// </summary>
		/// <param name="order">Заказ.</param>
		/// <param name="paymentTypeToAdd">Тип платежа, для которого вычисляется доступная сумма.</param>
		public decimal GetAvailableMaxPaymentSum(IBaseOrder order, IPaymentType paymentTypeToAdd)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (paymentTypeToAdd == null)
			{
				throw new ArgumentNullException(nameof(paymentTypeToAdd));
			}
			// A type already used as a prepayment cannot be added again as a regular payment.
			if (order.GetPrepayItems().Any(v => v.Type.Equals(paymentTypeToAdd)))
			{
				throw new InvalidOperationException($"Payment with type '{paymentTypeToAdd}' already processed as PrePayment.");
			}
			if (order.Status.NotIn(OrderStatus.NEW, OrderStatus.BILL))
			{
				throw new InvalidOperationException("Can calculate available max payment sum only for order in status New or Bill.");
			}

			//в случае сдачи (способ оплаты, поддерживающий сдачу)  максимально возможная сумма достигается вводом количества (удобнее всего нажатием кнопки "99")
			if (paymentTypeToAdd.CanDisplayChange)
			{
				// A change-capable type has no upper limit, because any overpayment is returned as
				// change.
				return decimal.MaxValue;
			}

			//в случае способов оплат без сдачи, максимально возможная сумма - это та сумма, которая должна быть оплачена (в качестве используемого заказа передается заказ на сервере)
			var replacingPayment = order.GetPaymentItems().SingleOrDefault(p => p.Type.Equals(paymentTypeToAdd));
			// Change-capable payments are ignored because they can shrink through change, while
			// prepayments always count. Example: a result sum of 1000 with a non-change payment of
			// 300 and a prepayment of 200 gives 500. The result is clamped at 0 when the others
			// already exceed the total.
			var otherPaymentsSum = order.GetPaymentItems()
										.Except(replacingPayment.AsSequence())
										.Where(p => !p.Type.CanDisplayChange)
										.Sum(x => x.Sum) + order.GetPrepaySum();
			return Math.Max(orderService.GetResultSum(order) - otherPaymentsSum, 0);
		}

		/// <summary>
		/// Проверяет, доступен ли способ оплаты для выбора в интерфейсе POS-клиента при оплате заказа.
		/// </summary>
		/// <param name="paymentType">Способ оплаты.</param>
		/// <param name="allowHidden">Устанавливает, допускаются ли типы платежей, отмеченные как скрытые в ФМ.</param>
		/// <returns><code>true</code>, если способ оплаты доступен для выбора в интерфейсе POS-клиента, иначе - <code>false</code>.</returns>
		public bool IsEnabled(IPaymentType paymentType, bool allowHidden = false)
		{
			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}
			// Checks run in order: the hidden flag, which allowHidden overrides, then the
			// payment-method rule, then the per-group exclusion list.
			if (!allowHidden && paymentType.HideInFront)
			{
				return false;
			}
			if (!CheckPaymentTypePaymentMethod(paymentType))
			{
				return false;
			}
			return !configService.Group.Current.ExludedPaymentTypes.Contains(paymentType);
		}

		private bool CheckPaymentTypePaymentMethod(IPaymentType paymentType)
		{
            // FZ54 features
            if (!licensingService.IsRegionalFeatureAllowed(RegionalFeatureId.ENFORCE_FZ54_PAYMENT_METHOD))
            {
                return true;
            }
            if (!paymentType.PrintCheque)
            {
                return true;
            }
            var paymentMethod = paymentType.PaymentMethod;
            return paymentMethod.IsCash
                   || paymentMethod.IsNonCash
                   || paymentMethod.IsPrepay
                   || paymentMethod.IsPostpay
                   || paymentMethod.IsConsideration;
		}

		/// <summary>
		/// Проверка может ли быть использован способ оплаты для заказа <paramref name="order"/>.
		/// </summary>
		/// <param name="paymentType">Способ оплаты.</param>
		/// <param name="order">Заказ.</param>
		/// <returns>true, если может быть использован.</returns>
		public bool IsAvailableForPrepayment(IPaymentType paymentType, IBaseOrderBuilder order)
		{
			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			var isDeliveryOrder = order is IDeliveryOrderBuilder;
			return IsEnabled(paymentType)
					&& !paymentType.IsBraratroCard5()
					&& paymentType.IsAvailableForSelection()
					&& IsPaymentTypeValidForOrders(paymentType)
					&& IsPaymentTypeCompatibleWithOrder(paymentType, isDeliveryOrder);
		}

		/// <summary>
		/// Проверяет, доступен ли тип документа для типа платежа.
		/// Если тип платежа не предназначен для оплаты, проверка не выполняется.
		/// </summary>
		/// <param name="paymentType">Тип платежа</param>
		/// <param name="documentType">Тип документа</param>
		/// <param name="settings">Дополнительные настройки документа</param>
		/// <returns><c>true</c>, если тип платежа доступен для типа документа</returns>
		public bool IsValidPaymentType(IConfigurablePaymentType paymentType, DocumentType documentType, IDocumentTypeSettings settings)
		{
			// Configurable types must first pass the general enablement check. After that, the
			// settings object must match the document type exactly. INCOMING_INVOICE, MOVEMENT and
			// INVENTORY require no settings, and ORDER, CASH_RECEIPT and unlisted types are
			// rejected.
			if (!IsEnabled(paymentType))
				return false;

			switch (documentType)
			{
				case DocumentType.OutgoingInvoice:
					return settings is DocumentService.OutgoingInvoiceDocumentTypeSettings;
				case DocumentType.Writeoff:
					return settings is DocumentService.WriteoffDocumentTypeSettings;
				case DocumentType.Transformation:
					return settings is DocumentService.TransformationDocumentTypeSettings;
				case DocumentType.INCOMING_INVOICE:
				case DocumentType.InternalTransfer:
				case DocumentType.Inventory:
					return settings == null;
				case DocumentType.ORDER:
				case DocumentType.CASH_RECEIPT:
				default:
					return false;
			}
		}

		/// <summary>
		/// Возвращает список типов оплат с расширяемым функционалом.
		/// </summary>
		public IReadOnlyList<IConfigurablePaymentType> GetConfigurablePaymentTypes()
		{
			return entitiesManager.ServerEntities.GetAllNotDeleted<IConfigurablePaymentType>()
				.Where(x => IsValidPaymentType(x, x.DocumentType, x.DocumentTypeSettings))
				.ToList();
		}

		/// <summary>
		/// Проверяет, можно ли использовать указанный тип оплаты при создании заказа.
		/// Всегда true для всех типов оплат, кроме сконфигурированных для использования в документах.
		/// Для настроенных платежных типов, данную проверку нужно использовать вместо <see cref="IsValidPaymentType"/>,
		/// так как он не проверяет тип и настройки платежа и его документа.
		/// </summary>
		/// <param name="type">Тип платежа</param>
		public bool IsPaymentTypeValidForOrders(IPaymentType type)
		{
			// Ordinary, non-configurable types are always allowed. Among configurable types, only
			// cash receipts and write-offs with a required source store are allowed.
			if (!(type is IConfigurablePaymentType paymentType))
				return true;

			switch (paymentType.DocumentType)
			{
				case DocumentType.CASH_RECEIPT:
					return true;
				case DocumentType.Writeoff:
					return paymentType.SourceStoreSelectionSettings.SelectionMode == StoreSelectionMode.FromList;
				default:
					return false;
			}
		}

		/// <summary>
		/// Проверка доступен ли тип <paramref name="paymentType"/> для возврата товаров без заказа.
		/// </summary>
		/// <param name="paymentType">Проверяемый тип.</param>
		/// <returns>Результат проверки.</returns>
		public bool IsAvailableForReturnProducts(IPaymentType paymentType)
		{
			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}
			return IsEnabled(paymentType) && paymentType.IsAvailableForSelection() && paymentType.CanProcessReturnWithoutOrder();
		}

		/// <summary>
		/// Проверяет совместимость способа оплаты с типом заказа: самовывоз или доставка.
		/// </summary>
		public bool IsPaymentTypeCompatibleWithOrder(IPaymentType paymentType, bool isDeliveryOrder)
		{
			if (paymentType == null)
			{
				throw new ArgumentNullException(nameof(paymentType));
			}

			var creditPaymentType = paymentType.BaseType as ICreditPaymentType;
			// A credit type marked for delivery counteragents is allowed only on delivery orders.
			// Every other type is allowed on any order.
			var paymentCompatibleWithOrder = creditPaymentType == null || !creditPaymentType.UseInDeliveryForCounteragents || isDeliveryOrder;
			return paymentCompatibleWithOrder;
		}

		/// <summary>
		/// Проверяет, может ли пользователь начислять/списывать бонусы.
		/// </summary>
		public bool CheckBonuses(IBaseOrder order, IUser user)
		{
			// An order without bonus items needs no permission. Any bonus requires the
			// points-accrual approval permission.
			if (!order.BonusItems.Any())
			{
				return true;
			}
			return user.Allowed(Permission.CAN_APPROVE_POINTS_ACCURAL);
		}

		/// <summary>
		/// Проверяет, можно ли создать заказ со станцией без склада.
		/// </summary>
		/// <param name="order">Заказ</param>
		/// <returns>Пара из логического значения и строки, которая показывает, можно ли создать заказ, и имя станции без склада.</returns>
		public Pair<bool, string> CheckStores(IBaseOrder order)
		{
			// Cooking places are deduplicated before filtering, so each name lists once, joined
			// with the guillemet separator for the message.
			var noStoreSections =
				orderService.GetIncludedItems(order)
					.Select(p => p.CookingPlace)
					.Distinct()
					.Where(s => s.Store == null)
					.Select(s => s.Name)
					.ToArray();
			if (noStoreSections.Any())
			{
				return new Pair<bool, string>(false, String.Join("», «", noStoreSections));
			}
			return new Pair<bool, string>(true, String.Empty);
		}

		/// <summary>
		/// Проверяет, можно ли создать заказ с несовместимыми способами оплаты.
		/// </summary>
		/// <param name="paymentTypes">Способы оплаты</param>
		/// <returns>Пара из логического значения и строки, которая показывает, можно ли создать заказ, и имена несовместимых способов оплаты.</returns>
		public Pair<bool, string> CheckNonCombinablePaymentTypes(IList<IPaymentType> paymentTypes)
		{
			// A non-combinable type is accepted only when every entry in the list is that same
			// instance. An empty list, or one with no non-combinable type, passes. Only the first
			// non-combinable type is named in the result.
			var nonCombinablePaymentType = paymentTypes.FirstOrDefault(type => !type.Combinable);
			if (nonCombinablePaymentType == null)
			{
				return new Pair<bool, string>(true, String.Empty);
			}
			if (paymentTypes.FirstOrDefault(type => type != nonCombinablePaymentType) == null)
			{
				return new Pair<bool, string>(true, String.Empty);
			}
			return new Pair<bool, string>(false, nonCombinablePaymentType.Name);
		}

		/// <summary>
		/// Добавление способа оплаты в соответствующую коллекцию заказа.
		/// </summary>
		/// <param name="order">Заказ.</param>
		/// <param name="paymentItem">Способ оплаты.</param>
		public void AddPaymentItem(IBaseOrderBuilder order, IPaymentItem paymentItem)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (paymentItem == null)
			{
				throw new ArgumentNullException(nameof(paymentItem));
			}
			// Only NEW payment items may be added. Processed items cannot be attached again.
			if (paymentItem.Status != PaymentItemStatus.New)
			{
				throw new InvalidOperationException($"Can`t add payment item with status \"{paymentItem.Status}\"");
			}

			order.Payments.Add(paymentItem);
		}

		/// <summary>
		/// Удаление способа оплаты из соответствующей коллекции заказа.
		/// </summary>
		/// <param name="order">Заказ.</param>
		/// <param name="paymentItem">Способ оплаты.</param>
		public void RemovePaymentItem(IBaseOrderBuilder order, IPaymentItem paymentItem)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (paymentItem == null)
			{
				throw new ArgumentNullException(nameof(paymentItem));
			}

			// The lookup is by Id rather than by reference, so a different instance with the same
			// id removes the stored one.
			var item = order.Payments.SingleOrDefault(p => p.Id == paymentItem.Id);
			if (item == null)
			{
				throw new InvalidOperationException($"Order {order.Id} doesn`t contains payment item with id {paymentItem.Id}");
			}
			order.Payments.Remove(item);
		}

		/// <summary>
		/// Добавление бонуса в соответствующую коллекцию заказ.
		/// </summary>
		/// <param name="order">Заказ.</param>
		/// <param name="bonus">Бонус.</param>
		public void AddBonusItem(IBaseOrderBuilder order, BaseBonusItem bonus)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (bonus == null)
			{
				throw new ArgumentNullException(nameof(bonus));
			}

			// An order holds at most one bonus per concrete type. A new bonus replaces an existing
			// one of the same type only if the existing one allows deletion. Otherwise the add
			// fails and the order is left unchanged.
			if (order.BonusItems.Contains(bonus))
			{
				throw new InvalidOperationException($"Order {order.Id} already contains bonus \"{bonus.Name}\".");
			}

			var bonusType = bonus.GetType();
			// Bonus lookup and removal go by runtime type, not by instance. RemoveBonusItem
			// removes whichever bonus of that type the order holds.
			var existedBonusWithSameType = order.BonusItems.SingleOrDefault(p => p.GetType() == bonusType);
			if (existedBonusWithSameType != null)
			{
				if (!existedBonusWithSameType.AllowDelete)
				{
					throw new InvalidOperationException($"Bonus \"{existedBonusWithSameType.Name}\" can`t be replaced by new one, because in doesn`t allow delete.");
				}
				RemoveBonusItem(order, existedBonusWithSameType);
			}
			order.BonusItems.Add(bonus);
		}

		/// <summary>
		/// Удаление бонуса из соответствующей коллекции заказа.
		/// </summary>
		/// <param name="order">Заказ.</param>
		/// <param name="bonus">Бонус.</param>
		public void RemoveBonusItem(IBaseOrderBuilder order, BaseBonusItem bonus)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (bonus == null)
			{
				throw new ArgumentNullException(nameof(bonus));
			}

			var bonusType = bonus.GetType();
			var bonusWithSameType = order.BonusItems.SingleOrDefault(p => p.GetType() == bonusType);
			if (bonusWithSameType == null)
			{
				throw new InvalidOperationException($"Order {order.Id} doesn`t contains bonus with type \"{bonusType.Name}\".");
			}
			if (!bonusWithSameType.AllowDelete)
			{
				throw new InvalidOperationException($"Bonus \"{bonusWithSameType.Name}\" with type \"{bonusType.Name}\" doesn`t allow delete.");
			}

			// The bonus is removed from the order before OnRemove is notified.
			order.BonusItems.Remove(bonusWithSameType);

			bonusWithSameType.OnRemove(order.Id);
		}

		/// <summary>
		/// Each available type yields one entry with a null currency first. Cash types then add one
		/// entry for each non-deleted additional currency in the rates. currencyRates is read only
		/// for cash types, and the result is lazy.
		/// </summary>
		public IEnumerable<PaymentTypeAndCurrency> GetAvailablePayments(IBaseOrder order, IReadOnlyDictionary<IAdditionalCurrency, decimal> currencyRates)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}

			return entitiesManager.ServerEntities.GetAllNotDeleted<IPaymentType>()
				.Where(type => IsEnabled(type)
						&& !type.IsBraratroCard5()
						&& type.IsAvailableForSelection()
						&& IsPaymentTypeValidForOrders(type)
						&& IsPaymentTypeCompatibleWithOrder(type, order is IDeliveryOrder))
				.SelectMany(type => (type is ICashPaymentType ? currencyRates.Keys.Where(x => !x.Deleted) : Enumerable.Empty<IAdditionalCurrency>())
					.Select(currency => new PaymentTypeAndCurrency(type, currency))
					.StartWith(new PaymentTypeAndCurrency(type, null)));
		}

		private void LogOrderCalculationDetails(IList<IPaymentItem> orderPayments, 
			IEnumerable<IRootOrderItem> orderItems,
			IReadOnlyCollection<IAppliedDiscountItem> appliedDiscountItems,
			IBaseOrder order, 
			IOrderPrices orderPrices, 
			IOrderTaxes orderTaxes,
			decimal orderResultSum, 
			decimal nondiscountRoundingSum)
		{
			if (orderPayments == null)
			{
				throw new ArgumentNullException(nameof(orderPayments));
			}
			if (orderItems == null)
			{
				throw new ArgumentNullException(nameof(orderItems));
			}
			if (appliedDiscountItems == null)
			{
				throw new ArgumentNullException(nameof(appliedDiscountItems));
			}
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (orderPrices == null)
			{
				throw new ArgumentNullException(nameof(orderPrices));
			}
			if (orderTaxes == null)
			{
				throw new ArgumentNullException(nameof(orderTaxes));
			}

			StringBuilder logMessageBuilder = new StringBuilder();
			logMessageBuilder.AppendLine($"Order calculation details for order {order.Id}:");

			logMessageBuilder.AppendLine($"Applied discounts/surcharges ({appliedDiscountItems.Count}):");
			var index = 0;
			foreach (var appliedDiscountItem in appliedDiscountItems)
			{
				index++;
				var discountSum = appliedDiscountItem.GetDiscountSum();
				logMessageBuilder.AppendLine($"{index}. '{appliedDiscountItem.Discount.Type.Name}' (source={appliedDiscountItem.Discount.Source}): sum={discountSum}");
				foreach (var entryDiscountSum in appliedDiscountItem.GetNonZeroDiscountSumsByOrderEntry())
				{
					logMessageBuilder.AppendLine($"entryId={entryDiscountSum.Key}: {entryDiscountSum.Value}");
				}
			}

			var entries = orderItems.WithIncludedChildren().ToList();
			logMessageBuilder.AppendLine($"Order entries ({entries.Count}):");
			foreach (var entry in entries)
			{
				// Indexing the prices and taxes assumes they hold an entry for every item,
				// children included.
				var entryPrices = orderPrices[entry];
				var entryTaxes = orderTaxes[entry];
				var entryResultSum = orderService.GetOrderEntryResultSum(entry, order, orderPrices, appliedDiscountItems, orderTaxes);

				logMessageBuilder.AppendLine
				(
					$"entryId={entry.Id}, category='{entry.Category?.Name}', " +
					$"price={entryPrices.Price}, cost={entryPrices.Cost}, " +
					$"costWithoutDiscounts={entryTaxes.CostWithoutDiscounts}, discountSum={entryTaxes.DiscountSum}, " +
					$"vatPercent={entryTaxes.VatPercent}%, vatSum={entryTaxes.VatSum.Total}, " +
					$"costWithVat={entryTaxes.CostWithVat}, costWithAllTaxes={entryTaxes.CostWithAllTaxes}, " +
					$"resultSum={entryResultSum}"
				);
			}
			var entryVatSum = entries.Sum(e => orderTaxes[e].VatSum.Total);
			logMessageBuilder.AppendLine($"Totals: orderPricesCostSum={orderPrices.GetCostSum()}, " +
				$"resultSum={orderResultSum}, " +
				$"totalDiscountSum={appliedDiscountItems.Sum(d => d.GetDiscountSum())}, " +
				$"totalVatSum={entryVatSum}, " +
				$"nondiscountRoundingSum={nondiscountRoundingSum}");

			logMessageBuilder.AppendLine($"Payments ({orderPayments.Count}):");
			foreach (var paymentItem in orderPayments)
			{
				logMessageBuilder.AppendLine($"'{paymentItem.Type.Name}': sum={paymentItem.Sum}, isDiscount={paymentItem.IsDiscount()}, prepay={paymentItem.Prepay}");
			}

			Log.Info(logMessageBuilder.ToString());
		}
	}
}
