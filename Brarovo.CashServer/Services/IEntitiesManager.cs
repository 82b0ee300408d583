using System;
using IpcServiceFramework.Interfaces;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services {

  /// <summary>
  /// Провайдер, хранит и предоставляет доступ к справочникам, сценариям и платежным документам.
  /// </summary>
  public interface IEntitiesManager: IEntitiesProvider, IDisposable {

    /// <summary>
    /// The three sub-managers split the store by entity origin: front, server and common.
    /// </summary>
    IFrontEntitiesManager FrontEntities { get; }
    IServerEntitiesManager ServerEntities { get; }
    ICommonEntitiesManager CommonEntities { get; }

    /// <summary>
    /// Инициализировать пустые данные.
    /// </summary>
    void Reset();

    /// <summary>
    /// true, если менеджер сущностей не был инициализирован или был сброшен без новой инициализации.
    ///   false, если менеджер сущностей был инициализирован.
    /// </summary>
    bool IsEmpty {
      // Reset makes this true again; only a new initialization makes it false.
      get;
    }

    /// <summary>
    /// Подготавливает каталог с данными кассы.
    /// </summary>
    /// <param name="verifyDatabase">Проверить базу данных.</param>
    void PrepareEntitiesStorage(bool verifyDatabase, Guid agentId);
  }
}
