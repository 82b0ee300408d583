using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.LongRunningOperations;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Common;
using Brarovo.Data;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using JetBrains.Annotations;
using DeliveryStatus = Brarovo.CashServer.Services.Data.DeliveryStatus;

namespace Brarovo.CashServer.Services.Extensions
{
	public static partial class BaseOrderExtensions
	{
		public static readonly Regex ReGuestName =
			new Regex(OrderScreenLocalResources.GuestNumFormatRegex, RegexOptions.Compiled);

		public static string GenerateNewGuestName(this IBaseOrder order)
		{
			return GenerateNewGuestName(order.Guests.Select(x => x.Name));
		}

		public static string GenerateNewGuestName(this IEnumerable<string> guestNames)
		{
			// Null names count as empty strings so the Substring fallback cannot throw.
			var maxGuestNumber = guestNames.Aggregate(0, (max, name) =>
				{
					if(name == null)
						name = string.Empty;
					// A name matching the localized guest pattern gives its first group; any other
					// name gives the text after its last space, or the whole name when it has no
					// space. Text that does not parse falls back to IntParseOrDefault's default.
					var number = (ReGuestName.Match(name) is Match { Success: true } match)
					             ? StringExtensions.IntParseOrDefault(match.Groups[1].Value)
					             : StringExtensions.IntParseOrDefault(name.Substring(name.LastIndexOf(' ') + 1));
					return number > max ? number : max;
				});
			// The new number is one above the highest found, so gaps are not reused. Names "Guest
			// 1" and "Guest 4" give 5; no guests gives 1.
			return string.Format(CultureInfo.CurrentUICulture, OrderScreenLocalResources.GuestNumFormat, maxGuestNumber + 1);
		}

		public static bool NeedTrackOrder(this IBaseOrder order)
		{
			// Delivery orders are rejected rather than answered, so callers must filter them out
			// first.
			if(order is IDeliveryOrder)
				throw new InvalidOperationException("Delivery order must be filtered before calling this method.");

			if(ServiceFactory.Instance.Config.Routine == CashServerRoutine.TableService
			   || ServiceFactory.Instance.Config.Group.Current.IsTabMode
			   || IsTableServiceOrder(order))
				return true;

			// Outside table service, tab mode and table-service orders, only the terminal that
			// owns the order tracks it.
			return ((ICommonOrderEntity)order).OwnerTerminalId == ServiceFactory.Instance.LocalDevices.LocalTerminal.Id;
		}

		/// <summary> // Является ли заказ экспресс 
		/// </summary>
		public static bool IsFastFoodOrder(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return (order is ICommonOrder commonOrder) && commonOrder.IsFastFoodOrder();
		}

		/// <summary> // Является ли заказ официантским
		/// </summary>
		public static bool IsTableServiceOrder(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return (order is ICommonOrder commonOrder) && commonOrder.IsTableServiceOrder();
		}

		/// <summary>
		/// Является ли заказ банкетным.
		/// </summary>
		public static bool IsBanquetOrder(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.GetOrderReserveType(false);
		}

		/// <summary>
		/// Является ли заказ Резервом стола.
		/// </summary>
		public static bool IsReserveOrder(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.GetOrderReserveType(true);
		}

		/// <summary>
		/// The flag is compared to IsBanquet by inequality: passing true asks for a non-banquet
		/// reserve, passing false asks for a banquet. An order whose reserve is not found is
		/// neither.
		/// </summary>
		private static bool GetOrderReserveType(this IBaseOrder order, bool isReserve)
		{
			if(order.IsReserveSet())
			{
				var reserve = ServiceFactory.Instance.FrontEntities.TryGet<IReserveEntity>(order.ReserveId);
				if(reserve != null && reserve.IsBanquet != isReserve)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Привязан ли заказ к резерву стола или банкета.
		/// </summary> 
		public static bool IsReserveSet(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			// Guid.Empty means no reserve is bound.
			return !(order.ReserveId == Guid.Empty);
		}

		/// <summary>
		/// Проверяет, является ли заказ доставкой или предзаказом банкета.
		/// </summary>
		/// <param name="order"></param>
		public static bool IsDeliveryOrBanquetOrder(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.IsBanquetOrder() || order is IDeliveryOrder;
		}

		/// <summary>
		/// Доставка ли это.
		/// </summary> 
		public static bool IsDeliveryOrder(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order is IDeliveryOrder;
		}

		/// <summary>
		/// Проверяет, является ли заказ сторнированным (списанным).
		/// </summary> 
		public static bool IsStorned(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.StornoEvent != null;
		}

		/// <summary>
		/// Возвращает связанный с заказом объект резерва или <c>null</c>.
		/// </summary> 
		public static IReserveEntity TryGetReserve(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return ServiceFactory.Instance.FrontEntities.TryGet<IReserveEntity>(order.ReserveId);
		}

		/// <summary>
		/// Возвращает сумму не обрабатываемых внешней платежной системой оплат, которые можно провести не выходя в экран главной кассы.
		/// </summary>
		public static decimal ProcessedPaymentsSum(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.Payments.Where(p => p.IsProcessedPayment()).Sum(p => p.Sum);
		}

		/// <summary>
		/// Возвращает сумму не обрабатываемых внешней платежной системой оплат, которые можно провести не выходя в экран главной кассы.
		/// </summary>
		public static decimal NotProcessedSilentPaymentsSum(this IBaseOrder order, bool isMainCash = false)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.GetNotProcessedSilentPayments(isMainCash).Sum(p => p.Sum);
		}

		/// <summary>
		/// Возвращает список не обрабатываемых внешней платежной системой оплат, которые можно провести не выходя в экран главной кассы.
		/// </summary>
		[Pure]
		public static IEnumerable<IPaymentItem> GetNotProcessedSilentPayments(this IBaseOrder order, bool isMainCash = false)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.Payments
				.Where(p => !p.IsProcessedPayment())
				.Where(p => ((p is IExternalPaymentItem) && (!isMainCash)) || p.CanPaySilently(order));
		}

