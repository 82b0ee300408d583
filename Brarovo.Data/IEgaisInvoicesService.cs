using System;
using System.Threading.Tasks;

namespace Brarovo.Data {
    /// <summary>
    /// Асинхронный сервис для работы с ЕГАИС-накладными.
    /// </summary>
    public interface IEgaisInvoicesService {

        #region ЕГАИС-накладные

        /// <summary>
        /// Заполняет данные (цена, код товара) о продукции фирмы по указанной накладной.
        /// </summary>
        /// <param name="date">Дата цены.</param>
        /// <param name="egaisInvoice">ЕГАИС-накладная.</param>
        IServiceMethodCall<EgaisAbstractInvoice> FillSupplierProducts(EgaisAbstractInvoice egaisInvoice, DateTime? date);

        /// <summary>
        /// Получает ЕГАИС-накладную по ее ID.
        /// </summary>
        /// <param name="id">ID ЕГАИС-накладной.</param>
        IServiceMethodCall<EgaisAbstractInvoice> GetEgaisInvoice(Guid? id);

        /// <summary>
        /// Callback form of FillSupplierProducts; resultHandler receives the invoice with supplier
        /// prices and product codes filled in for the given date.
        /// </summary>
        void FillSupplierProducts(EgaisAbstractInvoice egaisInvoice, DateTime? date, AsyncErrorHandler errorHandler, Action<EgaisAbstractInvoice> resultHandler);

        /// <summary>
        /// Callback form of GetEgaisInvoice; the result is typed as the abstract invoice base
        /// class.
        /// </summary>
        void GetEgaisInvoice(Guid? id, AsyncErrorHandler errorHandler, Action<EgaisAbstractInvoice> resultHandler);

        /// <summary>
        /// Task form of FillSupplierProducts.
        /// </summary>
        Task<EgaisAbstractInvoice> FillSupplierProducts(EgaisAbstractInvoice egaisInvoice, DateTime? date, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of GetEgaisInvoice.
        /// </summary>
        Task<EgaisAbstractInvoice> GetEgaisInvoice(Guid? id, object asyncState, TimeSpan? requestTimeout = null);

        #endregion

    }
}
