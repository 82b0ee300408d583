using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Extensions;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using IpcServiceFramework.Interfaces;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Сервис для работы с пользовательскими данными, предоставляет функции get, set, del, hygiene, publish.
	/// Очистка устаревших данных описана в методе CheckHygiene().
	/// </summary>
	internal sealed class CustomDataService : ServiceBase, ICustomDataService, IInitable, IDisposable, IRemoteCustomDataService, IHostedRemoteService
	{
		#region Constructor
		public CustomDataService(IMainCashService mainCashService,
			ISerializableConfigService serializableConfigService,
			IEntitiesManager entitiesManager,
			IMainThreadDispatcher mainThreadDispatcher,
			IServiceProvider serviceProvider) : base(serviceProvider)
		{
			this.mainCashService = mainCashService;
			this.serializableConfigService = serializableConfigService;
			this.entitiesManager = entitiesManager;
			this.mainThreadDispatcher = mainThreadDispatcher;

			sync = new object();
			initEventWaitHandle = new EventWaitHandle(false, EventResetMode.ManualReset);
			readyModules = new ConcurrentDictionary<int, byte>();
			subscriptionSignal = new SemaphoreSlim(0);
		}
		#endregion

		#region Private fields

		private IMainCashService mainCashService;
		private ISerializableConfigService serializableConfigService;
		private IEntitiesManager entitiesManager;
		private IMainThreadDispatcher mainThreadDispatcher;

		/// <summary>
		/// <c>CustomDataService</c> содержит коллекцию <c>ICustomDataServiceInstance</c> 
		/// </summary>
		private ICustomDataServiceInstance serviceInstance;

		/// <summary>
		/// Сигнал у <c>serviceInstance</c>.
		/// </summary>
		public IObservable<CustomDataChangedEventArgs> CustomDataChanged { get { return serviceInstance.CustomDataChanged; } }

		/// <summary>
		/// Флаг "Объект освобождён".
		/// </summary>
		private bool isDisposed;

		/// <summary>
		/// Объект для синхронизации.
		/// </summary>
		private readonly object sync;

		/// <summary>
		/// Источник токена "требуется отмена".
		/// </summary>
		private CancellationTokenSource cts;

		/// <summary>
		/// Задача (task) для слежением за актуальностью <c>customDataMap</c>.
		/// </summary>
		private Task checkHygieneTask;

		/// <summary>
		/// Период времени между запусками проверки <c>CheckHygiene</c>. 
		/// </summary>
		private TimeSpan customDataCleanupPeriod;

		/// <summary>
		/// Если запись не использовалась столь долго, мы её удаляем.
		/// </summary>
		private TimeSpan customDataObsolescenceDuration;

		/// <summary>
		/// Время, которое даётся зарегистрированному подписчику, чтобы сообщить, что его данные по указанным u_modules 
		/// актуальны.
		/// </summary>
		private static readonly TimeSpan UnsubscribedRetention = TimeSpan.FromDays(30);

		/// <summary>
		/// Время, которое мы ждём в <c>Dispose()</c>.
		/// </summary>
		private static readonly TimeSpan TimeoutOnDispose = TimeSpan.FromSeconds(10);

		/// <summary>
		/// Устанавливается при вызове <c>Init()</c>.
		/// </summary>
		private readonly EventWaitHandle initEventWaitHandle;

		/// <summary>
		/// Множество <c>moduleId</c>, когда-либо подписавшихся на очистку кэша. Из него формируется начальное множество
		/// каждого цикла очистки.
		/// <c>ConcurrentDictionary</c> используется для того чтобы множество отслеживалось одновременно как 
		/// O(1)-поиск и O(1)-итерация.
		/// </summary>
		private readonly ConcurrentDictionary<int, byte> readyModules;

		/// <summary>
		/// Семафор для генерации сигнала о подписке модуля в текущем цикле очистки.
		/// </summary>
		private readonly SemaphoreSlim subscriptionSignal;
		#endregion

		/// <summary>
		/// Жизненный цикл отдельно взятой очистки кэша.
		/// </summary>
		private sealed class CleanupCycle
		{
			public CleanupCycle(DateTime threshold,
				DateTime deadline,
				IEnumerable<int> initialModules)
			{
				Threshold = threshold;
				Deadline = deadline;
				// Distinct guards ToDictionary, which throws on duplicate keys.
				EligibleModules = new ConcurrentDictionary<int, byte>(
					initialModules.Distinct().ToDictionary(x => x, _ => (byte)0));
			}

			/// <summary>
			/// Порог, до которого мы обрабатываем информацию об устаревавших данных кэша. 
			/// В случае если с указанного момента времени плагин не синхронизировался - его данные будут удалены 
			/// из основного хранилища.
			/// </summary>
			public DateTime Threshold { get; }

			/// <summary>
			/// Дедлайн цикла, до которого принимаются подписки плагинов.
			/// </summary>
			public DateTime Deadline { get; }

			/// <summary>
			/// Множество <c>moduleId</c>, подписавшихся на очистку кэша для итогов данного цикла. В случае отсутствия
			/// какого-либо <c>moduleId</c> его данные не учитываются при принятии решения об удалении данных из основного хранилища.
			/// В случае подачи сигнала <see cref="OnBeforeCustomDataClearSubscriberRegistered(int)"/> множество пополняется
			/// новыми элементами.
			/// </summary>
			public ConcurrentDictionary<int, byte> EligibleModules { get; }
		}

		/// <summary>
		/// Представление гетерогенного кэша устаревавших данных в виде контейнера пар &lt;moduleId, множество &lt;key&gt;&gt;.
		/// </summary>
		/// <param name="forceClear">Данные для принудительной очистки.</param>
		/// <param name="regularClear">Данные для обычной очистки.</param>
		private static Dictionary<int, IReadOnlyCollection<string>> GetCombinedDataToClear(
			IReadOnlyDictionary<int, IReadOnlyCollection<string>> forceClear,
			IReadOnlyDictionary<int, IReadOnlyCollection<string>> regularClear)
		{
			// A copy is built so that neither input dictionary is modified. When a module appears
			// in both, its key lists are concatenated and may contain duplicates. Clear tolerates
			// that because a second lookup misses.
			var result = forceClear.ToDictionary(pair => pair.Key, pair => pair.Value);

			foreach (var pair in regularClear)
			{
				if (!result.TryGetValue(pair.Key, out var e))
				{
					result[pair.Key] = pair.Value;
				}
				else
				{
					result[pair.Key] = e.Concat(pair.Value).ToList();
				}
			}
			return result;
		}

		/// <summary>
		/// Контейнерный класс, обеспечивающий поиск данных в кэше и реагирующие на сигналы плагинов для установки/изменении/удалении данных.
		/// </summary>
		private interface ICustomDataServiceInstance : IDisposable
		{
			void AddOrUpdate(int moduleId, string key, string value);
			bool TryRemove(int moduleId, string key);
			string TryGetValue(int moduleId, string key);
			IDictionary<string, string> GetAll(int moduleId, DateTime? threshold = null);
			void Clear(int moduleId);
			void Clear(IDictionary<int, IReadOnlyCollection<string>> items);
			void UpdateAccessDate(IDictionary<int, IReadOnlyCollection<string>> items);
			IObservable<CustomDataChangedEventArgs> CustomDataChanged { get; }
		}

		/// <summary>
		/// Экземпляр <see cref="ICustomDataServiceInstance"/> для терминала. Изменения передаются на мастер.
		/// </summary>
		private sealed class TerminalCustomDataService : ICustomDataServiceInstance
		{
			#region Private fields

			private bool isDisposed;
			private readonly IRemoteCustomDataService remoteService;
			private readonly IDisposable frontCustomDataChangedSubscription;

			private readonly Subject<CustomDataChangedEventArgs> customDataChanged;
			public IObservable<CustomDataChangedEventArgs> CustomDataChanged
			{
				get { return customDataChanged; }
			}
			private readonly object sync = new object();
			private readonly Dictionary<CustomDataKey, ICustomData> customDataMap;

			#endregion

			/// <summary>
			/// Конструктор. Создаёт в <c>customDataMap</c> кэш данных.
			/// </summary>
			public TerminalCustomDataService(IFrontEntitiesManager frontEntitiesManager)
			{
				remoteService = DiHelper.Container.Resolve<IRemoteCustomDataService>();

				customDataChanged = new Subject<CustomDataChangedEventArgs>();
				customDataMap = new Dictionary<CustomDataKey, ICustomData>();

				foreach (var customData in frontEntitiesManager.GetAll<CustomData>())
				{
					customDataMap[new CustomDataKey(customData.ModuleId, customData.Key)] = customData;
				}

				frontCustomDataChangedSubscription =
					frontEntitiesManager.GetObserverableFor<ICustomData>().Subscribe(OnCustomDataChanged);
			}

			/// <summary>
			/// Обработчик события <c>EntityChangedEventArgs</c>.
			///
			/// Происходит при изменении <see cref="ICustomData"/>. Обновляет <c>customDataMap</c> и сообщает
			/// об изменении данных.
			/// </summary>
			private void OnCustomDataChanged(EntityChangedEventArgs<ICustomData> e)
			{
				lock (sync)
				{
					if (isDisposed)
					{
						return;
					}

					var key = new CustomDataKey(e.Entity.ModuleId, e.Entity.Key);
					// This must be computed before customDataMap is updated, because it compares
					// against the previous value. An Updated event with no local entry is stored
					// but not announced.
					var shouldNotify = e.EventType == EntityEventType.Created ||
						e.EventType == EntityEventType.Removed ||
						e.EventType == EntityEventType.Updated &&
						customDataMap.TryGetValue(key, out var localCustomData) &&
						localCustomData.Value != e.Entity.Value;

					switch (e.EventType)
					{
						case EntityEventType.Created:
						case EntityEventType.Updated:
							// On a terminal, the map changes only through these entity events.
							// Local writes go to the main register and come back here.
							customDataMap[key] = e.Entity;
							break;
						case EntityEventType.Removed:
							customDataMap.Remove(key);
							break;
					}

					if (shouldNotify)
					{
						customDataChanged.OnNext(new CustomDataChangedEventArgs(e.Entity.ModuleId, e.Entity.Key, e.Entity.Value, e.EventType));
					}
				}
			}

			/// <summary>
			/// Добавляет или обновляет соответствующую запись в кэше.
			/// </summary>
			public void AddOrUpdate(int moduleId, string key, string value)
			{
				lock (sync)
				{
					EnsureNotDisposed();
					// Nothing changes locally here. The cache picks up the change only when the
					// entity event arrives.
					remoteService.RemotelyAddOrUpdate(moduleId, key, value);
				}
			}

			/// <summary>
			/// Пробует удалить соответствующую запись из кэша.
			/// </summary>
			public bool TryRemove(int moduleId, string key)
			{
				lock (sync)
				{
					EnsureNotDisposed();
					return remoteService.RemotelyTryRemove(moduleId, key);
				}
			}

			/// <summary>
			/// Пробует возвратить соответствующую запись из кэша.
			/// </summary>
			public string TryGetValue(int moduleId, string key)
			{
				lock (sync)
				{
					EnsureNotDisposed();

					return customDataMap.TryGetValue(new CustomDataKey(moduleId, key), out var customData)
						? customData.Value :
						null;
				}
			}

			/// <summary>
			/// Пробует возвратить все объекты из кэша.
			/// </summary>
			public IDictionary<string, string> GetAll(int moduleId, DateTime? threshold = null)
			{
				lock (sync)
				{
					EnsureNotDisposed();
					return customDataMap
						.Where(kvp => kvp.Key.ModuleId == moduleId &&
							(!threshold.HasValue || kvp.Value.LastAccessDate < threshold.Value))
						.ToDictionary(kvp => kvp.Key.Key, kvp => kvp.Value.Value);
				}
			}

			/// <summary>
			/// Очищает кэш для задданного <see cref="moduleId"/>.
			/// </summary>
			public void Clear(int moduleId)
			{
				lock (sync)
				{
					EnsureNotDisposed();
					remoteService.RemotelyClearAll(moduleId);
				}
			}

			/// <summary>
			/// Удаляет указанные записи из кэша. Из за многоуровневой структуры данных, в качестве записи выступате
			/// пара [ключ уровня &lt;moduleId&gt;]#[ключ записи &lt;key&gt;]
			/// </summary>
			public void Clear(IDictionary<int, IReadOnlyCollection<string>> items)
			{
				lock (sync)
				{
					EnsureNotDisposed();
					// Values are copied into arrays to cross the remote boundary.
					remoteService.RemotelyClear(items.
						Select(kvp => new KeyValuePair<int, string[]>(kvp.Key, kvp.Value.ToArray())).ToArray());
				}
			}

			/// <summary>
			/// Обновляет дату доступа к данным для указанных записей. Из за многоуровневой структуры данных, 
			/// в качестве записи выступате пара [ключ уровня &lt;moduleId&gt;]#[ключ записи &lt;key&gt;]
			/// </summary>
			public void UpdateAccessDate(IDictionary<int, IReadOnlyCollection<string>> items)
			{
				lock (sync)
				{
					EnsureNotDisposed();
					remoteService.RemotelyUpdateAccessDate(items.
						Select(kvp => new KeyValuePair<int, string[]>(kvp.Key, kvp.Value.ToArray())).ToArray());
				}
			}

			private void EnsureNotDisposed()
			{
				if (isDisposed)
				{
					// Both instances report the name of the outer service, so the caller sees the
					// name of the type it actually uses.
					throw new ObjectDisposedException(nameof(CustomDataService));
				}
			}

			public void Dispose()
			{
				lock (sync)
				{
					if (isDisposed)
					{
						return;
					}

					frontCustomDataChangedSubscription.Dispose();
					customDataChanged.OnCompleted();
					customDataChanged.Dispose();
					isDisposed = true;
				}
			}
		}

		/// <summary>
		/// Экземпляр <see cref="ICustomDataServiceInstance"/> для мастера. Определяет локальный механизм очистки данных.
		/// </summary>
		private sealed class MainCashCustomDataService : ICustomDataServiceInstance
		{
			#region Private fields

			private readonly IFrontEntitiesManager frontEntitiesManager;
			private bool isDisposed;

			/// <summary>
			/// Кэш.
			/// </summary>
			private readonly Dictionary<CustomDataKey, CustomData> customDataMap;
			private readonly Subject<CustomDataChangedEventArgs> customDataChanged;

			public IObservable<CustomDataChangedEventArgs> CustomDataChanged
			{
				get { return customDataChanged; }
			}
			private readonly object sync = new object();

			#endregion

			/// <summary>
			/// Формирует кэш.
			/// </summary>
			public MainCashCustomDataService(IFrontEntitiesManager frontEntitiesManager)
			{
				this.frontEntitiesManager = frontEntitiesManager;
				customDataChanged = new Subject<CustomDataChangedEventArgs>();

				customDataMap = new Dictionary<CustomDataKey, CustomData>();
				foreach (var customData in frontEntitiesManager.GetAll<CustomData>())
				{
					customDataMap[new CustomDataKey(customData.ModuleId, customData.Key)] = customData;
				}
			}

			/// <summary>
			/// Обновляет или добавляет пользовательские данные для <c>moduleId</c> со значениями key и value. 
			/// </summary>
			public void AddOrUpdate(int moduleId, string key, string value)
			{
				lock (sync)
				{
					EnsureNotDisposed();

					var cacheKey = new CustomDataKey(moduleId, key);

					if (customDataMap.TryGetValue(cacheKey, out var customData))
					{
						// The entry is saved even when the value is the same, because the access
						// date always moves forward. Subscribers are notified only on a real value
						// change.
						var valueChanged = customData.Value != value;
						if (valueChanged)
						{
							customData.UpdateValue(value);
						}
						customData.UpdateAccessDate();

						customData.Save(false, LockedObjectsTokenExtensions.Empty);

						if (valueChanged)
						{
							customDataChanged.OnNext(new CustomDataChangedEventArgs(moduleId, key, value, EntityEventType.Updated));
						}
					}
					else
					{
						var newCustomData = new CustomData(moduleId, key, value);
						customDataMap[cacheKey] = newCustomData;
						// The entry goes into the map before it is saved. If the save throws, the
						// entry stays cached but no event is raised.
						newCustomData.Save(false, LockedObjectsTokenExtensions.Empty);
						customDataChanged.OnNext(new CustomDataChangedEventArgs(moduleId, key, value, EntityEventType.Created));
					}
				}
			}

			/// <summary>
			/// Пробует удалить соответствующую запись из кэша.
			/// </summary>
			public bool TryRemove(int moduleId, string key)
			{
				lock (sync)
				{
					EnsureNotDisposed();

					var cacheKey = new CustomDataKey(moduleId, key);

					if (!customDataMap.TryGetValue(cacheKey, out var customData))
					{
						return false;
					}

					// The entry leaves the cache before the storage delete. The event carries the
					// last known value.
					customDataMap.Remove(cacheKey);
					frontEntitiesManager.Delete(customData);
					customDataChanged.OnNext(new CustomDataChangedEventArgs(moduleId, key, customData.Value, EntityEventType.Removed));
					return true;
				}
			}

			/// <summary>
			/// Пробует возвратить запись из кэша для конкретного плагина.
			/// </summary>
			public string TryGetValue(int moduleId, string key)
			{
				lock (sync)
				{
					EnsureNotDisposed();
					return customDataMap.TryGetValue(new CustomDataKey(moduleId, key), out var customData)
						? customData.Value
						: null;
				}
			}

			/// <summary>
			/// Пробует возвратить все записи из кэша для конкретного плагина, только если <c>LastAccessDate</c> &lt;
			/// <c>threshold</c>.
			/// </summary>
			public IDictionary<string, string> GetAll(int moduleId, DateTime? threshold = null)
			{
				lock (sync)
				{
					EnsureNotDisposed();
					return customDataMap
						.Where(
							k => k.Key.ModuleId == moduleId &&
							     (!threshold.HasValue || k.Value.LastAccessDate < threshold.Value))
						.ToDictionary(k => k.Value.Key, k => k.Value.Value);
				}
			}

			/// <summary>
			/// Очищает кэш для задданного <see cref="moduleId"/>.
			/// </summary>
			public void Clear(int moduleId)
			{
				lock (sync)
				{
					EnsureNotDisposed();

					var customDataToRemove = customDataMap
						.Where(c => c.Key.ModuleId == moduleId)
						.ToDictionary(k => k.Key, v => v.Value);

					// An early return skips an empty delete and avoids raising any events.
					if (customDataToRemove.Count == 0)
					{
						return;
					}

					customDataMap.RemoveRange(customDataToRemove.Keys);
					frontEntitiesManager.Delete(customDataToRemove.Values.ToList());

					customDataToRemove.ForEach(
						c => customDataChanged.OnNext(new CustomDataChangedEventArgs(moduleId, c.Value.Key, c.Value.Value,
							EntityEventType.Removed)));
				}
			}

			/// <summary>
			/// Удаляет указанные записи из кэша. Из за многоуровневой структуры данных, в качестве записи выступате
			/// пара [ключ уровня &lt;moduleId&gt;]#[ключ записи &lt;key&gt;]
			/// </summary>
			public void Clear(IDictionary<int, IReadOnlyCollection<string>> items)
			{
				lock (sync)
				{
					EnsureNotDisposed();

					var result = new List<CustomData>();
					var compositeKeys = items.SelectMany(i => i.Value.Select(k => new CustomDataKey(i.Key, k)));

					foreach (var key in compositeKeys)
					{
						// Keys that are unknown are skipped silently. Duplicate keys match only
						// once, because the first match removes the entry.
						if (customDataMap.TryGetValue(key, out var customData))
						{
							result.Add(customData);
							customDataMap.Remove(key);
						}
					}

					if (result.Count == 0)
					{
						return;
					}

					frontEntitiesManager.Delete(result);

					result.ForEach(c => customDataChanged.OnNext(new CustomDataChangedEventArgs(c.ModuleId, c.Key, c.Value, EntityEventType.Removed)));
				}
			}

			/// <summary>
			/// Обновляет дату доступа к данным для указанных записей. Из за многоуровневой структуры данных, 
			/// в качестве записи выступате пара [ключ уровня &lt;moduleId&gt;]#[ключ записи &lt;key&gt;]
			/// </summary>
			public void UpdateAccessDate(IDictionary<int, IReadOnlyCollection<string>> items)
			{
				lock (sync)
				{
					EnsureNotDisposed();

					var updatableData = new List<CustomData>();

					// The whole batch gets the same timestamp and is saved in a single call.
					// Unknown keys are ignored.
					var now = DateTime.Now;
					foreach (var kvp in items)
					{
						var moduleId = kvp.Key;
						foreach (var key in kvp.Value)
						{
							var keyCheck = new CustomDataKey(moduleId, key);
							if (customDataMap.TryGetValue(keyCheck, out var customData))
							{
								customData.UpdateAccessDate(now);
								updatableData.Add(customData);
							}
						}
					}

					if (updatableData.Count == 0)
					{
						return;
					}

					frontEntitiesManager.Save(false, LockedObjectsTokenExtensions.Empty, updatableData);
				}
			}

			private void EnsureNotDisposed()
			{
				if (isDisposed)
				{
					throw new ObjectDisposedException(nameof(CustomDataService));
				}
			}

			public void Dispose()
			{
				lock (sync)
				{
					if (isDisposed)
					{
						return;
					}

					customDataChanged.OnCompleted();
					customDataChanged.Dispose();
					isDisposed = true;
				}
			}
		}

		#region Методы инициализации

		public void Init()
		{
			lock (sync)
			{
				// A zero-timeout WaitOne checks whether the handle is set without blocking. A
				// second Init throws.
				if (initEventWaitHandle.WaitOne(TimeSpan.Zero))
				{
					throw new InvalidOperationException($"{nameof(CustomDataService)} has already been initialized.");
				}

				// Создаем экземпляр нужного класса 
				serviceInstance = mainCashService.IsMainCash
					? new MainCashCustomDataService(entitiesManager.FrontEntities)
                    : new TerminalCustomDataService(entitiesManager.FrontEntities);

				cts = new CancellationTokenSource();
				customDataObsolescenceDuration = serializableConfigService.CashServerConfig.CustomDataObsolescenceDuration;
				customDataCleanupPeriod = serializableConfigService.CashServerConfig.CustomDataCleanupPeriod;

				// The loop runs on the thread pool for the lifetime of the service, until Dispose
				// cancels it.
				checkHygieneTask = Task.Run(() => CheckHygiene(cts.Token));
				checkHygieneTask.RethrowExceptionToMainThread(mainThreadDispatcher);

				// The handle is set last, so Validate callers never see a partly initialised
				// instance.
				initEventWaitHandle.Set();
			}
		}

		#endregion

		#region public методы

		public void AddOrUpdate(int moduleId, string key, string value)
		{
			// An empty key or an empty value is ignored without an error, so an empty string can
			// never be stored through this path. The remote methods do not perform this check.
			if (key.IsNullOrEmpty() || value.IsNullOrEmpty())
			{
				return;
			}
			serviceInstance.AddOrUpdate(moduleId, key, value);
		}

		public bool TryRemove(int moduleId, string key)
		{
			if (key.IsNullOrEmpty())
			{
				return false;
			}
			return serviceInstance.TryRemove(moduleId, key);
		}

		public string TryGetValue(int moduleId, string key)
		{
			// An empty key reads as absent.
			return key.IsNullOrEmpty() ? null : serviceInstance.TryGetValue(moduleId, key);
		}

		public IDictionary<string, string> GetAll(int moduleId, DateTime? threshold = null)
		{
			return serviceInstance.GetAll(moduleId, threshold);
		}

		public void Clear(int moduleId)
		{
			serviceInstance.Clear(moduleId);
		}

		#endregion

		/// <summary>
		/// Текущий цикл очистки кэша. Устанавливается методом <see cref="StartCleanupCycle"/>.
		/// </summary>
		private CleanupCycle activeCycle;

		/// <summary>
		/// Метод управляет кэшем. Периодически запускает цикл очистки, уведомляет подписавшиеся плагины
		/// и удаляет записи с устаревшей датой доступа.
		/// Работает до отмены, ошибки соединения логгирует и продолжает работу.
		/// </summary>
		private async Task CheckHygiene(CancellationToken cancellationToken)
		{
			try
			{
				while (!cancellationToken.IsCancellationRequested)
				{
					try
					{
						Log.Info("CheckHygiene of CustomData started");

						// Создаем цикл обработки.
						var cycle = StartCleanupCycle();

						var eligibleModules = cycle.EligibleModules.Keys.ToHashSetImplicit();
						// Without eligible modules nobody is notified. Non-eligible data can still
						// be force-cleared below.
						if (eligibleModules.Count > 0)
						{
							ServiceBase.Services.ApiExtensions.Notifications.OnBeforeCustomDataClear(cycle.Threshold, eligibleModules);
						}

						// Each subscription that arrives before the deadline triggers another
						// notification with the whole current set. Modules that were already
						// notified therefore receive it again.
						while (await WaitForSubscriptionOrDeadlineAsync(cycle.Deadline, cancellationToken))
						{
							// Подписки приходят, пока не истечёт дедлайн. Обновляем текущий срез `eligibleModules`.
							eligibleModules = cycle.EligibleModules.Keys.ToHashSetImplicit();
							if (eligibleModules.Count != 0)
							{
								ServiceBase.Services.ApiExtensions.Notifications.OnBeforeCustomDataClear(cycle.Threshold, eligibleModules);
							}
						}
						// The cycle is closed before any data is queried. Any subscription after
						// this point only goes into readyModules and counts from the next cycle.
						FinishCleanupCycle();
						Log.Info("CheckHygiene cleanup cycle finished");

						// The set is taken again after FinishCleanupCycle. Once activeCycle is
						// null no further modules can be added, so this set is final for the
						// cycle.
						eligibleModules = cycle.EligibleModules.Keys.ToHashSetImplicit();

						// Eligible modules lose the entries they did not access before the
						// threshold. The notification gave them the chance to call
						// UpdateAccessDate first.
						var clearDataToUpdateByModules = entitiesManager.FrontEntities.GetAll<CustomData>(x => x.LastAccessDate < cycle.Threshold && eligibleModules.Contains(x.ModuleId))
							.GroupBy(x => x.ModuleId)
							.ToDictionary(g => g.Key, g2 => (IReadOnlyCollection<string>)g2.Select(c => c.Key).ToList());

						// Данные плагинов, не подписавшихся в данном цикле и не использовавшихся дольше срока хранения
						var forceThreshold = DateTime.Now - customDataObsolescenceDuration - UnsubscribedRetention;
						var clearDataByModules = entitiesManager.FrontEntities.GetAll<CustomData>(x => x.LastAccessDate < forceThreshold && !eligibleModules.Contains(x.ModuleId))
							.GroupBy(x => x.ModuleId)
							.ToDictionary(g => g.Key, g2 => (IReadOnlyCollection<string>)g2.Select(c => c.Key).ToList());

						var combinedClearData = GetCombinedDataToClear(clearDataByModules, clearDataToUpdateByModules);

						if (combinedClearData.Count == 0)
						{
							Log.Info("CheckHygiene no CustomData to remove");
							// continue skips Clear, but the finally block still runs, and the next
							// cycle starts right away with new threshold and deadline.
							continue;
						}

						Log.Info($"CheckHygiene is going to remove {combinedClearData.Count} CustomData");

						serviceInstance.Clear(combinedClearData);
					}
					catch (FrontConnectionException ex)
					{
						Log.Warn($"CheckHygiene of CustomData failed due to connection problem. {ex}");
					}
					finally
					{
						// This also runs after the normal path and after continue. Writing null a
						// second time is harmless. It makes sure a failed cycle never stays
						// active.
						FinishCleanupCycle();
					}
				}
			}
			catch (OperationCanceledException)
			{
				Log.Info("CheckHygiene of CustomData was cancelled.");
			}
			catch (Exception e)
			{
				Log.Error("CheckHygiene of CustomData caught exception!", e);
				// The rethrow reaches the main thread through RethrowExceptionToMainThread, set up
				// in Init.
				throw;
			}
		}

		private async Task<bool> WaitForSubscriptionOrDeadlineAsync(DateTime deadline, CancellationToken cancellationToken)
		{
			var remaining = deadline - DateTime.Now;
			// If the deadline has already passed, no wait happens and the cycle closes at once.
			if (remaining <= TimeSpan.Zero)
			{
				return false;
			}

			var signaled = await subscriptionSignal.WaitAsync(remaining, cancellationToken).ConfigureAwait(false);

			// Cancellation is checked explicitly, so a cancelled wait is never taken for the
			// deadline.
			cancellationToken.ThrowIfCancellationRequested();
			if (!signaled)
			{
				return false;
			}

			// Сбрасываем накопившиеся сигналы.
			do { }
			while(subscriptionSignal.Wait(0));
			return true;
		}

		private CleanupCycle StartCleanupCycle()
		{
			var now = DateTime.Now;

			// The threshold is measured from the deadline, not from now, because data is removed
			// only after the deadline. With a 1-day period and a 7-day obsolescence, the threshold
			// is now minus 6 days. At the deadline, that is exactly 7 days before removal.
			var threshold = now + customDataCleanupPeriod - customDataObsolescenceDuration;
			// Subscriptions are accepted until this moment. The wait for it also serves as the
			// pause between cycles, since the outer loop has no other delay.
			var deadline = now + customDataCleanupPeriod;

			// Every module that has ever subscribed starts out eligible. Modules that register
			// during the cycle are added to EligibleModules until the deadline.
			var cycleAbc = new CleanupCycle(threshold, deadline, readyModules.Keys);
			// A volatile write is used because OnBeforeCustomDataClearSubscriberRegistered reads
			// this field from other threads without taking a lock.
			Volatile.Write(ref activeCycle, cycleAbc);
			return cycleAbc;
		}

		private void FinishCleanupCycle() => Volatile.Write(ref activeCycle, null);

		/// <summary>
		/// Вызывается при подписке плагина.
		/// </summary>
		/// <param name="moduleId">Идентификатор плагина.</param>
		public void OnBeforeCustomDataClearSubscriberRegistered(int moduleId)
		{
			// This is recorded even when no cycle is active, so the module takes part in every
			// later cycle.
			readyModules.TryAdd(moduleId, default);

			var cycle = Volatile.Read(ref activeCycle);
			// Registrations after the deadline are not added to the closing cycle, so its
			// notification set does not change while removal is running.
			if (cycle == null || DateTime.Now >= cycle.Deadline)
			{
				return;
			}

			// Добавляем подписчика в активный цикл.
			cycle.EligibleModules.TryAdd(moduleId, default);
			// This wakes CheckHygiene so it can re-notify with the new module included. Extra
			// counts are drained there.
			subscriptionSignal.Release();
		}

		/// <summary>
		/// Пакетно устанавливаем LastAccessDate для записей, по которым можно определить дату доступа для принятия решения о подчистке данных.
		/// </summary>
		/// <param name="items">Вычитанные клиентом данные [entity_space &lt;moduleId&gt; &lt;hashSet-key&gt;]</param>
		public void UpdateAccessDate(IDictionary<int, IReadOnlyCollection<string>> items)
		{
			serviceInstance.UpdateAccessDate(items);
		}

		#region IDisposable

		public void Dispose()
		{
			// The check happens before the lock. A repeated Dispose returns without waiting on the
			// lock.
			if (isDisposed)
			{
				return;
			}

			lock (sync)
			{
				// Before Init there is no task or instance, so only the flag is set.
				if (initEventWaitHandle.WaitOne(TimeSpan.Zero))
				{
					cts?.Cancel();

					// The wait is at most 10 seconds. If the loop does not stop in time, Dispose
					// continues anyway.
					checkHygieneTask?.Wait(TimeoutOnDispose);

					cts?.Dispose();

					serviceInstance?.Dispose();
					// Setting the field to null makes later public calls fail with
					// NullReferenceException instead of ObjectDisposedException.
					serviceInstance = null;
				}
				isDisposed = true;
			}
		}

		#endregion

		#region Implementation of IRemoteCustomDataService

		public void RemotelyAddOrUpdate(int moduleId, string key, string value)
		{
			Validate();
			serviceInstance.AddOrUpdate(moduleId, key, value);
		}

		public bool RemotelyTryRemove(int moduleId, string key)
		{
			Validate();
			return serviceInstance.TryRemove(moduleId, key);
		}

		public void RemotelyClearAll(int moduleId)
		{
			Validate();
			serviceInstance.Clear(moduleId);
		}

		public void RemotelyClear(KeyValuePair<int, string[]>[] items)
		{
			Validate();
			// ToDictionary throws if the same moduleId appears twice in items.
			serviceInstance.Clear(items.Select(kvp => new KeyValuePair<int, IReadOnlyCollection<string>>(kvp.Key, kvp.Value)).ToDictionary(k => k.Key, v => v.Value));
		}

		public void RemotelyUpdateAccessDate(KeyValuePair<int, string[]>[] items)
		{
			Validate();
			serviceInstance.UpdateAccessDate(items.Select(kvp => new KeyValuePair<int, IReadOnlyCollection<string>>(kvp.Key, kvp.Value)).ToDictionary(k => k.Key, v => v.Value));
		}

		/// <summary>
		/// Проверяет корректность работы сервиса.
		/// <exception cref="InvalidOperationException">Бросает, если сервис используется не на основной кассе.</exception>
		/// </summary>
		private void Validate()
		{
			// This blocks with no timeout until Init has run, so remote calls that arrive early
			// wait instead of failing.
			initEventWaitHandle.WaitOne();

			lock (sync)
			{
				// Remote writes are only served by the main register. On a terminal, forwarding to
				// itself would be refused here.
				if (!(serviceInstance is MainCashCustomDataService))
				{
					throw new InvalidOperationException("This method should be called only on main cash.");
				}
			}
		}

		#endregion
	}
}
