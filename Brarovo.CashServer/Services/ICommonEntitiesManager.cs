using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.CommonEntity;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Access to shared customer and street records, their local revisions, and change feeds.
    /// </summary>
    public interface ICommonEntitiesManager
    {

        /// <summary>
        /// Возвращает сущность по её <paramref name="id"/>.
        /// Если переданный тип не совпадает с реальным типом сущности, идентифицированным по её <paramref name="id"/>, то происходит брошение исключения InvalidCastException
        /// </summary>
        /// <typeparam name="T">Ожидаемый тип возвращаемой сущности</typeparam>
        /// <param name="id">Невый <see cref="Guid"/> сущности</param>
        /// <returns>Сущность по её <paramref name="id"/></returns>
        T Get<T>(Guid id) where T : class, ICommonEntity;

        /// <summary>
        /// Возвращает сущность по её <paramref name="id"/> или <c>null</c>, если сущности с таким <paramref name="id"/> не существует.
        /// Если переданный тип не совпадает с реальным типом сущности, идентифицированным по её <paramref name="id"/>, то происходит брошение исключения InvalidCastException
        /// </summary>
        /// <typeparam name="T">Ожидаемый тип возвращаемой сущности</typeparam>
        /// <param name="id">Невый <see cref="Guid"/> сущности</param>
        /// <returns>Сущность по её <paramref name="id"/> или <c>null</c>, если сущности с таким <paramref name="id"/> не существует</returns>
        T TryGet<T>(Guid id) where T : class, ICommonEntity;


        /// <summary>
        /// Возвращает все улицы, известные назначенному <see cref="ICustomerService"/>.
        /// </summary>
        /// <returns>Улицы, известные назначенному <see cref="ICustomerService"/>.</returns>
        [Obsolete("Use db search (fts) instead of loading data into ram")]
        IReadOnlyCollection<IStreetEntity> GetAllStreets();
        /// <summary>
        /// readStreets defaults to true. The returned list is a list, not a set, so its order
        /// matters to callers.
        /// </summary>
        IReadOnlyList<ICustomerEntity> GetCustomersByIds(IReadOnlyCollection<Guid> ids, bool readStreets = true);
        IReadOnlyCollection<IStreetEntity> GetStreetsByIds(IReadOnlyCollection<Guid> streetsIds);

        /// <summary>
        /// Возвращает все сущности с рывизиями строго больше <paramref name="fromRevisionExclusive"/> и меньше или равно <paramref name="toRevisionInclusive"/>.
        /// </summary>
        CommonEntitiesSet GetEntitiesByLocalRevisionRange(int fromRevisionExclusive, int toRevisionInclusive);
        /// <summary>
        /// The params and collection overloads both save a batch of entities.
        /// </summary>
        void Save(params ICommonEntity[] entities);
        void Save(IReadOnlyCollection<ICommonEntity> entities);


        /// <summary>
        /// Создает <see cref="IObservable{T}"/> до канала внутренних событий <see cref="CustomerServerEventManager"/>. Требует вызова Dispose по завершении обработки.
        /// </summary>
        /// <typeparam name="T">Тип сущности, изменения которой надо отслеживать</typeparam>
        [Obsolete("Use batch change subscription")]
        IObservable<T> GetObserverableFor<T>() where T : ICommonEntity;

        /// <summary>
        /// Batch change feeds. These are the replacement for the obsolete per-type
        /// GetObserverableFor.
        /// </summary>
        IObservable<IReadOnlyList<ICustomerEntity>> CustomerChanges { get; }
        IObservable<IReadOnlyList<IStreetEntity>> StreetChanges { get; }
        IObservable<CommonEntitiesSet> Changes { get; }

        /// <summary>
        /// Sync revisions are kept per agent. GetDatabaseIdOf is nullable, so callers must handle
        /// an agent whose database is unknown.
        /// </summary>
        CommonEntitiesSyncRevisions GetSyncRevisionsOf(Guid agentId);
        Guid? GetDatabaseIdOf(Guid agentId);

        /// <exception cref="System.Threading.ThreadAbortException">Отмена работы потока сервера</exception>
        RmsLocalRevisions GetRmsServerLocalRevision();

        /// <summary>
        /// The identifier of this database, as opposed to the per-agent ids from GetDatabaseIdOf.
        /// </summary>
        Guid DatabaseId { get; }
        /// <summary>
        /// Номер (ревизия), который будет присвоен следующему сохраняемому объекту
        /// </summary>
        int CurrentRevision { get; }
    }
}
