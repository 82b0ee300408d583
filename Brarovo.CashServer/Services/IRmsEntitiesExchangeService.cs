using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Services {
  /// <summary> Служба, координирующая обмен объектами между Agent и CashServer </summary>
  public interface IRmsEntitiesExchangeService {
    /// <summary> Уведомить сервер о том, что его соединения мог обновить некоторые объекты </summary>
    /// <param name="remoteAgent"> Удаленный Agent</param>
    /// <param name="remoteRmsRevision"> Ревизия, полученная в некотором событии DataUpdateFinished удаленного сервера.
    /// Ревизия обозначает, что удаленный сервер Agent обладает локальной ревизией не менее, чем rmsRevision </param>
    void NotifyAgentHasUpdates(IAgent remoteAgent, int remoteRmsRevision);
  }
}
