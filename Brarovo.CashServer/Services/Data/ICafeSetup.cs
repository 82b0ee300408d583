using System;
using System.Collections.Generic;
using Brarovo.CashServer.Config;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.Data;
using Brarovo.Framework.Attributes.JetBrains;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Конфигурация для кафе
    /// </summary>
    public interface ICafeSetup : IServerEntity, IRootEntity
    {
		/// <summary>
		/// Параметры по резервам
		/// </summary>
		IReservesSettings ReservesSettings { get; }

        /// <summary>
        /// План счетов
        /// </summary>
        IChartOfAccounts ChartOfAccounts { get; }

        /// <summary>
        /// Настройки кафе-сессии
        /// </summary>
        ICafeSessionSettings CafeSessionSettings { get; }

		/// <summary>
		/// Настройки шаблонов чеков
		/// </summary>
		IChequeTemplatesSettings ChequeTemplatesSettings { get; }

        /// <summary>
        /// Допустимая сумма наличных операций для предупреждения сотрудника о необходимости инкассации
        /// </summary>
        [CanBeNull]decimal? EncashmentWarningSum { get; }

        /// <summary>
        /// Действие после печати пречека
        /// </summary>
        ActionAfterPrintType AfterPrecheckTack { get; }

        /// <summary>
        /// Действие после оплаты
        /// </summary>
        ActionAfterPaymentType AfterPaymentTack { get; }

        /// <summary>
        /// Префикс для сканирования штриха весового товара с помощью HOST.EXE
        /// </summary>
        int PrefixBarcodeWeightGoods { get; }

        /// <summary>
        /// Префикс для сканирования штриха товара с указанием количества
        /// </summary>
        int PrefixBarcodePieceGoods { get; }

        /// <summary>
        /// Префикс для сканирования штриха служебной карты
        /// </summary>
        int PrefixBarcodeServiceCheques { get; }

        /// <summary>
        /// Использовать 128 евро штриход
        /// </summary>
        bool UseEan128 { get; }

        /// <summary>
        /// Действия после печати чека (например,принтер кухни) - возможно удалить
        /// </summary>
        ActionAfterPrintType AfterPrintTack { get; }

        /// <summary>
        /// Тип экрана блокировки
        /// </summary>
        BlockPageType BlockPageType { get; }

		/// <summary>
		/// Отображать ли выручку официанта по блюдам
		/// </summary>
	    bool DisplayWaiterRevenueByDishes { get; }
        
        /// <summary>
        /// Заголовок пречека
        /// </summary>
        string BillHeader { get; }

        /// <summary>
        /// Окончание пречека
        /// </summary>
        string BillFooter { get; }

        /// <summary>
        /// Заголовок Z-отчета
        /// </summary>
        string ReportHeader { get; }

		/// <summary>
		/// Время задержки в автоматическом режиме  перед печатью пречека при оплате карточкой
		/// </summary>
		TimeSpan AutoServicePrintDelay { get; }

		/// <summary>
		/// Необходимость подтверждения предоплаты
		/// </summary>
		bool RequirePrepayConfirmation { get; }

        /// <summary>
        /// Закрывать окно предоплаты после предоплаты
        /// </summary>
        bool CloseWindowAfterPrepay { get; }

		/// <summary>
		/// Счет НДС с продаж
		/// </summary>
		IAccount SalesNdsAccount { get; }

		/// <summary>
		/// Параметры отображения счёта на терминалах
		/// </summary>
		ITerminalsSettings TerminalSettings { get; }

        /// <summary>
        /// Тип пенальти/бонуса при удалении напечатанных позиций
        /// </summary>
        IPenaltyOrBonusType DeletionOfPrintedItemsPenaltyType { get; }

		/// <summary>
		/// Является ли глобальный стоп-лист строгим
		/// </summary>
		bool StopListIsStrict { get; }

        /// <summary>
        /// Сбрасывать ли счетчик заказов при закрытии кафе-сессии
        /// </summary>
        bool ResetOrdersCounterAfterCafeSessionClose { get; }

        /// <summary>
        /// Никогда не пытаться подтвердить разрешение на какие-либо действия
        /// Полезно, когда сервер braratroRMlicensing
        /// </summary>
        bool NeverConfirmPermission { get; }

        /// <summary>
        /// Необходимо ли печатать служебные чеки для переноса заказа или перенесенных позиций справа
        /// </summary>
        bool ShouldPrintServiceChequeOnOrderChangeTableOrItems { get; }
		
		/// <summary>
		/// Использовать сквозной учёт
		/// </summary>
		bool ThroughInputEnabled { get; }

		/// <summary>
		/// Максимальный размер чека при оплате
		/// </summary>
		decimal? MaximalChequeSum { get; }

		/// <summary>
		/// Минимальный размер чека при оплате
		/// </summary>
		decimal MinimalChequeSum { get; }

		/// <summary>
		/// Максимальное значение гостей при разбиении чека при оплате
		/// </summary>
		int MaxInitialRealGuestCount { get; }

		/// <summary>
		/// Налоговая ставка на предоплату
		/// </summary>
		ITaxCategory PrepayTaxCategory { get; }

		/// <summary>
		/// Категория для печати предоплаты
		/// </summary>
		IProductItemCategory PrepayItemCategory { get; }

		/// <summary>
		/// Категория для печати доставки при отсутствии категории у продажи
		/// </summary>
		IProductItemCategory PaymentItemCategory { get; }

		/// <summary>
		/// Текст, отображаемый на дисплее покупателя на экране инициализации
		/// </summary>
		string LoginScreenCustomerDisplayText { get; }

        /// <summary>
        /// Необходимо ли печатать служебные чеки для отмены заказа
        /// </summary>
        bool ShouldPrintServiceChequeOnOrderStorno { get; }

        /// <summary>
        /// Необходимо ли печатать служебные чеки для внесения или выплаты наличных
        /// </summary>
        bool ShouldPrintServiceChequeOnPayInPayOut { get; }

        /// <summary>
        /// Код страны для телефонного номера
        /// </summary>
        string CountryPhoneCode { get; }

        /// <summary>
        /// Настройки долга официанта
        /// </summary>
        IWaiterDebtSettings WaiterDebtSettings { get; }

        /// <summary>
        /// Настройки раздела "Кухня"
        /// </summary>
        IRestaurantKitchenSettings RestaurantKitchenSettings { get; }

        /// <summary>
        /// Включены должны ли цены в меню включать НДС или нет
        /// </summary>
        bool IncludeNdsInDishPrice { get; }

        /// <summary>
        /// Настройки PBX
        /// </summary>
        PbxSettings PbxSettings { get; }

        /// <summary>
        /// Настройки протокола TAPI
        /// </summary>
        TapiSettings TapiSettings { get; }

        /// <summary>
        /// Отображать разделение баланса по кассам
        /// </summary>
        bool UseCashDrawersMapping { get; }

		/// <summary>
        /// Категория, по умолчанию используемая в операции "разделение чека", выбор касс
		/// </summary>
	    ICashFlowCategory DefaultCashFlowCategory { get; }

		/// <summary>
		/// Категория назначения платежа для печати предоплат
		/// </summary>
		ICashFlowCategory PrepayCashFlowCategory { get; }

		/// <summary>
		/// Обязательное заполнение контрагента в списке контрагентов и в заказе для типов доставок
		/// </summary>
		OrderTypeFillRequirements OrderTypeFillRequirements { get; }

		/// <summary>
		/// Список возможных изменений налогов
		/// </summary>
		IList<IOverrideVatItem> OverrideVats { get; }

		/// <summary>
		/// Фоновая картинка обложки
		/// </summary>
		Guid BackgroundImageId { get; }

		/// <summary>
		/// Разрешить возвращать предоплату из заказа в сессию, отличную от той, в которой заказ был создан
		/// </summary>
		bool CanReturnPrepayInAnotherCafeSession { get; }

		/// <summary>
		/// Счет учета возврата предоплаченных блюд
		/// </summary>
		IAccount PrepayReturnAccount { get; }

		/// <summary>
		/// Метод пересчёта не целочисленного количества товара в заказах
		/// </summary>
		FractionalProductAmountMode FractionalProductAmountMode { get; }

        /// <summary>
        /// Флаг отвечающий за невозможность закрыть сотрудника, если свзяан с заказом
        /// </summary>
        bool ClosePersonalSessionWithOrdersForbidden { get; }

	    /// <summary>
	    /// Тип открытия входа в счет
	    /// </summary>
	    InputRequisitesType InputRequisitesType { get; }

		/// <summary>
		/// Задизейбленый чекбокс "автоматом возвращать предоплату" только если это тру
		/// </summary>
	    bool EditOrderIfFullPrepay { get; }

		/// <summary>
		/// Отображать ли относительное количество модификаторов в чеках
		/// </summary>
	    bool DisplayRelativeNumberOfModifiers { get; }

		/// <summary>
		/// Скрывать модификаторы, цена которых равна нулю, если для них указана группа, 
		/// по которым позволено выбрать только одно значение
		/// </summary>
	    bool HideZeroMutexModifiers { get; }

		/// <summary>
		/// Whether a VAT invoice is printed.
		/// </summary>
		bool PrintVatInvoice { get; }

		/// <summary>
		/// Флаг отвечающий за старую авторизацию операции аннулирования заказа
		/// </summary>
        bool DoNotAuthorizeBillCancellation { get; }

	    /// <summary>
		/// Флаг отвечаюший за запрет на изменение оплаченного заказа, созданного в сессии
		/// </summary>
	    bool PreventOrderEditAfterBill { get; }

		/// <summary>
		/// Разрешить менять тип оплаты при частичном возврате
		/// </summary>
	    bool AllowChangePaymentTypeForPartialRefund { get; }

		/// <summary>
		/// Отображать иностранное имя блюда в чеках и меню
		/// </summary>
		bool UseForeignNameForMenuAndBills { get; }

        /// <summary>
        /// Параметры обработки документов
        /// </summary>
	    IDocumentProcessingSettings DocumentSettings { get; }
        
        /// <summary>
        /// Какую задержку ставить перед печатью чеков по блюдам при перепечатке из истории заказов
        /// </summary>
		TimeSpan CookingCompleteChequePrintDelay { get; }

        /// <summary>
        /// Минимальное ограничение введения цены для блюд открытой цены
        /// </summary>
		decimal MinOpenPriceLimit { get; }

        /// <summary>
        /// Максимальное ограничение введения цены для блюд открытой цены
        /// </summary>
		decimal? MaxOpenPriceLimit { get; }

        /// <summary>
        /// Тип применения стоп листов для групп
        /// </summary>
        bool UseStopListForGroup { get; }

        /// <summary>
        /// Тип сброса нумераторов счетчиков номеров счетчиков фв
        /// </summary>
        VatInvoiceNumberCounterResetPeriodType VatInvoiceNumberCounterResetPeriodType { get; }
    }
}
