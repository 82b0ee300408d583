using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Brarovo.Framework.Services;

namespace Brarovo.Data {

  /// <summary>
  /// Публичный сервис, предоставляющий клиентам методы для взаимодействия с АЗС.
  /// </summary>
  public interface IPetroleumService {

    /// <summary>
    /// Получить отчет по смене АЗС по идентификатору смены АЗС. Если текущая смена закрывается, то запрос ожидает завершения закрытия смены и возвращает результат.
    /// Если смена закрыта, то запрос возвращает результат прошедшей смены.
    /// </summary>
    /// <param name="sessionId">Идентификатор смены АЗС. Если null - будет обработана текущая смена.</param>
    /// <param name="reportByWeight">true, если требуется агрегировать информацию по продажам по весу в отчете (КТТ), false - по количеству заправленных литров</param>
    IServiceMethodCall<PetroleumSessionReportFull> GetPetroleumSessionReportBySessionId([CanBeNull] Guid? sessionId, bool reportByWeight);

    /// <summary>
    /// Получить отчет по смене АЗС по идентификатору смены АЗС. Если текущая смена закрывается, то запрос ожидает завершения закрытия смены и возвращает результат.
    /// Если смена закрыта, то запрос возвращает результат прошедшей смены.
    /// </summary>
    /// <param name="sessionId">Идентификатор смены АЗС. Если null - будет обработана текущая смена.</param>
    /// <param name="reportByWeight">true, если требуется агрегировать информацию по продажам по весу в отчете (КТТ), false - по количеству заправленных литров</param>
    void GetPetroleumSessionReportBySessionId([CanBeNull] Guid? sessionId, bool reportByWeight, [NotNull] AsyncErrorHandler errorHandler,
      [InstantHandle][NotNull] Action<PetroleumSessionReportFull> resultHandler);

    /// <summary>
    /// Получить отчет по смене АЗС по идентификатору смены АЗС. Если текущая смена закрывается, то запрос ожидает завершения закрытия смены и возвращает результат.
    /// Если смена закрыта, то запрос возвращает результат прошедшей смены.
    /// </summary>
    /// <param name="sessionId">Идентификатор смены АЗС. Если null - будет обработана текущая смена.</param>
    /// <param name="reportByWeight">true, если требуется агрегировать информацию по продажам по весу в отчете (КТТ), false - по количеству заправленных литров</param>
    /// <param name="asyncState">Объект, явно задающий асинхронный запрос (доступен в <see cref="LongOperationProgress.AsyncState"/>) или <c>null</c> в случае заданного по умолчанию синхронного вызова</param>
    Task<PetroleumSessionReportFull> GetPetroleumSessionReportBySessionId([CanBeNull] Guid? sessionId, bool reportByWeight, [CanBeNull] object asyncState);
  }
}
