extern alias IxteMexApiV10;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Security.Permissions;
using IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Orders;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.Payments;
using IxteMexApiV10::IxteMex.Api.Data.Security;

namespace IxteMex.Api.V10Preview2.Data.Orders
{
    using IxteMexApiV10::IxteMex.Api;
	/// <summary>
	/// Класс заказа
	/// </summary>
	[Serializable]
	sealed class Order : Entity, IOrder, ISerializable
	{
		#region Constructors

		/// <summary>
		/// Only the id is set here. Every other property keeps its default: sums are 0, flags
		/// false, nullable times and ids null, and lists null rather than empty, until the caller
		/// assigns them.
		/// </summary>
		public Order(Guid id)
			:base(id)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Полная сумма заказа. Сумма без учёта скидок, но с несписанными продуктами.
		/// </summary>
		public decimal FullSum { get; set; }

		/// <summary>
		/// Фактическая сумма, которая будет внесена гостем
		/// </summary>
		public decimal ResultSum { get; set; }

		/// <summary>
		/// Скидки, которые будут применены к заказу
		/// </summary>
		public IReadOnlyList<IDiscountItem> Discounts { get; internal set; }

		/// <summary>
		/// Скидки, которые уже применены к заказу
		/// </summary>
		public IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts { get; internal set; }

		/// <summary>
		/// Скидки на заказ, применённые при расчёте
		/// </summary>
		public IReadOnlyList<IAppliedDiscountItem> PaymentDiscounts { get; internal set; }

		/// <summary>
		/// Клиенты
		/// </summary>
		public IReadOnlyList<Guid> CustomerIds { get; internal set; }

		/// <summary>
		/// Гости
		/// </summary>
		public IReadOnlyList<IOrderGuestItem> Guests { get; internal set; }

		/// <summary>
		/// Позиции заказа
		/// </summary>
		public IReadOnlyList<IOrderRootItem> Items { get; internal set; }

		/// <summary>
		/// Списанные позиции заказа
		/// </summary>
		public IReadOnlyList<IRemovedOrderItem> RemovedItems { get; internal set; }

		/// <summary>
		/// Платежи по заказу
		/// </summary>
		public IReadOnlyList<IPaymentItem> Payments { get; internal set; }

		/// <summary>
		/// Фонды
		/// </summary>
		public IReadOnlyList<IPaymentItem> Donations { get; internal set; }

		/// <summary>
		/// Статус заказа
		/// </summary>
		public OrderStatus Status { get; set; }

		/// <summary>
		/// Время создания заказа
		/// </summary>
		public DateTime OpenTime { get; set; }

		/// <summary>
		/// Время печати пречека
		/// </summary>
		public DateTime? BillTime { get; set; }

		/// <summary>
		/// Время закрытия заказа
		/// </summary>
		public DateTime? CloseTime { get; set; }

		/// <summary>
		/// Номер (количество) ранее пробитых пречеков
		/// </summary>
		public int RepeatBillNumber { get; set; }

		/// <summary>
		/// Номера фискальных чеков
		/// </summary>
		public IList<String> FiscalChequeNumbers { get; set; }
		
		/// <summary>
		/// Был ли фискализирован заказ до оплаты
		/// </summary>
		public bool IsFiscalizedBeforePayment { get; set; }

		/// <summary>
		/// Свободный номер заказа
		/// </summary>
		public int Number { get; set; }

		/// <summary>
		/// Столы
		/// </summary>
		public IReadOnlyList<ITable> Tables { get; internal set; }

		/// <summary>
		/// Официант
		/// </summary>
		public IUser Waiter { get; set; }

		/// <summary>
		/// Кассир
		/// </summary>
		public IUser Cashier { get; set; }

		/// <summary>
		/// Id связанного банкетного бронирования
		/// </summary>
		public Guid? ReserveId { get; set; }

		/// <summary>
		/// Id юридического лица, выступающего стороной заказа
		/// </summary>
		public Guid? EInvoiceOrganizationId { get; set; }

		/// <summary>
		/// Является ли заказ банкетным
		/// </summary>
		public bool IsBanquetOrder { get; set; }

		/// <summary>
		/// Быстрый заказ
		/// </summary>
		public bool IsFastFoodOrder { get; set; }

		/// <summary>
		/// Сумма обработанных платежей
		/// </summary>
		public decimal ProcessedPaymentsSum { get; set; }

		/// <summary>
		/// Количество гостей
		/// </summary>
		public int EstimatedGuestsCount { get; set; }

