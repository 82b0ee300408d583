/*
 * Represents one timed interval of a time-pay service order item as a WPF view model whose values
 * live in read-only dependency properties. The static constructor registers those properties and
 * builds a dependency tracker. The tracker mirrors state, print and cooking times, and start/stop
 * permissions from the parent time-pay item, computes this entry's discount text, and forces the
 * delete and amount-editing flags to false. Update pushes a fresh rate schedule entry into the
 * properties. Change callbacks on Amount, StartTime and ElapsedTime then either write the values
 * back into the entry or recompute the sale price. GetTooltipMessage composes price, price list
 * document name and discounts for display.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using JetBrains.Annotations;
using IxteMex.Common.Ui.DependencyTracking;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.ValueConverters;
using IxteMex.Model.Orders;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PriceList;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using IxteMex.Common.Ui;
using IxteMex.Common.Ui.MVCFramework.ModelInterfaces;
using IxteMex.Localization.Resources;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.ObjectPaths;
using Brarovo.Framework.Data;

namespace IxteMex.Model
{
	internal sealed class OrderItemTimePayServiceEntryModel : OrderItemModel, IOrderItemTimePayServiceEntryModel, IMessageTooltipDataModel
	{
		/// <summary>
		/// Dependency rules shared by every instance; built once in the static constructor and
		/// attached to each object by StartTracking in the instance constructor.
		/// </summary>
		private static readonly IDependenciesTrackerInheritanceWrapper<OrderItemTimePayServiceEntryModel> Tracker;

		private static readonly DependencyPropertyKey StatePropertyKey;
		public static readonly DependencyProperty StateProperty;

		private static readonly DependencyPropertyKey PrintTimePropertyKey;
		public static readonly DependencyProperty PrintTimeProperty;

		private static readonly DependencyPropertyKey CookingStartTimePropertyKey;
		public static readonly DependencyProperty CookingStartTimeProperty;

		private static readonly DependencyPropertyKey CookingFinishTimePropertyKey;
		public static readonly DependencyProperty CookingFinishTimeProperty;

		private static readonly DependencyPropertyKey AmountPropertyKey;
		public static readonly DependencyProperty AmountProperty;

		private static readonly DependencyPropertyKey PricePropertyKey;
		public static readonly DependencyProperty PriceProperty;

		private static readonly DependencyPropertyKey PriceListDocumentNamePropertyKey;
		public static readonly DependencyProperty PriceListDocumentNameProperty;

		private static readonly DependencyPropertyKey StartTimePropertyKey;
		public static readonly DependencyProperty StartTimeProperty;

		private static readonly DependencyPropertyKey ElapsedTimePropertyKey;
		public static readonly DependencyProperty ElapsedTimeProperty;

		private static readonly DependencyPropertyKey TimeToShowPropertyKey;
		public static readonly DependencyProperty TimeToShowProperty;

		private static readonly DependencyPropertyKey SelectivelyAppliedDiscountsPropertyKey;
		public static readonly DependencyProperty SelectivelyAppliedDiscountsProperty;

		[SuppressMessage("ReSharper", "PossibleNullReferenceException")]
		static OrderItemTimePayServiceEntryModel()
		{
			// Each property is registered read-only, so only code holding the private key can set
			// it; the public DependencyProperty is taken from that key for binding and GetValue.
			StatePropertyKey = DependencyPropertyHelper<OrderItemTimePayServiceEntryModel>
				.RegisterReadOnly(o => o.State);
			StateProperty = StatePropertyKey.DependencyProperty;

			PrintTimePropertyKey = DependencyPropertyHelper<OrderItemTimePayServiceEntryModel>
				.RegisterReadOnly(o => o.PrintTime);
			PrintTimeProperty = PrintTimePropertyKey.DependencyProperty;

			CookingStartTimePropertyKey = DependencyPropertyHelper<OrderItemTimePayServiceEntryModel>
				.RegisterReadOnly(o => o.CookingStartTime);
			CookingStartTimeProperty = CookingStartTimePropertyKey.DependencyProperty;

			CookingFinishTimePropertyKey = DependencyPropertyHelper<OrderItemTimePayServiceEntryModel>
				.RegisterReadOnly(o => o.CookingFinishTime);
			CookingFinishTimeProperty = CookingFinishTimePropertyKey.DependencyProperty;

			// The callback reruns UpdateSalePrice whenever Amount changes, so Price follows the
			// amount without a separate call.
			AmountPropertyKey = DependencyPropertyHelper<OrderItemTimePayServiceEntryModel>
				.RegisterReadOnly(o => o.Amount, 0.0M, AmountChanged_UpdateCache);
			AmountProperty = AmountPropertyKey.DependencyProperty;

			PricePropertyKey = DependencyPropertyHelper<OrderItemTimePayServiceEntryModel>
				.RegisterReadOnly(o => o.Price, 0.0M);
			PriceProperty = PricePropertyKey.DependencyProperty;

			PriceListDocumentNamePropertyKey = DependencyPropertyHelper<OrderItemTimePayServiceEntryModel>
				.RegisterReadOnly(o => o.PriceListDocumentName);
			PriceListDocumentNameProperty = PriceListDocumentNamePropertyKey.DependencyProperty;

			// The callback copies StartTime back into RateScheduleEntry when it changes;
			// ElapsedTime below is handled the same way.
			StartTimePropertyKey = DependencyPropertyHelper<OrderItemTimePayServiceEntryModel>
				.RegisterReadOnly(o => o.StartTime, null, StartTimeChanged_UpdateCache);
			StartTimeProperty = StartTimePropertyKey.DependencyProperty;

			ElapsedTimePropertyKey = DependencyPropertyHelper<OrderItemTimePayServiceEntryModel>
				.RegisterReadOnly(o => o.ElapsedTime, TimeSpan.Zero, ElapsedTimeChanged_UpdateCache);
			ElapsedTimeProperty = ElapsedTimePropertyKey.DependencyProperty;

			TimeToShowPropertyKey = DependencyPropertyHelper<OrderItemTimePayServiceEntryModel>
				.RegisterReadOnly(o => o.TimeToShow, TimeSpan.Zero);
			TimeToShowProperty = TimeToShowPropertyKey.DependencyProperty;

			SelectivelyAppliedDiscountsPropertyKey = DependencyPropertyHelper<OrderItemTimePayServiceEntryModel>
				.RegisterReadOnly(o => o.SelectivelyAppliedDiscounts);
			SelectivelyAppliedDiscountsProperty = SelectivelyAppliedDiscountsPropertyKey.DependencyProperty;

			// Path from this model to its parent item; combining it with a parent property makes
			// the tracker re-evaluate when that property changes on the parent.
			ObjectPath.LinearPath path = ObjectPath.Create<OrderItemTimePayServiceEntryModel>(
				o => o.ParentTimePayServiceItem);

			// The four overrides return false and never call the base evaluator, so a single
			// interval can never be deleted, have its amount edited, or be incremented or
			// decremented through these flags.
			Tracker = GetWrapperFor<OrderItemTimePayServiceEntryModel>()
				.OverrideDependency(CanDeletePropertyKey, (m, baseEvaluator) => false)
				.OverrideDependency(CanChangeAmountPropertyKey, (m, baseEvaluator) => false)
				.OverrideDependency(CanAddOnePropertyKey, (m, baseEvaluator) => false)
				.OverrideDependency(CanRemoveOnePropertyKey, (m, baseEvaluator) => false)
				.AddDependency(StatePropertyKey, o => o.ParentTimePayServiceItem.State, path.Combine(OrderItemWithChildrenModelBase.StateProperty))
				.AddDependency(PrintTimePropertyKey, o => o.ParentTimePayServiceItem.PrintTime, path.Combine(OrderItemWithChildrenModelBase.PrintTimeProperty))
				.AddDependency(CookingStartTimePropertyKey, o => o.ParentTimePayServiceItem.CookingStartTime, path.Combine(OrderItemWithChildrenModelBase.CookingStartTimeProperty))
				.AddDependency(CookingFinishTimePropertyKey, o => o.ParentTimePayServiceItem.CookingFinishTime, path.Combine(OrderItemWithChildrenModelBase.CookingFinishTimeProperty))
				.AddDependency(CanStartTimePayServicePropertyKey, o => o.ParentTimePayServiceItem.CanStartTimePayService, path.Combine(CanStartTimePayServiceProperty))
				.AddDependency(CanStopTimePayServicePropertyKey, o => o.ParentTimePayServiceItem.CanStopTimePayService, path.Combine(CanStopTimePayServiceProperty))
				.AddDependency(CanChangeTimePayServiceTimeLimitPropertyKey, o => o.ParentTimePayServiceItem.CanChangeTimePayServiceTimeLimit, path.Combine(CanChangeTimePayServiceTimeLimitProperty))
				.AddDependency(SelectivelyAppliedDiscountsPropertyKey, m => m.Order == null || m.BaseOrderEntry == null ? 
					null : SelectivelyAppliedDiscountsStringViewBuilder.CalculateFor(m.Order.Discounts, new IDishOrderEntry[] { m.BaseOrderEntry }), ObjectPath.CreatePath(OrderProperty).Combine<IOrderModel>(o => o.Discounts));
		}

		/// <summary>
		/// The parent and entry are stored before StartTracking because the tracker's expressions
		/// read ParentTimePayServiceItem and BaseOrderEntry as soon as tracking starts.
		/// </summary>
		internal OrderItemTimePayServiceEntryModel(IRateScheduleEntryBuilder rateScheduleEntry, IOrderItemTimePayServiceModel parent,
			IOrderModel order) : base(rateScheduleEntry.Id, order)
		{
			if (rateScheduleEntry == null)
				throw new ArgumentNullException(nameof(rateScheduleEntry));
			if (parent == null)
				throw new ArgumentNullException(nameof(parent));

			ParentTimePayServiceItem = parent;
			RateScheduleEntry = rateScheduleEntry;
			LocalizedName = BaseOrderEntry.GetEntryLocalizedName();
			StartTracking(Tracker);
		}

		public IOrderItemTimePayServiceModel ParentTimePayServiceItem { get; }

		public IRateScheduleEntryBuilder RateScheduleEntry { get; private set; }

		/// <summary>
		/// The same object as RateScheduleEntry, seen as a dish entry; replacing RateScheduleEntry
		/// in Update changes what this returns as well.
		/// </summary>
		public IDishOrderEntryBuilder BaseOrderEntry => RateScheduleEntry;

		public override string Name => BaseOrderEntry.GetEntryName();
		public ICommodityMarkInfo CommodityMark => null;
		public string Code => BaseOrderEntry.Dish.FastCode;

		public bool IsPrinted => ParentTimePayServiceItem.IsPrinted;

		public override bool IsTimePayService => true;

		public IOrderItemWithChildrenModelBase Parent => ParentTimePayServiceItem;

		/// <summary>
		/// An interval has no children; HasChildren reports false, so callers that check it first
		/// never reach this throw.
		/// </summary>
		public override IReadOnlyList<IOrderItemModel> Children =>
			throw new NotSupportedException();

		public override bool HasChildren => false;
		public override bool IncludeInLinearList => true;

		/// <summary>
		/// State and the three time properties have no setters; their values come only from the
		/// tracker copying them from the parent item.
		/// </summary>
		public OrderProductState State => (OrderProductState)GetValue(StateProperty);
		[CanBeNull]
		public DateTime? PrintTime => (DateTime?)GetValue(PrintTimeProperty);
		[CanBeNull]
		public DateTime? CookingStartTime => (DateTime?)GetValue(CookingStartTimeProperty);
		[CanBeNull]
		public DateTime? CookingFinishTime => (DateTime?)GetValue(CookingFinishTimeProperty);

		public decimal Amount
		{
			get => (decimal)GetValue(AmountProperty);
			private set => SetValue(AmountPropertyKey, value);
		}

		public decimal Price
		{
			get => (decimal)GetValue(PriceProperty);
			private set => SetValue(PricePropertyKey, value);
		}

		public string PriceListDocumentName
		{
			get => (string)GetValue(PriceListDocumentNameProperty);
			private set => SetValue(PriceListDocumentNamePropertyKey, value);
		}

		public DateTime? StartTime
		{
			get => (DateTime?)GetValue(StartTimeProperty);
			private set => SetValue(StartTimePropertyKey, value);
		}

		public TimeSpan ElapsedTime
		{
			get => (TimeSpan)GetValue(ElapsedTimeProperty);
			private set => SetValue(ElapsedTimePropertyKey, value);
		}

		public TimeSpan TimeToShow
		{
			get => (TimeSpan)GetValue(TimeToShowProperty);
			private set => SetValue(TimeToShowPropertyKey, value);
		}

		public string SelectivelyAppliedDiscounts => (string)GetValue(SelectivelyAppliedDiscountsProperty);


		/// <summary>
		/// Does nothing once disposed or while the order builder has no items. Uses the supplied
		/// prices or else the order's current ones, reads this entry's Cost, and sets the document
		/// name to null when the price list service finds no document for the entry's id.
		/// </summary>
		public override void UpdateSalePrice(IOrderPrices orderPrices = null)
		{
			if (IsDisposed)
				return;

			if (Order.Builder.Items.Count == 0)
				return;

			var prices = orderPrices ?? Order.OrderPrices;
			Price = prices[RateScheduleEntry].Cost;
			PriceListDocumentName = Services.PriceList.GetPriceListDocument(RateScheduleEntry.PriceListDocumentId)?.Name;
		}

		/// <summary>
		/// Applies only to delivery or banquet orders. It prices the parent's base item as if no
		/// predefined price existed and stores the resulting Price (not Cost) as the entry's
		/// predefined price.
		/// </summary>
		public override void UpdatePredefinedPriceIfNeed()
		{
			if (IsDisposed)
				return;

			var orderBuilder = Order.Builder;
			if (!orderBuilder.IsDeliveryOrBanquetOrder())
				return;

			var prices = Services
				.PriceList
				.CalculateOrderPricesIgnoringPredefinedPrice(Parent.BaseOrderItem.AsSequence(), orderBuilder);

			RateScheduleEntry.PredefinedPrice = prices[RateScheduleEntry].Price;
		}

		/// <summary>
		/// Возвращает цену в текущем прайс-листе за текущий элемент заказа с текущими скидками и надбавками без учета перезаписи цены в заказе-доставке.
		/// </summary>
		public decimal GetSalePriceIgnoringPredefinedPrice() =>
			Services
				.PriceList
				.CalculateOrderPricesIgnoringPredefinedPrice(Parent.BaseOrderItem.AsSequence(), Order.Builder)[RateScheduleEntry].Cost;

		/// <summary>
		/// The new entry must carry this model's Id. It is stored first, so the StartTime and
		/// ElapsedTime callbacks write into the new entry, and an Amount change recomputes the
		/// price against it. TimeToShow is the total elapsed time at now, and Deleted follows the
		/// parent.
		/// </summary>
		public void Update(IRateScheduleEntryBuilder rateScheduleEntry, DateTime now)
		{
			if (rateScheduleEntry == null)
				throw new ArgumentNullException(nameof(rateScheduleEntry));

			if (rateScheduleEntry.Id != Id)
				throw new ArgumentException("Wrong rateScheduleEntry", "rateScheduleEntry");

			RateScheduleEntry = rateScheduleEntry;
			StartTime = rateScheduleEntry.StartTime;
			ElapsedTime = rateScheduleEntry.ElapsedTime;
			Amount = rateScheduleEntry.Amount;
			TimeToShow = rateScheduleEntry.GetTotalElapsedTime(now);
			Deleted = ParentTimePayServiceItem.Deleted;
			LocalizedName = BaseOrderEntry.GetEntryLocalizedName();
		}

		/// <summary>
		/// Marks only this model; the parent item and the entry are not touched here.
		/// </summary>
		public override void SetDeleted()
		{
			// для запуска удаление таймерного интервала необходимо удалить весь элемент
			Deleted = true;
		}

		/// <summary>
		/// The entry gets the new amount before the property is set, so the entry already holds it
		/// when the Amount callback calls UpdateSalePrice.
		/// </summary>
		public void ChangeAmount(decimal amount)
		{
			// значения StartTime и ElapsedTime уже заданы при запуске таймера
			// здесь не задаем их, чтобы не перезапустить таймер
			RateScheduleEntry.Amount = amount;
			Amount = amount;
		}

		/// <summary>
		/// Only the entry is changed; Price and PriceListDocumentName stay stale until the next
		/// UpdateSalePrice call.
		/// </summary>
		public override void SetPriceListDocumentId(Guid? priceListDocumentId)
		{
			RateScheduleEntry.PriceListDocumentId = priceListDocumentId;
		}

		/// <summary>
		/// Keeps the entry in step with the property; it runs only from the StartTime change
		/// callback.
		/// </summary>
		private void OnStartTimeChanged() => RateScheduleEntry.StartTime = StartTime;

		private void OnElapsedTimeChanged() => RateScheduleEntry.ElapsedTime = ElapsedTime;

		/// <summary>
		/// Amount changes reprice the entry using the order's current prices.
		/// </summary>
		private void OnAmountChanged() => UpdateSalePrice();

		/// <summary>
		/// Example: Name "Billiards", Id 5, Amount 1.5 gives: Product "Billiards" id=5, amount=1.5.
		/// </summary>
		public override string ToActionLogString()
		{
			return $@"Product ""{Name}"" id={Id}, amount={Amount}";
		}

		#region IMessageTooltipDataModel

		/// <summary>
		/// The price is formatted as money in the current culture and inserted into the localized
		/// price format. The document name and the discount text are each appended on a new line
		/// only when they are not null, so the result can be a single line.
		/// </summary>
		public string GetTooltipMessage()
		{
			var result = new StringBuilder().AppendFormat(OrderScreenLocalResources.PriceFormat,
				new DecimalToMoneyConverter().Convert(Price, typeof(string), null, CultureInfo.CurrentCulture));
			if (PriceListDocumentName != null)
			{
				result.Append(Environment.NewLine);
				result.Append(PriceListDocumentName);
			}

			if (SelectivelyAppliedDiscounts != null)
			{
				result.Append(Environment.NewLine);
				result.Append(SelectivelyAppliedDiscounts);
			}

			return result.ToString();
		}

		#endregion IMessageTooltipDataModel

		#region Private Intranal

		/// <summary>
		/// Static change callbacks required by the registration; each forwards to the matching
		/// instance method on the object that changed.
		/// </summary>
		private static void AmountChanged_UpdateCache(OrderItemTimePayServiceEntryModel self, DpChangedEventArgs<decimal> e)
		{
			self.OnAmountChanged();
		}

		private static void StartTimeChanged_UpdateCache(OrderItemTimePayServiceEntryModel self, DpChangedEventArgs<DateTime?> e)
		{
			self.OnStartTimeChanged();
		}

		private static void ElapsedTimeChanged_UpdateCache(OrderItemTimePayServiceEntryModel self, DpChangedEventArgs<TimeSpan> e)
		{
			self.OnElapsedTimeChanged();
		}

		#endregion Private Intranal
	}
}
