using System;
using System.Collections.Generic;
using System.ServiceModel;
using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Config;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Every Try call returns int? rather than bool, so callers must check for null as well as the
    /// number.
    /// </summary>
    [ServiceContract(Namespace = "http://iiko.ru/")]
    internal interface IRemoteUserService : IHostedRemoteService, IIpcService
    {
        /// <summary>
        /// Пытается открыть личную смену пользователя.
        /// </summary>
        /// <param name="userId">Id пользователя.</param>
        /// <param name="openTime">Время открытия смены.</param>
        /// <param name="roleId">Id роли.</param>
        /// <param name="terminalId">Id терминала.</param>
        [OperationContract]
        int? TryOpenPersonalSession(Guid userId, DateTime openTime, Guid? roleId, Guid? terminalId);

        /// <summary>
        /// Пытается закрыть личные смены пользователей.
        /// </summary>
        /// <param name="sessionsToClose">Key - id смены, Value - время закрытия.</param>
        /// <param name="terminalId">Id терминала.</param>  
        [OperationContract]
        int? TryClosePersonalSessions(KeyValuePair<Guid, DateTime>[] sessionsToClose, Guid? terminalId);

        /// <summary>
        /// Пытается сменить роль пользователя.
        /// </summary>
        /// <param name="userId">Id пользователя.</param>
        /// <param name="changeTime">Время смены роли.</param>  
        /// <param name="roleId">Id роли.</param>  
        /// <param name="terminalId">Id терминала.</param>  
        [OperationContract]
        int? TryChangeRole(Guid userId, DateTime changeTime, Guid roleId, Guid? terminalId);

        /// <summary>
        /// Пытается сохранить личные настройки пользователя.
        /// </summary>
        /// <param name="userId">Id пользователя.</param>
        /// <param name="startPage">Тип страницы запуска.</param>
        /// <param name="ordersView">Режим просмотра заказов.</param>
        [OperationContract]
        int? TrySavePersonalSettings(Guid userId, UserStartPage startPage, OrdersViewMode ordersView);
    }
}