		/// <summary>
		/// Тип обслуживания
		/// </summary>
		public IOrderType OrderType { get; set; }

		/// <summary>
		/// Источник заказа
		/// </summary>
		public string OriginName { get; set; }

		/// <summary>
		/// Комментарий заказа
		/// </summary>
		public string Comment { get; set; }

		/// <summary>
		/// Время последнего изменения заказа. Нужно, в частности, для эл. чеков 2.0
		/// </summary>
		public DateTime? PricingTime { get; set; }

		/// <summary>
		/// Комбо
		/// </summary>
		public IReadOnlyList<IOrderCombo> Combos { get; internal set; }

		/// <summary>
		/// Данные для лояльности braratroCard 5.1
		/// </summary>
		public IBraratroCard51OrderInfo BraratroCard51Info { get; set; }

		/// <summary>
		/// Признак того, что гостем был оплачен первый счет на заказе
		/// </summary>
		public bool WasPrepaid { get; set; }

		/// <summary>
		/// Уникальная информация для чека
		/// </summary>
		public ChequeAdditionalInfo ChequeAdditionalInfo { get; set; }

		/// <summary>
		/// Настройки выставления счёт-фактуры
		/// </summary>
		public VatInvoiceParameters VatInvoiceParameters { get; set; }

		/// <summary>
		/// Детализированные настройки выставления счёт-фактуры
		/// </summary>
		public IReadOnlyDictionary<Guid, VatInvoiceParameters> DetailedVatInvoiceParameters { get; set; }

		/// <summary>
		/// Признак срочности заказа
		/// </summary>
		public bool IsTopCookingPriority { get; set; }

		/// <summary>
		/// Сортер кухни
		/// </summary>
		public int CookingPriority { get; set; }

		/// <summary>
		/// Ценовая категория, по которой выполняется заказ
		/// </summary>
		public IPriceCategory PriceCategory { get; set; }

		/// <summary>
		/// Имя вкладки
		/// </summary>
		public string TabName { get; set; }

		/// <summary>
		/// Идентификатор сторнированного заказа
		/// </summary>
		public Guid? StornedOrderId { get; set; }

		/// <summary>
		/// Идентификатор терминала, на котором последний раз изменялись данные заказа
		/// </summary>
		public Guid LastChangedTerminalId { get; set; }

		/// <summary>
		/// Внешний номер заказа
		/// </summary>
		public string ExternalNumber { get; set; }

		/// <summary>
		/// ID родительского заказа
		/// </summary>
		public Guid? ParentOrderId { get; set; }

		/// <summary>
		/// ID заказа группы
		/// </summary>
		public Guid? GroupOrderId { get; set; }

		public int Revision { get; set; }

		#endregion


		#region Serialization

