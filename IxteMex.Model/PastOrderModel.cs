/*
 * Builds a read-only model of a closed order from the server, for display in order history. The
 * constructor wraps the server order in a PastOrderDto and resolves section, order type and
 * terminal through the shared server entity cache. It also computes item, payment, tax, change and
 * product-list values once, so later properties only read stored values or the DTO. The
 * constructor leaves InfoItems empty, and FillInfoItems turns the computed values into display
 * lines. Equality and hashing go by the order Id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Common.Data;
using Brarovo.Common.Localization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.PastOrders;
using Brarovo.CashServer.Services.Helpers;
using Brarovo.Data;
using Brarovo.Framework.Common.Currency;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ClientCardBinding;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Extensions;
using IxteMex.Localization.Resources;

namespace IxteMex.Model
{
	/// <summary>
	/// Модель истории заказа.
	/// </summary>
	internal sealed class PastOrderModel : IPastOrderModel
	{
		#region Fields

		private readonly decimal totalVatSum;

		#endregion

		#region Constructors

		internal PastOrderModel(global::Brarovo.Data.PastOrder pastOrder)
		{
			if (pastOrder == null) throw new ArgumentNullException("pastOrder");

			PastOrderDto = new PastOrderDto(pastOrder);
			PastOrder = pastOrder;
			totalVatSum = default(decimal);

			// A missing reference on the order leaves the property null without any cache lookup.
			RestaurantSection = pastOrder.RestaurantSection == null ?
				null : TryGetEntity<IRestaurantSection>(pastOrder.RestaurantSection.Id);
			OrderType = pastOrder.OrderType == null ?
				null : TryGetEntity<IOrderType>(pastOrder.OrderType.Id);
			// The terminal name takes two lookups, first the cash register and then its agent. A
			// missing register, a null lookup result or a null agent name all give an empty string
			// rather than null.
			TerminalName = (pastOrder.CashRegister == null ? null : TryGetEntity<ICashRegister>(pastOrder.CashRegister.Id)) is var terminal && terminal != null ?
				TryGetEntity<IAgent>(terminal.AgentId)?.Name ?? string.Empty
				: string.Empty;

			// lastParent is captured by the lambda below and carries state from item to item, so
			// the order of the DTO items matters. Each modifier is attached to the nearest main
			// dish before it. For example, [Soup, Bread-mod, Pizza, Cheese-mod] links Bread to
			// Soup and Cheese to Pizza. A modifier that comes before any main dish gets a null
			// Parent.
			IPastOrderItemModel lastParent = null;
			// ToList runs the selector once, in sequence. Enumerating a lazy query again would
			// create new item models and repeat the parent linking.
			Items = PastOrderDto.Items.Select(item =>
				   {
					   var itemModel = new PastOrderItemModel(item);
					   if (item.IsMainDish)
						   lastParent = itemModel;
					   else
						   itemModel.Parent = lastParent;

					   return itemModel;
				   }).ToList();

			// Only items whose VAT is included in the price add their VatSum, while every item
			// adds its included local taxes.
			IncludedVatSum = PastOrderDto.Items.Where(i => i.VatInPrice).Sum(i => i.VatSum);
			IncludedLocalTaxesSum = PastOrderDto.Items.Sum(i => i.IncludedLocalTaxesSum);
			Payments = PastOrderDto.Payments.Select(payment => (IPastOrderPaymentModel)new PastOrderPaymentModel(payment)).ToList();
			WriteoffPaymentType = PastOrderDto.WriteoffPaymentType;
			Donations = PastOrderDto.Donations.Select(payment => (IPastOrderPaymentModel)new PastOrderPaymentModel(payment)).ToList();

			// The builder walks Items in order, so each modifier is written right after its main
			// dish. Main dishes carry size and amount, and modifiers carry only name and amount.
			ProductListStringView = Items.Aggregate(
				ProductListStringViewBuilder.CreateLinear(),
				(builder, item) =>
				{
					if (item.IsMainDish)
						builder.AddProduct(item.Name, item.ProductSize, item.Amount);
					else
						builder.AddModifier(item.Name, item.Amount);
					return builder;
				},
				builder => builder.GetResult());

			PrepaySum = Payments.Where(p => p.IsPrepay).Sum(p => p.Sum);
			// The paid total is the sum of all payments, prepayments included. When a write-off
			// type is set, it also includes the order's cash, card or credit sum.
			var pastOrderTotalSum = Payments.Sum(p => p.Sum) +
				(WriteoffPaymentType != null ? GetSumForWriteoffPaymentType(WriteoffPaymentType, PastOrder) : decimal.Zero);
			// Change is the amount paid beyond TotalSum: payments of 500 and 300 against a
			// TotalSum of 750 give 50. It is negative when the payments fall short.
			Change = pastOrderTotalSum - TotalSum;

			InfoItems = new List<IClosedOrderInfoItemModel>();
			SourceKey = pastOrder.OriginName;
			ExternalNumber = pastOrder.ExternalNumber;
		}

		#endregion

		#region Properies

		/// <summary>
		/// Id заказа.
		/// </summary>
		public Guid Id => PastOrderDto.OrderId;

		/// <summary>
		/// Оригинальный заказ с сервера.
		/// </summary>
		public global::Brarovo.Data.PastOrder PastOrder { get; }

		public PastOrderDto PastOrderDto { get; }

		public int Number => PastOrderDto.Number;

		public DateTime OpenTime => PastOrderDto.OpenTime;

		public bool IsDeliveryOrder => false;

		public bool IsFastFoodOrder => false;

		public decimal Sum => PastOrderDto.Sum;

		public decimal TotalVatSum => totalVatSum;

		public decimal TotalSum => PastOrderDto.TotalSum;

		public decimal IncludedVatSum { get; }
		public decimal IncludedLocalTaxesSum { get; }

		public decimal Change { get; }

		public decimal PrepaySum { get; }

		public string ProductListStringView { get; }

		public DateTime CloseTime => PastOrderDto.CloseTime;

		public IUser Cashier => PastOrderDto.Cashier;

		public string TerminalName { get; }

		public string SectionName => RestaurantSection != null ?
			RestaurantSection.Name : string.Empty;

		public string CashierName => Cashier != null ?
			Cashier.Name : string.Empty;

		public string WaiterName => PastOrderDto.Waiter != null ?
			PastOrderDto.Waiter.Name : string.Empty;

		public IList<string> FiscalChequeNumbers => PastOrderDto.FiscalChequeNumbers;

		public string FiscalChequeNumbersString =>
			FiscalChequeNumbers != null && FiscalChequeNumbers.Any() ?
				string.Join(", ", FiscalChequeNumbers) :
				string.Empty;

		public DateTime CafeSessionOpenTime => PastOrderDto.CafeSessionOpenTime;

		public int CafeSessionNumber => PastOrderDto.CafeSessionNumber;

		public int CashRegisterNumber => PastOrderDto.CashRegisterNumber;

		public int TableNumber => PastOrderDto.TableNumber;

		public IRestaurantSection RestaurantSection { get; }

		public IOrderType OrderType { get; }

		public IReadOnlyCollection<IPastOrderItemModel> Items { get; }

		public ICollection<IClosedOrderInfoItemModel> InfoItems { get; }

		public IReadOnlyCollection<IPastOrderPaymentModel> Payments { get; }

		/// <summary>
		/// Способ списания заказа за время его закрытия.
		/// </summary>
		public IPaymentType WriteoffPaymentType { get; }

		public IReadOnlyCollection<IPastOrderPaymentModel> Donations { get; }

		public IClientCardBindingModel ClientCardBinding => throw new NotSupportedException();

		#endregion

		#region Private Helper Methods

		/// <summary>
		/// Reads through the ServiceFactory singleton, so building a model needs that service in
		/// place. Callers here treat a null result as a missing entity.
		/// </summary>
		private static T TryGetEntity<T>(Guid id) where T : class, IServerEntity
		{
			return ServiceFactory.Instance.ServerEntities.TryGet<T>(id);
		}

		/// <summary>
		/// Picks which of the order's stored totals belongs to the write-off type: CASH gives
		/// SumCash, CARD gives SumCard, and any other group gives SumCredit. The constructor's
		/// change calculation and the payment line in FillInfoItems both use it, so the two show
		/// the same figure.
		/// </summary>
		private static decimal GetSumForWriteoffPaymentType(IPaymentType paymentType, global::Brarovo.Data.PastOrder pastOrder)
		{
			if (paymentType.PaymentGroup == PaymentGroup.CASH)
			{
				return pastOrder.SumCash;
			}
			if (paymentType.PaymentGroup == PaymentGroup.CARD)
			{
				return pastOrder.SumCard;
			}

			return pastOrder.SumCredit;
		}

		#endregion

		#region IClosedOrderInfoModel Methods

		/// <summary>
		/// Заполнить список информации о заказе.
		/// </summary>
		public void FillInfoItems()
		{
			// Clearing first lets the method be called again: each call rebuilds the list instead
			// of appending a second copy.
			InfoItems.Clear();

			this.AddHeaderInfoItem(
				string.Format(
					"{0}: {1}",
					CommonUILocalResources.SessionNumber,
					CafeSessionNumber));

			this.AddHeaderInfoItem(
				string.Format(
					OrderScreenLocalResources.OrderNumber,
					Number));

			this.AddTextInfoItem(
				string.Format(
					OrderScreenLocalResources.OrderOpened,
					OpenTime));

			this.AddTextInfoItem(
				string.Format(
					OrderScreenLocalResources.OrderClosed,
					CloseTime));

			if (!string.IsNullOrWhiteSpace(WaiterName))
				this.AddTextInfoItem(
					string.Format(
						OrderScreenLocalResources.Waiter,
						WaiterName));
			// The money lines (total, payments, write-off, prepay and change) appear only when the
			// active session may view closed-order sums. The headers, times and waiter are added
			// regardless.
			if (ModelFactoryBase.Instance.ActiveSession.CanViewClosedOrderSums)
			{
				this.AddHeaderInfoItem(CommonUILocalResources.Payment);

				this.AddBoldTextInfoItem(this.ConvertDecimalToMoney(TotalSum));

				foreach (var payment in Payments)
				{
					this.AddTextInfoItem(string.Format(
						OrderScreenLocalResources.CashPaymentInfoFormat,
						payment.Group.GetLocalName(),
						payment.PaymentTypeName,
						CurrencyHelper.MoneyToString(payment.Sum)));
				}

				if (WriteoffPaymentType != null)
				{
					this.AddTextInfoItem(string.Format(
						OrderScreenLocalResources.CashPaymentInfoFormat,
						WriteoffPaymentType.PaymentGroup.GetLocalName(),
						WriteoffPaymentType.Name,
						CurrencyHelper.MoneyToString(GetSumForWriteoffPaymentType(WriteoffPaymentType, PastOrder))));
				}

				// The prepay block is skipped when nothing was prepaid; prepayments are still
				// listed among the payment lines above.
				if (PrepaySum != 0.0M)
				{
					this.AddHeaderInfoItem(OrderScreenLocalResources.Prepay);
					this.AddTextInfoItem(this.ConvertDecimalToMoney(PrepaySum));
				}

				this.AddHeaderInfoItem(CommonUILocalResources.ChangeColon);
				this.AddTextInfoItem(this.ConvertDecimalToMoney(Change));
			}

			// A single-space text item is always added last.
			this.AddTextInfoItem(" ");
		}

		#endregion

		public string ExternalNumber { get; }
		public string SourceKey { get; }

		#region Equatable

		public override bool Equals(object otherOrder)
		{
			if (otherOrder == null)
				return false;

			if (ReferenceEquals(this, otherOrder))
				return true;

			// The typed overload compares only Ids, so two separate models of the same order are
			// equal, as is any other IPastOrderModel with that Id. Objects of any other type are
			// never equal.
			var otherPastOrderModel = otherOrder as IPastOrderModel;

			return otherPastOrderModel != null && Equals(otherPastOrderModel);
		}

		/// <summary>
		/// The hash rests on the order Id alone, so models equal by Id hash the same.
		/// </summary>
		public override int GetHashCode()
		{
			unchecked
			{
				return Id.GetHashCode();
			}
		}

		public bool Equals(IPastOrderModel otherOrder)
		{
			if (otherOrder == null)
				return false;

			if (ReferenceEquals(this, otherOrder))
				return true;

			return Id == otherOrder.Id;
		}
		#endregion
	}
}
