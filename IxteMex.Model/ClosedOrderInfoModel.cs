/*
 * Builds a read-only view of a closed order for the UI. The constructor reads fixed prices,
 * discounts and taxes from the service factory once, derives the sums, change and VAT figures, and
 * hands the order and prices to OrderItemsData, which walks guests, items, components and
 * modifiers to produce the item rows and search strings. FillInfoItems later turns the stored
 * strings and sums into the info panel rows. Storno locks the order and a clone made for storning,
 * runs the service storno, publishes the new order and saves the old one through SaveOrder, which
 * swaps BaseOrder. Equality and hashing are keyed on the order id.
 */
namespace IxteMex.Model
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using log4net;
	using Brarovo.CashServer.Services;
	using Brarovo.CashServer.Services.Data;
	using Brarovo.CashServer.Services.Data.Deliveries;
	using Brarovo.CashServer.Services.Data.Discounts;
	using Brarovo.CashServer.Services.Data.LockInfo;
	using Brarovo.CashServer.Services.Data.Orders;
	using Brarovo.CashServer.Services.Data.PriceList;
	using Brarovo.CashServer.Services.EntityBuilders.Orders;
	using Brarovo.CashServer.Services.Extensions;
	using Brarovo.CashServer.Services.Helpers;
	using Brarovo.Common.Localization;
	using Brarovo.Data;
	using IxteMex.Common;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
	using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Orders;
	using IxteMex.Localization.Resources;
	using IxteMex.Model.Orders;
	using Brarovo.Framework.Common;
	using Brarovo.Framework.Common.Currency;
	using Brarovo.Framework.Data;
	using static Brarovo.CashServer.Services.Extensions.BaseOrderItemExtensions;
	using static Brarovo.CashServer.Services.Extensions.DishOrderEntryExtensions;
	using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "The class will be rewritten")]
	[System.Diagnostics.DebuggerDisplay("{ToActionLogString()}")]
	internal sealed class ClosedOrderInfoModel : IClosedOrderInfoModel
	{
		/// <summary>
		/// Shared logger, used here only to record storno failures before they are rethrown.
		/// </summary>
		private static readonly ILog Log = LogFactory.Instance.GetLogger<ClosedOrderInfoModel>();

		/// <summary>
		/// Most properties are computed once here. Id, Number, OpenTime, CafeSessionId and
		/// FiscalChequeNumbers read BaseOrder on every access, so they follow a later SaveOrder
		/// while the stored sums and strings do not. displayGuests adds guest header rows only for
		/// delivery or table-service orders.
		/// </summary>
		public ClosedOrderInfoModel(IBaseOrderEntity baseOrder, bool displayGuests)
		{
			if (baseOrder == null)
			{
				throw new ArgumentNullException(nameof(baseOrder));
			}
			this.BaseOrder = baseOrder;

			this.PaymentItems = new List<string>();
			this.DiscountItems = new List<Pair<string, string>>();
			// Prices come first, then discounts computed against those prices, then taxes against
			// both, so these three calls must stay in this order. ToList makes the discount
			// sequence enumerate only once.
			var orderPrices = ServiceFactory.Instance.PriceList.GetFixedOrderPrices(baseOrder);
			var appliedDiscounts = ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(baseOrder, orderPrices).ToList();
			var orderTaxes = ServiceFactory.Instance.PriceList.GetFixedOrderTaxes(baseOrder, orderPrices, appliedDiscounts);
			this.Tables = new TableModelsList(baseOrder.Tables);
			// First throws if the order has no tables, so at least one table is a precondition.
			// Only the first table's number is kept in TableNumber.
			this.Table = this.Tables.First();
			this.TableNumber = this.Table.Number;
			this.SectionName = baseOrder.RestaurantSection.Name;
			this.TabName = baseOrder.TabName;
			this.ExternalNumber = baseOrder.ExternalNumber;
			this.SourceKey = baseOrder.OriginName;
			// A missing waiter becomes an empty string, which the whitespace check in
			// FillInfoItems uses to hide the waiter row.
			this.WaiterName = baseOrder.Waiter != null ? baseOrder.Waiter.Name : string.Empty;
			this.TaxationSystemName = baseOrder.CloseInfo.TaxationSystem?.ToString();
			this.VatInvoiceNumber = baseOrder.VatInvoiceInfo?.Number;
			this.CashierName = baseOrder.CloseInfo.Cashier?.Name ?? string.Empty;
			var commonOrder = baseOrder as ICommonOrder;
			// Only table-service common orders that carry a card number get a binding. All other
			// orders leave ClientCardBinding null, and FillInfoItems checks for that null.
			if (commonOrder != null && commonOrder.IsTableServiceOrder() && commonOrder.ClientCardNumber != null)
			{
				this.ClientCardBinding = new ClosedOrderClientCardBindingModel(commonOrder.ClientCardNumber, commonOrder.ClientPaymentsLimit);
			}
			this.CloseTime = baseOrder.CloseInfo.CloseTime;
			this.Sum = ServiceFactory.Instance.Orders.GetFullSum(baseOrder);
			// A negative percent means the fixed discounts raised the price. It is split into two
			// non-negative percents below: -5 gives IsAverageIncrease true, DiscountItemPercent 0
			// and IncreaseItemPercent 5; 10 gives 10 and 0; zero gives 0 and 0.
			var discountPercent = DiscountHelper.CalculateDiscountPercent(this.Sum, baseOrder.Discounts.FixedAppliedDiscounts.GetDiscountSum());

			this.IsAverageIncrease = discountPercent < 0;
			this.DiscountItemPercent = discountPercent > 0 ? discountPercent : 0;
			this.IncreaseItemPercent = discountPercent < 0 ? -discountPercent : 0;
			this.TotalSum = ServiceFactory.Instance.Orders.GetResultSum(baseOrder);
			// TotalVatSum is the part of the result sum that is excluded VAT. A result sum of 120
			// that is 100 without excluded VAT gives 20.
			this.TotalVatSum = this.TotalSum - ServiceFactory.Instance.Orders.GetResultSumWithoutExcludedVat(baseOrder);
			this.IncludedVatSum = ServiceFactory.Instance.Orders.GetIncludedFixedVatSum(baseOrder);
			// Sums the included local taxes over every item and its included children. An item
			// without local taxes adds 0.
			this.IncludedLocalTaxesSum = baseOrder.Items.WithIncludedChildren().Sum(i => orderTaxes[i].LocalTaxes?.GetIncludedTaxesSum(false, true) ?? 0);

			// Split VAT is taken off both TotalSum and TotalVatSum. A TotalSum of 120 with
			// TotalVatSum 20 and a split of 20 becomes 100 and 0. Only this whole-order branch
			// stores SplitVatSum, and FillInfoItems shows it under the same condition.
			if (baseOrder.VatInvoiceParameters?.IsSplitVat == true)
			{
				this.SplitVatSum = ServiceFactory.Instance.Orders.GetSplitVatSumForWholeOrder(baseOrder, orderPrices, orderTaxes);
				this.TotalSum = this.TotalSum - this.SplitVatSum;
				this.TotalVatSum = this.TotalVatSum - this.SplitVatSum;
			}
			else if (baseOrder.PaymentSplitMode == PaymentSplitMode.ByGuests)
			{
				var vatInvoiceParameters = baseOrder.DetailedVatInvoiceParameters;
				// In by-guest split mode, missing per-guest parameters mean no split VAT.
				// Otherwise the amount is summed only over guests whose own parameters ask for
				// split VAT.
				var splitVatSum = vatInvoiceParameters == null
					? 0.0m
					: vatInvoiceParameters
						.Where(p => p.Value.IsSplitVat)
						.Sum(p => ServiceFactory.Instance.Orders.GetSplitVatSumForGuest(baseOrder, p.Key, orderPrices, orderTaxes));
				this.TotalSum = this.TotalSum - splitVatSum;
				this.TotalVatSum = this.TotalVatSum - splitVatSum;
			}
			this.PrepaySum = baseOrder.GetPrepaySum();
			this.IsDeliveryOrder = baseOrder is IDeliveryOrder;
			this.IsFastFoodOrder = baseOrder.IsFastFoodOrder();
			this.IsVatIncluded = baseOrder.IsTaxIncluded(OrderTaxTypeIncluded.Vat);
			this.CustomerBinded = baseOrder.CustomerIds.Any();


			// The row lists and search strings are built in one pass. Which row list is kept
			// depends on displayGuests and the order kind.
			OrderItemsData itemsData = OrderItemsData.Create(baseOrder, orderPrices);
			this.Items = displayGuests && (this.IsDeliveryOrder || baseOrder.IsTableServiceOrder())
				? itemsData.ItemsWithGuests
				: itemsData.ItemsWithoutGuests;
			this.ProductListStringView = itemsData.ProductListStringView;
			this.DishNamesSearchList = itemsData.DishNamesSearchList;

			this.OrderType = baseOrder.OrderType;
			// Runs after TotalSum and TotalVatSum were reduced by split VAT, so the total-discount
			// line uses the reduced values.
			this.DiscountItems = GetDiscountItemsStringView(baseOrder, this.TotalSum, this.TotalVatSum, this.Sum, this.DiscountItemPercent, this.IncreaseItemPercent, orderPrices);
			PaymentInformationStringView paymentInformation = GetPaymentInformation(baseOrder);
			this.HasFiscalPayments = paymentInformation.HasFiscalPayments;
			this.FiscalPaymentsString = paymentInformation.FiscalPaymentsString;
			this.PaymentItems = paymentInformation.PaymentItems;
			this.PriceCategoryName = GetPriceCategoryName(baseOrder);

			// Change is payments plus prepay, minus the total, minus the non-discount rounding.
			// Payments of 500 with no prepay, a total of 420 and no rounding give 80.
			this.Change = baseOrder.GetPaymentItems().Sum(i => i.Sum) +
				this.PrepaySum - this.TotalSum -
				ServiceFactory.Instance.Discounts.GetNondiscountRoundingSum(this.BaseOrder.Payments, this.TotalSum);
			// Empty when there are no cheque numbers. Otherwise the numbers are comma-joined, for
			// example "12, 13".
			this.FiscalChequeNumbersString = this.FiscalChequeNumbers == null || !this.FiscalChequeNumbers.Any() ? string.Empty : string.Join(", ", this.FiscalChequeNumbers);

			this.InfoItems = new ObservableCollection<IClosedOrderInfoItemModel>();
			// An order with no session id shows the server's current session number. Otherwise the
			// session is looked up by id; a failed lookup leaves the number null, and
			// FillInfoItems then omits the session header.
			this.CafeSessionNumber = this.BaseOrder.SessionId == Guid.Empty
				? ServiceFactory.Instance.CashServer.ServerInfo.CurrentCafeSessionNumber
                : ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(baseOrder.SessionId)?.Number;
			this.RestaurantSection = this.BaseOrder.RestaurantSection;
		}

		public Guid Id => this.BaseOrder.Id;

		public int Number => this.BaseOrder.Number;

		public DateTime OpenTime => this.BaseOrder.OpenTime;

		public Guid CafeSessionId => this.BaseOrder.SessionId;

		public int? CafeSessionNumber { get; set; }

		public IRestaurantSection RestaurantSection { get; }

		public bool IsAllReturned
		{
			// Only saleable rows can count as returned; guest and comment rows are skipped.
			get { return this.Items.OfType<IClosedOrderItemSaleableModel>().All(saleableModel => saleableModel.AmountReturned == saleableModel.Amount); }
		}

		/// <summary>
		/// True as soon as any saleable row has a returned amount. With no saleable rows this is
		/// false, while IsAllReturned is true because All holds on an empty set.
		/// </summary>
		public bool IsPartReturned
		{
			get { return this.Items.Any(model => model is IClosedOrderItemSaleableModel saleableModel && saleableModel.AmountReturned != 0); }
		}

		public ICollection<IClosedOrderItemModel> Items { get; }

		public ICollection<IClosedOrderInfoItemModel> InfoItems { get; }

		public string SectionName { get; }

		public int TableNumber { get; }

		public ITableModel Table { get; }

		public TableModelsList Tables { get; }

		public decimal SplitVatSum { get; }

		public DateTime CloseTime { get; }

		public string WaiterName { get; }

		public string TabName { get; }

		public string ExternalNumber { get; }

		public string SourceKey { get; }

		public string TaxationSystemName { get; }

		public string VatInvoiceNumber { get; }

		public string CashierName { get; }

		public decimal Sum { get; }

		public decimal DiscountItemPercent { get; }

		public decimal IncreaseItemPercent { get; }

		public decimal TotalSum { get; }

		public decimal PrepaySum { get; }

		public decimal Change { get; }

		public ICollection<string> PaymentItems { get; }

		public bool HasFiscalPayments { get; }

		public string FiscalPaymentsString { get; }

		public ICollection<Pair<string, string>> DiscountItems { get; }

		public IClientCardBindingModel ClientCardBinding { get; }

		public string ProductListStringView { get; }

		public ICollection<string> DishNamesSearchList { get; }

		public bool IsDeliveryOrder { get; }

		public bool IsFastFoodOrder { get; }

		/// <summary>
		/// SaveOrder replaces this with the built order, but the derived sums and rows above are
		/// not recomputed.
		/// </summary>
		public IBaseOrderEntity BaseOrder { get; private set; }

		public decimal TotalVatSum { get; }

		public decimal IncludedVatSum { get; }

		public decimal IncludedLocalTaxesSum { get; }

		public bool IsAverageIncrease { get; }

		public bool IsVatIncluded { get; }

		public IOrderType OrderType { get; }

		public string PriceCategoryName { get; }

		/// <summary>
		/// Copies the order's cheque numbers into a new list on each read.
		/// </summary>
		public IList<string> FiscalChequeNumbers => this.BaseOrder.FiscalChequeNumbers.ToList();

		public string FiscalChequeNumbersString { get; }

		public string TerminalName
		{
			get
			{
				// Evaluated on every read. SingleOrDefault throws if more than one active session
				// matches this order's session id. No matching active session yields an empty
				// name.
				Guid? agentId = ServiceFactory.Instance.CafeSessions.ActiveCafeSessions.SingleOrDefault(IsCurrentCafeSession)?.CashRegister.AgentId;
				return agentId == null ? string.Empty : ServiceFactory.Instance.ServerEntities.Get<IAgent>(agentId.Value).Name;
			}
		}

		public bool CustomerBinded { get; }


		/// <summary>
		/// Produces one name/description pair per fixed applied discount, plus a total pair when
		/// there are two or more. Each discount's percent is taken against the cost of only the
		/// items it touches. Throws for NEW orders and for null arguments.
		/// </summary>
		internal static ICollection<Pair<string, string>> GetDiscountItemsStringView(IBaseOrder order, decimal totalSum, decimal totalSumNds, decimal sum, decimal discountItemPercent, decimal increaseItemPercent, IOrderPrices orderPrices)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			if (orderPrices == null)
			{
				throw new ArgumentNullException(nameof(orderPrices));
			}
			if (order.Status == OrderStatus.NEW)
			{
				throw new InvalidOperationException("Invalid order status for getting discount items: " + order.Status);
			}
			var discountItems = new Collection<Pair<string, string>>();
			foreach (var discountItem in order.Discounts.FixedAppliedDiscounts)
			{
				// Items the discount leaves at zero are excluded from the base. A discount on two
				// of three items costing 300, 200 and 100 gets a base of 500.
				var orderDishesWithDiscountSum = order.Items.WithIncludedChildren().Where(entry => discountItem.GetDiscountSumFor(entry) != 0).Sum(entry => orderPrices[entry].Cost);
				var discountSum = discountItem.GetDiscountSum();
				var discountItemPercent0 = DiscountHelper.CalculateDiscountPercent(orderDishesWithDiscountSum, discountSum);
				discountItems.Add(Tuples.Pair(
					string.Format(OrderScreenLocalResources.DiscountName, discountItem.Discount.Type.Name),
					string.Format(OrderScreenLocalResources.DiscountFormatString, (-discountSum).MoneyToString(), -discountItemPercent0, orderDishesWithDiscountSum.MoneyToShortString())));
			}

			// A single discount needs no total line. The total amount is totalSum minus
			// totalSumNds minus sum: sum 1000, totalSum 900 and totalSumNds 0 give -100. The
			// percent is the increase percent when there is no discount percent, otherwise the
			// negated discount percent.
			if (discountItems.Count > 1)
			{
				discountItems.Add(Tuples.Pair(OrderScreenLocalResources.TotalDiscount, string.Format(OrderScreenLocalResources.DiscountFormatString, (totalSum - totalSumNds - sum).MoneyToString(), discountItemPercent == 0 ? increaseItemPercent : -discountItemPercent, sum.MoneyToString())));
			}
			return discountItems;
		}

		/// <summary>
		/// Returns null when the order has no price category, and FillInfoItems then skips the
		/// category rows.
		/// </summary>
		private static string GetPriceCategoryName(IBaseOrder order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(nameof(order));
			}
			return order.GetPriceCategory()?.Name;
		}

		/// <summary>
		/// Payments without a type or payment group are skipped. Any cheque-printing payment marks
		/// the order as fiscal and replaces the default "cheque not available" text with the joined
		/// cheque numbers, or with empty when there are none. Cash with currency info shows both
		/// the foreign amount and the sum; other cash and non-cash payments show only the sum.
		/// </summary>
		internal static PaymentInformationStringView GetPaymentInformation(IBaseOrder baseOrder)
		{
			var hasFiscalPayments = false;
			var fiscalPaymentsString = CommonUILocalResources.ChequeNotAvailable;
			var paymentItems = new Collection<string>();

			foreach (var payment in baseOrder.Payments.Where(pi => pi.Type?.PaymentGroup != null))
			{
				if (payment.Type.PrintCheque)
				{
					hasFiscalPayments = true;
					fiscalPaymentsString = baseOrder.FiscalChequeNumbers.Any() ? string.Join(", ", baseOrder.FiscalChequeNumbers) : string.Empty;
				}

				var externalPaymentGroup = payment.Type.GetExternalPaymentGroup();

				paymentItems.Add(payment.Type.IsCash()
					? payment.CurrencyInfo != null
						? string.Format(OrderScreenLocalResources.CashWithCurrencyPaymentInfoFormat,
							externalPaymentGroup.GetLocalName(),
							payment.Type.Name,
							CurrencyHelper.MoneyToString(payment.CurrencyInfo.Sum, payment.CurrencyInfo.Currency.ConvertTo()),
							CurrencyHelper.MoneyToString(payment.Sum))
						: string.Format(OrderScreenLocalResources.CashPaymentInfoFormat,
							externalPaymentGroup.GetLocalName(),
							payment.Type.Name,
							CurrencyHelper.MoneyToString(payment.Sum))
					: string.Format(OrderScreenLocalResources.NonCashPaymentInfoFormat,
						externalPaymentGroup.GetLocalName(),
						payment.Type.Name,
						CurrencyHelper.MoneyToString(payment.Sum)));
			}
			return new PaymentInformationStringView(hasFiscalPayments, fiscalPaymentsString, paymentItems);
		}

		/// <summary>
		/// Returns null without doing anything if either the current order or its storno clone
		/// cannot be locked. The merged token carries both locks into the service call and the
		/// saves. When isPaymentTypeFastReplacement is false, the order's own builder is used and
		/// saved whether the call succeeds or throws; otherwise a fresh builder is used and nothing
		/// is saved here.
		/// </summary>
		public StornoResult Storno(ICafeSession session, IAuthData authData, ILockedObjectsToken token, ICashDrawer externalCashDrawer,
			bool isPaymentTypeFastReplacement, bool needCancelBill, bool needHideOnCashRegister, ChequeAdditionalInfo chequeAdditionalInfo,
			IReadOnlyCollection<FiscalTag> fiscalTags, bool isCancellation, bool fastCancel, IUser currentUser, CallerDeterminator determinator,
			bool suggestRepeatOnError, Action<string> changeProgressBarMessage = null, OrganizationDetailsInfo organizationDetails = null, bool isReturnPayment = false)
		{
			using (var currentOrderLock = this.BaseOrder.GetLock(token))
			using (var newOrderLock = ServiceFactory.Instance.Orders.CreateClonedOrderForStorning(this.BaseOrder, currentOrderLock.LockedObjects))
			{
				if (!currentOrderLock.IsSuccessLock || !newOrderLock.IsSuccessLock)
				{
					return null;
				}
				token = token.Concat(currentOrderLock.LockedObjects, newOrderLock.LockedObjects);
				bool updateCurrentOrderInDb = !isPaymentTypeFastReplacement; //We need to update current order in DB only if we re-create it
				var oldOrderBuilder = updateCurrentOrderInDb ? this.BaseOrder.Builder : this.BaseOrder.CreateBuilder();
				try
				{
					var result = ServiceFactory.Instance.Orders.Storno(oldOrderBuilder, session, authData, newOrderLock.Target, externalCashDrawer, token,
						changeProgressBarMessage, isPaymentTypeFastReplacement, needCancelBill, needHideOnCashRegister, chequeAdditionalInfo,
						fiscalTags, isCancellation, fastCancel, currentUser, determinator, suggestRepeatOnError, organizationDetails, isReturnPayment);
					var newOrder = newOrderLock.Target.ToBaseOrder();
					// The new order is published to the shared order list through UiDispatcher
					// rather than directly from this thread.
					UiDispatcher.Execute(() => ModelFactoryBase.Instance.AllOrders.AddOrUpdateOrder(newOrder));
					if (updateCurrentOrderInDb)
					{
						this.SaveOrder(oldOrderBuilder, token);
					}
					// Hands back fresh locks on both orders, taken with the merged token and
					// wrapped with their builders. The using blocks dispose only the two locks
					// taken at the start.
					return new StornoResult(
						this.BaseOrder.GetLock(token).WrapWith(oldOrderBuilder),
						newOrder.GetLock(token).WrapWith(newOrder.CreateBuilder()),
						result);
				}
				catch (Exception e)
				{
					// Saving in the failure path keeps whatever the builder changed before the
					// exception. The exception is then logged and rethrown unchanged.
					if (updateCurrentOrderInDb)
					{
						this.SaveOrder(oldOrderBuilder, token);
					}
					Log.Error("Failed to storno order.", e);
					throw;
				}
			}
		}

		/// <summary>
		/// Null arguments throw before the id check. A builder for a different order returns false
		/// and leaves BaseOrder untouched; otherwise BaseOrder is replaced by the built order and
		/// saved under the token.
		/// </summary>
		public bool SaveOrder(IBaseOrderBuilder builder, ILockedObjectsToken token)
		{
			if (builder == null)
			{
				throw new ArgumentNullException(nameof(builder));
			}
			if (token == null)
			{
				throw new ArgumentNullException(nameof(token));
			}
			if (builder.Id != this.BaseOrder.Id)
			{
				return false;
			}
			this.BaseOrder = builder.ToBaseOrder();
			this.BaseOrder.Save(token);
			return true;
		}

		/// <summary>
		/// Used by DebuggerDisplay. Gives text such as "№15, Id=..., Items=7, Sum=420", where the
		/// item count includes guest and comment rows.
		/// </summary>
		public string ToActionLogString()
		{
			return $"№{this.Number}, Id={this.Id}, Items={this.Items.Count}, Sum={this.Sum}";
		}

		/// <summary>
		/// Clears InfoItems first, so repeated calls rebuild the panel instead of adding duplicate
		/// rows. Rows appear in display order, and optional rows are skipped when their value is
		/// empty or null. The payment block appears only when the active session may view closed
		/// order sums.
		/// </summary>
		public void FillInfoItems()
		{
			InfoItems.Clear();
			if (CafeSessionNumber.HasValue)
			{
				this.AddHeaderInfoItem(string.Format("{0}: {1}", 
					CommonUILocalResources.SessionNumber, 
					CafeSessionNumber));
			}
			this.AddHeaderInfoItem(string.Format(OrderScreenLocalResources.OrderNumber, Number));
			if (!string.IsNullOrWhiteSpace(ExternalNumber))
			{
				this.AddSubHeaderInfoItem(string.Format(OrderScreenLocalResources.ExternalNumber, ExternalNumber));
			}
			if (this.ClientCardBinding != null)
			{
				this.AddTextInfoItem(this.ClientCardBinding.CardTrack);
			}
			this.AddTextInfoItem(string.Format(OrderScreenLocalResources.OrderOpened, this.OpenTime));
			this.AddTextInfoItem(string.Format(OrderScreenLocalResources.OrderClosed, this.CloseTime));
			if (!string.IsNullOrWhiteSpace(WaiterName))   // Отображаем официанта, только если он указан
			{
				this.AddTextInfoItem(string.Format(OrderScreenLocalResources.Waiter, WaiterName));
			}
			if (!string.IsNullOrWhiteSpace(TabName))  // Отображаем название счета, только если он указан
			{
				this.AddTextInfoItem(string.Format(OrderScreenLocalResources.TabName, TabName));
			}
			if (!string.IsNullOrWhiteSpace(TaxationSystemName))   // Отображаем систему налогообложения, только если она указан
			{
				this.AddTextInfoItem(OrderScreenLocalResources.TaxationSystem + ": " + TaxationSystemName);
			}
			if (!string.IsNullOrWhiteSpace(VatInvoiceNumber))   // Отображаем номер фискального счета
			{
				this.AddTextInfoItem(string.Format(OrderScreenLocalResources.VatInvoiceNumber, VatInvoiceNumber));
			}
			#region Добавление скидки ResultOrder, только если на ней есть Мероприятия
			if (DiscountItems.Count > 0)
			{
				this.AddHeaderInfoItem(CommonUILocalResources.Discounts); // Заголовок Блока
				foreach (var discountItem in DiscountItems)
				{
					this.AddTextInfoItem(discountItem.First);
					this.AddTextInfoItem(discountItem.Second);
				}
			}
			#endregion
			if (!string.IsNullOrWhiteSpace(PriceCategoryName))
			{
				this.AddTextInfoItem(CommonUILocalResources.PriceCategory);
				this.AddTextInfoItem(PriceCategoryName);
			}
			// Missing cheque additional info means no receipt, no email and no phone flags on the
			// payment header.
			if (ModelFactoryBase.Instance.ActiveSession.CanViewClosedOrderSums)
			{
				// Заголовок блока подсчета
				this.AddPaymentHeaderInfoItem(CommonUILocalResources.Payment, BaseOrder.ChequeAdditionalInfo?.NeedReceipt ?? false,
					!string.IsNullOrEmpty(BaseOrder.ChequeAdditionalInfo?.Email), !string.IsNullOrEmpty(BaseOrder.ChequeAdditionalInfo?.Phone));

				this.AddBoldTextInfoItem(this.ConvertDecimalToMoney(this.TotalSum)); //Выводим общую сумму, и шрифт сделаем жирным
				foreach (var paymentItem in PaymentItems)
				{
					this.AddTextInfoItem(paymentItem);
				}
				#region для подсчета с предоплатой
				if (this.PrepaySum != 0)
				{
					this.AddHeaderInfoItem(OrderScreenLocalResources.Prepay);
					this.AddTextInfoItem(this.ConvertDecimalToMoney(PrepaySum));
				}
				#endregion
				// Заголовок блока подсчета
				this.AddHeaderInfoItem(CommonUILocalResources.ChangeColon);
				this.AddTextInfoItem(this.ConvertDecimalToMoney(this.Change));

				// Shown only for whole-order split VAT. The by-guest split amount reduced TotalSum
				// but has no row of its own.
				if (BaseOrder.VatInvoiceParameters?.IsSplitVat == true)
				{
					this.AddHeaderInfoItem(EInvoiceLocalResources.SplitVat);
					this.AddTextInfoItem(this.ConvertDecimalToMoney(SplitVatSum));
				}
			}
			// A trailing blank row ends the panel.
			this.AddTextInfoItem(" ");
		}

		public bool Equals(IClosedOrderInfoModel otherOrder)
		{
			if (otherOrder == null)
			{
				return false;
			}

			if (ReferenceEquals(this, otherOrder))
			{
				return true;
			}

			// Обычно этого условия достаточно, но демо-версия,
			// формируется на лету путем модифицирования существующего заказа,
			// поэтому дополнительно сравниваются ссылки на объекты.
			return this.Id == otherOrder.Id && ReferenceEquals(this.BaseOrder, otherOrder.BaseOrder);
		}

		/// <summary>
		/// Accepts only IClosedOrderInfoModel instances and defers to the typed overload, so the
		/// same id and BaseOrder reference rules apply.
		/// </summary>
		public override bool Equals(object otherOrder)
		{
			if (otherOrder == null)
			{
				return false;
			}

			if (ReferenceEquals(this, otherOrder))
			{
				return true;
			}

			var otherInfoModel = otherOrder as IClosedOrderInfoModel;
			return otherInfoModel != null && this.Equals(otherInfoModel);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// The hash uses only the id, so equal models always hash the same, and SaveOrder
				// replacing BaseOrder does not change the hash of a model stored in a set.
				return this.Id.GetHashCode();
			}
		}

		/// <summary>
		/// Predicate used by TerminalName to find this order's session among the active ones.
		/// </summary>
		private bool IsCurrentCafeSession(ICafeSession s) => s.Id == this.CafeSessionId;

		/// <summary>
		/// Fixed copy of the card track and payments limit, taken when the model is built.
		/// </summary>
		private sealed class ClosedOrderClientCardBindingModel : IClientCardBindingModel
		{
			public ClosedOrderClientCardBindingModel(string cardTrack, decimal? paymentsLimit)
			{
				this.CardTrack = cardTrack;
				this.PaymentsLimit = paymentsLimit;
			}

			public string CardTrack { get; }

			public decimal? PaymentsLimit { get; }
		}

		/// <summary>
		/// Carries the three results of GetPaymentInformation back to the constructor.
		/// </summary>
		internal sealed class PaymentInformationStringView
		{
			public PaymentInformationStringView(bool hasFiscalPayments, string fiscalPaymentsString, ICollection<string> paymentItems)
			{
				this.HasFiscalPayments = hasFiscalPayments;
				this.FiscalPaymentsString = fiscalPaymentsString;
				this.PaymentItems = paymentItems;
			}

			public bool HasFiscalPayments { get; }

			public string FiscalPaymentsString { get; }

			public ICollection<string> PaymentItems { get; }
		}

		/// <summary>
		/// Holds the two row lists and the two search outputs that Create builds in one pass. The
		/// row lists differ only in that ItemsWithGuests also holds guest header rows.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "The class will be rewritten")]
		internal sealed class OrderItemsData
		{
			private OrderItemsData(
				ICollection<IClosedOrderItemModel> itemsWithGuests,
				ICollection<IClosedOrderItemModel> itemsWithoutGuests,
				string productListStringView,
				ICollection<string> dishNamesSearchList)
			{
				this.ItemsWithGuests = itemsWithGuests;
				this.ItemsWithoutGuests = itemsWithoutGuests;
				this.ProductListStringView = productListStringView;
				this.DishNamesSearchList = dishNamesSearchList;
			}

			internal ICollection<IClosedOrderItemModel> ItemsWithGuests { get; }

			internal ICollection<IClosedOrderItemModel> ItemsWithoutGuests { get; }

			internal string ProductListStringView { get; }

			internal ICollection<string> DishNamesSearchList { get; }

			/// <summary>
			/// First gathers every item sale event id so stornos are fetched in one batch, then
			/// walks guests by rank and each guest's items by rank, feeding every row to both
			/// builders. The two lambdas let the modifier walkers push each entry into both
			/// builders at once.
			/// </summary>
			internal static OrderItemsData Create(IBaseOrder order, IOrderPrices orderPrices)
			{
				var stornedEventIds = CollectAllItemSaleEventIds(order, orderPrices);
				var stornedEventsLookup = ServiceFactory.Instance.Orders.GetStornedItemSaleEventsBySourceIds(stornedEventIds);

				ItemModelsBuilder itemModels = new ItemModelsBuilder(order);
				ItemStringsBuilder itemStrings = new ItemStringsBuilder();
				Action<IChoiceBindingEntry, decimal, int, bool> addChoiceBindingEntries = (choiceBindingEntry, parentAmount, defaultAmount, isFree) =>
				{
					itemModels.Add(choiceBindingEntry, parentAmount, orderPrices, defaultAmount, stornedEventsLookup[choiceBindingEntry.ItemSaleEventId]);
					itemStrings.Add(choiceBindingEntry, parentAmount, defaultAmount, isFree);
				};
				Action<IFixedChildChoiceBinding, IRootOrderItem, int> addFixedChildChoiceBindings = (choiceBinding, orderItem, defaultAmount) =>
				{
					itemModels.Add(choiceBinding, orderItem, defaultAmount);
					itemStrings.Add(choiceBinding, orderItem, defaultAmount);
				};

				// ToDictionary throws if two guests share an id, and the grouping indexer throws
				// for an item whose guest id is not in the order.
				var guests = order.Guests.ToDictionary(guest => guest.Id);

				foreach (var guestFoodGroup in order.Items.GroupBy(i => guests[i.GuestId]).OrderBy(g => g.Key.OrderRank))
				{
					itemModels.Add(guestFoodGroup.Key);
					foreach (var item in guestFoodGroup.OrderBy(g => g.OrderRank))
					{
						// Products and time-pay services are matched first. Any other item is cast
						// to a compound item, and the cast throws InvalidCastException for other
						// types.
						if (item is IProductOrderItem productItem)
						{
							itemModels.Add(productItem, orderPrices, stornedEventsLookup[productItem.ItemSaleEventId]);
							itemStrings.Add(productItem);

							productItem.ExecuteActionsForOrderedVisibleModifiers(orderPrices, addChoiceBindingEntries, addFixedChildChoiceBindings);
						}
						else if (item is ITimePayServiceOrderItem timePayServiceItem)
						{
							// Materialized once because the same events go to the service row and
							// to every rate entry row.
							IItemSaleEvent[] itemSaleEvents = stornedEventsLookup[timePayServiceItem.ItemSaleEventId].ToArray();
							itemModels.Add(timePayServiceItem, orderPrices, itemSaleEvents);
							itemStrings.Add(timePayServiceItem);

							foreach (var rateScheduleEntry in timePayServiceItem.RateScheduleEntries)
							{
								itemModels.Add(rateScheduleEntry, timePayServiceItem, orderPrices, itemSaleEvents);
								itemStrings.Add(rateScheduleEntry, timePayServiceItem);
							}
						}
						else
						{
							// The string view adds the primary component under the compound item,
							// then the size name. Split items, those with a secondary component,
							// also get a row for each component with its modifiers walked after
							// it. Without a secondary component only the primary's modifiers are
							// walked.
							var compoundItem = (ICompoundOrderItem) item;
							itemStrings.Add(compoundItem, compoundItem.PrimaryComponent);
							IEnumerable<IItemSaleEvent> primaryItemSaleEvents =
								stornedEventsLookup[compoundItem.PrimaryComponent.ItemSaleEventId];
							IEnumerable<IItemSaleEvent> secondaryItemSaleEvents = null;
							if (compoundItem.SecondaryComponent != null)
							{
								secondaryItemSaleEvents = stornedEventsLookup[compoundItem.SecondaryComponent.ItemSaleEventId];
							}

							// The compound row carries the events of both components, using an
							// empty array when there is no secondary component.
							itemModels.Add(compoundItem, orderPrices, primaryItemSaleEvents.Concat(
								secondaryItemSaleEvents ?? Array.Empty<IItemSaleEvent>()));
							if (compoundItem.ProductSize != null)
							{
								itemStrings.Add(compoundItem.ProductSize.Name);
							}

							compoundItem.ExecuteActionsForOrderedVisibleModifiers(orderPrices, addChoiceBindingEntries,
								addFixedChildChoiceBindings);

							ICompoundItemComponent components = compoundItem.SecondaryComponent;
							if (components != null)
							{
								itemModels.Add(
									compoundItem.PrimaryComponent,
									orderPrices,
									true,
									compoundItem.IsDeleted(),
									primaryItemSaleEvents);
								compoundItem.PrimaryComponent.ExecuteActionsForOrderedVisibleModifiers(compoundItem, orderPrices,
									addChoiceBindingEntries, addFixedChildChoiceBindings);

								itemStrings.Add(compoundItem, components);

								itemModels.Add(components, orderPrices, false, compoundItem.IsDeleted(),
									secondaryItemSaleEvents);
								// Passes the string builder's overloads directly, so this walk
								// feeds only the string view and adds no row models.
								compoundItem.ExecuteActionsForOrderedVisibleModifiers(orderPrices, itemStrings.Add, itemStrings.Add);
								components.ExecuteActionsForOrderedVisibleModifiers(compoundItem, orderPrices,
									addChoiceBindingEntries, addFixedChildChoiceBindings);
							}
							else
							{
								compoundItem.PrimaryComponent.ExecuteActionsForOrderedVisibleModifiers(compoundItem,
									orderPrices, addChoiceBindingEntries, addFixedChildChoiceBindings);
							}
						}
					}
				}
				var closedOrderItems = itemModels.GetResult();
				var productListStringView = itemStrings.GetResult();
				return new OrderItemsData(closedOrderItems.First, closedOrderItems.Second, productListStringView.First, productListStringView.Second);
			}

			/// <summary>
			/// Follows the same item and modifier walk as Create but records only ids. Fixed child
			/// bindings have no event id and are ignored, and time-pay rate entries are not visited
			/// because their rows reuse the parent's events. The HashSet drops duplicates, and
			/// Guid.Empty is removed so entries without a sale event are not looked up.
			/// </summary>
			private static IReadOnlyCollection<Guid> CollectAllItemSaleEventIds(
				IBaseOrder order,
				IOrderPrices orderPrices)
			{
				HashSet<Guid> ids = new HashSet<Guid>();
				foreach (var item in order.Items)
				{
					switch (item)
					{
						case IProductOrderItem productItem:
							ids.Add(productItem.ItemSaleEventId);
							productItem.ExecuteActionsForOrderedVisibleModifiers(
								orderPrices,
								(entry, _, _, _) => ids.Add(entry.ItemSaleEventId),
								(_, _, _) => { });
							break;
						case ITimePayServiceOrderItem timePayServiceItem:
							ids.Add(timePayServiceItem.ItemSaleEventId);
							break;
						case ICompoundOrderItem compoundItem:
							ids.Add(compoundItem.PrimaryComponent.ItemSaleEventId);
							if (compoundItem.SecondaryComponent != null)
							{
								ids.Add(compoundItem.SecondaryComponent.ItemSaleEventId);
							}
							compoundItem.ExecuteActionsForOrderedVisibleModifiers(
								orderPrices,
								(entry, _, _, _) => ids.Add(entry.ItemSaleEventId),
								(_, _, _) => { });

							if (compoundItem.SecondaryComponent != null)
							{
								compoundItem.PrimaryComponent.ExecuteActionsForOrderedVisibleModifiers(
									compoundItem,
									orderPrices,
									(entry, _, _, _) => ids.Add(entry.ItemSaleEventId),
									(_, _, _) => { });

								compoundItem.SecondaryComponent.ExecuteActionsForOrderedVisibleModifiers(
									compoundItem,
									orderPrices,
									(entry, _, _, _) => ids.Add(entry.ItemSaleEventId),
									(_, _, _) => { });
							}
							else
							{
								compoundItem.PrimaryComponent.ExecuteActionsForOrderedVisibleModifiers(
									compoundItem,
									orderPrices,
									(entry, _, _, _) => ids.Add(entry.ItemSaleEventId),
									(_, _, _) => { });
							}
							break;
					}
				}
				ids.Remove(Guid.Empty);
				return ids.ToList();
			}

			/// <summary>
			/// Builds the linear product-list text and the flat list of names used for searching.
			/// Every overload except Add(string) returns early when its item, entry or parent is
			/// deleted.
			/// </summary>
			private sealed class ItemStringsBuilder
			{
				private readonly ProductListStringViewBuilder builder = ProductListStringViewBuilder.CreateLinear();
				private readonly List<string> dishNames = new List<string>();

				internal void Add(IRootOrderItem orderItem)
				{
					if (orderItem.IsDeleted())
					{
						return;
					}

					var productItem = orderItem as IProductOrderItem;
					if (productItem != null)
					{
						this.builder.AddProduct(productItem.GetLocalizedName(), productItem.ProductSize, productItem.Amount);
					}
					else if (orderItem is ITimePayServiceOrderItem timePayService)
					{
						this.builder.AddTimePayService(timePayService.GetLocalizedName());
					}

					// The cast requires every root item passed in to also be a dish entry. A
					// product's size name is added right after its own name.
					AddDishName((IDishOrderEntry) orderItem);
					if (productItem?.ProductSize != null)
					{
						this.dishNames.Add(productItem.ProductSize.Name);
					}
				}

				internal void Add(IChoiceBindingEntry choiceBindingEntry, decimal parentAmount, int defaultAmount,
					bool isFree = false)
				{
					if (choiceBindingEntry.IsDeleted())
					{
						return;
					}

					// A dependent amount is per parent unit and rounded to a whole number: 6 on a
					// parent amount of 3 shows 2, and 5 on 2 also shows 2 because Math.Round
					// rounds 2.5 to even. A parent amount of zero throws DivideByZeroException.
					decimal calculatedAmount = choiceBindingEntry.IsAmountIndependentOfParentAmount()
						? choiceBindingEntry.Amount
						: Math.Round(choiceBindingEntry.Amount / parentAmount);

					builder.AddModifier(
						choiceBindingEntry.GetEntryLocalizedName(),
						calculatedAmount,
						choiceBindingEntry.IsAmountIndependentOfParentAmount(),
						defaultAmount,
						choiceBindingEntry.IsHideIfDefaultAmountEnabled(),
						isFree);
					AddDishName(choiceBindingEntry);
				}

				internal void Add(IFixedChildChoiceBinding choiceBinding, IRootOrderItem parent, int defaultAmount)
				{
					if (parent.IsDeleted())
					{
						return;
					}
					// Fixed child bindings always pass amount 0 and take their name from the bound
					// product.
					builder.AddModifier(
						choiceBinding.Product.GetLocalizedName(),
						0,
						choiceBinding.AmountIndependentOfParentAmount,
						defaultAmount,
						choiceBinding.HideIfDefaultAmount);
				}

				internal void Add(IRateScheduleEntry rateScheduleEntry, ITimePayServiceOrderItem parent)
				{
					if (parent.IsDeleted())
					{
						return;
					}

					// Elapsed time is measured against DateTime.Now, so the text depends on when
					// the view is built.
					builder.AddTimePayServiceEntry(rateScheduleEntry.GetEntryLocalizedName(),
						rateScheduleEntry.GetTotalElapsedTime(DateTime.Now, parent.RateSchedule));
					AddDishName(rateScheduleEntry);
				}

				internal void Add(ICompoundOrderItem orderItem, ICompoundItemComponent component)
				{
					if (orderItem.IsDeleted())
					{
						return;
					}

					AddDishName(component);
					builder.AddProduct(component.GetEntryLocalizedName(), orderItem.ProductSize, component.Amount);
				}

				internal void Add(string size)
				{
					dishNames.Add(size);
				}

				private void AddDishName(IDishOrderEntry baseOrderEntry)
				{
					this.dishNames.Add(baseOrderEntry.GetEntryLocalizedName());
				}

				/// <summary>
				/// Returns the finished text and a read-only wrapper over the collected names.
				/// </summary>
				internal Pair<string, ICollection<string>> GetResult()
				{
					return new Pair<string, ICollection<string>>(this.builder.GetResult(), this.dishNames.AsReadOnly());
				}
			}

			/// <summary>
			/// Every row goes to both lists except guest headers, which go only to withGuests.
			/// </summary>
			private sealed class ItemModelsBuilder
			{
				private readonly List<IClosedOrderItemModel> withGuests = new List<IClosedOrderItemModel>();
				private readonly List<IClosedOrderItemModel> withoutGuests = new List<IClosedOrderItemModel>();

				private readonly IBaseOrder order;
				private IEnumerable<IAppliedDiscountItem> fixedAppliedDiscounts;

				private IServiceFactory Services => Brarovo.CashServer.Services.ServiceFactory.Instance;

				/// <summary>
				/// A closed order uses its stored fixed discounts. A NEW order has discounts
				/// applied against prices from CalculateOrGetFixedPriceInfos instead.
				/// </summary>
				internal ItemModelsBuilder(IBaseOrder order)
				{
					this.order = order;
					this.fixedAppliedDiscounts = 
						order.Status != OrderStatus.NEW
							? order.Discounts.FixedAppliedDiscounts
							: Services.Discounts.ApplyDiscounts(
								order,
								Services.PriceList.CalculateOrGetFixedPriceInfos(order));
				}

				internal void Add(IBaseOrderGuest guest)
				{
					string guestName = GuestNameCalculateHelper.CalculateDispayGuestName(
						guest.PreviousOrderTableNumber, guest.FirstOrderNumber, this.order.Number, guest.Name);
					this.withGuests.Add(new ClosedOrderItemGuestModel(guestName));
				}
				
				internal void Add(
					IProductOrderItem productItem,
					IOrderPrices orderPrices,
					IEnumerable<IItemSaleEvent> itemSaleEvents)
				{
					var selectivelyAppliedDiscountsStringView = fixedAppliedDiscounts.CalculateFor((IDishOrderEntry)productItem);

					Add(new ClosedOrderItemRootModel(
						productItem.Id,
						productItem.GetLocalizedName(),
						productItem.Amount,
						orderPrices[productItem].Price,
						orderPrices[productItem].Cost,
						productItem.Dish.MeasuringUnit.Name,
						productItem.IsDeleted(),
						selectivelyAppliedDiscountsStringView,
						productItem.Dish.Id,
						productItem.ItemSaleEventId,
						productItem.ProductSize,
						itemSaleEvents));

					// A comment row follows its product only when the product has a comment.
					if (productItem.Comment != null)
					{
						Add(new ClosedOrderProductCommentItemModel(productItem.Comment));
					}
				}
				
				internal void Add(
					ITimePayServiceOrderItem timePayServiceItem,
					IOrderPrices orderPrices,
					IEnumerable<IItemSaleEvent> itemSaleEvents)
				{
					var selectivelyAppliedDiscountsStringView = fixedAppliedDiscounts.CalculateFor((IDishOrderEntry)timePayServiceItem);

					Add(new ClosedOrderItemRootModel(
						timePayServiceItem.Id,
						timePayServiceItem.GetLocalizedName(),
						timePayServiceItem.Amount,
						orderPrices[timePayServiceItem].Price,
						orderPrices[timePayServiceItem].Cost,
						timePayServiceItem.Dish.MeasuringUnit.Name,
						timePayServiceItem.IsDeleted(),
						selectivelyAppliedDiscountsStringView,
						timePayServiceItem.Dish.Id,
						timePayServiceItem.ItemSaleEventId,
						itemSaleEvents: itemSaleEvents));
				}

				internal void Add(ICompoundOrderItem compoundItem, IOrderPrices orderPrices, IEnumerable<IItemSaleEvent> itemSaleEvents)
				{
					var selectivelyAppliedDiscountsStringView = fixedAppliedDiscounts.CalculateFor(compoundItem);

					// Price and cost add both components: a primary priced 200 and a secondary
					// priced 150 give 350. Without a secondary component 0 is added.
					var compoundDishPrice = orderPrices[compoundItem.PrimaryComponent].Price +
						(compoundItem.SecondaryComponent != null ? orderPrices[compoundItem.SecondaryComponent].Price : 0);
					var compoundDishCost = orderPrices[compoundItem.PrimaryComponent].Cost +
						(compoundItem.SecondaryComponent != null ? orderPrices[compoundItem.SecondaryComponent].Cost : 0);

					// Non-split items take the primary's dish id. Split items use Guid.Empty
					// because each component row carries its own dish id.
					Add(new ClosedOrderItemCompoundModel(
						compoundItem.Id,
						compoundItem.GetLocalizedName(),
						compoundItem.GetAmount(),
						compoundDishPrice,
						compoundDishCost,
						compoundItem.PrimaryComponent.Dish.MeasuringUnit.Name,
						compoundItem.IsDeleted(),
						selectivelyAppliedDiscountsStringView,
						compoundItem.ProductSize,
						isSplitted: compoundItem.SecondaryComponent != null,
						compoundItem.SecondaryComponent == null ? compoundItem.PrimaryComponent.Dish.Id : Guid.Empty, Guid.Empty,
						itemSaleEvents: itemSaleEvents));
					if (compoundItem.Comment != null)
					{
						Add(new ClosedOrderProductCommentItemModel(compoundItem.Comment));
					}
				}

				internal void Add(
					ICompoundItemComponent component,
					IOrderPrices orderPrices,
					bool isPrimary,
					bool deleted,
					IEnumerable<IItemSaleEvent> itemSaleEvents)
				{
					var selectivelyAppliedDiscountsStringView = fixedAppliedDiscounts.CalculateFor(component);
					Add(new ClosedOrderItemComponentModel(
						component.Id,
						component.ItemSaleEventId,
						component.GetEntryLocalizedName(),
						component.Amount,
						orderPrices[component].Price,
						orderPrices[component].Cost,
						component.Dish.MeasuringUnit.Name,
						deleted,
						isPrimary,
						selectivelyAppliedDiscountsStringView,
						component.Dish.Id,
						itemSaleEvents));
				}

				internal void Add(
					IChoiceBindingEntry choiceBindingEntry,
					decimal parentAmount,
					IOrderPrices orderPrices,
					int defaultAAmount,
					IEnumerable<IItemSaleEvent> itemSaleEvents)
				{
					decimal calculatedAmount;
					bool amountIndependentOfParentAmount;
					if (choiceBindingEntry.IsAmountIndependentOfParentAmount())
					{
						calculatedAmount = choiceBindingEntry.Amount;
						amountIndependentOfParentAmount = true;
					}
					else
					{
						// Unlike the string view, the row keeps the unrounded per-parent amount,
						// so 5 on a parent amount of 2 stays 2.5. A parent amount of zero throws.
						calculatedAmount = choiceBindingEntry.Amount / parentAmount;
						amountIndependentOfParentAmount = false;
					}

					var selectivelyAppliedDiscountsStringView = fixedAppliedDiscounts.CalculateFor(choiceBindingEntry);
					Add(new ClosedOrderItemModifierModel(choiceBindingEntry, calculatedAmount,
						amountIndependentOfParentAmount, choiceBindingEntry.IsDeleted(),
						selectivelyAppliedDiscountsStringView, orderPrices, defaultAAmount, itemSaleEvents));
				}

				internal void Add(IFixedChildChoiceBinding choiceBinding, IRootOrderItem parent, int defaultAmount)
				{
					Add(new ClosedOrderItemModifierModel(choiceBinding, parent, defaultAmount));
				}

				internal void Add(
					IRateScheduleEntry rateScheduleEntry,
					ITimePayServiceOrderItem parent,
					IOrderPrices orderPrices,
					IEnumerable<IItemSaleEvent> itemSaleEvents)
				{
					var selectivelyAppliedDiscountsStringView = fixedAppliedDiscounts.CalculateFor(rateScheduleEntry);

					// A rate entry row always uses its own amount as an independent amount and a
					// default amount of 1. Its deleted state follows the parent service.
					Add(new ClosedOrderItemModifierModel(rateScheduleEntry, rateScheduleEntry.Amount,
						true, parent.IsDeleted(),
						selectivelyAppliedDiscountsStringView, orderPrices, 1, itemSaleEvents));
				}
				
				/// <summary>
				/// Shared by every row except guest headers, so both lists stay in the same order.
				/// </summary>
				private void Add(IClosedOrderItemModel itemModel)
				{
					this.withGuests.Add(itemModel);
					this.withoutGuests.Add(itemModel);
				}
				
				internal Pair<ICollection<IClosedOrderItemModel>, ICollection<IClosedOrderItemModel>> GetResult() => new Pair<ICollection<IClosedOrderItemModel>, ICollection<IClosedOrderItemModel>>(this.withGuests.AsReadOnly(), this.withoutGuests.AsReadOnly());
			}
		}
	}
}
