using System;
using System.Collections.Generic;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.Entities.CashServerEntities;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
	/// <summary>
	/// Контейнер для хранения справочных объектов фронта
	/// </summary>
	[FrontRootEntity]
	public sealed class FrontBalances : SynchronizedFrontEntity, IFrontBalances
    {
		/// <summary>
		/// Id сущности фронт-остатков
		/// </summary>
		public static readonly Guid InstanceId = new Guid("{4F9B636B-4ED2-4FA2-92AA-1CDE64656B48}");

        /// <summary>
        /// Стоп-лист продуктов
        /// </summary>
		[DefaultDictionaryEntryTypes(DefaultKeyType = typeof(FrontBalancesKey), DefaultValueType = typeof(StopListItem))]
		private Dictionary<IFrontBalancesKey, IStopListItem> balances;

		/// <summary>  
		/// Объект для блокировки доступа к остаткам
		/// </summary>  
		[Transient]  
		private readonly object balancesLock = new object();

		/// <summary>  
		/// Конструктор FrontBalances.
		/// </summary>  
		public FrontBalances()  
			: base(InstanceId)
		{
			// Starts empty so GetStopList never copies a null dictionary before the first
			// synchronization.
			balances = new Dictionary<IFrontBalancesKey, IStopListItem>();
		}

        /// <summary>
        /// Возвращает копию стоп-листа
        /// </summary>
        internal Dictionary<IFrontBalancesKey, IStopListItem> GetStopList()
        {
            lock (balancesLock)
            {
                // A copy is returned so callers can enumerate it while SetStopList swaps the list
                // on another thread.
                return new Dictionary<IFrontBalancesKey, IStopListItem>(balances);
            }
        }

        /// <summary>
        /// Внутренний метод для синхронизации. Заменяет остатки переданными
        /// </summary>
        internal void SetStopList(Dictionary<IFrontBalancesKey, IStopListItem> stopList)
        {
            // Null is rejected so the stored list is never null.
            if (stopList == null)
				throw new ArgumentNullException(nameof(stopList));
            lock (balancesLock)
			{
                // The passed dictionary is stored as is, not copied; the caller must not change it
                // afterwards, since readers copy it only under this lock.
                balances = stopList;
			}
        }

		/// <summary>
		/// Объект для блокировки доступа к остаткам
		/// </summary>
		internal object BalancesLock
        {
            get { return balancesLock; }
        }

		/// <summary>
		/// Внутренний контейнер остатков
		/// </summary>
		internal Dictionary<IFrontBalancesKey, IStopListItem> Balances
        {
            // Returns the live dictionary, not a copy; callers must hold BalancesLock while
            // reading or changing it.
            get { return balances; }
        }

	}
}
