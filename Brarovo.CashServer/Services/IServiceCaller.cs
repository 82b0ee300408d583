using System;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace Brarovo.CashServer.Services {
  /// <summary>
  /// Предоставляет доступ к внешним системам
  /// </summary>
  public interface IServiceCaller {
    /// <summary>
    /// Создание канала для внтрисистемных сервисов
    /// </summary>
    /// <typeparam name="TServiceContract">Контракт сервиса</typeparam>
    /// <param name="serverAddress">Адрес сервера (в идеале - ip адрес)</param>
    TServiceContract CreateChannel<TServiceContract>(String serverAddress) where TServiceContract : class;

    /// <summary>
    /// Вызов удаленного сервиса на другом компьютере
    /// </summary>
    /// <typeparam name="TService">Контракт сервиса</typeparam>
    /// <typeparam name="TResult">Ожидаемый результат вызова</typeparam>
    /// <param name="serverAddress">Адрес сервера (в идеале - ip адрес)</param>
    /// <param name="serviceMethod">Метод удаленного сервиса</param>
    /// <param name="cancellationToken">Токен отмены вызова</param>
    /// <returns>Результат работы</returns>
    Task<TResult> CallRemoteService<TService, TResult>(String serverAddress, Expression<Func<TService, TResult>> serviceMethod, CancellationToken cancellationToken = default(CancellationToken)) where TService : class;

    /// <summary>
    /// Вызов удаленного сервиса на другом компьютере
    /// </summary>
    /// <typeparam name="TService">Контракт сервиса</typeparam>
    /// <param name="serverAddress">Адрес сервера (в идеале - ip адрес)</param>
    /// <param name="serviceMethod">Метод удаленного сервиса</param>
    /// <param name="cancellationToken">Токен отмены вызова</param>
    Task CallRemoteService<TService>(String serverAddress, Expression<Action<TService>> serviceMethod, CancellationToken cancellationToken = default(CancellationToken)) where TService : class;
  }
}