		/// <summary>
		/// Возвращает сумму непривязанных к ККМ платежей, которые обработаны внешней платежной системой и совершены не через Главную кассу.
		/// </summary>
		public static decimal ProcessedExternallyPaymentsSum(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));
			// Failed, refunded and refund-rejected external payments do not count toward the sum.
			return order.Payments.Where(p => p.IsProcessedExternally && !p.Status.In(PaymentItemStatus.Failed, PaymentItemStatus.Refunded, PaymentItemStatus.RefundRejected)).Sum(p => p.Sum);
		}

		/// <summary>
		/// Возвращает сумму всех платежей с признаком "предоплата"
		/// </summary>
		public static decimal GetPrepaySum(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.Payments.Where(p => p.Prepay && p.IsVisibleInPrepayments()).Sum(p => p.Sum);
		}

		/// <summary>
		/// Возвращает сумму предоплат и непривязанных к ККМ платежей, которые обработаны внешней платежной системой и совершены не через Главную кассу и фискализированы.
		/// </summary>
		public static decimal GetPrepayAndFiscalizedExternallyPaymentsSum(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));
			// A prepayment counts only when visible among prepayments; a regular payment counts
			// only when fiscalized externally.
			return order.Payments.Where(p => (p.Prepay && p.IsVisibleInPrepayments()) || (!p.Prepay && p.IsFiscalizedExternally)).Sum(p => p.Sum);
		}

		/// <summary>
		/// Возвращает сумму предоплат и непривязанных к ККМ платежей, которые обработаны внешней платежной системой и совершены не через Главную кассу.
		/// </summary>
		public static decimal GetPrepayAndProcessedExternallyPaymentsSum(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.Payments.Where(p => (p.Prepay && p.IsVisibleInPrepayments())
			                                 || (!p.Prepay && p.IsProcessedExternally))
				.Sum(p => p.Sum);
		}

		/// <summary>
		/// Лимит заказа для "официантcкого" заказа
		/// </summary>
		public static decimal? GetClientPaymentsLimit(this IBaseOrder order)
		{
			var commonOrder = order as ICommonOrder;
			// Only table-service orders with a limit set have one; the limit is added on top of
			// the visible prepayments. Example: prepaid 500, limit 1000 gives 1500.
			if (commonOrder?.IsTableServiceOrder() != true || !commonOrder.ClientPaymentsLimit.HasValue)
				return null;
			
			return order.GetPrepaySum() + commonOrder.ClientPaymentsLimit.Value;
		}

		/// <summary>
		/// Требуется рассчитать заказ вторым методом, т.к. провал в процессе распечатки чека на ККМ
		/// </summary>
		public static bool NeedToContinuePaymentAfterFailOnCashRegister(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			// Applies only after a cash register failure during shutdown on closing; the order
			// then needs a second method only when payments plus prepayments cover the result sum.
			if(order.CashRegisterIdPaymentFailed != Guid.Empty && order.IsShutdownOnClosing)
			{
				var orderSum = ServiceFactory.Instance.Orders.GetResultSum(order);
				var currentSum = order.GetPaymentItems().Sum(pi => pi.Sum) + order.GetPrepaySum();

				return currentSum >= orderSum;
			}

			return false;
		}

		/// <summary>
		/// Проверяет, фискализирован ли заказ пришедшим извне фискальным документом оплаты 
		/// </summary> 
		public static bool IsFiscalizedBeforePayment(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return !(order.FiscalDocumentSign == null);
		}

		/// <summary>
		/// Проверяет, необходимо ли печатать фискальный чек до расчета заказа
		/// </summary>
		public static bool NeedPrintFiscalChequeBeforePayment(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			if(!order.RestaurantSection.FiscalChequeBeforePayment
			   || order.IsFiscalizedBeforePayment())
				return false;

			var deliveryOrder = order as IDeliveryOrder;
			// Among deliveries only pickup prints the fiscal cheque before payment; every
			// non-delivery order does when the section asks for it and the order is not fiscalized
			// yet.
			return deliveryOrder == null || deliveryOrder.OrderType.OrderServiceType == OrderServiceTypes.DeliveryPickup;
		}

		/// <summary>
		/// Проверяет, необходимо ли печатать предварительный счет с фискальным чеком при закрытии официантского столика
		/// </summary>
		public static bool NeedPrintBillWithFiscalChequeBeforePayment(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.RestaurantSection.PrintBillWithFiscalChequeBeforePayment
				&& order.IsTableServiceOrder()
				&& order.Status == OrderStatus.NEW;
		}

		/// <summary>
		/// Обновляет номера подачи заказа, вычисляя их заново, и совмещая с уже существующими номерами.
		/// </summary>
		public static void UpdateServeGroupNumbers(this IBaseOrderBuilder orderBuilder, IEnumerable<ICookingOrderItemBuilder> sourceOrderItems)
		{
			if(orderBuilder == null)
				throw new ArgumentNullException(nameof(orderBuilder));
			if(sourceOrderItems == null)
				throw new ArgumentNullException(nameof(sourceOrderItems));

			var itemsList = sourceOrderItems.ToList();

			// Only numbers that the given items share with other cooking items of the builder are
			// renumbered. Each shared old number gets one fresh number, so items that were in the
			// same group stay together but no longer collide with the rest of the order. Example:
			// given items in groups 1 and 2, other items in groups 2 and 3, counter at 3: only 2
			// is remapped, to 4.
			var serveGroupNumberMap = itemsList
				.Select(orderItem => orderItem.ServeGroupNumber)
				.Intersect(orderBuilder.Items.OfType<ICookingOrderItemBuilder>().Except(itemsList).Select(orderItem => orderItem.ServeGroupNumber))
				.ToDictionary(oldNumber => oldNumber, _ => orderBuilder.GetNextServeGroupNumber());

			// Nothing is shared, so the counter is left untouched and no numbers are consumed.
			if(serveGroupNumberMap.Count == 0)
			{
				return;
			}

			foreach(var orderItem in itemsList)
			{
				if(serveGroupNumberMap.TryGetValue(orderItem.ServeGroupNumber, out var newNumber))
				{
					orderItem.ServeGroupNumber = newNumber;
				}
			}
		}

		/// <summary>
		/// Рассчитывает прогноз времени готовности заказа. 
		/// Расчет начинается с начала приготовления первого блюда.
		/// </summary>
		/// <param name="order">Заказ</param>
		/// <param name="calculateOnlyIfAllItemsCookingStarted">Вычислять только если приготовление позиций начато</param>
		/// <returns>Прогноз времени готовности заказа, либо null, если расчет невозможен</returns>
		public static DateTime? GetEstimatedCookingCompletedTime(this IBaseOrder order, bool calculateOnlyIfAllItemsCookingStarted)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			// Only open or billed orders have an estimate; every other status returns null.
			if(!order.Status.In(OrderStatus.NEW, OrderStatus.BILL))
				return null;

			var items = ServiceFactory.Instance.Orders.GetIncludedItems(order).OfType<ICookingOrderItem>().ToList();
			if(calculateOnlyIfAllItemsCookingStarted && items.Any(item => !item.CookingStartTime.HasValue))
			{
				return null;
			}
			// Also true for an empty item list, so an order with no cooking items yields null
			// rather than now.
			if(items.All(item => item.CookingFinishTime.HasValue))
			{
				return null;
			}
			// The estimate never falls before now: it starts at now and only moves later. An item
			// without a start time is treated as starting now. Example: started 10:00 with 25
			// minutes required, now 10:10, gives 10:25; not started with 25 minutes gives 10:35.
			var now = DateTime.Now;
			var maxCookingCompleteTime = now;
			items.Where(item => !item.CookingFinishTime.HasValue).ForEach(item =>
				{
					var rootItemCookingStartTime = item.CookingStartTime ?? now;
					// Modifiers without a required time give null, and Max over nullable values
					// skips nulls, so this is null when no modifier has a time; the lifted
					// comparisons below are then false and leave the maximum unchanged.
					var maxModifierCookTime = item.WithIncludedChildren()
						.OfType<IChoiceBindingEntry>()
						.Max(c => c.CookingRequiredTime.HasValue ? rootItemCookingStartTime + c.CookingRequiredTime : null);
					var rootItemCookingCompleteTime = item.CookingRequiredTime.HasValue ? rootItemCookingStartTime + item.CookingRequiredTime : null;
					if(maxModifierCookTime > maxCookingCompleteTime)
					{
						maxCookingCompleteTime = maxModifierCookTime.Value;
					}
					if(rootItemCookingCompleteTime > maxCookingCompleteTime)
					{
						maxCookingCompleteTime = rootItemCookingCompleteTime.Value;
					}
				});
			return maxCookingCompleteTime;
		}

		/// <summary>
		/// Сгенерировать новые номера подач
		/// </summary>
		/// <remarks>
		/// При включенной опции ServeDishesAsFastAsPossible используется самостоятельное распределение номеров подач,
		/// при выключенной - распределение по блюдам.
		/// </remarks>
		/// <returns>
		/// Возвращает объект с индексатором returnValue[orderItem] -> serveGroupNumber,
		/// позволяющим получить номер подачи по позиции.
		/// Чтобы позиции с одинаковым блюдом получили один и тот же номер подачи, для этих позиций сохраняется один объект.
		/// </returns>
		public static IServeGroupNumbers GetNextServeGroupNumbers(this IBaseOrderBuilder orderBuilder, bool isTimePeak)
		{
			// With fast serving the key is the pair of cooking time and course, so dishes of one
			// course with different cooking times get separate groups. Otherwise the course alone
			// is the key and a whole course shares one number.
			return ServiceFactory.Instance.Config.ServeDishesAsFastAsPossible
				? orderBuilder.CreateServeGroupNumbers(orderItem => new Pair<TimeSpan, int>(GetCookingRequiredTime(orderItem, isTimePeak), orderItem.Course))
				: orderBuilder.CreateServeGroupNumbers(orderItem => orderItem.Course);
		}

		/// <summary>
		/// Получить следующий номер подачи
		/// </summary>
		public static int GetNextServeGroupNumber(this IBaseOrderBuilder orderBuilder)
		{
			// Pre-increments and writes back, so the first number handed out is the stored value
			// plus one and every call consumes a number even if the caller discards it. With
			// NextServeGroupNumber at 3, two calls return 4 and 5 and leave it at 5.
			return ++orderBuilder.NextServeGroupNumber;
		}

		/// <summary>
		/// Получить неудаленные блюда, требующие ввода кода марки товара
		/// </summary>
		public static IEnumerable<IProductOrderItemBuilder> GetNotDeletedProductsWithoutCommodityMark(this IBaseOrderBuilder order)
		{
			return order.GetNotDeletedProductsWithoutCommodityMark(_ => true);
		}

		/// <summary>
		/// Получить неудаленные блюда, требующие ввода кода марки товара в заданном гостевом счете
		/// </summary>
		public static IEnumerable<IProductOrderItemBuilder> GetNotDeletedProductsWithoutCommodityMark(
			this IBaseOrderBuilder order, Guid guestId)
		{
			// Throws when the guest is not in the order instead of returning an empty result.
			if(order.Guests.All(g => g.Id != guestId))
				throw new ArgumentException($"Guest {guestId} was not found in order {order.Id}");

			return order.GetNotDeletedProductsWithoutCommodityMark(ord => ord.GuestId == guestId);
		}


		/// <summary>
		/// Получить неудаленные блюда, требующие ввода кода марки товара
		/// </summary>
		private static IEnumerable<IProductOrderItemBuilder> GetNotDeletedProductsWithoutCommodityMark(
			this IBaseOrderBuilder order, Func<IProductOrderItemBuilder, bool> filter)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			foreach(var product in order.Items.WhereNotDeleted().OfType<IProductOrderItemBuilder>().Where(filter))
			{
				var notDeletedProductModifiers = product.GetNotDeletedProductModifiersWithoutCommodityMark();
				// A product is returned when it can take a mark but has none, or when any of its
				// non-deleted modifiers lacks a mark.
				if(product.CanSetMarkButIsNotMarked() || notDeletedProductModifiers.Any())
				{
					yield return product;
				}
			}
		}

		/// <summary>
		/// Takes the longest time among the item and its modifiers that are not cooked with the
		/// main dish. When the item has its own required time, modifier times are read directly and
		/// every such modifier must carry a value; otherwise times come from the dish or, for a
		/// compound item, from one or both component dishes for the cooking place type.
		/// </summary>
		private static TimeSpan GetCookingRequiredTime(ICookingOrderItem orderItem, bool isTimePeak)
		{
			var modifiers = orderItem.WithIncludedChildren()
				.OfType<IChoiceBindingEntry>()
				.Where(modifier => !modifier.GetCookWithMainDish());

			if(orderItem.CookingRequiredTime != null)
			{
				return modifiers.Select(modifier => modifier.CookingRequiredTime.Value).ContinueWith(orderItem.CookingRequiredTime.Value).Max();
			}

			var cookingTimes = modifiers.Select(modifier => modifier.GetCookingRequiredTime(isTimePeak));
			if(orderItem is IProductOrderItem productOrderItem)
			{
				cookingTimes = cookingTimes.ContinueWith(productOrderItem.GetCookingRequiredTime(isTimePeak));
			}
			else
			{
				// Any cooking item that is not a product is taken to be compound; a different type
				// throws InvalidCastException here.
				var compoundItem = (ICompoundOrderItem)orderItem;
				cookingTimes = cookingTimes.ContinueWith(
					CookingTimeHelper.GetCookingRequiredTime(isTimePeak, compoundItem.PrimaryComponent.Dish, compoundItem.CookingPlaceType));
				if(compoundItem.SecondaryComponent != null)
				{
					cookingTimes = cookingTimes.ContinueWith(
						CookingTimeHelper.GetCookingRequiredTime(isTimePeak, compoundItem.SecondaryComponent.Dish, compoundItem.CookingPlaceType));
				}
			}

			return cookingTimes.Max();
		}

		/// <summary>
		/// Hands out serve group numbers lazily per key: the first item with a given key takes the
		/// next number from the builder, and later items with an equal key get the same cached
		/// number. Numbers are consumed only for keys that are actually asked for, in the order
		/// they are first asked.
		/// </summary>
		private sealed class ServeGroupNumbers<T> : IServeGroupNumbers
		{
			private readonly Func<ICookingOrderItem, T> keySelector;
			private readonly Cache<T, int> serveGroupNumbersByCourse;

			public ServeGroupNumbers(IBaseOrderBuilder orderBuilder, Func<ICookingOrderItem, T> keySelector)
			{
				this.keySelector = keySelector;
				serveGroupNumbersByCourse = new Cache<T, int>(_ => orderBuilder.GetNextServeGroupNumber());
			}

			public int this[ICookingOrderItem orderItem]
			{
				get { return serveGroupNumbersByCourse[keySelector(orderItem)]; }
			}
		}

		private static IServeGroupNumbers CreateServeGroupNumbers<T>(this IBaseOrderBuilder orderBuilder, Func<ICookingOrderItem, T> keySelector)
		{
			return new ServeGroupNumbers<T>(orderBuilder, keySelector);
		}

		/// <returns>Возвращает линейный вид состава заказа.</returns>
		public static string GetLinearStringView(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			var stringViewBuilder = ProductListStringViewBuilder.CreateLinear();

			var orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);
			ServiceFactory.Instance.Orders.GetIncludedItems(order).BuildStringView(order.Guests, orderPrices, stringViewBuilder);

			return stringViewBuilder.GetResult();
		}

		/// <returns>Возвращает иерархический вид состава заказа.</returns>
		public static string GetHierarchicalStringView(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			var stringViewBuilder = ProductListStringViewBuilder.CreateHierarchical();

			var orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order);
			ServiceFactory.Instance.Orders.GetIncludedItems(order).BuildStringView(order.Guests, orderPrices, stringViewBuilder);

			return stringViewBuilder.GetResult();
		}

		/// <summary>
		/// Возвращает выбранную в заказе категорию цен, если она назначена, иначе <c>null</c>.
		/// </summary> 
		public static IClientPriceCategory GetCustomPriceCategory(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.AppliedPriceCategory?.PriceCategory;
		}

		/// <summary>
		/// Возвращает выбранную в заказе категорию цен, принимая для случая, когда заказ выполнен по
		/// умолчанию, - ту, что выбрана в заказе по умолчанию.
		/// </summary> 
		public static IClientPriceCategory GetPriceCategory(this IBaseOrder order) =>
			order.GetCustomPriceCategory() ?? order.DefaultPriceCategory;


		/// <summary>
		/// Возвращает публично доступные данные заказа.
		/// </summary>
		public static Dictionary<string, string> GetPublicExternalData(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			// Only public entries are exposed; duplicate keys cannot occur because the source is
			// already keyed.
			return order.ExternalData.Where(i => i.Value.IsPublic).ToDictionary(i => i.Key, i => i.Value.Data);
		}

		/// <summary>
		/// Заполнить автоматические платежи (платежи для компенсации обмеров при продаже на развес)
		/// </summary>
		public static bool? AddAutomaticPayments(this IBaseOrderBuilder orderBuilder)
		{
			if(orderBuilder == null)
				throw new ArgumentNullException(nameof(orderBuilder));

			// Earlier automatic non-prepay payments are dropped first so repeated calls do not
			// stack them; automatic prepayments are kept.
			orderBuilder.Payments.RemoveAll(i => !i.Prepay && i.IsAutomatic);

			var orderPrices = ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(orderBuilder);
			var discounts = ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(orderBuilder, orderPrices).ToList();
			var taxes = ServiceFactory.Instance.PriceList.CalculateOrGetFixedTaxInfos(orderBuilder, orderPrices, discounts);

			//Расчет обмеров по товарам с импортными марками без учета скидок 
			var overuseSum = orderBuilder.Items.WithIncludedChildren()
				.Where(entry => entry.Dish.IsForPurchase)
				.Sum(entry => orderPrices[entry].Cost
					+ ServiceFactory.Instance.Orders.GetExcludedTaxSumForOrderEntryIncludingDiscount(entry, orderBuilder, orderPrices, taxes, true)
				);
			// Null means there is nothing to compensate, as opposed to false, which means no
			// enabled cash payment type was found after the old automatic payments were already
			// removed.
			if(overuseSum == decimal.Zero)
				return null;

			var sum = ServiceFactory.Instance.Orders.GetResultSum(orderBuilder);
			// The overuse sum is normally negative. The refund is the smaller of its magnitude and
			// what the order total exceeds it by. Example: overuse -30 with total 20 gives min(30,
			// 50) = 30; with total -50 gives min(30, -20), which is not positive and adds no
			// refund.
			var overuseRefundSum = Math.Min(-overuseSum, sum - overuseSum);

			var foundCashPaymentType = ServiceFactory.Instance.ServerEntities
				.GetAllNotDeleted<IPaymentType>()
				.OfType<ICashPaymentType>()
				.FirstOrDefault(t => ServiceFactory.Instance.Payment.IsEnabled(t));
			if(foundCashPaymentType == null)
				return false;

			//Добавление возврата обмеров если сумма заказа меньше суммы обмеров
			if(overuseRefundSum > 0)
			{
				var refundPayment = foundCashPaymentType.GetPaymentItem();
				refundPayment.Sum = overuseRefundSum;
				refundPayment.IsAutomatic = true;
				orderBuilder.Payments.Add(refundPayment);
			}

			// The overuse payment always carries the overuse sum itself, added after any refund.
			var overusePayment = foundCashPaymentType.GetPaymentItem();
			overusePayment.Sum = overuseSum;
			overusePayment.IsAutomatic = true;
			orderBuilder.Payments.Add(overusePayment);

			return true;
		}

		public static void UpdateDiscountsApplicableEntries(this IBaseOrderBuilder order)
		{
			// Сопоставление старых и новых позиций
			foreach(var orderEntry in order.Items.OfType<IProductOrderItemBuilder>().Where(i => i.CopiedFromItemId != Guid.Empty))
			{
				// Применяем скидку на сопоставленные позиции, если в скидке есть старые позиции.
				order.Discounts.Items.OfType<ISimpleDiscountItem>()
					.Where(discountItem => discountItem.ApplicableEntryIds != null && discountItem.ApplicableEntryIds.ContainsKey(orderEntry.CopiedFromItemId) && !discountItem.ApplicableEntryIds.ContainsKey(orderEntry.Id))
					.ToList()
					.ForEach(discountItem => ServiceFactory.Instance.Discounts.UpdateApplicableEntries(order, discountItem,
						discountItem.ApplicableEntryIds
							.Where(id => id.Key != orderEntry.CopiedFromItemId)
							.ContinueWith(new KeyValuePair<Guid, decimal>(orderEntry.Id, discountItem.ApplicableEntryIds[orderEntry.CopiedFromItemId]))
					));
			}
		}

		/// <summary>
		/// Получить начатую услугу почасовой оплаты
		/// </summary>
		/// <param name="order">Заказ</param>
		/// <returns>Начатая услуга почасовой оплаты</returns>
		public static ITimePayServiceOrderItemBuilder TryGetStartedTimePayService(this IBaseOrderBuilder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return ServiceFactory.Instance.Orders.TryGetStartedTimePayService(order);
		}

		/// <summary>
		/// Тип обслуживания заказа.
		/// </summary> 
		public static OrderServiceTypes GetOrderServiceType(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.OrderType?.OrderServiceType ?? OrderServiceTypes.Common;
		}

		/// <summary>
		/// Возвращает список платежей, относящихся к расчёту заказа
		/// </summary>
		public static IEnumerable<IPaymentItem> GetPaymentItems(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.Payments.Where(p => !p.Prepay);
		}

		/// <summary>
		/// Возвращает список платежей, относящихся к расчёту заказа и не фискализированных извне
		/// </summary>
		public static IReadOnlyCollection<IPaymentItem> GetNonFiscalizedExternallyPaymentItems(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.GetPaymentItems().Where(p => !p.IsFiscalizedExternally).ToList();
		}

		/// <summary>
		/// Возвращает список платежей с признаком "Предоплата"
		/// </summary>
		public static IEnumerable<IPaymentItem> GetPrepayItems(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.Payments.Where(p => p.Prepay);
		}

		/// <summary>
		/// Получить список типов чаевых, доступных для этого заказа с учетом компатибилити апи
		/// </summary>
		public static IReadOnlyList<IDonationType> GetAvailableDonationTypes(this IBaseOrder order, bool compatibleWithApi = false)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));
			var currentDepartmentId = ServiceFactory.Instance.Config.CorporatedProps.DepartmentId;
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IDonationType>(
					donationType =>
						donationType.CanApplyFor(order.GetOrderServiceType())
						&& (donationType.DepartmentIds == null || donationType.DepartmentIds.Contains(currentDepartmentId))
						&& donationType.GetAssociatedPaymentTypes(compatibleWithApi).Any(paymentType => paymentType.IsDonationAllowed));
		}

		/// <summary>
		/// Получить все активные типы коммиссий агрегаторов с типом заказа, соответстующим данному заказу
		/// </summary>
		public static IReadOnlyList<IAggregatorCommissionType> GetAvailableAggregatorCommissionTypes(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));
			var currentDepartmentId = ServiceFactory.Instance.Config.CorporatedProps.DepartmentId;
			var currentOrderType = order.OrderType;
			return ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IAggregatorCommissionType>(
					aggregatorCommisionType =>
						(aggregatorCommisionType.DepartmentIds == null || aggregatorCommisionType.DepartmentIds.Contains(currentDepartmentId))
						&& (aggregatorCommisionType.Active && currentOrderType != null && currentOrderType.Id == aggregatorCommisionType.OrderType.Id));
		}

		/// <summary>
		/// Группировка платежей по кассе для передачи в ККМ
		/// </summary>
		public static IDictionary<ICashRegister, List<IPaymentItem>> GetPrepayDictionary(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			// Prepayments go one list per cash register so each register receives only its own
			// items.
			return order.GetPrepayItems()
				.GroupBy(p => p.CashRegister)
				.ToDictionary(p => p.Key, p => p.ToList());
		}

		/// <summary>
		/// Группировка чаевых по кассе для передачи в ККМ
		/// </summary>
		public static IDictionary<ICashRegister, List<IPaymentItem>> GetDonationDictionary(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.Donations
				.GroupBy(p => p.CashRegister)
				.ToDictionary(p => p.Key, p => p.ToList());
		}

		/// <returns>Возвращает <c>true</c>, если заказ является заказом услуги платежной системы.</returns>
		public static bool IsPaymentSystemServiceOrder(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			return order.Items.OfType<IServiceOrderItem>().Any();
		}

		/// <returns>Проверяет, включены ли налоги в заказ</returns>
		public static bool IsTaxIncluded(this IBaseOrder order, OrderTaxTypeIncluded checkTax)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			// When the order has no entries the configured default decides; otherwise one entry
			// with tax included is enough.
			return (order.Items.WithIncludedChildren().Select(x => x.IsTaxIncluded(order, checkTax)).DefaultIfEmpty(ServiceFactory.Instance.Config.IncludeNdsInDishPrice)).Any(isTaxIncluded => isTaxIncluded);
		}

		/// <returns>Есть ли в заказе параметры для печати чека с расширенными параметрами НДС</returns>
		public static bool HasVatInvoiceParameters(this IBaseOrder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));
			return order.VatInvoiceParameters != null || order.DetailedVatInvoiceParameters != null;
		}

		/// <summary>
		/// Проверяет, находится ли заказ в одном из статусов.
		/// </summary>
		/// <param name="order"></param>
		/// <param name="includeDeleted">Включать ли удаленные заказы как валидные.</param>
		public static bool IsOrderStatusValid(this IBaseOrder order, bool includeDeleted = false)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));
			switch(order.Status)
			{
				case OrderStatus.NEW:
				case OrderStatus.BILL:
				case OrderStatus.CLOSED:
					return true;
				case OrderStatus.CLOSING:
				case OrderStatus.STORNING:
					return false;
				case OrderStatus.DELETED:
					// A deleted order counts as valid when deletions are allowed or when it is a
					// delivery whose delivery was cancelled. Closing and storning orders are never
					// valid, and unknown statuses throw.
					return includeDeleted || (order as IDeliveryOrder)?.Delivery.Status == DeliveryStatus.Cancelled;
				default:
					throw new UnsupportedEnumValueException<OrderStatus>(order.Status);
			}
		}

		/// <summary>
		/// Получить все не удалённые позиции заказа, содержащие в себе заданный код марки товара.
		/// </summary>
		public static IEnumerable<IRootOrderItem> GetNotDeletedProductsWithCommodityMark(this IBaseOrder order, string mark)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			foreach(var item in order.Items.WhereNotDeleted())
			{
				switch (item)
				{
					case IProductOrderItem productItem:
						if(productItem.CommodityMark?.MarkBarcode == mark)
							yield return productItem;
						break;
					case ICompoundOrderItem compoundItem:
						// For a compound item only the primary component's mark is compared.
						if(compoundItem.PrimaryComponent.CommodityMark?.MarkBarcode == mark)
							yield return compoundItem;
						break;
					case ITimePayServiceOrderItem timePayOrderItem:
						if(timePayOrderItem.CommodityMark?.MarkBarcode == mark)
							yield return timePayOrderItem;
						break;
					default:
						throw new ArgumentOutOfRangeException(nameof(item), item.GetType(), $"Item of this type is not supported");
				}
			}
		}

		/// <summary>
		/// Проверяет, можно ли увеличить кол-во продукта с указанным кодом марки на заданное кол-во или мы приближаемся или уже превысили общее кол-во товаров по количеству (например, 1(кг), если большего кол-ва не пришло из ФСМ) 
		/// <param name="order">Заказ</param>
		/// <param name="increaseAmount">Насколько мы хотим увеличить кол-во товара с данным кодом марки</param>
		/// <param name="mark">Код марки, в которой содержится шк товара</param>
		/// <param name="container">Контейнер марок, где мы проверяем код марки</param>
		/// <param name="newValueCount">Общее кол-во товара после увеличения на цело-дробном учете</param>
		/// </summary>
		/// <returns></returns>
		public static bool CanIncreaseProductAmountByBarcodeLimit(this IBaseOrder order, decimal increaseAmount, string mark, IContainer container, out decimal newValueCount)
		{
			// Sums fractional amounts of entries whose codes contain the mark, with entries
			// without a mark counting as 0; the increase is allowed while the total stays within
			// the container amount. Example: 0.4 present plus 0.5 against a container of 1 gives
			// 0.9 and true.
			var currentAmount = order.GetNotDeletedProductsWithMarkCode(mark)
				.OfType<IDishOrderEntry>()
				.Sum(dishOrderEntry => (decimal)(dishOrderEntry.CommodityMark?.FractionalAmount ?? 0));

			newValueCount = increaseAmount + currentAmount;

			return newValueCount <= container.Amount;
		}
		
		/// <summary>
		/// Gets commodity mark, by marker from order.
		/// </summary>
		/// <param name="baseOrder"> Заказ. </param>
		/// <param name="markBarcode"> Код марки товара. </param>
		/// <returns></returns>
		public static IDishOrderEntry FindFirstExistingMark(this IBaseOrder baseOrder, string markBarcode, Guid exceptProductId = default) 
		{
			// Root items are searched before modifiers, so a product holding the mark wins over a
			// modifier holding it.
			foreach(var extractedMark in baseOrder.GetNotDeletedProductsWithCommodityMark(markBarcode)
				.Where(item => item.Id != exceptProductId))
			{
				if(extractedMark is IDishOrderEntry dishOrderEntry)
					return dishOrderEntry;
			}
			
			return baseOrder.GetNotDeletedModifiersWithCommodityMark(markBarcode)
				.FirstOrDefault(item => item.Id != exceptProductId);
		}

		/// <summary>
		/// Получить все не удалённые позиции заказа, содержащие в себе заданный код марки товара.
		/// </summary>
		public static IEnumerable<IRootOrderItem> GetNotDeletedProductsWithMarkCode(this IBaseOrder order, string mark)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			foreach(var item in order.Items.WhereNotDeleted())
			{
				switch(item)
				{
					case IProductOrderItem productItem:
						if(productItem.GetAllCodes().Contains(mark))
							yield return productItem;
						break;
					case ICompoundOrderItem compoundItem:
						if(compoundItem.PrimaryComponent.GetAllCodes().Contains(mark))
							yield return compoundItem;
						break;
					case ITimePayServiceOrderItem timePayOrderItem:
						if(timePayOrderItem.GetAllCodes().Contains(mark))
							yield return timePayOrderItem;
						break;
					default:
						throw new ArgumentOutOfRangeException(nameof(item), item.GetType(), $"Item of this type is not supported");
				}
			}
		}

		/// <summary>
		/// Возвращает, количество потенциальных КМ, для блюда
		/// </summary>
		/// <param name="dish"></param>
		/// <returns></returns>
		private static int GetPotentialCodesCount(this IDishOrderEntry dish)
		{
			if(!dish.Dish.CanSetMark())
				return 0;
			// Sold by balance, the dish needs one code whatever its amount; otherwise one code per
			// whole unit, with the fraction truncated, so an amount of 2.7 gives 2.
			return dish.Dish.UseBalanceForSell ? 1 : (int)dish.Amount;
		}
		
		/// <summary>
		/// Возвращает количество КМ 
		/// </summary>
		/// <param name="order"> Заказ. </param>
		/// <returns> Количество КМ </returns>
		public static int CountPotentialOrExistNotDeletedCodes(this IBaseOrder order, IEnumerable<IRootOrderItem> itemsToCount = null)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			itemsToCount = itemsToCount ?? order.Items;
			return itemsToCount.WhereNotDeleted()
				.Sum(item =>
				{
					switch (item)
					{
						case IProductOrderItem productOrderItem:
							return productOrderItem.GetPotentialCodesCount() +
							       productOrderItem.ChoiceBindingEntries.Where(entry => !entry.IsDeleted()).Sum(m => m.GetPotentialCodesCount());
						
						case ICompoundOrderItem compoundItem:
							return compoundItem.PrimaryComponent.GetComponentCodesCount() +
							       (compoundItem.SecondaryComponent != null ? compoundItem.SecondaryComponent.GetComponentCodesCount() : 0);
						
						case ITimePayServiceOrderItem timePayOrderItem:
							return timePayOrderItem.GetPotentialCodesCount();

						default:
							throw new ArgumentOutOfRangeException(nameof(item), item.GetType(), $"Item of this type is not supported");
					}
				});
		}

		private static int GetComponentCodesCount(this ICompoundItemComponent component)
		{
			return component.GetPotentialCodesCount() + component.Modifiers.Where(entry => !entry.IsDeleted()).Sum(m => m.GetPotentialCodesCount());
		}

		/// <summary>
		/// Получить все не удалённые модификаторы с указанным кодом марки товара
		/// </summary>
		public static IEnumerable<IChoiceBindingEntry> GetNotDeletedModifiersWithMarkCode(this IBaseOrder order, string mark)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			if(mark == null)
				throw new ArgumentNullException(nameof(mark));

			foreach(var item in order.Items.WhereNotDeleted())
			{
				switch(item)
				{
					case IProductOrderItem productItem:
						foreach(var modifier in productItem.ChoiceBindingEntries.Where(c => !c.IsDeleted() && c.GetAllCodes().Contains(mark)))
						{
							yield return modifier;
						}
						break;
					case ICompoundOrderItem compoundItem:
						foreach(var modifier in compoundItem.PrimaryComponent.Modifiers.Where(c => !c.IsDeleted() && c.GetAllCodes().Contains(mark)))
						{
							yield return modifier;
						}

						// Within the switch, continue moves to the next item, the same as break
						// here.
						if(compoundItem.SecondaryComponent is null)
							continue;
						foreach(var modifier in compoundItem.SecondaryComponent.Modifiers.Where(c => !c.IsDeleted() && c.GetAllCodes().Contains(mark)))
						{
							yield return modifier;
						}
						break;
					case ITimePayServiceOrderItem _:
						continue;
					default:
						throw new ArgumentOutOfRangeException(nameof(item), item.GetType(), $"Item of this type is not supported");
				}
			}
		}

		private static IEnumerable<string> GetAllCodes(this IDishOrderEntry dish)
		{
			// Null inner lists and empty codes are skipped; a dish without codes yields an empty
			// sequence.
			return dish.Codes?
				.Where(innerList => innerList != null)
				.SelectMany(innerList => innerList)
				.Select(code => code.Code.Value)
				.Where(mark => !string.IsNullOrEmpty(mark))
				?? Enumerable.Empty<string>();
		}
		
		/// <summary>
		/// Получить все не удалённые модификаторы с указанным кодом марки товара
		/// </summary>
		public static IEnumerable<IChoiceBindingEntry> GetNotDeletedModifiersWithCommodityMark(this IBaseOrder order, string mark)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			if(mark == null)
				throw new ArgumentNullException(nameof(mark));

			foreach(var item in order.Items.WhereNotDeleted())
			{
				switch(item)
				{
					case IProductOrderItem productItem:
						// The Any check skips products with no matching modifier; the loop below
						// then yields the same set.
						if(!productItem.ChoiceBindingEntries.Any(c => !c.IsDeleted() && c.CommodityMark?.MarkBarcode == mark))
							continue;

						foreach(var modifier in productItem.ChoiceBindingEntries.Where(c => !c.IsDeleted() && c.CommodityMark?.MarkBarcode == mark))
						{
							yield return modifier;
						}
						break;
					case ICompoundOrderItem compoundItem:
						if(compoundItem.PrimaryComponent.Modifiers.Any(c => !c.IsDeleted() && c.CommodityMark?.MarkBarcode == mark))
						{
							foreach(var modifier in compoundItem.PrimaryComponent.Modifiers.Where(c => !c.IsDeleted() && c.CommodityMark?.MarkBarcode == mark))
							{
								yield return modifier;
							}
						}
						if(compoundItem.SecondaryComponent is null
						   || !compoundItem.SecondaryComponent.Modifiers.Any(c => !c.IsDeleted() && c.CommodityMark?.MarkBarcode == mark))
							continue;

						foreach(var modifier in compoundItem.SecondaryComponent.Modifiers.Where(c => !c.IsDeleted() && c.CommodityMark?.MarkBarcode == mark))
						{
							yield return modifier;
						}
						break;
					case ITimePayServiceOrderItem _:
						continue;
					default:
						throw new ArgumentOutOfRangeException(nameof(item), item.GetType(), $"Item of this type is not supported");
				}
			}
		}

		public static string TryGetBoundCustomerName(this IBaseOrder order)
		{
			// Only the first bound customer is looked up; an unknown id gives null.
			return order.CustomerIds.Count <= 0
				? null
				: ServiceFactory.Instance.CommonEntities.TryGet<ICustomerEntity>(order.CustomerIds.First())?.Name;
		}

		/// <summary>
		/// Очищает список гостей на которых распространяется скидка или надбавка
		/// <para/>после этого заказ пересчитывается
		/// </summary>
		/// <param name="order"> Заказ. </param>
		/// <param name="token"> Маркер блокировки. </param>
		public static void ClearGuestDiscountsIfNeedAndSave(this IBaseOrderBuilder order, ILockedObjectsToken token)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));
			if(token == null)
				throw new ArgumentNullException(nameof(token));
			// Saves only when something was cleared, so an unchanged order is not written.
			if(order.ClearGuestDiscountsIfNeed())
				order.ToBaseOrder().Save(token);
		}

		/// <summary>
		/// Очищает список гостей на которых распространяется скидка или спецпредложение
		/// <para/>после этого заказ пересчитывается
		/// </summary>
		/// <param name="order"> Заказ. </param>
		public static bool ClearGuestDiscountsIfNeed(this IBaseOrderBuilder order)
		{
			if(order == null)
				throw new ArgumentNullException(nameof(order));

			if(!order.NeedClearGuestDiscounts())
				return false;

			ServiceFactory.Instance.Discounts.RemoveApplicableGuests(order, order.GetGuestIdsWithoutPrepays());
			return true;
		}

		/// <summary>
		/// Возвращает список всех гостей, которые не имеют предоплат.
		/// </summary>
		private static IReadOnlyCollection<Guid> GetGuestIdsWithoutPrepays(this IBaseOrder order)
		{
			// Payments without a guest are dropped by OfType, so an unassigned prepayment protects
			// no guest.
			var prepayGuestIds = order.GetPrepayItems().Select(i => i.GuestId).OfType<Guid>().ToHashSetImplicit(GuidComparer.Default);
			return order.Guests.Select(i => i.Id).Except(prepayGuestIds).ToList();
		}

		public static IEnumerable<IBaseOrder> GetGroupedOrders(this IBaseOrder order)
		{
			// Orders of one group share the group order id, and an ungrouped order is keyed by its
			// own id. Only open, billed or closed orders that are not storned and have items
			// count. When none qualify the order itself is returned, so callers always get at
			// least one order.
			var orders = ServiceFactory.Instance.FrontEntities.GetAll<IBaseOrderEntity>().Where(o =>
				(o.GroupOrderInfo?.OrderId ?? o.Id) == (order.GroupOrderInfo?.OrderId ?? order.Id)
				&& o.Status.In(OrderStatus.NEW, OrderStatus.BILL, OrderStatus.CLOSED)
				&& !o.IsStorned()
				&& o.Items.Count > 0
			).ToList();
			return orders.Any()
				? orders
                : new List<IBaseOrder> { order };
		}

		/// <summary>
		/// Вычисляет количество гостей, зарегистрированных в группе заказов
		/// </summary>
		/// <param name="order"> Заказ. </param>
		/// <returns> Количество гостей </returns>
		public static int GetMaxGuestsCountInGroup(this IBaseOrder order)
		{
			// A delivery uses its own guest count and never looks at the group.
			if(order is IDeliveryOrder)
				return order.InitialGuestsAmount;

			var orders = order.GetGroupedOrders().ToList();
			var groupGuests = orders.Max(o => o.InitialGuestsAmount);
			if(order.ChildOrderInfo == null)
				return groupGuests;
			// Вычисляем кол-во гостей в дочерних счетах
			int childGuests = orders
				.Where(o => o.ChildOrderInfo != null)
				.GroupBy(o => o.ChildOrderInfo)
				.Max(g => g.Sum(o => o.InitialGuestsAmount));
			return Math.Max(groupGuests, childGuests);
		}

		/// <summary>
		/// Представить заказ в виде строки для логов: #Number (Id)
		/// </summary>
		public static string ToLogString(this IBaseOrder order)
		{
			return $"#{order.Number} ({order.Id})";
		}

		/// <summary>
		/// Представить перечень заказов в виде строки для логов
		/// </summary>
		public static string ToLogString(this IEnumerable<IBaseOrder> orders)
		{
			return string.Join(", ", orders.Select(x => x.ToLogString()));
		}

		/// <summary>
		/// Представить заказ в виде строки для логов: #Number (Id) PaymentSplitMode:PaymentSplitMode
		/// Актуально для заказов, в которых был изменён режим разделения счёта. 
		/// В некоторых случаях это может привести к тому, что несколько заказов получат одинаковый порядковый номер.
		/// </summary>
		public static string ToLogStringWithPaymentSplitMode(this IBaseOrder order)
		{
			// The split mode is appended so log lines stay distinguishable when different orders
			// end up with the same number.
			return $"{order.ToLogString()}{order.PaymentSplitMode.ToLogStringOrEmpty("order.PaymentSplitMode")}";
		}

		/// <summary>
		/// Получить позиции заказа с конфликтующим ручным введением цены
		/// </summary>
		public static IReadOnlyCollection<IProductOrderItem> GetProductsWithOpenPriceConflict(this IBaseOrder order)
		{
			return order.Items.OfType<IProductOrderItem>().Where(p => p.IsHasOpenPriceConflict()).ToArray();
		}

		public static bool HasFailedPayments(this IBaseOrder order)
		{
			// Отдельно проверим ситуацию, когда пользователь НЕ дожидался возврата, нажимал крестик или Вернуться/Повторить
			if(order.Payments.Any(p => p.Status == PaymentItemStatus.Failed))
				return true;
			
			// Если процесс провала операции возобновляется при запуске экрана расчета, то при его запуске
			// грязное состояние пропадает (очищается из рантайма), что вызывало предупреждение при закрытии,
			// т.к. payment.Status != Failed, это потенциально опасным для данных.
			return ServiceFactory.Instance.LongRunningOperationsHelper.GetAll(op =>
					op.OrderId == order.Id
					&& op.OperationType == OperationType.FullPayment
				).Any(operationSet =>
					operationSet.Operation?.Status == OperationStatus.InProgress
				 || (operationSet.Operation?.Status == OperationStatus.Completed
				     && !(operationSet.Response?.Result is { Success: true })));
		}
		
		/// <summary>
		/// Counts potential marking codes, not entered ones: a mark-capable entry adds one code
		/// when sold by balance, otherwise its amount truncated to int, plus each non-deleted
		/// mark-capable modifier. Reaching 128 or more counts as the limit, so an order with 127
		/// potential codes still passes.
		/// </summary>
		public static bool IsCodeLimitReached(this IBaseOrder order) // Проверка на ФСМ
			=> order.CountPotentialOrExistNotDeletedCodes() >= 128;
		
		/// <summary>
		/// An empty order is not purchases-only.
		/// </summary>
		public static bool IsPurchasesOnly(this IBaseOrder order)
			=> order.Items.Any() && order.Items.All(i => i.IsForPurchase());
		/// <summary>
		/// Возвращает строку статуса заказа или доставки в зависимости от типа заказа.
		/// </summary>
		public static string DeliveryOrOrderStatus(this IBaseOrder order)
		{
			switch (order)
			{
				case IDeliveryOrder deliveryOrder:
					return deliveryOrder.Delivery.Status.ConvertToString();
				case ICommonOrder _:
					return order.Status.ConvertToString();
				// Orders that are neither delivery nor common have no status text.
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Собрать данные для фискального документа
		/// </summary>
		/// <param name="order">Заказ</param>
		/// <param name="payment">Платеж</param>
		/// <returns>Информация для фискального документа</returns>
		public static ChequeAdditionalInfo GetChequeAdditionalInfo(this IBaseOrder order, IPaymentItem payment = null)
		{
			// A stored cheque info overrides every lookup below.
			if(order.ChequeAdditionalInfo != null)
				return order.ChequeAdditionalInfo;

			var serviceFactory = ServiceFactory.Instance;
			var printInfo = order.RestaurantSection.ChequeReceiveType == ChequeReceiveType.PRINT;

			if(payment == null)
			{
				// Without an explicit payment, the first payment with a credit counteragent is
				// used.
				payment = order.Payments.FirstOrDefault(p => p.CreditCounteragentId != Guid.Empty);
			}

			if(payment != null && payment.CreditCounteragentId != Guid.Empty)
			{
				var customer = serviceFactory.ServerEntities.Get<IUser>(payment.CreditCounteragentId);
				// The counteragent's contacts are used only when it has an email; otherwise the
				// order's first customer is used.
				if(!string.IsNullOrWhiteSpace(customer.Email))
					return new ChequeAdditionalInfo(printInfo, customer.CellPhone, customer.Email, null, null, false);
			}

			var firstCustomerOfOrderGroup = serviceFactory.Orders.GetOrderCustomers(order).FirstOrDefault();
			if(firstCustomerOfOrderGroup == null)
				return new ChequeAdditionalInfo(printInfo, null, order.RestaurantSection.ChequeReceiveDefaultEmail, null, null, false);

			// Main entries sort first; when the customer has no usable email the section's default
			// email is used.
			var mainEmail = firstCustomerOfOrderGroup.Emails.OrderByDescending(i => i.IsMain).FirstOrDefault()?.Value;
			if(string.IsNullOrWhiteSpace(mainEmail))
				mainEmail = order.RestaurantSection.ChequeReceiveDefaultEmail;

			return new ChequeAdditionalInfo(
				printInfo,
				firstCustomerOfOrderGroup.Phones.OrderByDescending(i => i.IsMain).FirstOrDefault()?.Number,
				mainEmail,
				null,
				null,
				false
			);
		}
	}
}
