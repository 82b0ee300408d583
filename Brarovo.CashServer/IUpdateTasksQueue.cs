/*
 * Disposable queue of cached entities to update, fed one at a time or in bulk, that reports when
 * it is empty.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer
{
    internal interface IUpdateTasksQueue : IDisposable
    {
        void Start();

        void AddEntityToUpdateQueue(CachedEntity rmsEntity);
        void AddEntitiesToUpdateQueue(IEnumerable<CachedEntity> rmsEntities);

        bool IsEmpty { get; }
    }
}
