using System; 
using System.Collections.Generic; 
using System.Collections.Immutable; 

using JetBrains.Annotations; 

using Brarovo.CashServer.Services; 
using Brarovo.CashServer.Services.Api; 
using Brarovo.CashServer.Services.Data; 
using Brarovo.CashServer.Services.Data.LockInfo; 
using Brarovo.CashServer.Services.Data.Orders; 
using Brarovo.CashServer.Services.EntityBuilders.Orders; 
using Brarovo.Data; 
using Brarovo.Framework.Common; 
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

#nullable enable

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces
{
    /// <summary>
    /// Закрытый заказ.
    /// </summary>
    public interface IClosedOrderInfoModel : IClosedOrderBaseModel
    {
        /// <summary>
        /// TabName and TaxationSystemName are non-nullable strings, while VatInvoiceNumber below
        /// may be null.
        /// </summary>
        string TabName { get; }

        string TaxationSystemName { get; }

        /// <summary>
        /// Номер с/ф
        /// </summary>
        string? VatInvoiceNumber { get; }

        /// <summary>
        /// PrepaySum is decimal to keep money values exact.
        /// </summary>
        decimal PrepaySum { get; }

        /// <summary>
        /// Итоги/Скидка
        /// </summary>
        decimal DiscountItemPercent { get; }

        /// <summary>
        /// Итоги/Наценка
        /// </summary>
        decimal IncreaseItemPercent { get; }

        /// <summary>
        /// Nацeнка отображается, как среднее
        /// </summary>
        bool IsAverageIncrease { get; }

        /// <summary>
        /// НДС включен
        /// </summary>
        bool IsVatIncluded { get; }

        /// <summary>
        /// Товары
        /// </summary>
        ICollection<IClosedOrderItemModel> Items { get; }

        /// <summary>
        /// DishNamesSearchList is a separate collection of strings from Items.
        /// </summary>
        ICollection<string> DishNamesSearchList { get; }

        /// <summary>
        /// Отображение параметров оплаты закрытия заказа
        /// </summary>
        ICollection<string> PaymentItems { get; }

        /// <summary>
        /// HasFiscalPayments and FiscalPaymentsString are separate members and should agree when
        /// both are shown.
        /// </summary>
        bool HasFiscalPayments { get; }

        string FiscalPaymentsString { get; }

        /// <summary>
        /// Скидки чека
        /// </summary>
        ICollection<Pair<string, string>> DiscountItems { get; }

        /// <summary>
        /// Объект заказа, содержащий dataModel полей
        /// </summary>
        IBaseOrderEntity BaseOrder { get; }

        /// <summary>
        /// CustomerBinded is a read-only flag.
        /// </summary>
        bool CustomerBinded { get; }

        /// <summary>
        /// Open cafe session, which id was specified with order.
        /// </summary>
        Guid CafeSessionId { get; }

        /// <summary>
        /// Open cafe session, which number was specified with order.
        /// </summary>
        int? CafeSessionNumber { get; set; }

        /// <summary>
        /// Возвращает стол по номеру
        /// </summary>
        ITableModel? Table { get; }

        /// <summary>
        /// Tables and Table are nullable, so check for null before lookup.
        /// </summary>
        TableModelsList? Tables { get; }

        /// <summary>
        /// Storno and SaveOrder take an ILockedObjectsToken, so the caller acquires the lock first
        /// and passes it in. The last three parameters are optional. A null
        /// changeProgressBarMessage means no progress text is sent. A null organizationDetails
        /// means none are passed.
        /// </summary>
        StornoResult Storno(
            ICafeSession session,
            IAuthData authData,
            ILockedObjectsToken token,
            ICashDrawer? externalCashDrawer,
            bool isPaymentTypeFastReplacement,
            bool needCancelBill,
            bool needHideOnCashRegister,
            ChequeAdditionalInfo? chequeAdditionalInfo,
            IReadOnlyCollection<FiscalTag> fiscalTags,
            bool isCancellation,
            bool fastCancel,
            IUser currentUser,
            CallerDeterminator determinator,
            bool suggestRepeatOnError,
            Action<string>? changeProgressBarMessage = null,
            OrganizationDetailsInfo? organizationDetails = null,
            bool isReturnPayment = false);

        /// <summary>
        /// SaveOrder returns bool, so check the result before continuing.
        /// </summary>
        bool SaveOrder(IBaseOrderBuilder builder, ILockedObjectsToken token);

        string PriceCategoryName { get; }

        /// <summary>
        /// Флаг установлен, если заказ был возвращен частично.
        /// </summary>
        bool IsPartReturned { get; }

        /// <summary>
        /// Флаг установлен, если заказ был возвращен полностью.
        /// </summary>
        bool IsAllReturned { get; }

        /// <summary>
        /// Сумма с учетом скидки НДС
        /// </summary>
        decimal SplitVatSum { get; }
    }
}
