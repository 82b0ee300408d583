using System;
using System.Threading.Tasks;

namespace Brarovo.Data {
    /// <summary>
    /// Асинхронный сервис для работы с ЕГАИС.
    /// </summary>
    /// <remarks>
    /// Работает только с запII-2884#137133:
    /// - Выгружает ЕГАИС±накладные (запI-1479#137309).
    /// - Подтверждает/отвергает ЕГАИС±накладные (запI-1477#137309).
    /// - Создает приходную накладную в учете по ЕГАИС-накладной (запI-1478#137309).
    /// - Сохраняет ЕГАИС-накладную (запI-1476#137309).
    /// </remarks>
    public interface IEgaisIncomingInvoicesService {

        #region ЕГАИС-накладные

        /// <summary>
        /// Подтверждает ЕГАИС-накладную, созданную поставщиком.
        /// </summary>
        /// <param name="egaisInvoiceId">ID ЕГАИС-накладной, созданной поставщиком.</param>
        IServiceMethodCall<EgaisIncomingInvoice> ConfirmEgaisInvoice(Guid? egaisInvoiceId);

        /// <summary>
        /// Создает приходную накладную в braratro по отвергнутой ЕГАИС-накладной.
        /// </summary>
        /// <param name="egaisInvoice">Отвергнутая ЕГАИС-накладная.</param>
        IServiceMethodCall<IncomingInvoice> CreateInvoice(EgaisIncomingInvoice egaisInvoice);

        /// <summary>
        /// Получает ЕГАИС-накладную для последующего редактирования.
        /// </summary>
        /// <param name="egaisInvoiceId">ID ЕГАИС-накладной.</param>
        IServiceMethodCall<EgaisIncomingInvoice> EditEgaisInvoice(Guid? egaisInvoiceId);

        /// <summary>
        /// Отвергает ЕГАИС-накладную, созданную поставщиком.
        /// </summary>
        /// <param name="egaisInvoiceId">ID ЕГАИС-накладной, созданной поставщиком.</param>
        IServiceMethodCall<EgaisIncomingInvoice> RejectEgaisInvoice(Guid? egaisInvoiceId);

        /// <summary>
        /// Сохраняет ЕГАИС-накладную, созданную поставщиком.
        /// </summary>
        /// <param name="egaisInvoice">ЕГАИС-накладная.</param>
        /// <param name="updateSupplierProducts">Весь продукт из EgaisIncomingInvoice будет провалидирован с товарами поставщиков.
        /// Для товаров без найденного поставщика будет сгенерирах товар в весь ассортимент поставщика.
        /// </param>
        /// <param name="allowSupplierProductsUpdate">
        /// Весь продукт из EgaisIncomingInvoice будет провалидирован с товарами поставщиков.
        /// Для товаров без найденного поставщика будет сгенерирах товар в весь ассортимент поставщика.
        /// </param>
        IServiceMethodCall<EgaisInvoiceSaveResult> SaveEgaisIncomingInvoice(EgaisIncomingInvoice egaisInvoice, bool updateSupplierProducts, bool allowSupplierProductsUpdate);

        /// <summary>
        /// Callback form of ConfirmEgaisInvoice: the outcome arrives through errorHandler on
        /// failure or resultHandler with the confirmed invoice on success, instead of through an
        /// IServiceMethodCall.
        /// </summary>
        void ConfirmEgaisInvoice(Guid? egaisInvoiceId, AsyncErrorHandler errorHandler, Action<EgaisIncomingInvoice> resultHandler);

        /// <summary>
        /// Callback form of CreateInvoice; resultHandler receives the IncomingInvoice built from
        /// the rejected EGAIS invoice passed in.
        /// </summary>
        void CreateInvoice(EgaisIncomingInvoice egaisInvoice, AsyncErrorHandler errorHandler, Action<IncomingInvoice> resultHandler);

        /// <summary>
        /// Callback form of EditEgaisInvoice; only fetches the invoice for editing, and changes
        /// reach the server only through SaveEgaisIncomingInvoice.
        /// </summary>
        void EditEgaisInvoice(Guid? egaisInvoiceId, AsyncErrorHandler errorHandler, Action<EgaisIncomingInvoice> resultHandler);

        /// <summary>
        /// Callback form of RejectEgaisInvoice; resultHandler receives the invoice as returned
        /// after rejection.
        /// </summary>
        void RejectEgaisInvoice(Guid? egaisInvoiceId, AsyncErrorHandler errorHandler, Action<EgaisIncomingInvoice> resultHandler);

        /// <summary>
        /// Callback form of SaveEgaisIncomingInvoice; both flags carry the same meaning as in the
        /// IServiceMethodCall overload and keep the same order.
        /// </summary>
        void SaveEgaisIncomingInvoice(EgaisIncomingInvoice egaisInvoice, bool updateSupplierProducts, bool allowSupplierProductsUpdate, AsyncErrorHandler errorHandler, Action<EgaisInvoiceSaveResult> resultHandler);

        /// <summary>
        /// Task form of ConfirmEgaisInvoice: asyncState is passed through to the task, and a null
        /// requestTimeout leaves the timeout to the implementation.
        /// </summary>
        Task<EgaisIncomingInvoice> ConfirmEgaisInvoice(Guid? egaisInvoiceId, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of CreateInvoice, with the same asyncState and requestTimeout rules as the
        /// other task overloads.
        /// </summary>
        Task<IncomingInvoice> CreateInvoice(EgaisIncomingInvoice egaisInvoice, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of EditEgaisInvoice.
        /// </summary>
        Task<EgaisIncomingInvoice> EditEgaisInvoice(Guid? egaisInvoiceId, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of RejectEgaisInvoice.
        /// </summary>
        Task<EgaisIncomingInvoice> RejectEgaisInvoice(Guid? egaisInvoiceId, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of SaveEgaisIncomingInvoice; the flags keep the same positional order as in
        /// the other two forms.
        /// </summary>
        Task<EgaisInvoiceSaveResult> SaveEgaisIncomingInvoice(EgaisIncomingInvoice egaisInvoice, bool updateSupplierProducts, bool allowSupplierProductsUpdate, object asyncState, TimeSpan? requestTimeout = null);

        #endregion

    }
}
