/*
 * Collects the state of an order line billed by time on top of the root order-line fields and
 * produces an ITimePayServiceOrderItem from it. That state covers the rate schedule, service
 * product, time limit, cost, amount, price and tax overrides, codes and a list of rate-schedule
 * entry builders. The result is cached: each setter that changes a value, and each call to
 * Invalidate, clears the cache and forwards the invalidation to Parent. ToTimePayServiceOrderItem
 * or ToRootOrderItem rebuilds the item on the next call, and entry builders are converted to
 * entries only at that point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Brarovo.Framework.Attributes.JetBrains;

using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Data.Orders;

namespace Brarovo.CashServer.EntityBuilders.Orders {
	/// <summary>
	/// Билдер позиции заказа для услуги с оплатой за время.
	/// </summary>
	public sealed class TimePayServiceOrderItemBuilder : RootOrderItemBuilder, ITimePayServiceOrderItemBuilder {
		#region Поля

		/// <summary>
		/// Fixed for the builder's lifetime: RateSchedule and Dish have no setters, so changing
		/// either one means creating a new builder.
		/// </summary>
		private readonly RateSchedule rateSchedule;
		private readonly IProduct dish;
		private TimeSpan? timeLimit;
		private decimal cost;
		private decimal amount;
		private string dishCustomName;
		private decimal? fixedPrice;
		private decimal? confirmedResultSum;
		private VatData fixedVat;
		private bool? fixedIncludeNdsInDishPrice;
		private decimal? fixedVatSum;
		private decimal? fixedAllTaxesSum;
		private IOrderEntryLocalTax fixedLocalTaxes;
		private Guid itemSaleEventId;
		private IProductCategory category;
		private Guid? priceListDocumentId;
		private Guid releasedProductId;
		private ICommodityMarkInfo commodityMark;
		private decimal? predefinedPrice;
		private IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> codes;
		/// <summary>
		/// The list object itself never changes. Callers edit its contents through
		/// RateScheduleEntries, and each entry builder is turned into an entry with
		/// ToRateScheduleEntry when the item is built.
		/// </summary>
		private readonly IList<IRateScheduleEntryBuilder> rateScheduleEntries;
		/// <summary>
		/// Marked so that data-contract serialization leaves the cached result out.
		/// </summary>
		[IgnoreDataMember]
		private ITimePayServiceOrderItem timePayServiceOrderItem;

		#endregion

		#region Свойства

		/// <summary>
		/// Тарификация.
		/// </summary>
		public RateSchedule RateSchedule {
			get { return rateSchedule; }
		}

		/// <summary>
		/// Услуга.
		/// </summary>
		public IProduct Dish {
			get { return dish; }
		}

		/// <summary>
		/// Ограничение по времени.
		/// </summary>
		public TimeSpan? TimeLimit {
			get { return timeLimit; }
			set {
				// Nullable comparison is lifted: null == null is true, so assigning null when no
				// limit is set returns early, while null against any value counts as a change.
				if (timeLimit == value) {
					return;
				}
				timeLimit = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Стоимость.
		/// </summary>
		public decimal Cost {
			get { return cost; }
			set {
				// Decimal equality ignores scale: with a cost of 1.0, assigning 1.00 compares
				// equal and returns, so the cached item keeps 1.0.
				if (cost == value) {
					return;
				}
				cost = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Количество.
		/// </summary>
		public decimal Amount {
			get { return amount; }
			set {
				if (amount == value) {
					return;
				}
				amount = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Кастомное имя блюда.
		/// </summary>
		public string DishCustomName {
			get { return dishCustomName; }
			set {
				if (dishCustomName == value) {
					return;
				}
				dishCustomName = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Фиксированная цена блюда.
		/// </summary>
		public decimal? FixedPrice {
			get { return fixedPrice; }
			set {
				if (fixedPrice == value) {
					return;
				}
				fixedPrice = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Подтвержденный внешней лицензией продукта товарный чек.
		/// </summary>
		public decimal? ConfirmedResultSum {
			get { return confirmedResultSum; }
			set {
				if (confirmedResultSum == value) {
					return;
				}
				confirmedResultSum = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Фиксированная ставка НДС.
		/// </summary>
		public VatData FixedVat {
			get { return fixedVat; }
			set {
				if (fixedVat == value) {
					return;
				}
				fixedVat = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Фиксированная цена блюда с НДС.
		/// </summary>
		public bool? FixedIncludeNdsInDishPrice {
			get { return fixedIncludeNdsInDishPrice; }
			set {
				if (fixedIncludeNdsInDishPrice == value) {
					return;
				}
				fixedIncludeNdsInDishPrice = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Фиксированная сумма НДС.
		/// </summary>
		public decimal? FixedVatSum {
			get { return fixedVatSum; }
			set {
				if (fixedVatSum == value) {
					return;
				}
				fixedVatSum = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Фиксированная общая сумма налогов.
		/// </summary>
		public decimal? FixedAllTaxesSum {
			get { return fixedAllTaxesSum; }
			set {
				if (fixedAllTaxesSum == value) {
					return;
				}
				fixedAllTaxesSum = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Фиксированные местные налоги.
		/// </summary>
		public IOrderEntryLocalTax FixedLocalTaxes {
			get { return fixedLocalTaxes; }
			set {
				if (fixedLocalTaxes == value) {
					return;
				}
				fixedLocalTaxes = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Айди события привязанного к позиции заказа.
		/// </summary>
		public Guid ItemSaleEventId {
			get { return itemSaleEventId; }
			set {
				if (itemSaleEventId == value) {
					return;
				}
				itemSaleEventId = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Категория в которую фиксируется продажа по позиции заказа.
		/// </summary>
		public IProductCategory Category {
			get { return category; }
			set {
				if (category == value) {
					return;
				}
				category = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Айди документа с которым позиция заказа связана.
		/// </summary>
		/// <remarks>Используется при редактирование договорных цен.</remarks>
		public Guid? PriceListDocumentId {
			get { return priceListDocumentId; }
			set {
				if (priceListDocumentId == value) {
					return;
				}
				priceListDocumentId = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Айди товара из банкетного меню.
		/// </summary>
		public Guid ReleasedProductId {
			get { return releasedProductId; }
			set {
				if (releasedProductId == value) {
					return;
				}
				releasedProductId = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Зачелонированное ИС МП.
		/// </summary>
		public ICommodityMarkInfo CommodityMark {
			get { return commodityMark; }
			set {
				if (commodityMark == value) {
					return;
				}
				commodityMark = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Предопределённая внешним плагином цена.
		/// </summary>
		public decimal? PredefinedPrice {
			get { return predefinedPrice; }
			set {
				if (predefinedPrice == value) {
					return;
				}
				predefinedPrice = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Коды.
		/// </summary>
		public IReadOnlyList<IReadOnlyList<OrderItemIdentifierCode>> Codes {
			get { return codes; }
			set {
				if (codes == value) {
					return;
				}
				codes = value;
				Invalidate();
			}
		}

		/// <summary>
		/// The builder also implements the item interface, so it can stand in for an item. The cast
		/// needs the list object to also be an IReadOnlyList of something convertible to
		/// IRateScheduleEntry. Because IReadOnlyList&lt;T&gt; is covariant, a list of
		/// IRateScheduleEntryBuilder qualifies if that interface extends IRateScheduleEntry;
		/// otherwise the cast throws InvalidCastException.
		/// </summary>
		IReadOnlyList<IRateScheduleEntry> ITimePayServiceOrderItem.RateScheduleEntries {
			get {
				return (IReadOnlyList<IRateScheduleEntry>)RateScheduleEntries;
			}
		}

		/// <summary>
		/// Профиль стоимости услуги.
		/// </summary>
		public IList<IRateScheduleEntryBuilder> RateScheduleEntries {
			get { return rateScheduleEntries; }
		}

		#endregion

		#region Конструкторы

		/// <summary>
		/// Инициализует новый экземпляр <see cref="TimePayServiceOrderItemBuilder"/>.
		/// </summary>
		/// <param name="id">Айди.</param>
		/// <param name="rateSchedule">Тарифный план.</param>
		/// <param name="dish">Блюдо.</param>
		/// <exception cref="ArgumentNullException">Параметр <paramref name="rateSchedule"/> равен <c>null</c>.</exception>
		/// <exception cref="ArgumentNullException">Параметр <paramref name="dish"/> равен <c>null</c>.</exception>
		public TimePayServiceOrderItemBuilder(Guid id, RateSchedule rateSchedule, IProduct dish) : base(id) {
			// The base constructor has already stored the id; all other root fields stay at their
			// defaults here.
			if (rateSchedule == null) {
				throw new ArgumentNullException("rateSchedule");
			}
			if (dish == null) {
				throw new ArgumentNullException("dish");
			}

			this.rateSchedule = rateSchedule;
			this.dish = dish;

			// A new builder starts with an empty entries list, and this builder is passed to the
			// list.
			rateScheduleEntries = new NotifyChangesList<IRateScheduleEntryBuilder>(this, false);
		}

		/// <summary>
		/// Инициализует новый экземпляр <see cref="TimePayServiceOrderItemBuilder"/>.
		/// </summary>
		/// <param name="timePayServiceOrderItem">Позиция заказа для услуги с оплатой за время.</param>
		/// <exception cref="ArgumentNullException">Параметр <paramref name="timePayServiceOrderItem"/> равен <c>null</c>.</exception>
		public TimePayServiceOrderItemBuilder(ITimePayServiceOrderItem timePayServiceOrderItem)
			: base(timePayServiceOrderItem) {
			if (timePayServiceOrderItem == null) {
				throw new ArgumentNullException("timePayServiceOrderItem");
			}

			// A source that is not itself a builder becomes the ready result, so
			// ToTimePayServiceOrderItem returns that very object until the first change. A source
			// that is a builder leaves the cache empty, and the first call builds a new item.
			if (!(timePayServiceOrderItem is IEntityBuilder)) {
				this.timePayServiceOrderItem = timePayServiceOrderItem;
			}
			// Read-only fields can be assigned only in constructors, so rate schedule and dish are
			// copied here; the inherited Update does not touch them.
			rateSchedule = timePayServiceOrderItem.RateSchedule;
			timeLimit = timePayServiceOrderItem.TimeLimit;
			cost = timePayServiceOrderItem.Cost;

			amount = timePayServiceOrderItem.Amount;
			dish = timePayServiceOrderItem.Dish;
			dishCustomName = timePayServiceOrderItem.DishCustomName;
			fixedPrice = timePayServiceOrderItem.FixedPrice;
			confirmedResultSum = timePayServiceOrderItem.ConfirmedResultSum;
			fixedVat = timePayServiceOrderItem.FixedVat;
			fixedIncludeNdsInDishPrice = timePayServiceOrderItem.FixedIncludeNdsInDishPrice;
			fixedVatSum = timePayServiceOrderItem.FixedVatSum;
			fixedAllTaxesSum = timePayServiceOrderItem.FixedAllTaxesSum;
			fixedLocalTaxes = timePayServiceOrderItem.FixedLocalTaxes;
			itemSaleEventId = timePayServiceOrderItem.ItemSaleEventId;
			category = timePayServiceOrderItem.Category;
			priceListDocumentId = timePayServiceOrderItem.PriceListDocumentId;
			releasedProductId = timePayServiceOrderItem.ReleasedProductId;
			commodityMark = timePayServiceOrderItem.CommodityMark;
			predefinedPrice = timePayServiceOrderItem.PredefinedPrice;
			codes = timePayServiceOrderItem.Codes;
			// Each source entry is passed to the data factory together with this builder to obtain
			// an entry builder, and the resulting builders, not the source entries, fill the list.
			rateScheduleEntries = new NotifyChangesList<IRateScheduleEntryBuilder>(this, timePayServiceOrderItem.RateScheduleEntries.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)), false);
		}

		#endregion

		/// <summary>
		/// Инвалидировать данные.
		/// </summary>
		public override void Invalidate() {
			// The cache is cleared first, and then Parent.Invalidate lets the enclosing builder
			// hear of the change too.
			timePayServiceOrderItem = null;
			if (Parent != null) {
				Parent.Invalidate();
			}
		}

		/// <summary>
		/// Возвращает результат, сгенерированный билдером.
		/// </summary>
		public ITimePayServiceOrderItem ToTimePayServiceOrderItem() {
			// Lazily constructs the item from the root fields, the rate schedule, the entries
			// converted via ToRateScheduleEntry and the remaining fields. The type is named in
			// full because its Data.Orders namespace is not imported here. Example: after Cost
			// changes from 10 to 12, the cache is null, so this call builds a new item carrying
			// 12, and a second call returns that same instance.
			return timePayServiceOrderItem ?? (timePayServiceOrderItem = new Brarovo.CashServer.Data.Orders.TimePayServiceOrderItem(Id, GuestId, CookingPlace, AdditionalCookingPlaces, CookingPlaceType, PrintTime, Waiter, OrderRank, DeletionMethod,
			                                 RateSchedule, rateScheduleEntries.Select(i => i.ToRateScheduleEntry()), TimeLimit, Cost,
			                                          Amount, Dish, DishCustomName, FixedPrice, ConfirmedResultSum, FixedVat, FixedIncludeNdsInDishPrice, FixedVatSum, FixedAllTaxesSum, FixedLocalTaxes, ItemSaleEventId, Category,
			                                          PriceListDocumentId, ReleasedProductId, CommodityMark, PredefinedPrice, Codes));
		}

		/// <summary>
		/// Sealed, so the root-level accessor returns the same cached time-pay item as
		/// ToTimePayServiceOrderItem.
		/// </summary>
		public sealed override IRootOrderItem ToRootOrderItem() {
			return ToTimePayServiceOrderItem();
		}
	}
}
