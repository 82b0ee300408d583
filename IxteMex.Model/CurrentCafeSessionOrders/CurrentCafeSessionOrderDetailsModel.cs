/*
 * Builds a read-only view model for a single order, showing its header data, item lines, sums and
 * the discount or increase percent as read-only WPF dependency properties. The constructor looks
 * the order up by id, fills every value once through Update, then subscribes to UI dispatcher
 * change notifications for order entities so that each later change to the same order runs Update
 * again. Update sets the plain values first and calls FillInfoItems last, because the info list
 * reads Number, Type, WaiterName and CafeSessionNumber. If the id lookup fails, baseOrder stays
 * null and both methods return without setting anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Common.Core.Modules;
using IxteMex.Common.Ui.MvcFramework;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentCafeSessionOrders;
using IxteMex.Localization.Resources;
using Brarovo.Framework.Attributes.JetBrains;
using IClosedOrderItemModel = IxteMex.Common.Ui.MvcFramework.ModelInterfaces.IClosedOrderItemModel;

namespace IxteMex.Model.CurrentCafeSessionOrders
{
	internal class CurrentCafeSessionOrderDetailsModel : DisposableModelBase<CurrentCafeSessionOrderDetailsModel>, ICurrentCafeSessionOrderDetailsModel
	{
		/// <summary>
		/// The order is captured once by id. Its later states arrive as event entities rather than
		/// being re-read from baseOrder.
		/// </summary>
		public CurrentCafeSessionOrderDetailsModel([NotNull] Guid orderId)
		{
			// TryGet can yield null. The readonly field then keeps both Update and FillInfoItems
			// returning at their guard for the whole life of the model.
			baseOrder = ServiceFactory.Instance.FrontEntities.TryGet<IBaseOrderEntity>(orderId);
			Update(baseOrder);

			// The stream carries changes to any order entity, not just this one, so Update filters
			// them by comparing ids. The subscription is passed to AddDisposable on the base
			// class.
			AddDisposable(UiFrontEntityChanged<IBaseOrderEntity>.UiDispatcherObservable.Subscribe(e => Update(e.Entity)));
		}

		/// <summary>
		/// Values are read from the passed entity, so a change notification shows the entity's new
		/// state even though baseOrder itself is never reassigned.
		/// </summary>
		public void Update(IBaseOrderEntity order)
		{
			if (order == null || baseOrder == null || order.Id != baseOrder.Id)
			{
				return;
			}

			GuestsAmount = order.InitialGuestsAmount.ToString();
			// Comes from group settings rather than from the order, so every order shown under the
			// same settings gets the same value.
			IsTableService = ModelFactoryBase.Instance.GroupSettings.Routine == CashServerRoutine.TableService;
			Type = order.OrderType?.Name ?? OrderScreenLocalResources.UnspecifiedOrderTypeLabel;

			// An empty session id is taken to mean the current session, whose number comes from
			// server info. Otherwise the session is looked up, and a missing session leaves
			// CafeSessionNumber null, which drops the session header line in FillInfoItems.
			CafeSessionNumber = order.SessionId == Guid.Empty ? ServiceFactory.Instance.CashServer.ServerInfo.CurrentCafeSessionNumber : ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(order.SessionId)?.Number;
			Number = order.Number;
			OpenTime = order.OpenTime;
			// Only the first table's number is shown, even if the order has several tables.
			TableNumber = order.Tables.First.Num;
			WaiterName = order.Waiter?.Name;

			var itemsData = ClosedOrderInfoModel.OrderItemsData.Create(order,
				ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order));

			// Guest-grouped lines are used only when guests should be displayed and the order is
			// either a delivery or a table service order. Every other case gets the flat list.
			Items = ModelFactoryBase.Instance.AllOrders.NeedDisplayGuests(order) && (order is IDeliveryOrder || order.IsTableServiceOrder())
				? itemsData.ItemsWithGuests
				: itemsData.ItemsWithoutGuests;

			Sum = ServiceFactory.Instance.Orders.GetFullSum(order);
			// The sign of the result picks the display: positive means a discount and negative
			// means an increase. For example, -5 gives IsAverageIncrease true, DiscountItemPercent
			// 0 and IncreaseItemPercent 5, while 0 leaves both percents at 0 and the flag false.
			decimal discountPercent = DiscountHelper.CalculateDiscountPercent(Sum, ServiceFactory.Instance.Discounts.ApplyOrGetFixedDiscounts(order, ServiceFactory.Instance.PriceList.CalculateOrGetFixedPriceInfos(order)).GetDiscountSum(), true);
			IsAverageIncrease = discountPercent < 0;
			DiscountItemPercent = discountPercent > 0 ? discountPercent : 0;
			// The value is negated so that IncreaseItemPercent, like DiscountItemPercent, is never
			// negative.
			IncreaseItemPercent = discountPercent < 0 ? -discountPercent : 0;

			PrepaySum = order.GetPrepaySum();
			TotalSum = ServiceFactory.Instance.Orders.GetResultSum(order, null, null, null);

			// This must run after the properties above are set, since the header lines are
			// formatted from them.
			FillInfoItems(order);
		}

		/// <summary>
		/// Builds a new list on every call instead of clearing the old one, so the InfoItems
		/// property gets a new reference. Entries are appended in display order: session, order
		/// number, optional external number, type, waiter, optional status, open time, then
		/// delivery details.
		/// </summary>
		public void FillInfoItems(IBaseOrderEntity order)
		{
			if (order == null || baseOrder == null || order.Id != baseOrder.Id)
			{
				return;
			}

			InfoItems = new List<IClosedOrderInfoItemModel>();

			// Null when the session lookup in Update failed, in which case this line is skipped.
			if (CafeSessionNumber.HasValue)
			{
				AddHeaderInfoItem(string.Format("{0}: {1}", CommonUILocalResources.SessionNumber, CafeSessionNumber));
			}

			AddHeaderInfoItem(string.Format(OrderScreenLocalResources.OrderNumber, Number));

			// A blank or whitespace external number adds no line.
			if (!string.IsNullOrWhiteSpace(order.ExternalNumber))
			{
				AddSubHeaderInfoItem(string.Format(OrderScreenLocalResources.ExternalNumber, order.ExternalNumber));
			}

			AddHeaderInfoItem(string.Format(CurrentCafeSessionOrdersLocalResources.OrderTypeFormat, Type));
			// A null WaiterName still adds the line, because string.Format writes null as an empty
			// string.
			AddHeaderInfoItem(string.Format(CurrentCafeSessionOrdersLocalResources.WaiterNameFormat, WaiterName));

			var status = order.DeliveryOrOrderStatus();
			if (!string.IsNullOrWhiteSpace(status))
			{
				AddHeaderInfoItem(string.Format(CurrentCafeSessionOrdersLocalResources.OrderStatusFormat, status));
			}

			AddTextInfoItem(string.Format(OrderScreenLocalResources.OrderOpened, order.OpenTime));

			// Customer, deliver time and address lines are added only for delivery orders, and
			// each one is skipped when its source value is absent.
			var deliveryOrder = order as IDeliveryOrder;
			if (deliveryOrder != null)
			{
				var customer = deliveryOrder.Delivery.GetCustomer();
				if (customer != null)
				{
					AddHeaderInfoItem(string.Format(BrdLocalResources.ClientNameFormat, customer.NameSurname()));
				}

				// DateTime.MinValue is treated as no deliver time being set.
				if (deliveryOrder.Delivery.DeliverTime != DateTime.MinValue)
				{
					AddTextInfoItem(string.Format(CurrentCafeSessionOrdersLocalResources.DeliverTime, deliveryOrder.Delivery.DeliverTime.ToShortTimeString()));
				}

				if (deliveryOrder.Delivery.Address != null)
				{
					AddTextInfoItem(string.Format(BrdLocalResources.AddressFormat, deliveryOrder.Delivery.Address.StringView(true)));
				}
			}
		}

		/// <summary>
		/// Each Add helper appends to whatever list InfoItems holds at that moment, so they must be
		/// called only after FillInfoItems has assigned its new list.
		/// </summary>
		private void AddTextInfoItem(string text)
		{
			InfoItems.Add(ModelFactoryBase.Instance.GetClosedOrderTextInfoItemModel(text));
		}

		private void AddBoldTextInfoItem(string text)
		{
			InfoItems.Add(ModelFactoryBase.Instance.GetClosedOrderBoldTextInfoItemModel(text));
		}

		private void AddHeaderInfoItem(string header)
		{
			InfoItems.Add(ModelFactoryBase.Instance.GetClosedOrderHeaderInfoItemModel(header));
		}

		private void AddSubHeaderInfoItem(string subheader)
		{
			InfoItems.Add(ModelFactoryBase.Instance.GetClosedOrderSubHeaderInfoItemModel(subheader));
		}

		#region Dependency properties
		/// <summary>
		/// Each property registers a read-only dependency property. The public DependencyProperty
		/// allows binding, and the private key is used by the private setters, so only this class
		/// can write the values.
		/// </summary>
		private static readonly DependencyPropertyKey GuestsAmountPropertyKey = RegisterReadOnly(o => o.GuestsAmount);
		public static readonly DependencyProperty GuestsAmountProperty = GuestsAmountPropertyKey.DependencyProperty;
		public string GuestsAmount
		{
			get { return (string)GetValue(GuestsAmountProperty); }
			private set { SetValue(GuestsAmountPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey IsTableServicePropertyKey = RegisterReadOnly(o => o.IsTableService);
		public static readonly DependencyProperty IsTableServiceProperty = IsTableServicePropertyKey.DependencyProperty;
		public bool IsTableService
		{
			get { return (bool)GetValue(IsTableServiceProperty); }
			private set { SetValue(IsTableServicePropertyKey, value); }
		}

		private static readonly DependencyPropertyKey TypePropertyKey = RegisterReadOnly(o => o.Type);
		public static readonly DependencyProperty TypeProperty = TypePropertyKey.DependencyProperty;
		public string Type
		{
			get { return (string)GetValue(TypeProperty); }
			private set { SetValue(TypePropertyKey, value); }
		}

		private static readonly DependencyPropertyKey OpenTimePropertyKey = RegisterReadOnly(o => o.OpenTime);
		public static readonly DependencyProperty OpenTimeProperty = OpenTimePropertyKey.DependencyProperty;
		public DateTime OpenTime
		{
			get { return (DateTime)GetValue(OpenTimeProperty); }
			private set { SetValue(OpenTimePropertyKey, value); }
		}

		/// <summary>
		/// Replaced with a new list on each FillInfoItems call and then filled in place.
		/// </summary>
		private static readonly DependencyPropertyKey InfoItemsPropertyKey = RegisterReadOnly(o => o.InfoItems);
		public static readonly DependencyProperty InfoItemsProperty = InfoItemsPropertyKey.DependencyProperty;
		public ICollection<IClosedOrderInfoItemModel> InfoItems
		{
			get { return (ICollection<IClosedOrderInfoItemModel>)GetValue(InfoItemsProperty); }
			private set { SetValue(InfoItemsPropertyKey, value); }
		}

		/// <summary>
		/// Nullable so that an unknown session can leave the value empty.
		/// </summary>
		private static readonly DependencyPropertyKey CafeSessionNumberPropertyKey = RegisterReadOnly(o => o.CafeSessionNumber);
		public static readonly DependencyProperty CafeSessionNumberProperty = CafeSessionNumberPropertyKey.DependencyProperty;
		public int? CafeSessionNumber
		{
			get { return (int?)GetValue(CafeSessionNumberProperty); }
			private set { SetValue(CafeSessionNumberPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey NumberPropertyKey = RegisterReadOnly(o => o.Number);
		public static readonly DependencyProperty NumberProperty = NumberPropertyKey.DependencyProperty;
		public int Number
		{
			get { return (int)GetValue(NumberProperty); }
			private set { SetValue(NumberPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey TableNumberPropertyKey = RegisterReadOnly(o => o.TableNumber);
		public static readonly DependencyProperty TableNumberProperty = TableNumberPropertyKey.DependencyProperty;
		public int? TableNumber
		{
			get { return (int?)GetValue(TableNumberProperty); }
			private set { SetValue(TableNumberPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey WaiterNamePropertyKey = RegisterReadOnly(o => o.WaiterName);
		public static readonly DependencyProperty WaiterNameProperty = WaiterNamePropertyKey.DependencyProperty;
		public string WaiterName
		{
			get { return (string)GetValue(WaiterNameProperty); }
			private set { SetValue(WaiterNamePropertyKey, value); }
		}

		private static readonly DependencyPropertyKey ItemsPropertyKey = RegisterReadOnly(o => o.Items);
		public static readonly DependencyProperty ItemsProperty = ItemsPropertyKey.DependencyProperty;
		public ICollection<IClosedOrderItemModel> Items
		{
			get { return (ICollection<IClosedOrderItemModel>)GetValue(ItemsProperty); }
			private set { SetValue(ItemsPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey SumPropertyKey = RegisterReadOnly(o => o.Sum);
		public static readonly DependencyProperty SumProperty = SumPropertyKey.DependencyProperty;
		public decimal Sum
		{
			get { return (decimal)GetValue(SumProperty); }
			private set { SetValue(SumPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey DiscountItemPercentPropertyKey = RegisterReadOnly(o => o.DiscountItemPercent);
		public static readonly DependencyProperty DiscountItemPercentProperty = DiscountItemPercentPropertyKey.DependencyProperty;
		/// <summary>
		/// Zero or positive. It holds the percent only when the computed percent is positive.
		/// </summary>
		public decimal DiscountItemPercent
		{
			get { return (decimal)GetValue(DiscountItemPercentProperty); }
			private set { SetValue(DiscountItemPercentPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey IncreaseItemPercentPropertyKey = RegisterReadOnly(o => o.IncreaseItemPercent);
		public static readonly DependencyProperty IncreaseItemPercentProperty = IncreaseItemPercentPropertyKey.DependencyProperty;
		public decimal IncreaseItemPercent
		{
			get { return (decimal)GetValue(IncreaseItemPercentProperty); }
			private set { SetValue(IncreaseItemPercentPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey IsAverageIncreasePropertyKey = RegisterReadOnly(o => o.IsAverageIncrease);
		public static readonly DependencyProperty IsAverageIncreaseProperty = IsAverageIncreasePropertyKey.DependencyProperty;
		/// <summary>
		/// True only when the computed percent is below zero, meaning the order total was raised
		/// rather than reduced.
		/// </summary>
		public bool IsAverageIncrease
		{
			get { return (bool)GetValue(IsAverageIncreaseProperty); }
			private set { SetValue(IsAverageIncreasePropertyKey, value); }
		}

		private static readonly DependencyPropertyKey PrepaySumPropertyKey = RegisterReadOnly(o => o.PrepaySum);
		public static readonly DependencyProperty PrepaySumProperty = PrepaySumPropertyKey.DependencyProperty;
		public decimal PrepaySum
		{
			get { return (decimal)GetValue(PrepaySumProperty); }
			private set { SetValue(PrepaySumPropertyKey, value); }
		}

		private static readonly DependencyPropertyKey TotalSumPropertyKey = RegisterReadOnly(o => o.TotalSum);
		public static readonly DependencyProperty TotalSumProperty = TotalSumPropertyKey.DependencyProperty;
		/// <summary>
		/// Taken from GetResultSum with every optional argument null, so it is computed separately
		/// from Sum and PrepaySum.
		/// </summary>
		public decimal TotalSum
		{
			get { return (decimal)GetValue(TotalSumProperty); }
			private set { SetValue(TotalSumPropertyKey, value); }
		}
		#endregion

		/// <summary>
		/// Set only in the constructor. Its Id is the filter every incoming change is checked
		/// against.
		/// </summary>
		private readonly IBaseOrderEntity baseOrder;
	}
}
