extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxteMex.Api.Data;
using IxteMexApiV7::IxteMex.Api.Data.Brd;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Orders;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Security;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V7.Data.Orders
{
	[Serializable]
	internal sealed class DeliveryOrder : Entity, IDeliveryOrder, ISerializable
	{
		public DeliveryOrder(Guid id) : base(id) { }

		/// <summary>
		/// Id родительского заказа
		/// </summary>
		public Guid? SourceId { get; set; }

		/// <summary>
		/// Id доставки
		/// </summary>
		public Guid DeliveryId { get; set; }
		
		/// <summary>
		/// Данные клиента
		/// </summary>
		public IClient Client { get; set; }
		
		/// <summary>
		/// Курьер, которому назначен заказ
		/// </summary>
		public IUser Courier { get; set; }
		
		/// <summary>
		/// Данные службы доставки
		/// </summary>
		public IExternalCourierServiceData ExternalCourierServiceData { get; set; }
		
		/// <summary>
		/// Пользователь, создавший заказ
		/// </summary>
		public IUser DeliveryOperator { get; set; }
		
		/// <summary>
		/// Является ли курьер только что выбранным в фронте вручную
		/// </summary>
		public bool IsCourierSelectedManually { get; set; }
		
		/// <summary>
		/// Статус доставки
		/// </summary>
		public DeliveryStatus DeliveryStatus { get; set; }
		
		/// <summary>
		/// Причина отмены
		/// </summary>
		public IDeliveryCancelCause CancelCause { get; set; }
		
		/// <summary>
		/// Комментарий к отмене
		/// </summary>
		public string CancelComment { get; set; }
		
		/// <summary>
		/// Время отмены
		/// </summary>
		public DateTime? CancelTime { get; set; }
		
		/// <summary>
		/// Телефон клиента
		/// </summary>
		public string Phone { get; set; }
		
		/// <summary>
		/// Email клиента
		/// </summary>
		public string Email { get; set; }
		
		/// <summary>
		/// Имя клиента 
		/// </summary>
		public string ClientName { get; set; }
		
		/// <summary>
		/// Комментарий
		/// </summary>
		public string Comment { get; set; }
		
		/// <summary>
		/// Адрес доставки
		/// </summary>
		public IAddress Address { get; set; }

		/// <summary>
		/// Время создания заказа
		/// </summary>
		public DateTime CreateTime { get; set; }
		
		/// <summary>
		/// Ожидаемое время доставки
		/// </summary>
		public DateTime ExpectedDeliverTime { get; set; }
		
		/// <summary>
		/// Время подтверждения
		/// </summary>
		public DateTime? ConfirmTime { get; set; }
		
		/// <summary>
		/// Время окончания приготовления
		/// </summary>
		public DateTime? CookingFinishTime { get; set; }

		/// <summary>
		/// Время печати чека
		/// </summary>
		public DateTime? PrintTime { get; set; }

		/// <summary>
		/// Время передачи курьеру
		/// </summary>
		public DateTime? SendTime { get; set; }

		/// <summary>
		/// Фактическое время доставки
		/// </summary>
		public DateTime? ActualDeliverTime { get; set; }

		/// <summary>
		/// Время закрытия доставки
		/// </summary>
		public DateTime? DeliveryCloseTime { get; set; }

		/// <summary>
		/// Предсказанное время готовности
		/// </summary>
		public DateTime? PredictedCookingCompleteTime { get; set; }

		/// <summary>
		/// Предсказанное время доставки
		/// </summary>
		public DateTime? PredictedDeliveryTime { get; set; }

		/// <summary>
		/// Является ли напечатанный чек заказа актуальным
		/// </summary>
		public bool IsPrintedBillActual { get; set; }

		/// <summary>
		/// Длительность доставки
		/// </summary>
		public TimeSpan? Duration { get; set; }

		/// <summary>
		/// Адрес кафе
		/// </summary>
		public string CafeAddress { get; set; }

		/// <summary>
		/// Есть ли у доставки проблемы
		/// </summary>
		public bool HasProblem { get; set; }

		/// <summary>
		/// Комментарий к проблемам
		/// </summary>
		public string ProblemComment { get; set; }

		/// <summary>
		/// Разделить на каждого или по одному чеку 
		/// </summary>
		public bool SplitBetweenPersons { get; set; }
		
		/// <summary>
		/// Рекламная кампания
		/// </summary>
		public IMarketingSource MarketingSource { get; set; }

		/// <summary>
		/// Широта
		/// </summary>
		public double? Latitude { get; set; }

		/// <summary>
		/// Долгота
		/// </summary>
		public double? Longitude { get; set; }

		/// <summary>
		/// Номер заказа в маршруте курьера
		/// </summary>
		public int? IndexInCourierRoute { get; set; }

		/// <summary>
		/// Авторизован ли клиент в braratroBiz
		/// </summary>
		public bool IsCustomerAuthorizedInBraratroBiz { get; set; }

		/// <summary>
		/// Хэш последних проверенных ограничений доставки
		/// </summary>
		public string LastVerifiedDeliveryRestrictionsHash { get; set; }

		/// <summary>
		/// Кастомные данные
		/// </summary>
		public string CustomApiData { get; set; }

		/// <summary>
		/// Ожидаемая длительность доставки
		/// </summary>
		public TimeSpan? ExpectedDuration { get; set; }

		/// <summary>
		/// Id перемещаемого заказа
		/// </summary>
		public Guid? MovedDeliveryId { get; set; }

		/// <summary>
		/// Полная сумма заказа до применения скидок и наценок
		/// </summary>
		public decimal FullSum { get; set; }

		/// <summary>
		/// Итоговая сумма заказа за вычетом суммы скидок и наценок
		/// </summary>
		public decimal ResultSum { get; set; }

		/// <summary>
		/// Скидки и наценки заказа
		/// </summary>
		public IReadOnlyList<IDiscountItem> Discounts { get; internal set; }


		/// <summary>
		/// Скидки и наценки заказа с информацией для аудита
		/// </summary>
		public IReadOnlyList<IAppliedDiscountItem> AppliedDiscounts { get; internal set; }

		/// <summary>
		/// Id посетителей, связанных с заказом
		/// </summary>
		public IReadOnlyList<Guid> CustomerIds { get; internal set; }

		/// <summary>
		/// Гости
		/// </summary>
		public IReadOnlyList<IOrderGuestItem> Guests { get; internal set; }

		/// <summary>
		/// Блюда заказа
		/// </summary>
		public IReadOnlyList<IOrderRootItem> Items { get; internal set; }

		/// <summary>
		/// Список платежей в заказе
		/// </summary>
		public IReadOnlyList<IPaymentItem> Payments { get; internal set; }

		/// <summary>
		/// Список платежей чаевых в заказе
		/// </summary>
		public IReadOnlyList<IPaymentItem> Donations { get; internal set; }

		/// <summary>
		/// Статус заказа
		/// </summary>
		public OrderStatus Status { get; set; }

		/// <summary>
		/// Время открытия
		/// </summary>
		public DateTime OpenTime { get; set; }

		/// <summary>
		/// Время печати чека
		/// </summary>
		public DateTime? BillTime { get; set; }

		/// <summary>
		/// Время закрытия
		/// </summary>
		public DateTime? CloseTime { get; set; }

		/// <summary>
		/// Номер перепечатанного чека
		/// </summary>
		public int RepeatBillNumber { get; set; }

		/// <summary>
		/// Номер фискального чека
		/// </summary>
		public int? FiscalChequeNumber { get; set; }

		/// <summary>
		/// Порядковый номер заказа
		/// </summary>
		public int Number { get; set; }

		/// <summary>
		/// Столы заказа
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
		/// Является ли заказ банкетом
		/// </summary>
		public bool IsBanquetOrder { get; set; }

		/// <summary>
		/// Сумма проведённых платежей
		/// </summary>
		public decimal ProcessedPaymentsSum { get; set; }

		/// <summary>
		/// Предполагаемое число гостей
		/// </summary>
		public int EstimatedGuestsCount { get; set; }

		/// <summary>
		/// Тип заказа
		/// </summary>
		public IOrderType OrderType { get; set; }

		/// <summary>
		/// Происхождение
		/// </summary>
		public string OriginName { get; set; }

		/// <summary>
		/// Время расчета
		/// </summary>
		public DateTime? PricingTime { get; set; }

		/// <summary>
		/// Комбо
		/// </summary>
		public IReadOnlyList<IOrderCombo> Combos { get; internal set; }

        /// <summary>
        /// Доп. информация для интеграции с braratroCard 5.1
        /// </summary>		        
		public IBraratroCard51OrderInfo BraratroCard51Info { get; set; }

        /// <summary>
        /// Был ли заказ предоплачен
        /// </summary>	     
		public bool WasPrepaid { get; set; }

        /// <summary>
        /// Является ли заказ приоритетным
        /// </summary>         
		public bool IsTopCookingPriority { get; set; }

		/// <summary>
		/// Число, определяющее порядок приготовления, заказы с более высоким приоритетом должны готовиться раньше
		/// </summary>
		public int CookingPriority { get; set; }

        /// <summary>
        /// Ценовая категория
        /// </summary>         
		public IPriceCategory PriceCategory { get; set; }

		/// <summary>
		/// Кастомное имя заказа
		/// </summary>
		public string TabName { get; set; }

		/// <summary>
		/// Id сторнированного заказа
		/// </summary>
		public Guid? StornedOrderId { get; set; }

		/// <summary>
		/// Guid терминала, с которого отправлялась операция, породившая заказ
		/// </summary>
		public Guid LastChangedTerminalId { get; set; }

		#region IOrderStub

		/// <inheritdoc />
		public int Revision { get; set; }

		#endregion

		private DeliveryOrder(SerializationInfo info, StreamingContext context)
			: base((Guid)info.GetValue("Id", typeof(Guid)))
		{
			SourceId = (Guid?)info.GetValue("SourceId", typeof(Guid?));
			DeliveryId = (Guid)info.GetValue("DeliveryId", typeof(Guid));
			Client = (IClient)info.GetValue("Client", typeof(IClient));
			Courier = (IUser)info.GetValue("Courier", typeof(IUser));
			ExternalCourierServiceData = (IExternalCourierServiceData)info.GetValue("ExternalCourierServiceData", typeof(IExternalCourierServiceData));
			DeliveryOperator = (IUser)info.GetValue("DeliveryOperator", typeof(IUser));
			IsCourierSelectedManually = (bool)info.GetValue("IsCourierSelectedManually", typeof(bool));
			DeliveryStatus = (DeliveryStatus)info.GetValue("DeliveryStatus", typeof(DeliveryStatus));
			CancelCause = (IDeliveryCancelCause)info.GetValue("CancelCause", typeof(IDeliveryCancelCause));
			CancelComment = (string)info.GetValue("CancelComment", typeof(string));
			CancelTime = (DateTime?)info.GetValue("CancelTime", typeof(DateTime?));
			Phone = (string)info.GetValue("Phone", typeof(string));
			Email = (string)info.GetValue("Email", typeof(string));
			ClientName = (string)info.GetValue("ClientName", typeof(string));
			Comment = (string)info.GetValue("Comment", typeof(string));
			Address = (IAddress)info.GetValue("Address", typeof(IAddress));
			CreateTime = (DateTime)info.GetValue("CreateTime", typeof(DateTime));
			ExpectedDeliverTime = (DateTime)info.GetValue("ExpectedDeliverTime", typeof(DateTime));
			ConfirmTime = (DateTime?)info.GetValue("ConfirmTime", typeof(DateTime?));
			CookingFinishTime = (DateTime?)info.GetValue("CookingFinishTime", typeof(DateTime?));
			PrintTime = (DateTime?)info.GetValue("PrintTime", typeof(DateTime?));
			SendTime = (DateTime?)info.GetValue("SendTime", typeof(DateTime?));
			ActualDeliverTime = (DateTime?)info.GetValue("ActualDeliverTime", typeof(DateTime?));
			DeliveryCloseTime = (DateTime?)info.GetValue("DeliveryCloseTime", typeof(DateTime?));
			PredictedCookingCompleteTime = (DateTime?)info.GetValue("PredictedCookingCompleteTime", typeof(DateTime?));
			PredictedDeliveryTime = (DateTime?)info.GetValue("PredictedDeliveryTime", typeof(DateTime?));
			IsPrintedBillActual = (bool)info.GetValue("IsPrintedBillActual", typeof(bool));
			Duration = (TimeSpan?)info.GetValue("Duration", typeof(TimeSpan?));
			CafeAddress = (string)info.GetValue("CafeAddress", typeof(string));
			HasProblem = (bool)info.GetValue("HasProblem", typeof(bool));
			ProblemComment = (string)info.GetValue("ProblemComment", typeof(string));
			SplitBetweenPersons = (bool)info.GetValue("SplitBetweenPersons", typeof(bool));
			MarketingSource = (IMarketingSource)info.GetValue("MarketingSource", typeof(IMarketingSource));
			Latitude = (double?)info.GetValue("Latitude", typeof(double?));
			Longitude = (double?)info.GetValue("Longitude", typeof(double?));
			IndexInCourierRoute = (int?)info.GetValue("IndexInCourierRoute", typeof(int?));
			IsCustomerAuthorizedInBraratroBiz = (bool)info.GetValue("IsCustomerAuthorizedInBraratroBiz", typeof(bool));
			LastVerifiedDeliveryRestrictionsHash = (string)info.GetValue("LastVerifiedDeliveryRestrictionsHash", typeof(string));
			CustomApiData = (string)info.GetValue("CustomApiData", typeof(string));
			ExpectedDuration = (TimeSpan?)info.GetValue("ExpectedDuration", typeof(TimeSpan?));
			MovedDeliveryId = (Guid?)info.GetValue("MovedDeliveryId", typeof(Guid?));
			FullSum = (decimal)info.GetValue("FullSum", typeof(decimal));
			ResultSum = (decimal)info.GetValue("ResultSum", typeof(decimal));
			Discounts = (IReadOnlyList<IDiscountItem>)info.GetValue("Discounts", typeof(IReadOnlyList<IDiscountItem>));
			AppliedDiscounts = (IReadOnlyList<IAppliedDiscountItem>) info.GetValue("AppliedDiscounts", typeof(IReadOnlyList<IAppliedDiscountItem>));
			CustomerIds = (IReadOnlyList<System.Guid>)info.GetValue("CustomerIds", typeof(IReadOnlyList<System.Guid>));
			Guests = (IReadOnlyList<IOrderGuestItem>)info.GetValue("Guests", typeof(IReadOnlyList<IOrderGuestItem>));
			Items = (IReadOnlyList<IOrderRootItem>)info.GetValue("Items", typeof(IReadOnlyList<IOrderRootItem>));
			Payments = (IReadOnlyList<IPaymentItem>)info.GetValue("Payments", typeof(IReadOnlyList<IPaymentItem>));
			Donations = (IReadOnlyList<IPaymentItem>)info.GetValue("Donations", typeof(IReadOnlyList<IPaymentItem>));
			Status = (OrderStatus)info.GetValue("Status", typeof(OrderStatus));
			OpenTime = (DateTime)info.GetValue("OpenTime", typeof(DateTime));
			BillTime = (DateTime?)info.GetValue("BillTime", typeof(DateTime?));
			CloseTime = (DateTime?)info.GetValue("CloseTime", typeof(DateTime?));
			RepeatBillNumber = (int)info.GetValue("RepeatBillNumber", typeof(int));
			FiscalChequeNumber = (int?)info.GetValue("FiscalChequeNumber", typeof(int?));
			Number = (int)info.GetValue("Number", typeof(int));
			Tables = (IReadOnlyList<ITable>)info.GetValue("Tables", typeof(IReadOnlyList<ITable>));
			Waiter = (IUser)info.GetValue("Waiter", typeof(IUser));
			Cashier = (IUser)info.GetValue("Cashier", typeof(IUser));
			IsBanquetOrder = (bool)info.GetValue("IsBanquetOrder", typeof(bool));
			ProcessedPaymentsSum = (decimal)info.GetValue("ProcessedPaymentsSum", typeof(decimal));
			EstimatedGuestsCount = (int)info.GetValue("EstimatedGuestsCount", typeof(int));
			OrderType = (IOrderType)info.GetValue("OrderType", typeof(IOrderType));
			OriginName = (string)info.GetValue("OriginName", typeof(string));
			PricingTime = (DateTime?)info.GetValue("PricingTime", typeof(DateTime?));
			Combos = (IReadOnlyList<IOrderCombo>)info.GetValue("Combos", typeof(IReadOnlyList<IOrderCombo>));
			BraratroCard51Info = (IBraratroCard51OrderInfo)info.GetValue("BraratroCard51Info", typeof(IBraratroCard51OrderInfo));
			WasPrepaid = (bool)info.GetValue("WasPrepaid", typeof(bool));
			IsTopCookingPriority = (bool)info.GetValue("IsTopCookingPriority", typeof(bool));
            CookingPriority = (int)info.GetValue("CookingPriority", typeof(int));
			PriceCategory = (IPriceCategory)info.GetValue("PriceCategory", typeof(IPriceCategory));
			TabName = (string)info.GetValue("TabName", typeof(string));
			StornedOrderId = (Guid?)info.GetValue("StornedOrderId", typeof(Guid?));
			LastChangedTerminalId = (Guid)info.GetValue("LastChangedTerminalId", typeof(Guid));
			Revision = (int)info.GetValue("Revision", typeof(int));
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			if (info == null)
			{
				throw new System.ArgumentNullException("info");
			}

			info.AddValue("Id", Id);
			info.AddValue("SourceId", SourceId);
			info.AddValue("DeliveryId", DeliveryId);
			info.AddValue("Client", Client);
			info.AddValue("Courier", Courier);
			info.AddValue("ExternalCourierServiceData", ExternalCourierServiceData);
			info.AddValue("DeliveryOperator", DeliveryOperator);
			info.AddValue("IsCourierSelectedManually", IsCourierSelectedManually);
			info.AddValue("DeliveryStatus", DeliveryStatus);
			info.AddValue("CancelCause", CancelCause);
			info.AddValue("CancelComment", CancelComment);
			info.AddValue("CancelTime", CancelTime);
			info.AddValue("Phone", Phone);
			info.AddValue("Email", Email);
			info.AddValue("ClientName", ClientName);
			info.AddValue("Comment", Comment);
			info.AddValue("Address", Address);
			info.AddValue("CreateTime", CreateTime);
			info.AddValue("ExpectedDeliverTime", ExpectedDeliverTime);
			info.AddValue("ConfirmTime", ConfirmTime);
			info.AddValue("CookingFinishTime", CookingFinishTime);
			info.AddValue("PrintTime", PrintTime);
			info.AddValue("SendTime", SendTime);
			info.AddValue("ActualDeliverTime", ActualDeliverTime);
			info.AddValue("DeliveryCloseTime", DeliveryCloseTime);
			info.AddValue("PredictedCookingCompleteTime", PredictedCookingCompleteTime);
			info.AddValue("PredictedDeliveryTime", PredictedDeliveryTime);
			info.AddValue("IsPrintedBillActual", IsPrintedBillActual);
			info.AddValue("Duration", Duration);
			info.AddValue("CafeAddress", CafeAddress);
			info.AddValue("HasProblem", HasProblem);
			info.AddValue("ProblemComment", ProblemComment);
			info.AddValue("SplitBetweenPersons", SplitBetweenPersons);
			info.AddValue("MarketingSource", MarketingSource);
			info.AddValue("Latitude", Latitude);
			info.AddValue("Longitude", Longitude);
			info.AddValue("IndexInCourierRoute", IndexInCourierRoute);
			info.AddValue("IsCustomerAuthorizedInBraratroBiz", IsCustomerAuthorizedInBraratroBiz);
			info.AddValue("LastVerifiedDeliveryRestrictionsHash", LastVerifiedDeliveryRestrictionsHash);
			info.AddValue("CustomApiData", CustomApiData);
			info.AddValue("ExpectedDuration", ExpectedDuration);
			info.AddValue("MovedDeliveryId", MovedDeliveryId);
			info.AddValue("FullSum", FullSum);
			info.AddValue("ResultSum", ResultSum);
			info.AddValue("Discounts", Discounts);
			info.AddValue("AppliedDiscounts", AppliedDiscounts);
			info.AddValue("CustomerIds", CustomerIds);
			info.AddValue("Guests", Guests);
			info.AddValue("Items", Items);
			info.AddValue("Payments", Payments);
			info.AddValue("Donations", Donations);
			info.AddValue("Status", Status);
			info.AddValue("OpenTime", OpenTime);
			info.AddValue("BillTime", BillTime);
			info.AddValue("CloseTime", CloseTime);
			info.AddValue("RepeatBillNumber", RepeatBillNumber);
			info.AddValue("FiscalChequeNumber", FiscalChequeNumber);
			info.AddValue("Number", Number);
			info.AddValue("Tables", Tables);
			info.AddValue("Waiter", Waiter);
			info.AddValue("Cashier", Cashier);
			info.AddValue("IsBanquetOrder", IsBanquetOrder);
			info.AddValue("ProcessedPaymentsSum", ProcessedPaymentsSum);
			info.AddValue("EstimatedGuestsCount", EstimatedGuestsCount);
			info.AddValue("OrderType", OrderType);
			info.AddValue("OriginName", OriginName);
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
			info.AddValue("Revision", Revision);
		}
	}
}
