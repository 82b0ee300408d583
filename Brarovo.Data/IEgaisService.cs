using System;
using System.Threading.Tasks;

namespace Brarovo.Data {
    /// <summary>
    /// Асинхронный сервис для работы с ЕГАИС.
    /// </summary>
    /// <remarks>
    /// Работает только с запII-2884#137133:
    /// - Проверка подключения к УТМ (запII-1030#137133).
    /// </remarks>
    public interface IEgaisService {

        #region Информация об УТМ

        /// <summary>
        /// Проверить подключение к УТМ.
        /// </summary>
        /// <param name="fsRarId">ID Торгового предприятия.</param>
        /// <param name="url">Url адрес УТМ.</param>
        /// <param name="terminalId">ID терминала. Нужно задавать в случае если проверка на подключение к УТМ запускается с терминала</param>
        /// <param name="terminalName">Имя терминала. Нужно задавать в случае если проверка на подключение к УТМ запускается с терминала</param>
        IServiceMethodCall<object> CheckUtmConnection(string fsRarId, string url, Guid? terminalId, string terminalName);

        /// <summary>
        /// Корректирует сообщения после изменении версии ПО EGAIS, для последующей обработки сообщений
        /// </summary>
        /// <param name="departmentId">Id подразделения, по которому нужно скорректировать сообщения, если он не задан, то корректировка будет произведена по всем подразделениям.</param>
        /// <param name="connectionRarId">Id торгового предприятия. Если задан параметр departmentId, то параметр нужно указывать обязательно.</param>
        IServiceMethodCall<object> ForceRefreshUtmData(Guid? departmentId, string connectionRarId);

        /// <summary>
        /// Callback form of CheckUtmConnection; resultHandler is a plain Action, so success means
        /// completion without an error, and a failure reaches errorHandler.
        /// </summary>
        void CheckUtmConnection(string fsRarId, string url, Guid? terminalId, string terminalName, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Callback form of ForceRefreshUtmData; a null departmentId applies the correction to all
        /// departments, and when departmentId is given connectionRarId must also be given.
        /// </summary>
        void ForceRefreshUtmData(Guid? departmentId, string connectionRarId, AsyncErrorHandler errorHandler, Action resultHandler);

        /// <summary>
        /// Task form of CheckUtmConnection; the object result carries no meaningful value, and only
        /// completion versus fault matters.
        /// </summary>
        Task<object> CheckUtmConnection(string fsRarId, string url, Guid? terminalId, string terminalName, object asyncState, TimeSpan? requestTimeout = null);

        /// <summary>
        /// Task form of ForceRefreshUtmData, with the same departmentId and connectionRarId rule as
        /// the other forms.
        /// </summary>
        Task<object> ForceRefreshUtmData(Guid? departmentId, string connectionRarId, object asyncState, TimeSpan? requestTimeout = null);

        #endregion
    }
}
