using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;

namespace Brarovo.CashServer.Services {
  /// <summary>Provides access to frontend entities.</summary>
  public interface IFrontEntitiesManager {

    /// <summary>Checks if a frontend entity with the specified identifier exists in the store.</summary>
    /// <param name="id">Unique identifier of the entity.</param>
    bool Contains(Guid id);

    /// <summary>Returns a frontend entity of the specific type with the specified identifier.</summary>
    /// <exception cref="EntityNotFoundException">
    /// In case an entity with the specified identifier doesn't exist in the store.
    /// </exception>
    /// <param name="id">Unique identifier of the entity.</param>
    T Get<T>(Guid id) where T : class, IFrontEntity;

    /// <summary>
    /// Returns a frontend entity of the specific type with the specified identifier.
    /// Returns null if that entity doesn't exist.
    /// </summary>
    /// <param name="id">Unique identifier of the entity.</param>
    T TryGet<T>(Guid id) where T : class, IFrontEntity;

    /// <summary>
    /// Returns a read-only list of all frontend entities of the specific type in the store.
    /// </summary>
    IReadOnlyList<T> GetAll<T>() where T : class, IFrontEntity;

    /// <summary>
    /// Returns a read-only list of all frontend entities of the specific type in the store, which match the specified condition.
    /// </summary>
    IReadOnlyList<T> GetAll<T>(Func<T, bool> filter) where T : class, IFrontEntity;
    /// <summary>
    /// Returns a read-only list of all frontend entities of the specific type in the store, which match the specified condition.
    /// </summary>
    IReadOnlyCollection<ISynchronizedFrontEntity> GetAllSynchronizedEntities(Func<ISynchronizedFrontEntity, bool> filter = null);

    /// <summary>
    /// Returns a read-only list of frontend entities of the specific type with the specified identifiers.
    /// Skips the identifiers which are not exists in the store.
    /// </summary>
    IReadOnlyList<T> TryGetByIds<T>(IReadOnlyCollection<Guid> ids) where T: class, IFrontEntity;

    /// <summary>
    /// Returns a frontend entity of the specific type, that is a singleton in the store.
    /// Returns null in case the store doesn't contain any entity of that type.
    /// </summary>
    /// <exception cref="InvalidCastException">
    /// In case the store contains more than one entity of the specified type.
    /// </exception>
    T TryGetSingleton<T>() where T : class, IFrontEntity;

    /// <summary>Returns a frontend entity of the specific type, that is a singleton in the store.</summary>
    /// <exception cref="InvalidCastException">
    /// In case the store contains more than one entity of the specified type.
    /// </exception>
    T GetSingleton<T>() where T : class, IFrontEntity;

    /// <summary>
    /// Возвращает observable для событий <see cref="EntityChangedEventArgs{T}"/> изменения сущностей указанного типа.
    /// </summary>
    /// <typeparam name="T">The type of a frontend entity.</typeparam>
    IObservable<EntityChangedEventArgs<T>> GetObserverableFor<T>() where T : class, IFrontEntity;

    /// <summary>
    /// Добавляет делегат <paramref name="listener"/>, который будет вызываться при изменении (создании,
    /// обновлении и удалении) сущностей указанного типа.
    /// </summary>
    /// <typeparam name="T">The type of a frontend entity.</typeparam>
    void AddListener<T>(Action<EntityChangedEventArgs<T>> listener) where T : class, IFrontEntity;

    /// <summary>
    /// Удаляет делегат <paramref name="listener"/> из событий.
    /// </summary>
    /// <typeparam name="T">The type of a frontend entity.</typeparam>
    void RemoveListener<T>(Action<EntityChangedEventArgs<T>> listener) where T : class, IFrontEntity;

    /// <summary>
    /// Сохраняет фронтовую сущность в базу. Если флаг <paramref name="raiseEvent"/> установлен,
    /// то посылает событие "фронтовая сущность обновилась". Токен <paramref name="token"/> содержит информацию,
    /// какие сущности были заблокированы будут сохраняться - есть проверка на то, что все сохраняемые сущности
    /// заблокированы. Исключение <see cref="ArgumentException"/> бросает, если есть несохранённые
    /// заблокированные сущности.
    /// </summary>
    void Save(bool raiseEvent, ILockedObjectsToken token, params IFrontEntity[] entities);

