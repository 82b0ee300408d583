using System;
using System.Threading.Tasks;
using Brarovo.Framework.Data;

namespace Brarovo.Data {
    /// <summary>
    /// Сервис выгрузки данных в 1С
    /// </summary>
    public interface IExport1CService {
        /// <summary>
        /// Метод БД, выполняющий выгрузку данных
        /// </summary>
        IServiceMethodCall<Export1CReport> BuildExport1CReport(ByValue<Export1CMapping> mapping, DateTime? from, DateTime? to);

        /// <summary>
        /// Метод БД, получающий маппинг данных
        /// </summary>
        IServiceMethodCall<ByValue<Export1CMapping>> GetDefaultMapping();

        /// <summary>
        /// <see cref="BuildExport1CReport" />
        /// </summary>
        void BuildExport1CReport(ByValue<Export1CMapping> mapping, DateTime? from, DateTime? to, AsyncErrorHandler errorHandler, Action<Export1CReport> resultHandler);

        /// <summary>
        /// <see cref="GetDefaultMapping" />
        /// </summary>
        void GetDefaultMapping(AsyncErrorHandler errorHandler, Action<ByValue<Export1CMapping>> resultHandler);

        /// <summary>
        /// from and to are nullable, in the same way as in the call-object and callback forms of
        /// BuildExport1CReport.
        /// </summary>
        Task<Export1CReport> BuildExport1CReport(ByValue<Export1CMapping> mapping, DateTime? from, DateTime? to, object asyncState, TimeSpan? requestTimeout = null);
        /// <summary>
        /// The mapping comes back wrapped in ByValue, the same shape BuildExport1CReport takes as
        /// its first argument.
        /// </summary>
        Task<ByValue<Export1CMapping>> GetDefaultMapping(object asyncState, TimeSpan? requestTimeout = null);
    }
}