		/// <summary>
		/// Called by the formatter when restoring an order, never by the program directly. Every
		/// key read here must match a key written in GetObjectData exactly, including case.
		/// SerializationInfo.GetValue throws SerializationException when a key is absent. So a
		/// property added to both methods makes streams written before that change unreadable, and
		/// a rename on one side only breaks every restore.
		/// </summary>
		private Order(SerializationInfo info, StreamingContext context)
		: this((Guid)info.GetValue("Id", typeof(Guid)))
		{
			// Id is read in the constructor chain before this line, so the base entity is fully
			// built before any property is filled.
			FullSum = (decimal)info.GetValue("FullSum", typeof(decimal));
			ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
			// The internal setters are why this constructor, inside the class, can restore the
			// read-only lists. The cast to the interface succeeds only if the stored object
			// implements it.
			Discounts = (IReadOnlyList<IDiscountItem>)info.GetValue("Discounts", typeof(IReadOnlyList<IDiscountItem>));
			AppliedDiscounts = (IReadOnlyList<IAppliedDiscountItem>)info.GetValue("AppliedDiscounts", typeof(IReadOnlyList<IAppliedDiscountItem>));
			PaymentDiscounts = (IReadOnlyList<IAppliedDiscountItem>)info.GetValue("PaymentDiscounts", typeof(IReadOnlyList<IAppliedDiscountItem>));
			CustomerIds = (IReadOnlyList<Guid>)info.GetValue("CustomerIds", typeof(IReadOnlyList<Guid>));
			Guests = (IReadOnlyList<IOrderGuestItem>)info.GetValue("Guests", typeof(IReadOnlyList<IOrderGuestItem>));
			Items = (IReadOnlyList<IOrderRootItem>)info.GetValue("Items", typeof(IReadOnlyList<IOrderRootItem>));
			RemovedItems = (IReadOnlyList<IRemovedOrderItem>)info.GetValue("RemovedItems", typeof(IReadOnlyList<IRemovedOrderItem>));
			Payments = (IReadOnlyList<IPaymentItem>)info.GetValue("Payments", typeof(IReadOnlyList<IPaymentItem>));
			Donations = (IReadOnlyList<IPaymentItem>)info.GetValue("Donations", typeof(IReadOnlyList<IPaymentItem>));
			Status = (OrderStatus)info.GetValue("Status", typeof(OrderStatus));
			OpenTime = (DateTime)info.GetValue("OpenTime", typeof(DateTime));
			// A null DateTime? is stored as a null object and the cast back to DateTime? yields
			// null. A cast to plain DateTime here would throw.
			BillTime = (DateTime?)info.GetValue("BillTime", typeof(DateTime?));
			CloseTime = (DateTime?)info.GetValue("CloseTime", typeof(DateTime?));
			RepeatBillNumber = (int)info.GetValue("RepeatBillNumber", typeof(int));
			// Unlike the lists above, this one is an IList with a public setter. The restored
			// object is the same mutable collection type that was saved.
			FiscalChequeNumbers = (IList<String>)info.GetValue("FiscalChequeNumbers", typeof(IList<String>));
			IsFiscalizedBeforePayment = (bool)info.GetValue("IsFiscalizedBeforePayment", typeof(bool));
			Number = (int)info.GetValue("Number", typeof(int));
			Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
			// Waiter and Cashier are saved as full user objects, not as ids, so their runtime
			// types must be serializable too.
			Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
			Cashier = (IUser)info.GetValue("Cashier", typeof(IUser));
			ReserveId = (Guid?)info.GetValue("ReserveId", typeof(Guid?));
			EInvoiceOrganizationId = (Guid?)info.GetValue("EInvoiceOrganizationId", typeof(Guid?));
			IsBanquetOrder = (bool)info.GetValue("IsBanquetOrder", typeof(bool));
			IsFastFoodOrder = (bool)info.GetValue("IsFastFoodOrder", typeof(bool));
			ProcessedPaymentsSum = (decimal)info.GetValue("ProcessedPaymentsSum", typeof(decimal));
			EstimatedGuestsCount = (int)info.GetValue("EstimatedGuestsCount", typeof(int));
			OrderType = (IOrderType)info.GetValue("OrderType", typeof(IOrderType));
			OriginName = (string)info.GetValue("OriginName", typeof(string));
			Comment = (string) info.GetValue("Comment", typeof(string));
			PricingTime = (DateTime?)info.GetValue("PricingTime", typeof(DateTime?));
			Combos = (IReadOnlyList<IOrderCombo>)info.GetValue("Combos", typeof(IReadOnlyList<IOrderCombo>));
			BraratroCard51Info = (IBraratroCard51OrderInfo)info.GetValue("BraratroCard51Info", typeof(IBraratroCard51OrderInfo));
			WasPrepaid = (bool)info.GetValue("WasPrepaid", typeof(bool));
			IsTopCookingPriority = (bool)info.GetValue("IsTopCookingPriority", typeof(bool));
			CookingPriority = (int)info.GetValue("CookingPriority", typeof(int));
			PriceCategory = (IPriceCategory)info.GetValue("PriceCategory", typeof(IPriceCategory));
			TabName = (string)info.GetValue("TabName", typeof(string));
			StornedOrderId = (Guid?)info.GetValue("StornedOrderId", typeof(Guid?));
			// Unlike the other ids this one is a plain Guid, so the stream must hold a Guid value
			// under this key. A missing terminal comes back as Guid.Empty, not null.
			LastChangedTerminalId = (Guid)info.GetValue("LastChangedTerminalId", typeof(Guid));
			ExternalNumber = (string)info.GetValue("ExternalNumber", typeof(string));
			ParentOrderId = (Guid?)info.GetValue("ParentOrderId", typeof(Guid?));
			GroupOrderId = (Guid?)info.GetValue("GroupOrderId", typeof(Guid?));
			// Reads are looked up by name, so their order here need not follow the order of
			// properties or the order of writes in GetObjectData. ChequeAdditionalInfo is read
			// after GroupOrderId and that has no effect.
			ChequeAdditionalInfo = (ChequeAdditionalInfo)info.GetValue("ChequeAdditionalInfo", typeof(ChequeAdditionalInfo));
			VatInvoiceParameters = (VatInvoiceParameters)info.GetValue("VatInvoiceParameters", typeof(VatInvoiceParameters));
			// The dictionary is restored as whatever concrete type was saved. The Guid keys and
			// VatInvoiceParameters values must all be serializable.
			DetailedVatInvoiceParameters = (IReadOnlyDictionary<Guid, VatInvoiceParameters>)
				info.GetValue("DetailedVatInvoiceParameters", typeof(IReadOnlyDictionary<Guid, VatInvoiceParameters>));
			// Revision is written last and read last. The two methods are kept in matching order
			// only so they are easier to compare side by side.
			Revision = (int)info.GetValue("Revision", typeof(int));
		}
		