    /// <summary>
    /// Сохраняет фронтовую сущность в базу. Если флаг <paramref name="raiseEvent"/> установлен,
    /// то посылает событие "фронтовая сущность обновилась". Токен <paramref name="token"/> содержит информацию,
    /// какие сущности были заблокированы будут сохраняться - есть проверка на то, что все сохраняемые сущности
    /// заблокированы. Исключение <see cref="ArgumentException"/> бросает, если есть несохранённые
    /// заблокированные сущности.
    /// </summary>
    void Save(bool raiseEvent, ILockedObjectsToken token, IReadOnlyCollection<IFrontEntity> entities);

    /// <summary>
    /// Какие то действия повлекли изменения ISynchronizedFrontEntity-объектов, записываем их в elementStates
    /// </summary>
    void SaveSyncRevisionAfterLocalChange(ISynchronizedFrontEntity entity);
    /// <summary>
    /// Each upgraded entity carries a corrupted and a restored backup string, so both states are
    /// stored side by side.
    /// </summary>
    void SaveUpgradedEntities(IReadOnlyCollection<(Guid id, string type, string xmlContent)> updatedFrontEntites, IReadOnlyCollection<Guid> deletedFrontEntityIds);
    /// <summary>
    /// The batch saver is bound to one lock token; use it only for entities locked under that
    /// token.
    /// </summary>
    IBatchSaver GetBatchSaver(ILockedObjectsToken token);

    /// <summary>
    /// Deletion also goes through a lock token, as Save does.
    /// </summary>
    void Delete<T>(IReadOnlyCollection<T> entities, ILockedObjectsToken token) where T : IFrontEntity;

    /// <summary>
    /// Обновляет переданные фронтовые объекты в базе и предает обновленные объекты внутрь
    /// без учета блокировок.
    /// </summary>
    /// <param name="createdEntities">Созданные фронтовые объекты.</param>
    /// <param name="updatedEntities">Обновленные фронтовые объекты, где ключ - старые объекты, а значение - новые.
    /// Для удобства разделения.</param>
    /// <param name="deletedEntities">Удаленные фронтовые объекты.</param>
    void UpdateEntities(
        IReadOnlyCollection<ISynchronizedFrontEntity> createdEntities,
        IReadOnlyDictionary<ISynchronizedFrontEntity, ISynchronizedFrontEntity> updatedEntities,
        IReadOnlyCollection<ISynchronizedFrontEntity> deletedEntities);

    /// <summary>
    /// Удаляет старые удаленные фронт-сущности
    /// </summary>
    void DeleteOldDeletedEntities();

    /// <summary>
    /// Получить первую удаленную сущность среди id на фронте
    /// </summary>
    /// <param name="entityIds">список id сущностей, на которые ссылаемся</param>
    Guid? GetFirstOrDefaultDeletedEntityId(IReadOnlyList<Guid> entityIds);

    /// <summary>
    /// Immutable and constant are separate checks; one does not imply the other.
    /// </summary>
    bool IsImmutable(IFrontEntity frontEntity);

    bool IsConstant(IFrontEntity frontEntity);
    
    /// <summary>
    /// Returns deleted ids of type T mapped to their deletion revision, counted from fromRevision.
    /// </summary>
    IReadOnlyDictionary<Guid, int> GetDeletedFrontEntities<T>(int fromRevision);

    /// <summary>
    /// Without arguments every deleted synchronized entity is returned, which may be a large set.
    /// </summary>
    IReadOnlyDictionary<Guid, int> GetDeletedSynchronizedFrontEntities();
    /// <summary>
    /// Bounded overload: only deletions between fromRevision and toRevision are returned.
    /// </summary>
    IReadOnlyDictionary<Guid, int> GetDeletedSynchronizedFrontEntities(int fromRevision, int toRevision);

    /// <summary>
    /// Typed variant of the deleted-synchronized query, bounded only from below.
    /// </summary>
    IReadOnlyDictionary<Guid, int> GetDeletedSynchronizedFrontEntities<T>(int fromRevision);
    /// <summary>
    /// SyncRevision is null for plugins that have no sync revision.
    /// </summary>
    IReadOnlyCollection<(string Name, string Type, string Version, int? SyncRevision)> GetPluginInfos();
  }
}
