#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.DiscountSystem;
using Brarovo.CashServer.Data.Entities.CashServerEntities.Discounts;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Discounts;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Data;
using OrderIdAndNum = Brarovo.CashServer.Services.Data.Orders.OrderIdAndNum;

#endregion

namespace Brarovo.CashServer.EntityBuilders.Orders
{
	/// <summary>
	/// Build order for Cash server user
	/// </summary>
	public abstract class BaseOrderBuilder: IBaseOrderBuilder
	{
		public abstract void Invalidate();
		public abstract IBaseOrderEntity ToBaseOrder();

		/// <summary>
		/// These explicit interface members are a plain reference cast of the same list, not a
		/// copy. Readers through IBaseOrder see later edits made through the builder. The cast
		/// throws InvalidCastException on access if the backing list does not implement the
		/// requested IReadOnlyList. This applies to every explicit list member below.
		/// </summary>
		IReadOnlyList<IRemovedOrderItem> IBaseOrder.RemovedOrderItems => (IReadOnlyList<IRemovedOrderItem>)RemovedOrderItems;

		IReadOnlyList<IOrderCombo> IBaseOrder.Combos => (IReadOnlyList<IOrderCombo>)Combos;

		/// <summary>
		/// The builder list is exposed as IReadOnlyList&lt;IRootOrderItem&gt;. The cast relies on
		/// IReadOnlyList&lt;T&gt; being covariant, and on the backing list implementing the
		/// read-only interface for its builder type.
		/// </summary>
		IReadOnlyList<IRootOrderItem> IBaseOrder.Items => (IReadOnlyList<IRootOrderItem>)Items;

		IReadOnlyList<BaseBonusItem> IBaseOrder.BonusItems => (IReadOnlyList<BaseBonusItem>)BonusItems;

		IReadOnlyList<IPaymentItem> IBaseOrder.Payments => (IReadOnlyList<IPaymentItem>)Payments;

		IReadOnlyList<string> IBaseOrder.FiscalChequeNumbers => (IReadOnlyList<string>)FiscalChequeNumbers;

		IReadOnlyList<IPaymentItem> IBaseOrder.Donations => (IReadOnlyList<IPaymentItem>)Donations;

		IReadOnlyList<IBaseOrderGuest> IBaseOrder.Guests => (IReadOnlyList<IBaseOrderGuest>)Guests;

		IReadOnlyList<Guid> IBaseOrder.CustomerIds => (IReadOnlyList<Guid>)CustomerIds;

		IReadOnlyList<System.Guid> IBaseOrder.ExitNoPrintUsers => (IReadOnlyList<System.Guid>)ExitNoPrintUsers;

		/// <summary>
		/// The builder is returned as the read-only info type, so callers through IBaseOrder still
		/// share this instance.
		/// </summary>
		ICard51OrderInfo IBaseOrder.BraratroCard51Info => BraratroCard51Info;

		/// <summary>
		/// WasPrepaid is an alias over WasPrepayed. Setting it goes through WasPrepayed's setter,
		/// so it gets the same equality check and Invalidate.
		/// </summary>
		public bool WasPrepaid
		{
			get { return this.WasPrepayed; }
			set { this.WasPrepayed = value; }
		}

		/// <summary>
		/// This always returns an empty array, a new one per call, regardless of
		/// FiscalChequeNumbers. It never reflects the string numbers stored in the order.
		/// </summary>
		public IReadOnlyList<int> FiscalChequeNumbersInt => new int[0];

		/// <summary>
		/// Sets last flayers.
		/// </summary>
		protected void UpdateFlyersBeforeSave()
		{
			// Flyer discounts are recalculated only while the order is New. In any other status
			// the discounts are left as they are.
			if (Status != OrderStatus.NEW)
				return;

			// This iterates Discounts.Items directly, so Discounts must be set before saving. The
			// constructor taking a Guid leaves it null.
			foreach (var flyerDiscount in Discounts.Items.OfType<IFlyerDiscountItem>())
			{
				FlyerDiscountDriver.HandleOrderChange(this, flyerDiscount);
			}
		}

		/// <summary>
		/// Clone takes a snapshot through ToBaseOrder and overwrites the snapshot's Id, then builds
		/// a fresh builder from it. This builder keeps its own readonly id and is not changed.
		/// </summary>
		public IBaseOrderBuilder Clone(Guid newId)
		{
			var baseOrder = this.ToBaseOrder();
			((Entity)baseOrder).Id = newId;
			return baseOrder.CreateBuilder();
		}
		#region Properties

		/// <summary>
		/// Идентификатор заказа
		/// </summary>
		public Guid Id
		{
			get { return id; }
		}

