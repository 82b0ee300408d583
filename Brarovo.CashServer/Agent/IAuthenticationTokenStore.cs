using System;
using JetBrains.Annotations;

namespace Brarovo.CashServer.Agent {

  /// <summary>
  /// Keeps at most one token per terminal, keyed by terminal id. TryLoadStoredToken returns null
  /// when nothing is stored, so callers must handle that case before using the token.
  /// </summary>
  public interface IAuthenticationTokenStore {
    /// <summary>
    /// Загрузить сохраненный токен, ассоциированный с терминалом.
    /// </summary>
    /// <param name="terminalId">Идентификатор терминала.</param>
    /// <returns>Токен или null, если токен не найден.</returns>
    [CanBeNull]
    string TryLoadStoredToken(Guid terminalId);

    /// <summary>
    /// Сохранить токен, ассоциированный с терминалом.
    /// </summary>
    /// <param name="terminalId">Идентификатор терминала.</param>
    /// <param name="token">Токен.</param>
    void SaveToken(Guid terminalId, [NotNull]string token);

    /// <summary>
    /// Удалить сохраненный токен, ассоциированный с терминалом.
    /// </summary>
    /// <param name="terminalId">Идентификатор терминала.</param>
    void ClearStoredToken(Guid terminalId);
  }
}