		/// <summary>
		/// LinkDemand means code linking to this method needs the SerializationFormatter permission
		/// under .NET Framework code access security. Without it the call fails when linked, not
		/// when it runs.
		/// </summary>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The check runs before any write, so a null info fails with ArgumentNullException
			// naming the parameter rather than a NullReferenceException.
			if (info == null)
				throw new ArgumentNullException("info");

			// Id comes from the base Entity. It is written under the same key the deserialization
			// constructor reads before calling base(id).
			info.AddValue("Id", Id);
			info.AddValue("FullSum", FullSum);
			info.AddValue("ResultSum", ResultSum);
			// Collections are stored as their runtime objects, not copied into a neutral form. The
			// concrete list and item types behind these interfaces must be serializable
			// themselves, or the formatter throws while saving. A null list is saved as null and
			// comes back as null.
			info.AddValue("Discounts", Discounts);
			info.AddValue("AppliedDiscounts", AppliedDiscounts);
			info.AddValue("PaymentDiscounts", PaymentDiscounts);
			info.AddValue("CustomerIds", CustomerIds);
			info.AddValue("Guests", Guests);
			info.AddValue("Items", Items);
			info.AddValue("RemovedItems", RemovedItems);
			info.AddValue("Payments", Payments);
			info.AddValue("Donations", Donations);
			info.AddValue("Status", Status);
			info.AddValue("OpenTime", OpenTime);
			info.AddValue("BillTime", BillTime);
			info.AddValue("CloseTime", CloseTime);
			info.AddValue("RepeatBillNumber", RepeatBillNumber);
			info.AddValue("FiscalChequeNumbers", FiscalChequeNumbers);
			info.AddValue("IsFiscalizedBeforePayment", IsFiscalizedBeforePayment);
			info.AddValue("Number", Number);
			info.AddValue("Tables", Tables);
			info.AddValue("Waiter", Waiter);
			info.AddValue("Cashier", Cashier);
			info.AddValue("ReserveId", ReserveId);
			info.AddValue("EInvoiceOrganizationId", EInvoiceOrganizationId);
			info.AddValue("IsBanquetOrder", IsBanquetOrder);
			info.AddValue("IsFastFoodOrder", IsFastFoodOrder);
			info.AddValue("ProcessedPaymentsSum", ProcessedPaymentsSum);
			info.AddValue("EstimatedGuestsCount", EstimatedGuestsCount);
			info.AddValue("OrderType", OrderType);
			info.AddValue("OriginName", OriginName);
			info.AddValue("Comment", Comment);
			info.AddValue("PricingTime", PricingTime);
			info.AddValue("Combos", Combos);
			info.AddValue("BraratroCard51Info", BraratroCard51Info);
			info.AddValue("WasPrepaid", WasPrepaid);
			info.AddValue("IsTopCookingPriority", IsTopCookingPriority);
			info.AddValue("CookingPriority", CookingPriority);
			info.AddValue("PriceCategory", PriceCategory);
			info.AddValue("TabName", TabName);
			info.AddValue("StornedOrderId", StornedOrderId);
			info.AddValue("LastChangedTerminalId", LastChangedTerminalId);
			info.AddValue("ExternalNumber", ExternalNumber);
			info.AddValue("ParentOrderId", ParentOrderId);
			info.AddValue("GroupOrderId", GroupOrderId);
			info.AddValue("ChequeAdditionalInfo", ChequeAdditionalInfo);
			info.AddValue("VatInvoiceParameters", VatInvoiceParameters);
			info.AddValue("DetailedVatInvoiceParameters", DetailedVatInvoiceParameters);
			info.AddValue("Revision", Revision);
		}

		#endregion

		#region IEntity

		/// <summary>
		/// This is an explicit IEntity implementation returning the base Id, so callers holding
		/// IEntity see the same value as callers holding Order.
		/// </summary>
		Guid IEntity.Id
		{
			get
			{
				return Id;
			}
		}

		#endregion
	}
}
