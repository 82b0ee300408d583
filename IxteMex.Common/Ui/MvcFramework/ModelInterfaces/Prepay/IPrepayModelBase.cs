using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.ValueInput;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Prepay
{
    /// <summary>
    /// Shared state for the prepay, donation and waiter payment screens.
    /// </summary>
    public interface IPrepayModelBase : IDisposable
    {
        /// <summary>
        /// Список внесенных платежей
        /// </summary>
        ReadOnlyObservableCollection<IPrepayItemModel> Items { get; }

        /// <summary>
        /// Список типов оплат, через которые можно заплатить
        /// </summary>
        ReadOnlyObservableCollection<IPaymentType> PaymentTypes { get; }

        /// <summary>
        /// Курсы валют, выраженные в базовой
        /// </summary>
        IReadOnlyDictionary<IAdditionalCurrency, Decimal> CurrencyRates { get; set; }

        /// <summary>
        /// Replaces the list of payment types offered for selection.
        /// </summary>
        void UpdatePaymentTypes(IEnumerable<IPaymentType> paymentTypes);

        /// <summary>
        /// Заказ
        /// </summary>
        IBaseOrderBuilder Order { get; }

        /// <summary>
        /// Значение в блокноте
        /// </summary>
        IMoneyValueInputModel Numpad { get; }

        /// <summary>
        /// Можно ли редактирвоать предоплату
        /// </summary>
        Boolean CanEditItems { get; }

        /// <summary>
        /// Можно ли печатать чек
        /// </summary>
        Boolean CanPrintCheque { get; }
        
        /// <summary>
        /// Отображаются ли данные юр. лица
        /// </summary>
        Boolean IsOrganizationDetailsVisible { get; }
        
        /// <summary>
        /// Флаг, для того чтобы показывать меню гостей с предоплатами
        /// </summary>
        Boolean ShowGuestPrepays { get; }

        /// <summary>
        /// resetCurrentSum defaults to true, which clears the entered sum; pass false to keep what
        /// was typed.
        /// </summary>
        void Update(Boolean resetCurrentSum = true);

        /// <summary>
        /// Введенное в блокноте значение в десятичном формате
        /// </summary>
        Decimal DecimalSum { get; }

        /// <summary>
        /// Текущий выбранный платеж
        /// </summary>
        IPrepayItemModel SelectedItem { get; set; }

        /// <summary>
        /// Текущее значение типа выбранной для оплаты валюты и валюты оплаты
        /// </summary>
        PaymentTypeAndCurrency CurrentPaymentTypeAndCurrency { get; set; }

        /// <summary>
        /// Дает возможность создать платеж
        /// </summary>
        Boolean CanAddPrepay { get; }

        /// <summary>
        /// Даёт возмножность отредактировать платеж
        /// </summary>
        Boolean CanEditPrepayItem { get; }

        /// <summary>
        /// Дает возможность удалить платеж
        /// </summary>
        Boolean CanDeletePrepay { get; }

        /// <summary>
        /// Дает возможность выполнить платеж
        /// </summary>
        Boolean CanProcessItem { get; }

        /// <summary>
        /// Должен ли печатать чек электронного предоплатного счета
        /// </summary>
        Boolean ShouldPrintCheque { get; set; }

        /// <summary>
        /// ReadOnly value of input sum on window open;
        /// </summary>
        Nullable<Decimal> InitialSum { get; }
        /// <summary>
        /// ReadOnly string with valid initial value 
        /// </summary>
        String InitialSumInfo { get; }

        /// <summary>
        /// Total of the order that the prepayment is made against.
        /// </summary>
        Decimal OrderTotalSum { get; }

        OrganizationDetailsInfo OrganizationDetailsInfo { get; set; }
    }
}
