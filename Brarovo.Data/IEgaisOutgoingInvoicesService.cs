using System;
using System.Threading.Tasks;

namespace Brarovo.Data {
    /// <summary>
    /// Асинхронный сервис для работы с ЕГАИС.
    /// </summary>
    /// <remarks>
    /// Работает только с запII-2884#137133:
    /// - Подтверждает/отвергает ЕГАИС±накладные (запI-1477#137309).
    /// - Создает возвратную ЕГАИС-накладную (запI-1480#137309).
    /// - Сохраняет ЕГАИС-накладную (запI-1476#137309).
    /// </remarks>
    public interface IEgaisOutgoingInvoicesService {

        #region ЕГАИС-накладные

        /// <summary>
        /// Принять акт излишков с уже измененными марками.
        /// </summary>
        /// <param name="egaisInvoiceId">ID ЕГАИС-накладной.</param>
        IServiceMethodCall<object> ConfirmRecipientActWithChanges(Guid? egaisInvoiceId);

        /// <summary>
        /// Создает возвратную ЕГАИС-накладную в braratro по принятой в торговом зале ЕГАИС-накладной.
        /// </summary>
        /// <param name="egaisInvoiceId">ID принятой в торговом зале ЕГАИС-накладной.</param>
        IServiceMethodCall<EgaisInvoiceCreateResult> CreateReturnedOutgoingInvoice(Guid? egaisInvoiceId);

        /// <summary>
        /// Отвергнуть акт излишков с уже измененными марками.
        /// </summary>
        /// <param name="egaisInvoiceId">ID ЕГАИС-накладной.</param>
        IServiceMethodCall<object> RejectRecipientActWithChanges(Guid? egaisInvoiceId);

        /// <summary>
        /// Сохраняет ЕГАИС-накладную, созданную в торговом зале.
        /// </summary>
        /// <param name="egaisInvoice">ЕГАИС-накладная.</param>
        IServiceMethodCall<EgaisInvoiceSaveResult> SaveEgaisOutgoingInvoice(EgaisOutgoingInvoice egaisInvoice);

        /// <summary>
        /// Отправляем ЕГАИС-накладную, созданную в торговом зале на сервис УТМ.
        /// </summary>
        /// <param name="egaisInvoiceId">ID отправляемой накладной.</param>
        IServiceMethodCall<object> SendEgaisOutgoingInvoice(Guid? egaisInvoiceId);

        /// <summary>
        /// Callback form of ConfirmRecipientActWithChanges; the call returns no data, so
        /// resultHandler is a plain Action that signals completion only.
        /// </summary>
        void ConfirmRecipientActWithChanges(Guid? egaisInvoiceId, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Callback form of CreateReturnedOutgoingInvoice; resultHandler receives the creation
        /// result for the return invoice.
        /// </summary>
        void CreateReturnedOutgoingInvoice(Guid? egaisInvoiceId, AsyncErrorHandler errorHandler, Action<EgaisInvoiceCreateResult> resultHandler);

        /// <summary>
        /// Callback form of RejectRecipientActWithChanges; it returns no data, so a plain Action
        /// signals completion.
        /// </summary>
        void RejectRecipientActWithChanges(Guid? egaisInvoiceId, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Callback form of SaveEgaisOutgoingInvoice.
        /// </summary>
        void SaveEgaisOutgoingInvoice(EgaisOutgoingInvoice egaisInvoice, AsyncErrorHandler errorHandler, Action<EgaisInvoiceSaveResult> resultHandler);

        /// <summary>
        /// Callback form of SendEgaisOutgoingInvoice; it returns no data, so resultHandler only
        /// signals that the send request finished.
        /// </summary>
        void SendEgaisOutgoingInvoice(Guid? egaisInvoiceId, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Task form of ConfirmRecipientActWithChanges; it is typed Task of object because the
        /// operation returns no meaningful value.
        /// </summary>
        Task<object> ConfirmRecipientActWithChanges(Guid? egaisInvoiceId, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of CreateReturnedOutgoingInvoice.
        /// </summary>
        Task<EgaisInvoiceCreateResult> CreateReturnedOutgoingInvoice(Guid? egaisInvoiceId, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of RejectRecipientActWithChanges; the object result carries no meaningful
        /// value.
        /// </summary>
        Task<object> RejectRecipientActWithChanges(Guid? egaisInvoiceId, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of SaveEgaisOutgoingInvoice.
        /// </summary>
        Task<EgaisInvoiceSaveResult> SaveEgaisOutgoingInvoice(EgaisOutgoingInvoice egaisInvoice, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of SendEgaisOutgoingInvoice; the object result carries no meaningful value.
        /// </summary>
        Task<object> SendEgaisOutgoingInvoice(Guid? egaisInvoiceId, object asyncState, TimeSpan? requestTimeout = null);

        #endregion

    }
}
