using IpcServiceFramework.Interfaces;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using System;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис мониторинга вызовов телефонии
    /// </summary>
    public interface ITapiMonitorService : IInitable, IDisposable, IExternalIpcService
    {
        /// <summary>
        ///     true, если мониторинг включен
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        ///     true, если Телефония включена
        /// </summary>
        bool Interactive { get; }

        /// <summary>
        ///     Обработчик события смены состояния вызова
        /// </summary>
        event CallStateChangedHandler CallInfoChanged;

        /// <summary>
        ///     Вызыватся, когда НЕ ПЕРВЫЙ менеджер принял вызов и абонент ответил.
        /// </summary>
        void AcceptCall(ICallInfo callInfo);

        /// <summary>
        ///     Узнать, показывать ли вызов на данном POS-терминале
        /// </summary>
        /// <param name="callInfo">Данные о вызове</param>
        bool ShouldAcceptCallOnCurrentTerminal(ICallInfo callInfo);
    }
}
