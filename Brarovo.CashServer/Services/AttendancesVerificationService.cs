using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.CashServer.Services.MainCash;
using IServiceProvider = System.IServiceProvider;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис контроля открытия и закрытия кафе-сессий касс.
    /// </summary>
    internal sealed class AttendancesVerificationService : ServiceBase, IAttendancesVerificationService, IInitable, IDisposable, IHostedRemoteService, IIpcService
	{
		#region Fields
		private readonly IMainCashService mainCashService;
		private readonly IEntitiesManager entitiesManager;

		private readonly object syncObj;
		private CafeSessions cafeSessions;
		private IDisposable removeCafeSessionSubscription;
		#endregion

		#region Constructor

		public AttendancesVerificationService(
			IMainCashService mainCashService,
			IEntitiesManager entitiesManager,
			IServiceProvider serviceProvider) :
				base(serviceProvider)
		{
			this.mainCashService = mainCashService;
			this.entitiesManager = entitiesManager;

			syncObj = new object();
		}
		#endregion

		public void Init()
        {
            // Обработка кафе-сессий происходит только на главной кассе.
            if (!mainCashService.IsMainCash)
            {
                return;
            }

            // Left null on a non-main terminal, so Open, BeginClosing and Close would fail there
            // with a null reference.
            cafeSessions = entitiesManager.FrontEntities.GetSingleton<CafeSessions>();

            // When a cafe session entity is removed elsewhere, its terminal's tracked state is
            // cleared the same way as an explicit Close.
            removeCafeSessionSubscription = entitiesManager.FrontEntities.GetObserverableFor<ICafeSession>()
                .Where(e => e.EventType == EntityEventType.Removed)
                .Subscribe(e =>
                {
                    lock (syncObj)
                    {
                        var cashRegister = e.Entity.CashRegister;

                        if (!cafeSessions.CafeSessionsWithStatus.ContainsKey(cashRegister))
                        {
                            return;
                        }

                        // Close takes syncObj again; this works because Monitor locks are
                        // reentrant on the same thread.
                        Close(cashRegister.Id);
                    }
                });
        }

        /// <summary>
        ///  Освобождить ресурсы.
        /// </summary>
        public void Dispose()
		{
			removeCafeSessionSubscription?.Dispose();
			removeCafeSessionSubscription = null;

			cafeSessions = null;
		}

		/// <summary>
		/// Открытие кафе-сессии.
		/// </summary>
		/// <param name="cashRegisterId">Ид. кассы.</param>
		public CashRegistersWithOpenCafeSessionsInfo Open(Guid cashRegisterId)
		{
			var cashRegister = entitiesManager.ServerEntities.GetAllNotDeleted<ICashRegister>(x => x.Id == cashRegisterId).FirstOrDefault();

			if (cashRegister == null)
			{
				Log.WarnFormat("Cannot open cafe session, cash register {0} wasn't found. Probably server synchronization is outdated.", cashRegisterId);
				return new CashRegistersWithOpenCafeSessionsInfo();
			}

			lock (syncObj)
			{
				// Only the terminal recorded as first gets the first-confirmation result; a
				// repeated Open from it keeps that result.
				var verifyAttendanceResult = cashRegister.Equals(cafeSessions.FirstCashRegister)
					? VerifyAttendanceResult.Verify
					: VerifyAttendanceResult.NotVerify;

				var currentCafeSessionsWithStatus = cafeSessions.CafeSessionsWithStatus;
				// Names of the other tracked terminals, whatever their state, returned to the
				// caller.
				var otherCashRegisters = currentCafeSessionsWithStatus.Keys
					// Create a copy to break the reference and prevent occasional changes to the list of cash registers passed outside.
					.Where(cr => !cr.Equals(cashRegister))
					.Select(cr => cr.Name).ToArray();

				// Проверить, не открыта ли данная касса.
				if (currentCafeSessionsWithStatus.ContainsKey(cashRegister) &&
					currentCafeSessionsWithStatus[cashRegister] == CafeSessionStatus.Opening)
				{
					// A repeated Open of an already opening terminal changes and saves nothing.
					return new CashRegistersWithOpenCafeSessionsInfo(otherCashRegisters, verifyAttendanceResult);
				}

				// Проверить, сколько касс открывается. Если 0, то устанавливаем первую кассу.
				if (currentCafeSessionsWithStatus.Count == 0)
				{
					// The first terminal is chosen only when nothing is tracked, including
					// terminals still closing.
					cafeSessions.FirstCashRegister = cashRegister;
					verifyAttendanceResult = VerifyAttendanceResult.Verify;
				}

				// Открываем кафе-сессию - устанавливаем состояние "Открывается".
				currentCafeSessionsWithStatus[cashRegister] = CafeSessionStatus.Opening;
				Log.DebugFormat("Set the 'Opening' state of the cafe session for cash register {0} ({1})", cashRegister.Name, cashRegister.Id);

				// Сохраняем кафе-сессии.
				cafeSessions.Save();

				return new CashRegistersWithOpenCafeSessionsInfo(otherCashRegisters, verifyAttendanceResult);
			}
		}

		/// <summary>
		/// Начало процесса закрытия кафе-сессии.
		/// </summary>
		/// <param name="cashRegisterId">Ид. кассы.</param>
		public CashRegistersWithOpenCafeSessionsInfo BeginClosing(Guid cashRegisterId)
		{
			var cashRegister = entitiesManager.ServerEntities.GetAllNotDeleted<ICashRegister>(x => x.Id == cashRegisterId).FirstOrDefault();

			if (cashRegister == null)
			{
				Log.WarnFormat("Cannot closing cafe session, cash register {0} wasn't found. Probably server synchronization is outdated.", cashRegisterId);
				return new CashRegistersWithOpenCafeSessionsInfo();
			}

			lock (syncObj)
			{
				// The last-confirmation result is given to the last terminal only until its Close
				// has happened.
				var verifyAttendanceResult = !cafeSessions.LastVerificationHasBeen && cashRegister.Equals(cafeSessions.LastCashRegister)
					? VerifyAttendanceResult.Verify
					: VerifyAttendanceResult.NotVerify;

				var currentCafeSessionsWithStatus = cafeSessions.CafeSessionsWithStatus;
				var otherCashRegisters = currentCafeSessionsWithStatus.Keys
					// Create a copy to break the reference and prevent occasional changes to the list of cash registers passed outside.
					.Where(cr => !cr.Equals(cashRegister))
					.Select(cr => cr.Name).ToArray();

				// Проверить, не закрывается ли касса на данный момент.
				if (currentCafeSessionsWithStatus.TryGetValue(cashRegister, out var status) &&
					status == CafeSessionStatus.Closing)
				{
					// A repeated BeginClosing returns without reassigning the last terminal or
					// saving.
					return new CashRegistersWithOpenCafeSessionsInfo(otherCashRegisters, verifyAttendanceResult);
				}

				// Определить список касс, с открытыми кафе-сессиями.
				var openedCafeSessions = currentCafeSessionsWithStatus
					.Where(kvp => kvp.Value == CafeSessionStatus.Opening)
					.Select(kvp => kvp.Key)
					.ToList();

				// Если открытой осталась только данная касса, то её закрытие станет последним,
				// и её можно пометить как кассу последнего закрытия.
				if (cafeSessions.LastCashRegister == null && openedCafeSessions.Count == 1 && openedCafeSessions.Contains(cashRegister))
				{
					cafeSessions.LastCashRegister = cashRegister;
					verifyAttendanceResult = VerifyAttendanceResult.Verify;
				}

				// Сбрасываем первую кассу, если закрывается именно она.
				if (cashRegister.Equals(cafeSessions.FirstCashRegister))
				{
					// Cleared so a later Open while other sessions remain does not treat this
					// terminal as first.
					cafeSessions.FirstCashRegister = null;
				}

				// Закрываем кафе-сессию - устанавливаем состояние "Закрывается".
				currentCafeSessionsWithStatus[cashRegister] = CafeSessionStatus.Closing;
				Log.DebugFormat("Set the 'Closing' state of the cafe session for cash register {0} ({1})", cashRegister.Name, cashRegister.Id);

				// Сохраняем кафе-сессии.
				cafeSessions.Save();

				return new CashRegistersWithOpenCafeSessionsInfo(otherCashRegisters, verifyAttendanceResult);
			}
		}

		/// <summary>
		/// Закрытие кафе-сессии.
		/// </summary>
		/// <param name="cashRegisterId">Ид. кассы.</param>
		public void Close(Guid cashRegisterId)
		{
			var cashRegister = entitiesManager.ServerEntities.GetAllNotDeleted<ICashRegister>(x => x.Id == cashRegisterId).FirstOrDefault();

			if (cashRegister == null)
			{
				Log.WarnFormat("Cannot close cafe session, cash register {0} wasn't found. Probably server synchronization is outdated.", cashRegisterId);
				return;
			}

			lock (syncObj)
			{
				// Если закрывается касса последнего закрытия, отмечаем, что последнее подтверждение выполнено.
				if (cashRegister.Equals(cafeSessions.LastCashRegister))
				{
					// Set before the reset below, which may clear it again when this is the last
					// session.
					cafeSessions.LastVerificationHasBeen = true;
				}

				// Если это последняя кафе-сессия, сбрасываем состояние.
				if (cafeSessions.CafeSessionsWithStatus.Count <= 1)
				{
					cafeSessions.FirstCashRegister = null;
					cafeSessions.LastCashRegister = null;
					cafeSessions.LastVerificationHasBeen = false;
				}

				// Удаляем кафе-сессию кассы.
				cafeSessions.CafeSessionsWithStatus.Remove(cashRegister);

				// Сохраняем кафе-сессии.
				cafeSessions.Save();
				Log.DebugFormat("Set the 'Close' state of the cafe session for cash register {0} ({1})", cashRegister.Name, cashRegister.Id);
			}
		}
	}
}
