using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.MVCFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Базовый интерфейс модели окна заранее оплаченных блюд
    /// </summary>
    public interface IPrepayModelBase : IDisposable
    {
        /// <summary>
        /// Возвращает сумму, которую необходимо оплатить
        /// </summary>
        decimal DecimalSum { get; }

        /// <summary>
        /// Возвращает или устанавливает выделенное блюдо в сетке
        /// </summary>
        IPrepayItemModel SelectedItem { get; set; }

        /// <summary>
        /// Возвращает или устанавливает выбранный тип платежа
        /// </summary>
        PaymentTypeAndCurrency CurrentPaymentTypeAndCurrency { get; set; }

        /// <summary>
        /// Возвращает признак того что возможна оплата
        /// </summary>
        Boolean CanAddPrepay { get; }

        /// <summary>
        /// Возвращает признак того что возможно редактирование выбранного блюда
        /// </summary>
        Boolean CanEditPrepayItem { get; }

        /// <summary>
        /// Возвращает признак того что возможно удаление выбранного блюда
        /// </summary>
        Boolean CanDeletePrepay { get; }

        /// <summary>
        /// Возвращает призннак того что возможна обработка выбранного блюда
        /// </summary>
        Boolean CanProcessItem { get; }

        /// <summary>
        /// Возвращает или устанавливает признак того что необходимо печатать чек
        /// </summary>
        Boolean ShouldPrintCheque { get; set; }

        /// <summary>
        /// Возвращает первоначальная сумму, внесенную в поп-ап окно
        /// </summary>
        decimal? InitialSum { get; }

        /// <summary>
        /// Возвращает информация о первоначально внесенной пользоветелем сумме
        /// </summary>
        string InitialSumInfo { get; }

        /// <summary>
        /// Возвращает сумму всех мест заказа
        /// </summary>
        decimal OrderTotalSum { get; }


        /// <summary>
        /// Возвращает список заранее внесенных блюд
        /// </summary>
        ReadOnlyObservableCollection<IPrepayItemModel> Items { get; }

        /// <summary>
        /// Возвращает список доступных типов платежей
        /// </summary>
        ReadOnlyObservableCollection<IPaymentType> PaymentTypes { get; }

        /// <summary>
        /// Возвращает список платежей и дополнительных валют с которыми нужно работать
        /// </summary>
        IDictionary<IAdditionalCurrency, Decimal> CurrencyRates { get; set; }

        /// <summary>
        /// Обновить модельку предоплаты
        /// </summary>
        /// <param name="paymentTypes">Коллекция PaymentTypes</param>
        void UpdatePaymentTypes(IEnumerable<IPaymentType> paymentTypes);

        /// <summary>
        /// Возвращает построенный заказ
        /// </summary>
        IBaseOrderBuilder Order { get; }

        /// <summary>
        /// Возвращает модель персонального нампада
        /// </summary>
        IMoneyValueInputModel Numpad { get; }

        /// <summary>
        /// Возвращает признак того что есть возможность редактирования внесенных платежей
        /// </summary>
        Boolean CanEditItems { get; }

        /// <summary>
        /// Возвращает признак того что разрешено в данный момент проводить печать бумажного чека
        /// </summary>
        Boolean CanPrintCheque { get; }

        /// <summary>
        /// Обновляет модель
        /// </summary>
        void Update(bool resetCurrentSum = true);
    }
}
