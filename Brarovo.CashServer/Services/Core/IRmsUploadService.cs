/*
 * Queue of cached entities bound for the server: entities are enqueued singly or in bulk, or sent
 * synchronously. IsEmpty, the Changes stream and a bool observable expose the queue's state.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Core
{
	public interface IRmsUploadService : IDisposable
	{
		void AddEntityToUpdateQueue(CachedEntity rmsEntity);
		void AddEntitiesToUpdateQueue<T>(IEnumerable<T> rmsEntities) where T : CachedEntity;
		void SendEntitiesSync<T>(IEnumerable<T> rmsEntities) where T : CachedEntity;
		bool IsEmpty { get; }

		IObservable<Unit> Changes { get; }

		IObservable<bool> SendToBrarovoServerObserver { get; }
	}
}
