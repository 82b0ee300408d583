using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace IxteMex.Common.MVCFramework.ModelInterfaces
{
    /// <summary>
    /// Полная информация по закрытому заказу
    /// </summary>
    public interface IClosedOrderInfoModel : IClosedOrderBaseModel, IOrderInfoModel, IEntity, IWithId<Guid>
    {
        #region Properties
        /// <summary>
        /// Full data of a closed order, built on the base summary.
        /// </summary>
        string TabName { get; }
        string ExternalNumber { get; }
        string TaxationSystemName { get; }
        string VatInvoiceNumber { get; }
        decimal PrepaySum { get; }
        decimal DiscountItemPercent { get; }
        decimal IncreaseItemPercent { get; }
        bool IsAverageIncrease { get; }
        
        bool IsVatIncluded { get; }
        ICollection<IClosedOrderItemModel> Items { get; }
        ICollection<string> DishNamesSearchList { get; }
        ICollection<string> PaymentItems { get; }
        bool HasFiscalPayments { get; }
        string FiscalPaymentsString { get; }
        
        ICollection<Pair<string, string>> DiscountItems { get; }
        /// <summary>
        /// The stored entity the other fields come from.
        /// </summary>
        IBaseOrderEntity BaseOrder { get; }
        Guid CafeSessionId { get; }
        /// <summary>
        /// Null when the session number is not known.
        /// </summary>
        int? CafeSessionNumber { get; }
        ITableModel Table { get; }
        TableModelsList Tables { get; }
        decimal SplitVatSum { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Сторнирует заказ
        /// </summary>
        /// <param name="session">Смена</param>
        /// <param name="authData">Данные сторнирования</param>
        /// <param name="token">Токен с захватами</param>
        /// <param name="externalCashDrawer">Внешний ящик с деньгами</param>
        /// <param name="isPaymentTypeFastReplacement">Данный тип платежа является типом быстрой замены.</param>
        /// <param name="needCancelBill">Нужно отменять счет</param>
        /// <param name="needHideOnCashRegister">Нужно ли скрывать заказ на кассе</param>
        /// <param name="chequeAdditionalInfo">Доп. информация по чеку.</param>
        /// <param name="isCancellation">Это аннулирование?</param>
        /// <param name="fastCancel">Это быстрая отмена?</param>
        /// <param name="currentUser">Текущий пользователь.</param>
        /// <param name="changeProgressBarMessage">Метод установки сообщения индикатора прогресса.</param>
        /// <param name="organizationDetails">Реквизиты организации.</param>
        StornoResult Storno(ICafeSession session, IAuthData authData, ILockedObjectsToken token,
            ICashDrawer externalCashDrawer, bool isPaymentTypeFastReplacement, bool needCancelBill,
            bool needHideOnCashRegister, ChequeAdditionalInfo chequeAdditionalInfo, bool isCancellation, bool fastCancel,
            IUser currentUser, Action<string> changeProgressBarMessage = null, OrganizationDetailsInfo organizationDetails = null);
        
        /// <summary>
        /// Writes the builder's changes while the locks in the token are held.
        /// </summary>
        bool SaveOrder(IBaseOrderBuilder builder, ILockedObjectsToken token);
        #endregion

        string PriceCategoryName { get; }
    }
}
