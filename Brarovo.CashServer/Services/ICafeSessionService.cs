using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.LockInfo;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.Data;
using ICafeSession = Brarovo.CashServer.Services.Data.ICafeSession;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Сервис управления кассовыми сессиями.
	/// </summary>
	public interface ICafeSessionService : IInitable, IDisposable
	{
		/// <summary>
		/// Получить кассовую сессию для кассы.
		/// </summary>
		/// <remarks>Сессии формируются только для открытых касс. Если касса не открыта, для неё сессия будет равна <see langword="null"/>.</remarks>
		ICafeSession this[ICashRegister cashRegister] { get; }

		/// <summary>
		/// Проверить, открыта ли касса.
		/// </summary>
		/// <param name="cashRegister">Касса, которую нужно проверить.</param>
		/// <returns>True, если касса открыта; иначе - false.</returns>
		bool IsCafeSessionOpen(ICashRegister cashRegister);

		/// <summary>
		/// Открыть кассовый сеанс.
		/// </summary>
		/// <param name="cashRegister">Касса, для которой необходимо открыть кассовый сеанс.</param>
		/// <param name="openedUser">Пользователь, открывший смену.</param>
		/// <param name="authUser">Авторизовавший пользователь.</param>
		/// <param name="lockedObjectsToken">Токен о залоченных объектах.</param>
		void OpenCafeSession(ICashRegister cashRegister, IUser openedUser, IUser authUser, ILockedObjectsToken lockedObjectsToken);

		/// <summary>
		/// Закрыть кассовый сеанс для кассы.
		/// </summary>
		/// <param name="parameters">Параметры закрытия смены.</param>
		/// <param name="cashRegister">Касса, для которой необходимо выполнить данную операцию.</param>
		/// <param name="zReportMarkup">z-отчёт.</param>
		/// <param name="msg">Сообщение.</param>
		/// <param name="determinator">Указатель на метод, осуществивший вызов.</param>
		/// <param name="suggestRepeatOnError">True, если необходимо предложить на клиенте повторить закрытие смены, когда если процесс закрытия завершился ошибкой.</param>
		/// <returns>true - если сессия закрыта, false - иначе.</returns>
		bool CloseActiveCafeSession(
			ISessionCloseParameters parameters,
			ICashRegister cashRegister,
			XElement zReportMarkup,
			out string msg,
			CallerDeterminator determinator,
			bool suggestRepeatOnError,
			Action<string> changeProgressBarMessage = null);

		/// <summary>
		/// Удалить связанные с сессией сущности.
		/// </summary>
		/// <param name="cafeSession">Сессия, связанные с которой сущности нужно удалить.</param>
		/// <param name="relatedEntities">Сущности для удаления.</param>
		/// <param name="token">Токен о залоченных объектах.</param>
		void RemoveCafeSessionRelatedData(ICafeSession cafeSession, CafeSessionRelatedEntities relatedEntities, ILockedObjectsToken token);

		/// <summary>
		/// Собрать сущности, связанные с сессией.
		/// </summary>
		/// <param name="cafeSession">Сессия, для которой нужно собрать связанные сущности.</param>
		CafeSessionRelatedEntities CollectCafeSessionRelatedEntities(ICafeSession cafeSession);

		/// <summary>
		/// Получить уникальный номер следующей кассовой сессии.
		/// </summary>
		/// <returns>Уникальный номер кассовой сессии.</returns>
		int GetNextSessionNumber();

		/// <summary>
		/// Получить уникальный номер следующего чека в рамках указанного типа оплаты.
		/// </summary>
		/// <returns>Уникальный в рамках типа оплаты номер чека.</returns>
		int GetNextChequeNumber(IPaymentType paymentType);

		/// <summary>
		/// Получить следующий номер счета-фактуры для указанной кассы.
		/// </summary>
		/// <param name="cashRegisterNumber">Номер кассы.</param>
		/// <returns>Следующий номер счета-фактуры.</returns>
		int GetNextVatInvoiceNumber(int cashRegisterNumber);

		/// <summary>
		/// Получить текущий номер последнего счета-фактуры для указанной кассы.
		/// </summary>
		/// <param name="cashRegisterNumber">Номер кассы.</param>
		/// <returns>Текущий номер счета-фактуры.</returns>
		int GetCurrentVatInvoiceNumber(int cashRegisterNumber);

		/// <summary>
		/// Разрешить управление сессией для отдельной кассы.
		/// Если освободить ресурсы объекта <see cref="IDisposable" />, то кассовая сессия будет закрыта.
		/// </summary>
		/// <param name="cashRegister">Касса, над которой необходимо выполнить данную операцию.</param>
		/// <param name="closeCafeSession">Подразумевается, что после этой операции сессия будет закрыта.</param>
		/// <returns>Объект, освобождение ресурсов которого закроет кассовую сессию.</returns>
		/// <exception cref="CashServerException">Может возникнуть при вызове метода и при освобождении ресурсов.</exception>
		IDisposable TryManageCafeSession(ICashRegister cashRegister, bool closeCafeSession);

		/// <summary>
		/// Использовать кассовую сессию для кассы.
		/// </summary>
		/// <param name="cashRegister">Касса, над которой необходимо выполнить данную операцию.</param>
		/// <returns>Объект, управляющий активной сессией кассы.</returns>
		IDisposable TryUseCafeSession(ICashRegister cashRegister);

		/// <summary>
		/// Пометить заказ как обрабатываемый во время открытия/закрытия/обхода смены
		/// </summary>
		/// <param name="orderId">Уникальный идентификатор заказа.</param>
		/// <returns>Объект, освобождение ресурсов которого отменит обработку заказа.</returns>
		IDisposable StartOrderProcessing(Guid orderId);

		/// <summary>
		/// Есть ли открытые заказы во время открытия/закрытия/обхода смены
		/// </summary>
		/// <returns>true - если хоть один заказ есть, false - в противном случае.</returns>
		bool HasAnyOrderOnProcessing();

		/// <summary>
		/// Возвращает состояние всех кассовых сессий.
		/// </summary>
		bool IsAllCafeSessionsOpen { get; }

	    /// <summary>
		/// Возвращает состояние всех кассовых сессий.
		/// </summary>
		bool IsAllCafeSessionsClosed { get; }

		/// <summary>
		/// Определить, открыт ли операционный день.
		/// </summary>
		bool IsOperationalDayOpen();

		/// <summary>
		/// Определить, открыт ли операционный день явно.
		/// </summary>
		bool IsOperationalDayExplicit();

		/// <summary>
		/// Получить текущий день работы кафе, определяемый настройками смены и текущей датой.
		/// </summary>
		DateTime GetCurrentBusinessDate(DateTime now);

		/// <summary>
		/// Получить время открытия текущего операционного дня.
		/// </summary>
		DateTime? GetOperationalDayStart();

		/// <summary>
		/// Получить пользователя, открывшего операционный день.
		/// </summary>
		IUser GetOperationalDayUser();

		///<summary>
		/// Открыть операционный день.
		/// </summary>
		/// <param name="user">Пользователь, открывающий операционный день.</param>
		void OpenOperationalDay(IUser user);

		/// <summary>
		/// Закрыть операционный день.
		/// </summary>
		void CloseOperationalDay();

		/// <summary>
		/// Получить информацию о сессиях.
		/// </summary>
		/// <param name="cashRegistersNamesWithOpenCafeSession">Названия касс с открытыми сессиями.</param>
		string GetCafeSessionInfo(IEnumerable<string> cashRegistersNamesWithOpenCafeSession);

		/// <summary>
		/// Получить активные (не закрытые) сессии.
		/// Возвращает новый список. Корректно работает с потоками.
		/// </summary>
		IList<ICafeSession> ActiveCafeSessions { get; }

		/// <summary>
		/// Получить начало бухгалтерских суток для конкретной даты.
		/// </summary>
		DateTime GetAccountingDayBeginForDate(DateTime date);

		/// <summary>
		/// Получить параметры закрытия смены.
		/// </summary>
		/// <param name="cashTaking">Наличных в сессии.</param>
		/// <param name="cashRest">Наличных в кассе.</param>
		/// <param name="cashRestPrior">Наличных в кассе ранее по счету.</param>
		/// <param name="authData">Данные аутентификации пользователя, выполняющего операцию.</param>
		/// <param name="loggedUser">Пользователь, выполняющий операцию.</param>
		/// <param name="printCashRegisterTape">Печатать кассовую ленту.</param>
		/// <returns>Параметры закрытия смены.</returns>
		ISessionCloseParameters GetSessionCloseParameters(decimal cashTaking, decimal cashRest, decimal cashRestPrior, IAuthData authData, IUser loggedUser, bool printCashRegisterTape);

		/// <summary>
		/// Получить незакрытые сессии.
		/// </summary>
		IEnumerable<ICafeSession> GetNotClosedSessions();

		/// <summary>
		/// Флаг нужно ли пересчитывать заказы в обработке перед закрытием смены.
		/// </summary>
		bool SkipRecalculationOnSessionClose
		{
			// Settable at runtime, so the value can change between one session close and the next.
			get;
			// Setting this to true skips recalculating orders that are still in processing before
			// a session is closed.
			set;
		}

		/// <summary>
		/// Список заказов в процессе обработки - Перед закрытием смены.
		/// </summary>
		IReadOnlyList<IBaseOrderEntity> ListOfOrdersInProcessingStatusBeforeSessionClose();

		/// <summary>
		/// Список заказов с некорректным статусом оплаты.
		/// </summary>
		/// <param name="session">Кассовая сессия </param>
		string ListOfOrdersWithWrongPaymentStatusBeforeSessionClose(ICafeSession session = null);

		/// <summary>
		/// Проверяет устарели ли кафе-сессии в группах
		/// </summary>
		void CheckGroupCafeSessionsOutdated();
	}
}
