using System;
using System.Threading;
using Brarovo.CashServer.Services.Core;

namespace Brarovo.CashServer.Services {
  /// <summary> Сервис резервного копирования данных сервера, определяет необходимость восстановления и выполняет его </summary>
  public interface IServerBackupService : IInitable, IDisposable {
    /// <summary>
    /// forceSync and the callback let the caller react when restore runs long; the token must be
    /// honoured because restore runs during startup.
    /// </summary>
    void RestoreIfNeeded(bool forceSync, Action changeStateIfLongLoad, CancellationToken token);
  }
}
