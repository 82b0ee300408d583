using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
	/// <summary>
	/// Настройки кафе-сессии
	/// </summary>
	public interface ICafeSessionSettings
	{
		/// <summary>
		/// Настройки открытых заказов
		/// </summary>
		CafeSessionCloseOpenOrdersSetup OpenOrdersSetup { get; }

		/// <summary>
		/// Осуществлять ли проверку закрытых персональных сессий сотрудников
		/// </summary>
		CafeSessionClosePersonalSessionsVerificationSetup PersonalSessionsVerificationSetup { get; }

		/// <summary>
		/// Настройки пересчета
		/// </summary>
		CafeSessionCloseRecalculationSetup RecalculationSetup { get; }

		/// <summary>
		/// Настройки инкассации
		/// </summary>
		CafeSessionCloseEncashmentSetup EncashmentSetup { get; }

		/// <summary>
		/// При закрытии кассовой сессии выключить или закрыть апликацию
		/// </summary>
		CafeSessionCloseShutdownSetup ShutdownSetup { get; }

		/// <summary>
		/// Настройки проверки обещанного времени доставки
		/// </summary>
		CafeSessionClosePromisedDeliveryTimeSetup PromisedDeliveryTimeSetup { get; }

		/// <summary>
		/// Отключить возможность закрыть кафе-сессию если есть предоплаченные фискальные доставки
		/// </summary>
		bool DisableCloseCafeSessionWithPrepaidFiscalDeliveries { get; }

		/// <summary>
		/// Отключить возможность закрыть кафе-сессию если есть задолженность
		/// </summary>
		/// <remarks>
		/// - задолженность сотрудников в "Прочее"
		/// - задолженность сотрудников в бар официанта (если он включен)
		/// - задолженность гостей
		/// </remarks>
		bool DisableCloseCafeSessionWithDebt { get; }

		/// <summary>
		/// Запрашивать право на печать x-отчетов
		/// </summary>
		bool ConfirmXReportPermission { get; }

		/// <summary>
		/// Необходимо ли подтверждение яявки сотрудников на вход при открытии кассовой сессии
		/// </summary>
		bool ConfirmEmployeeAttendancesOnSessionOpening { get; }

		/// <summary>
		/// Должна ли быть предоставлена возможность удалить заказ(-ы),
		/// для которых непопало сальдо в текущую кассовую сессию
		/// </summary>
		CafeSessionCanDeleteOrdersOutOfSessionSetup CanDeleteOrdersOutOfSession { get; }

		/// <summary>
		/// Настройки параметров открытия кассовой сессии при
		/// аутентификации сотрудника в процессе авторизации операций
		/// </summary>
		CafeSessionOpenOnAuthSetup OpenOnAuth { get; }

		/// <summary>
		/// Настройки параметров открытия кассовой сессии при открытии сессии
		/// </summary>
		CafeSessionOpenPayInSetup PayInOnSessionOpen { get; }

		/// <summary>
		/// Type of the pay-in made when the session opens, used with PayInOnSessionOpen.
		/// </summary>
		IPayInOutType PayInOnSessionOpenType { get; }

		/// <summary>
		/// Необходимо ли подтверждение яявки сотрудников на вход при закрытии кассовой сессии
		/// </summary>
		bool ConfirmEmployeeAttendancesOnSessionClosing { get; }
	}
}
