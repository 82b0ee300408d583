/*
 * Front update service contract that takes batches of updated or deleted synchronized entities,
 * each batch passed with a callback that saves the entities to the entity manager. The service is
 * initable and disposable, and it is exposed over IPC.
 */
using System;
using System.Collections.Generic;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;


namespace Brarovo.CashServer.Services.FrontUpdate
{
    /// <summary>
    /// Сервис обновления Фронт.СУ.
    /// </summary>
    public interface IFrontUpdateService: IDisposable, IInitable, IExternalIpcService
    {
        void AddUpdatedEntities(IEnumerable<ISynchronizedFrontEntity> updatedEntities, Action saveEntitiesToEntityManager);
        void AddDeletedEntities(IEnumerable<ISynchronizedFrontEntity> deletedEntities, Action saveEntitiesToEntityManager);
    }
}
