using System;
using System.Collections.Generic;
using System.ServiceModel;

namespace Brarovo.CashServer.Services
{
	/// <summary>
	/// Интерфейс для работы WCF-сервиса, открывающего/закрывающего персональные сессии на удаленном кассовом сервере
	/// </summary>
	[ServiceContract(Namespace = "http://cashserver.example/")]
	internal interface IRemotePersonalSessionsService
	{
		/// <summary>
		/// Открыть сессию
		/// </summary>
		/// <param name="userId">id пользователя, для которого открывается сессия</param>
		/// <param name="openTime">Время открытия сессии</param>
		/// <param name="roleId">id роли пользователя, под которой открывается сессия</param>
		/// <param name="terminalId">id терминала, на котором пользователь открывает сессию. Может быть null</param>
		/// <returns>id открытой сессии</returns>
		[OperationContract]
		int? TryOpenSession(Guid userId, DateTime openTime, Guid? roleId, Guid? terminalId);

		/// <summary>
		/// Закрыть сессии
		/// </summary>
		/// <param name="sessionsToClose">Сессии и время их закрытия</param>
		/// <param name="terminalId">id терминала, на котором пользователь закрывает сессию. Может быть null</param>
		/// <returns>1, если операция выполнена успешно, 0 в противном случае</returns>
		[OperationContract]
		int? TryCloseSessions(KeyValuePair<Guid, DateTime>[] sessionsToClose, Guid? terminalId);

		/// <summary>
		/// Назначить роль в сессии
		/// </summary>
		/// <param name="userId">id пользователя, чью роль необходимо поменять</param>
		/// <param name="changeTime">Время назначения новой роли</param>
		/// <param name="roleId">id новой роли</param>
		/// <param name="terminalId">id терминала, на котором пользователь назначает роль. Может быть null</param>
		/// <returns>1, если операция выполнена успешно, 0 в противном случае</returns>
		[OperationContract]
		int? TryChangeRole(Guid userId, DateTime changeTime, Guid roleId, Guid? terminalId);
	}
}