		/// <summary>
		/// Время получения цен
		/// </summary>
		public DateTime? PricingTime
		{
			get { return pricingTime; }
			set
			{
				// Every setter below follows the same rule. Assigning a value equal to the current
				// one returns early and does not call Invalidate, so only real changes mark the
				// order modified. For reference types, == compares references unless the type
				// overloads it.
				if (pricingTime == value) return;

				pricingTime = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Информация об отмене заказа
		/// </summary>
		public IOrderCloseInfo CloseInfo
		{
			get { return closeInfo; }
			set
			{
				if (closeInfo == value) return;

				closeInfo = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Параметры для ручного указания основной информации для разворота из УСО
		/// Используются только в CloudBuilding
		/// </summary>
		public VatInvoiceParameters VatInvoiceParameters
		{
			get { return vatInvoiceParameters; }
			set
			{
				if (vatInvoiceParameters == value) return;

				vatInvoiceParameters = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Словарь параметров УСО для каждой позиции заказа; ключи - ID позиций заказа
		/// Используются только в CloudBuilding
		/// </summary>
		public IDictionary<Guid, VatInvoiceParameters> DetailedVatInvoiceParameters
		{
			get { return detailedVatInvoiceParameters; }
			set
			{
				// ReferenceEquals is used here, so only a different dictionary instance counts as
				// a change. Mutating the current dictionary in place never calls Invalidate;
				// assign a new dictionary to mark the order modified.
				if (ReferenceEquals(detailedVatInvoiceParameters, value)) return;

				detailedVatInvoiceParameters = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Основная информация для разворота УСО (номер кассы, рабочей смены и чека)
		/// Используются только в CloudBuilding
		/// </summary>
		public OrderVatInvoiceInfo VatInvoiceInfo
		{
			get { return vatInvoiceInfo; }
			set
			{
				if (vatInvoiceInfo == value) return;

				vatInvoiceInfo = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Словарь для детального разворота заказа УСО; ключи - ID позиций заказа
		/// Используются только в CloudBuilding
		/// </summary>
		public IDictionary<Guid, OrderVatInvoiceInfo> DetailedVatInvoiceInfo
		{
			get { return detailedVatInvoiceInfo; }
			set
			{
				// Same rule as DetailedVatInvoiceParameters: only replacing the dictionary
				// instance calls Invalidate.
				if (ReferenceEquals(detailedVatInvoiceInfo, value)) return;

				detailedVatInvoiceInfo = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Используемая ценовая категория
		/// </summary>
		public IAppliedPriceCategory AppliedPriceCategory
		{
			get
			{
				return appliedPriceCategory;
			}
			set
			{
				if (appliedPriceCategory == value) return;

				appliedPriceCategory = value;
				Invalidate();
			}
		}

		/// <summary>
        /// Ценовая категория, которая была выбрана при оформлении, может отличаться от AppliedPriceCategory, т.к. ценовая категория 
        /// может быть применена автоматически в следствии скидки или наличия номера стола в заказе.
		/// </summary>
		public IClientPriceCategory DefaultPriceCategory
		{
			get
			{
				return defaultPriceCategory;
			}
			set
			{
				if (defaultPriceCategory == value) return;

				defaultPriceCategory = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Скидки, примененные в заказе
		/// </summary>
		public IDiscountsContainer Discounts
		{
			get { return discounts; }
			set
			{
				if (discounts == value) return;

				discounts = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Количество фискальных чеков на каждом принтере;
		/// </summary>
		public IDictionary<Guid, int> PrinterCounters
		{
			get { return printerCounters; }
			set
			{
				// Dictionaries compared with == are compared by reference. Adding or changing
				// counters in the existing dictionary does not call Invalidate.
				if (printerCounters == value) return;

				printerCounters = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Порядковый номер заказа
		/// </summary>
		public int Number
		{
			get { return number; }
			set
			{
				if (number == value) return;

				number = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Fiscal document sign
		/// </summary>
		public string FiscalDocumentSign
		{
			get { return fiscalDocumentSign; }
			set
			{
				if (fiscalDocumentSign == value) return;

				fiscalDocumentSign = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Время создания заказа
		/// </summary>
		public DateTime OpenTime
		{
			get { return openTime; }
			set
			{
				if (openTime == value) return;

				openTime = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Фиксированные курсы дополнительных валют
		/// </summary>
		public IDictionary<IAdditionalCurrency, decimal> FixedCurrencyRates
		{
			get { return fixedCurrencyRates; }
			set
			{
				// Same reference comparison as PrinterCounters. In-place rate changes are not
				// reported through Invalidate.
				if (fixedCurrencyRates == value) return;

				fixedCurrencyRates = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Позиция официанта среди всех открытых заказов
		/// </summary>
		public int PositionInWaiterOrders
		{
			get { return positionInWaiterOrders; }
			set
			{
				if (positionInWaiterOrders == value) return;

				positionInWaiterOrders = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Время предчека, null, если предчека на нем еще нет
		/// </summary>
		public DateTime? PrechequeTime
		{
			get { return prechequeTime; }
			set
			{
				if (prechequeTime == value) return;

				prechequeTime = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Номер текущего печатаемого счета - 1, первый счет имеет индекс 0;
		/// </summary>
		public int RepeatBillNumber
		{
			get { return repeatBillNumber; }
			set
			{
				if (repeatBillNumber == value) return;

				repeatBillNumber = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Идентфикатор секции ресторана, в которой создан заказ
		/// </summary>
		public IRestaurantSection RestaurantSection
		{
			get
			{
				return restaurantSection;
			}
			set
			{
				if (restaurantSection == value) return;

				restaurantSection = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Статус заказа
		/// </summary>
		public OrderStatus Status
		{
			get { return status; }
			set
			{
				if (status == value) return;

				status = value;
				Invalidate();
			}
		}

		public OrderProcessingStatus? ProcessingStatus
		{
			get { return processingStatus; }
			set
			{
				if (processingStatus == value) return;
				processingStatus = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Список идентфикаторов столов, за которыми сидит гость
		/// </summary>
		public TablesList Tables
		{
			get { return tables; }
			set
			{
				if (tables == value) return;

				tables = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Идентификатор официанта для заказа
		/// </summary>
		public IUser Waiter
		{
			get
			{
				return waiter;
			}
			set
			{
				if (waiter == value) return;

				waiter = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Идентификатор сессии, в которой был создан зааказ
		/// </summary>
		public Guid SessionId
		{
			get { return sessionId; }
			set
			{
				if (sessionId == value) return;

				sessionId = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Инофрмация о том, что заказ был удален
		/// </summary>
		public IOrderStornoEvent StornoEvent
		{
			get { return stornoEvent; }
			set
			{
				if (stornoEvent == value) return;

				stornoEvent = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Идентификатор заказа, из которого был подрезан текущий заказ
		/// </summary>
		public OrderIdAndNum SourceOrderInfo
		{
			get { return sourceOrderInfo; }
			set
			{
				if (sourceOrderInfo == value) return;

				sourceOrderInfo = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Номер основного счета группы, заказом которого является текущий
		/// </summary>
		public OrderIdAndNum GroupOrderInfo
		{
			get { return groupOrderInfo; }
			set
			{
				if (groupOrderInfo == value) return;

				groupOrderInfo = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Номер вторичного счета группы, заказом которого является текущий
		/// </summary>
		public OrderIdAndNum ChildOrderInfo
		{
			get { return childOrderInfo; }
			set
			{
				if (childOrderInfo == value) return;

				childOrderInfo = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Количество гостей в заказе
		/// </summary>
		public int InitialGuestsAmount
		{
			get { return initialGuestsAmount; }
			set
			{
				if (initialGuestsAmount == value) return;

				initialGuestsAmount = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Идентфиикатор резерва столов, если заказ создан из Bron3KL
		/// </summary>
		public Guid ReserveId
		{
			get { return reserveId; }
			set
			{
				if (reserveId == value) return;

				reserveId = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Флаг, показывает, что по данному счету уже пытались провести расчет
		/// </summary>
		public bool BillInProgress
		{
			get { return billInProgress; }
			set
			{
				if (billInProgress == value) return;

				billInProgress = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Флаг, показывает, что счет был аннулирован, но касса об этом не знает из-за ошибочного закрытия чека TCP/IP
		/// </summary>
		public bool BillCancelledAfterFiscalization
		{
			get { return billCancelledAfterFiscalization; }
			set
			{
				if (billCancelledAfterFiscalization == value) return;

				billCancelledAfterFiscalization = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Флаг, показывает, что счет был аннулирован, без подтверждения отмены по ФР (это означает, что в кассе могли быть распечатаны чеки ОВП)
		/// </summary>
		public bool BillCancelledWithoutConfirmation
		{
			get { return billCancelledWithoutConfirmation; }
			set
			{
				if (billCancelledWithoutConfirmation == value) return;

				billCancelledWithoutConfirmation = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Касса, на которой произошла ошибка при попытке оплаты
		/// </summary>
		public System.Guid CashRegisterIdPaymentFailed
		{
			get { return cashRegisterIdPaymentFailed; }
			set
			{
				if (cashRegisterIdPaymentFailed == value) return;

				cashRegisterIdPaymentFailed = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Касса, на которой произошла ошибка при попытке предоплаты
		/// </summary>
		public System.Guid CashRegisterIdPrepayFailed
		{
			get { return cashRegisterIdPrepayFailed; }
			set
			{
				if (cashRegisterIdPrepayFailed == value) return;

				cashRegisterIdPrepayFailed = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Флаг, показывающий, что при закрытии заказа его нужно завернуть (только для стоматологии)
		/// </summary>
		public bool IsShutdownOnClosing
		{
			get { return isShutdownOnClosing; }
			set
			{
				if (isShutdownOnClosing == value) return;

				isShutdownOnClosing = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Флаг, нужно ли скрыть заказ с кассового узла
		/// </summary>
		public bool NeedHideOnCashRegister
		{
			get { return needHideOnCashRegister; }
			set
			{
				if (needHideOnCashRegister == value) return;

				needHideOnCashRegister = value;
				Invalidate();
			}
		}
		public bool WasPrepayed
		{
			get { return wasPrepayed; }
			set
			{
				if (wasPrepayed == value) return;

				wasPrepayed = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Сумма удаленных, но еще не пробитых позиций
		/// </summary>
		public decimal DeletedNewItemsAmount
		{
			get { return deletedNewItemsAmount; }
			set
			{
				if (deletedNewItemsAmount == value) return;

				deletedNewItemsAmount = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Стоимость удаленных, но еще не пробитых позиций
		/// </summary>
		public decimal DeletedNewItemsSum
		{
			get { return deletedNewItemsSum; }
			set
			{
				if (deletedNewItemsSum == value) return;

				deletedNewItemsSum = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Следующий порядковый номер группы
		/// </summary>
		public int NextServeGroupNumber
		{
			get { return nextServeGroupNumber; }
			set
			{
				if (nextServeGroupNumber == value) return;

				nextServeGroupNumber = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Тип заказа
		/// </summary>
		public IOrderType OrderType
		{
			get { return orderType; }
			set
			{
				if (orderType == value) return;

				orderType = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Источник заказа (компакт, iPhone, PayPal etc)
		/// </summary>
		public string OriginName
		{
			get { return originName; }
			set
			{
				// The validation runs before the equality check. Once an origin name is set, even
				// assigning the same value again throws InvalidOperationException. The name can be
				// set only once through this property.
				CheckOriginName(value);
				if(originName == value) return;

				originName = value;
				Invalidate();
			}
		}
		
		/// <summary>
		/// Rules, checked in this order: not null, not empty or whitespace, at most 20 characters,
		/// and not already set. A 21-character name throws ArgumentOutOfRangeException. Setting
		/// "Kiosk" on a builder whose originName is already non-null throws
		/// InvalidOperationException.
		/// </summary>
		private void CheckOriginName(string value)
		{
			if (value == null)
				throw new ArgumentNullException("value");

			// IsNullOrWhiteSpace also rejects the empty string, so an empty name throws
			// ArgumentOutOfRangeException rather than ArgumentNullException.
			if (string.IsNullOrWhiteSpace(value))
				throw new ArgumentOutOfRangeException("value", value, "value is whitespace string.");

			if (value.Length > 20)
				throw new ArgumentOutOfRangeException("value", value, "newOriginName length greater than CommonConstants.MaxOrderOriginNameLength.");

			// This checks the stored field, not the incoming value. The constructor and Update
			// fill originName directly, so an order loaded with a name can never be given a new
			// one through the setter.
			if (originName != null)
				throw new InvalidOperationException("Origin name already set.");
		}

		/// <summary>
		/// Комментарий к заказу
		/// </summary>
		public string Comment
		{
			get { return comment; }
			set
			{
				// Null is allowed and clears the comment. Only length is checked.
				CheckComment(value);
				if(comment == value) return;

				comment = value;
				Invalidate();
			}
		}

		private void CheckComment(string value)
		{
			// The limit is 255 characters inclusive. A 256-character comment throws
			// ArgumentException, naming "comment" as the parameter.
			if(value != null && value.Length > 255)
				throw new ArgumentException( "Maximum allowed order comment length is " + 255 + ", but length of “" + value + "” is " + value.Length + "." , "comment" );
		}

		/// <summary>
		/// Данные внешней системы
		/// </summary>
		public Dictionary<string, ExternalDataItem> ExternalData
		{
			get { return externalData; }
			set
			{
				// This is a reference comparison. Changing entries in the existing dictionary does
				// not call Invalidate.
				if (externalData == value) return;

				externalData = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Информация о Card51
		/// </summary>
		public ICard51OrderInfoBuilder BraratroCard51Info {
			get { return braratroCard51Info; }
			set {
				if (braratroCard51Info == value)
					return;

				braratroCard51Info = value;

				// The new info builder is attached to this order as its parent so its own changes
				// can reach this order. A null value is stored without attaching anything.
				if(braratroCard51Info != null)
					braratroCard51Info.Parent = this;

				Invalidate();
			}
		}

		/// <summary>
		/// Информация об отложенном удалении заказа
		/// </summary>
		public IDelayedDeletionInfo DelayedDeletionInfo
		{
			get { return delayedDeletionInfo; }
			set
			{
				if (delayedDeletionInfo == value) return;

				delayedDeletionInfo = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Флаг, указывающий, что заказ будет готовиться в верхней очереди
		/// </summary>
		public bool IsTopCookingPriority
		{
			get { return isTopCookingPriority; }
			set
			{
				if (isTopCookingPriority == value) return;

				isTopCookingPriority = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Приоритет заказа для приготовления, приоритетные заказы ставятся в более высокий приоритет 
		/// в соответствии с критерием CookingPriority.
		/// </summary>
		public int CookingPriority
		{
			get { return cookingPriority; }
			set
			{
				if (cookingPriority == value) return;

				cookingPriority = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Название вкладки в заказе, если null, то заказ без вкладки
		/// </summary>
		public string TabName
		{
			get { return tabName; }
			set
			{
				if (tabName == value) return;

				tabName = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Переопределение ставки НДС для заказа, собственные значения которой указываются в
		/// ресторане (тэг VatIncludedInPrice в конфигурации Во Фронте). Используется для
		/// режима работы при котором дочерний заказ меняется на отдельной ставке. Таким образом
		/// не изменяя признак IsVatIncluded у блюд, что могло бы привести к их остаточной
		/// перецене на бэк-офисе
		/// </summary>
		public bool? IsVatIncludedOverride
		{
			get
			{
				return isVatIncludedOverride;
			}
			set
			{
				if (isVatIncludedOverride == value) return;

				isVatIncludedOverride = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Время последнего изменения заказа, выполненного официантом
		/// </summary>
		public DateTime? LastChangeTimeByWaiter
		{
			get { return lastChangeTimeByWaiter; }
			set
			{
				if (lastChangeTimeByWaiter == value) return;

				lastChangeTimeByWaiter = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Режим деления счета
		/// </summary>
		public PaymentSplitMode PaymentSplitMode
		{
			get { return paymentSplitMode; }
			set
			{
				if (paymentSplitMode == value) return;

				paymentSplitMode = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Внешний номер заказа
		/// </summary>
		public string ExternalNumber
		{
			get { return externalNumber; }
			set
			{
				if (externalNumber == value) return;

				externalNumber = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Родительский заказ, если текущий заказ был выделен из фискального (не виртуальный) заказа при делении счета отдельными чеками
		/// </summary>
		public Guid? ParentOrderId
		{
			get { return parentOrderId; }
			set
			{
				if (parentOrderId == value) return;

				parentOrderId = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Дополнительная информация для заказа, которая печатается на чеке
		/// </summary>
		public ChequeAdditionalInfo ChequeAdditionalInfo
		{
			get { return chequeAdditionalInfo; }
			set
			{
				if (chequeAdditionalInfo == value) return;

				chequeAdditionalInfo = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Идентификатор организации, на которую будет сформирована фискализация чека
		/// </summary>
		public Guid EInvoiceOrganizationId
		{
			get { return eInvoiceOrganizationId; }
			set
			{
				if (eInvoiceOrganizationId == value) return;

				eInvoiceOrganizationId = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Список позиций в заказе
		/// </summary>
		public IList<IRootOrderItemBuilder> Items
		{
			get { return items; }
		}

		/// <summary>
		/// Список надбавок к счету
		/// </summary>
		public IList<BaseBonusItem> BonusItems
		{
			get { return bonusItems; }
		}

		/// <summary>
		/// Список номеров в фискальном хранилище в обработанных чеках;
		/// </summary>
		public IList<string> FiscalChequeNumbers
		{
			get { return fiscalChequeNumbers; }
		}

		/// <summary>
		/// Список платежей в заказе
		/// </summary>
		public IList<IPaymentItem> Payments
		{
			get { return payments; }
		}

		/// <summary>
		/// Список донаций в заказе
		/// </summary>
		public IList<IPaymentItem> Donations
		{
			get { return donations; }
		}

		/// <summary>
		/// Список гостей, сидящих за тем же столом или нет
		/// </summary>
		public IList<IBaseOrderGuest> Guests
		{
			get { return guests; }
		}

		/// <summary>
		/// Список блюд, у которых была снята пометка печати (только для нагонок)
		/// </summary>
		public IList<IRemovedOrderItem> RemovedOrderItems
		{
			get { return removedOrderItems; }
		}

		/// <summary>
		/// Список идентификаторов гостей
		/// </summary>
		public IList<Guid> CustomerIds
		{
			get { return customerIds; }
		}

		/// <summary>
		/// Коллекция комбо
		/// </summary>
		public IList<IOrderComboBuilder> Combos
		{
			get
			{
				return combos;
			}
		}

		/// <summary>
		/// Список официантов (идентификаторов), которым нгеобходимо выводить нагонки
		/// </summary>
		public IList<Guid> ExitNoPrintUsers
		{
			get { return exitNoPrintUsers; }
		}

		/// <summary>
		/// Родительская очередь заказов
		/// </summary>
		public IEntityBuilder Parent { get; set; }

		#endregion

		/// <summary>
		/// The id is fixed at construction. A builder for another id is obtained only through
		/// Clone.
		/// </summary>
		readonly Guid id;

		private DateTime? pricingTime;
		private IOrderCloseInfo closeInfo;
		private VatInvoiceParameters vatInvoiceParameters;
		private IDictionary<Guid, VatInvoiceParameters> detailedVatInvoiceParameters;
		private OrderVatInvoiceInfo vatInvoiceInfo;
		private IDictionary<Guid, OrderVatInvoiceInfo> detailedVatInvoiceInfo;
		private IAppliedPriceCategory appliedPriceCategory;
		private IClientPriceCategory defaultPriceCategory;
		private IDiscountsContainer discounts;
		private IDictionary<Guid, int> printerCounters;
		private int number;
		private string fiscalDocumentSign;
		private DateTime openTime;
		private IDictionary<IAdditionalCurrency, decimal> fixedCurrencyRates;
		private int positionInWaiterOrders;
		private DateTime? prechequeTime;
		private int repeatBillNumber;
		private IRestaurantSection restaurantSection;
		private OrderStatus status;
		private OrderProcessingStatus? processingStatus;
		private TablesList tables;
		private IUser waiter;
		private Guid sessionId;
		private IOrderStornoEvent stornoEvent;
		private OrderIdAndNum sourceOrderInfo;
		private OrderIdAndNum groupOrderInfo;
		private OrderIdAndNum childOrderInfo;
		private int initialGuestsAmount;
		private Guid reserveId;
		private bool billInProgress;
		private bool billCancelledAfterFiscalization;
		private bool billCancelledWithoutConfirmation;
		private Guid cashRegisterIdPaymentFailed;
		private Guid cashRegisterIdPrepayFailed;
		private bool isShutdownOnClosing;
		private bool needHideOnCashRegister;
		private bool wasPrepayed;
		private decimal deletedNewItemsAmount;
		private decimal deletedNewItemsSum;
		private int nextServeGroupNumber;
		private IOrderType orderType;
		private string originName;
		private string comment;
		private Dictionary<string, ExternalDataItem> externalData;
		private ICard51OrderInfoBuilder braratroCard51Info;
		private IDelayedDeletionInfo delayedDeletionInfo;
		private bool isTopCookingPriority;
		private int cookingPriority;
		private string tabName;
		private bool? isVatIncludedOverride;
		private DateTime? lastChangeTimeByWaiter;
		private PaymentSplitMode paymentSplitMode;
		private string externalNumber;
		private Guid? parentOrderId;
		private ChequeAdditionalInfo chequeAdditionalInfo;
		private Guid eInvoiceOrganizationId;

		/// <summary>
		/// The collection fields are readonly. Their contents change only through the list itself,
		/// and each list is created with this builder as owner so list edits can reach it without
		/// going through a setter.
		/// </summary>
		private readonly IList<IRootOrderItemBuilder> items;
		private readonly IList<BaseBonusItem> bonusItems;
		private readonly IList<string> fiscalChequeNumbers;
		private readonly IList<IPaymentItem> payments;
		private readonly IList<IPaymentItem> donations;
		private readonly IList<IBaseOrderGuest> guests;
		private readonly IList<IRemovedOrderItem> removedOrderItems;
		private readonly IList<Guid> customerIds;
		private readonly IList<IOrderComboBuilder> combos;
		private readonly IList<Guid> exitNoPrintUsers;


		/// <summary>
		/// This creates an empty order. Dictionaries and lists start empty, and a fresh Card51 info
		/// builder is created. Discounts, Tables, the detailed VAT dictionaries and the reference
		/// properties stay null, and Status keeps its default enum value until set.
		/// </summary>
		public BaseOrderBuilder( Guid id )
		{
			this.id = id;
			printerCounters = new Dictionary<Guid, int>();
			fixedCurrencyRates = new Dictionary<IAdditionalCurrency, decimal>();
			externalData = new Dictionary<string, ExternalDataItem>();
			braratroCard51Info = new Card51OrderInfoBuilder();
			braratroCard51Info.Parent = this;
			// The same owner reference is passed to every list. It is null if a subclass does not
			// implement IEntityBuilder.
			var _this = this as IEntityBuilder;
			items = new NotifyChangesList<IRootOrderItemBuilder>(_this);
			bonusItems = new NotifyChangesList<BaseBonusItem>(_this);
			fiscalChequeNumbers = new NotifyChangesList<string>(_this);
			payments = new NotifyChangesList<IPaymentItem>(_this);
			donations = new NotifyChangesList<IPaymentItem>(_this);
			guests = new NotifyChangesList<IBaseOrderGuest>(_this);
			removedOrderItems = new NotifyChangesList<IRemovedOrderItem>(_this);
			customerIds = new NotifyChangesList<Guid>(_this);
			combos = new NotifyChangesList<IOrderComboBuilder>(_this);
			exitNoPrintUsers = new NotifyChangesList<Guid>(_this);
		}

		/// <summary>
		/// This builds an editable copy of a saved order. Fields are written directly, so no setter
		/// validation runs and Invalidate is not called. An OriginName longer than 20 characters or
		/// a Comment longer than 255 is accepted here as loaded.
		/// </summary>
		public BaseOrderBuilder( IBaseOrderEntity baseOrder )
		{
			// A null order throws ArgumentNullException before any field is touched.
			if( baseOrder == null ) throw new ArgumentNullException( "baseOrder" );

			id = baseOrder.Id;
			
			// Scalar and reference-typed properties are copied as references. Objects such as
			// CloseInfo, Tables or Waiter are shared with the source order, not copied.
			pricingTime = baseOrder.PricingTime;
			closeInfo = baseOrder.CloseInfo;
			vatInvoiceParameters = baseOrder.VatInvoiceParameters;
			vatInvoiceInfo = baseOrder.VatInvoiceInfo;
			appliedPriceCategory = baseOrder.AppliedPriceCategory;
			defaultPriceCategory = baseOrder.DefaultPriceCategory;
			number = baseOrder.Number;
			fiscalDocumentSign = baseOrder.FiscalDocumentSign;
			openTime = baseOrder.OpenTime;
			positionInWaiterOrders = baseOrder.PositionInWaiterOrders;
			prechequeTime = baseOrder.PrechequeTime;
			repeatBillNumber = baseOrder.RepeatBillNumber;
			restaurantSection = baseOrder.RestaurantSection;
			status = baseOrder.Status;
			processingStatus = baseOrder.ProcessingStatus;
			tables = baseOrder.Tables;
			waiter = baseOrder.Waiter;
			sessionId = baseOrder.SessionId;
			stornoEvent = baseOrder.StornoEvent;
			sourceOrderInfo = baseOrder.SourceOrderInfo;
			groupOrderInfo = baseOrder.GroupOrderInfo;
			childOrderInfo = baseOrder.ChildOrderInfo;
			initialGuestsAmount = baseOrder.InitialGuestsAmount;
			reserveId = baseOrder.ReserveId;
			billInProgress = baseOrder.BillInProgress;
			billCancelledAfterFiscalization = baseOrder.BillCancelledAfterFiscalization;
			billCancelledWithoutConfirmation = baseOrder.BillCancelledWithoutConfirmation;
			cashRegisterIdPaymentFailed = baseOrder.CashRegisterIdPaymentFailed;
			cashRegisterIdPrepayFailed = baseOrder.CashRegisterIdPrepayFailed;
			isShutdownOnClosing = baseOrder.IsShutdownOnClosing;
			needHideOnCashRegister = baseOrder.NeedHideOnCashRegister;
			wasPrepayed = baseOrder.WasPrepayed;
			deletedNewItemsAmount = baseOrder.DeletedNewItemsAmount;
			deletedNewItemsSum = baseOrder.DeletedNewItemsSum;
			nextServeGroupNumber = baseOrder.NextServeGroupNumber;
			orderType = baseOrder.OrderType;
			originName = baseOrder.OriginName;
			comment = baseOrder.Comment;
			delayedDeletionInfo = baseOrder.DelayedDeletionInfo;
			isTopCookingPriority = baseOrder.IsTopCookingPriority;
			cookingPriority = baseOrder.CookingPriority;
			tabName = baseOrder.TabName;
			isVatIncludedOverride = baseOrder.IsVatIncludedOverride;
			lastChangeTimeByWaiter = baseOrder.LastChangeTimeByWaiter;
			paymentSplitMode = baseOrder.PaymentSplitMode;
			externalNumber = baseOrder.ExternalNumber;
			parentOrderId = baseOrder.ParentOrderId;
			chequeAdditionalInfo = baseOrder.ChequeAdditionalInfo;
			eInvoiceOrganizationId = baseOrder.EInvoiceOrganizationId;

			// The Card51 info, items and combos are rebuilt as builders through the data factory,
			// with this order as their parent. Their edits belong to this copy.
			braratroCard51Info = ServiceFactory.Instance.DataFactory.CreateBuilder(baseOrder.BraratroCard51Info, this);
			// The plain value lists, such as cheque numbers, removed items, customer ids and
			// users, are copied into new lists owned by this builder. For the removed items list,
			// the elements are still the source's objects.
			fiscalChequeNumbers = new NotifyChangesList<string>(this, baseOrder.FiscalChequeNumbers);
			removedOrderItems = new NotifyChangesList<IRemovedOrderItem>(this, baseOrder.RemovedOrderItems);
			customerIds = new NotifyChangesList<Guid>(this, baseOrder.CustomerIds);
			exitNoPrintUsers = new NotifyChangesList<Guid>(this, baseOrder.ExitNoPrintUsers);
			items = new NotifyChangesList<IRootOrderItemBuilder>(this, baseOrder.Items.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)));
			combos = new NotifyChangesList<IOrderComboBuilder>(this, baseOrder.Combos.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)));

			// A null detailed VAT dictionary stays null. Otherwise each value is deep-cloned, so
			// edits here do not reach the source order.
			detailedVatInvoiceParameters = baseOrder.DetailedVatInvoiceParameters?.ToDictionary(p => p.Key, p => Serializer.DeepClone(p.Value));
			detailedVatInvoiceInfo = baseOrder.DetailedVatInvoiceInfo?.ToDictionary(p => p.Key, p => Serializer.DeepClone(p.Value));
			// The cast requires the source's Discounts to be a DiscountsContainer, otherwise
			// InvalidCastException is thrown. The container is cloned so discount changes stay
			// local to this builder.
			discounts = ((DiscountsContainer)baseOrder.Discounts).Clone();
			// PrinterCounters, FixedCurrencyRates and ExternalData must be non-null on the source,
			// or these copies throw ArgumentNullException. The dictionaries are new, but the
			// currency keys and ExternalDataItem values are shared.
			printerCounters = new Dictionary<Guid, int>(baseOrder.PrinterCounters);
			fixedCurrencyRates = baseOrder.FixedCurrencyRates.ToDictionary(p => p.Key, p => p.Value);
			externalData = baseOrder.ExternalData.ToDictionary(p => p.Key, p => p.Value);
			// Bonus items, payments, donations and guests are deep-cloned one by one. Editing them
			// never changes the saved order.
			bonusItems = new NotifyChangesList<BaseBonusItem>(this, baseOrder.BonusItems.Select(Serializer.DeepClone));
			payments = new NotifyChangesList<IPaymentItem>(this, baseOrder.Payments.Select(Serializer.DeepClone));
			donations = new NotifyChangesList<IPaymentItem>(this, baseOrder.Donations.Select(Serializer.DeepClone));
			guests = new NotifyChangesList<IBaseOrderGuest>(this, baseOrder.Guests.Select(Serializer.DeepClone));
		}

		/// <summary>
		/// This refreshes the builder from a saved order in place and keeps its id and list
		/// instances. Fields are written directly, so setter checks and per-property Invalidate are
		/// bypassed, as in the copying constructor.
		/// </summary>
		public virtual void Update( IBaseOrderEntity baseOrder )
		{
			// A null order throws ArgumentNullException before anything is replaced.
			if( baseOrder == null )
				throw new ArgumentNullException( "baseOrder" );

			// The Card51 info, items and combos are rebuilt as builders parented to this order.
			// The existing list instances are refilled, not replaced.
			braratroCard51Info = ServiceFactory.Instance.DataFactory.CreateBuilder(baseOrder.BraratroCard51Info, this);

			items.Set(baseOrder.Items.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)));
			combos.Set(baseOrder.Combos.Select(i => ServiceFactory.Instance.DataFactory.CreateBuilder(i, this)));

			// Scalars are taken as references from the source, overwriting local edits without any
			// equality check.
			pricingTime = baseOrder.PricingTime;
			closeInfo = baseOrder.CloseInfo;
			vatInvoiceParameters = baseOrder.VatInvoiceParameters;
			vatInvoiceInfo = baseOrder.VatInvoiceInfo;
			appliedPriceCategory = baseOrder.AppliedPriceCategory;
			defaultPriceCategory = baseOrder.DefaultPriceCategory;
			number = baseOrder.Number;
			fiscalDocumentSign = baseOrder.FiscalDocumentSign;
			openTime = baseOrder.OpenTime;
			positionInWaiterOrders = baseOrder.PositionInWaiterOrders;
			prechequeTime = baseOrder.PrechequeTime;
			repeatBillNumber = baseOrder.RepeatBillNumber;
			restaurantSection = baseOrder.RestaurantSection;
			status = baseOrder.Status;
			processingStatus = baseOrder.ProcessingStatus;
			tables = baseOrder.Tables;
			waiter = baseOrder.Waiter;
			sessionId = baseOrder.SessionId;
			stornoEvent = baseOrder.StornoEvent;
			sourceOrderInfo = baseOrder.SourceOrderInfo;
			groupOrderInfo = baseOrder.GroupOrderInfo;
			childOrderInfo = baseOrder.ChildOrderInfo;
			initialGuestsAmount = baseOrder.InitialGuestsAmount;
			reserveId = baseOrder.ReserveId;
			billInProgress = baseOrder.BillInProgress;
			billCancelledAfterFiscalization = baseOrder.BillCancelledAfterFiscalization;
			billCancelledWithoutConfirmation = baseOrder.BillCancelledWithoutConfirmation;
			cashRegisterIdPaymentFailed = baseOrder.CashRegisterIdPaymentFailed;
			cashRegisterIdPrepayFailed = baseOrder.CashRegisterIdPrepayFailed;
			isShutdownOnClosing = baseOrder.IsShutdownOnClosing;
			needHideOnCashRegister = baseOrder.NeedHideOnCashRegister;
			wasPrepayed = baseOrder.WasPrepayed;
			deletedNewItemsAmount = baseOrder.DeletedNewItemsAmount;
			deletedNewItemsSum = baseOrder.DeletedNewItemsSum;
			nextServeGroupNumber = baseOrder.NextServeGroupNumber;
			orderType = baseOrder.OrderType;
			originName = baseOrder.OriginName;
			comment = baseOrder.Comment;
			delayedDeletionInfo = baseOrder.DelayedDeletionInfo;
			isTopCookingPriority = baseOrder.IsTopCookingPriority;
			cookingPriority = baseOrder.CookingPriority;
			tabName = baseOrder.TabName;
			isVatIncludedOverride = baseOrder.IsVatIncludedOverride;
			lastChangeTimeByWaiter = baseOrder.LastChangeTimeByWaiter;
			paymentSplitMode = baseOrder.PaymentSplitMode;
			externalNumber = baseOrder.ExternalNumber;
			parentOrderId = baseOrder.ParentOrderId;
			chequeAdditionalInfo = baseOrder.ChequeAdditionalInfo;
			eInvoiceOrganizationId = baseOrder.EInvoiceOrganizationId;

			// These lists are refilled through their properties, so the same owner-bound list
			// instances are kept.
			FiscalChequeNumbers.Set(baseOrder.FiscalChequeNumbers);
			RemovedOrderItems.Set(baseOrder.RemovedOrderItems);
			CustomerIds.Set(baseOrder.CustomerIds);
			ExitNoPrintUsers.Set(baseOrder.ExitNoPrintUsers);

			// As in the constructor, a null source dictionary leaves the field null, and otherwise
			// the values are deep-cloned.
			detailedVatInvoiceParameters = baseOrder.DetailedVatInvoiceParameters?.ToDictionary(p => p.Key, p => Serializer.DeepClone(p.Value));
			detailedVatInvoiceInfo = baseOrder.DetailedVatInvoiceInfo?.ToDictionary(p => p.Key, p => Serializer.DeepClone(p.Value));

			// Discounts are replaced with a fresh clone. Any reference obtained earlier from
			// Discounts no longer belongs to this order after Update.
			discounts = ((DiscountsContainer)baseOrder.Discounts).Clone();
			// These are new dictionary instances, so callers holding the previous PrinterCounters,
			// FixedCurrencyRates or ExternalData keep the old data. A null source dictionary
			// throws ArgumentNullException.
			printerCounters = new Dictionary<Guid, int>(baseOrder.PrinterCounters);
			fixedCurrencyRates = baseOrder.FixedCurrencyRates.ToDictionary(p => p.Key, p => p.Value);
			externalData = baseOrder.ExternalData.ToDictionary(p => p.Key, p => p.Value);

			((NotifyChangesList<BaseBonusItem>)BonusItems).Update(baseOrder.BonusItems);
			((NotifyChangesList<IPaymentItem>)Payments).Update(baseOrder.Payments);
			((NotifyChangesList<IPaymentItem>)Donations).Update(baseOrder.Donations);
			((NotifyChangesList<IBaseOrderGuest>)Guests).Update(baseOrder.Guests);
		}
	}
}
