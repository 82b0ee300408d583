/*
 * Declares the calls a delivery order terminal makes to the server. It can check whether exchange
 * is on, pull order changes since a known revision while sending its own updates, read the
 * reconnect delay and call center licensing, and register itself in one of three ways. Every
 * operation comes in three forms with the same leading parameters. The Task form also takes an
 * asyncState object and an optional requestTimeout, the IServiceMethodCall form takes nothing
 * extra, and the callback form takes an AsyncErrorHandler and a result Action.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brarovo.Data
{
    /// <summary>
    /// Обслуживает запросы терминала заказов на доставку
    /// </summary>
    public interface IDeliveryOrdersFrontService
    {
        /// <summary>
        /// Passing the asyncState argument is what selects this Task form over the parameterless
        /// one below. requestTimeout is a Nullable&lt;TimeSpan&gt; that defaults to null when
        /// omitted.
        /// </summary>
        System.Threading.Tasks.Task<bool> AllowExchange(object asyncState, Nullable<TimeSpan> requestTimeout = null);

        /// <summary>
        /// Возвращает, включен обмен или нет.
        /// </summary>
        IServiceMethodCall<bool> AllowExchange();

        /// <summary>
        /// In the callback form the bool arrives through resultHandler, and errorHandler is a
        /// separate parameter for the failure path, so callers supply both.
        /// </summary>
        void AllowExchange(AsyncErrorHandler errorHandler, Action<bool> resultHandler);


        /// <summary>
        /// The known revision and the outgoing update travel in one request, so a single round trip
        /// both sends the terminal's changes and returns an ICollection of DeliveryOrderDto.
        /// </summary>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<DeliveryOrderDto>> LoadDeliveryOrders(int knownRevision, FrontDeliveryUpdate frontUpdate, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        /// <summary>
        /// Загрузить изменения для терминала заказов.
        /// </summary>
        /// <param name="knownRevision">Ревизия заказов, которая уже есть на терминале</param>
        /// <param name="frontUpdate">Заказы, которые терминал хочет изменить</param>
        IServiceMethodCall<System.Collections.Generic.ICollection<DeliveryOrderDto>> LoadDeliveryOrders(int knownRevision, FrontDeliveryUpdate frontUpdate);

        /// <summary>
        /// The callback form hands resultHandler the same ICollection&lt;DeliveryOrderDto&gt; type
        /// that the other two forms return.
        /// </summary>
        void LoadDeliveryOrders(int knownRevision, FrontDeliveryUpdate frontUpdate, AsyncErrorHandler errorHandler, Action<System.Collections.Generic.ICollection<DeliveryOrderDto>> resultHandler);


        /// <summary>
        /// No domain input is needed: the only arguments in every form are the asyncState, timeout
        /// or handler plumbing, and the value comes back as an int.
        /// </summary>
        System.Threading.Tasks.Task<int> GetConnectToServerDelaySec(object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<int> GetConnectToServerDelaySec();

        void GetConnectToServerDelaySec(AsyncErrorHandler errorHandler, Action<int> resultHandler);


        /// <summary>
        /// Follows the same three-form shape as AllowExchange and returns a bool.
        /// </summary>
        System.Threading.Tasks.Task<bool> IsCallCenterModuleLicensed(object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<bool> IsCallCenterModuleLicensed();

        void IsCallCenterModuleLicensed(AsyncErrorHandler errorHandler, Action<bool> resultHandler);


        /// <summary>
        /// There is no result value, so the Task form is typed Task&lt;object&gt; and the callback
        /// form takes a plain Action. Every void operation across these services uses this pattern.
        /// </summary>
        System.Threading.Tasks.Task<object> RegisterDeliveryTerminal(Nullable<System.Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<object> RegisterDeliveryTerminal(Nullable<System.Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings);

        void RegisterDeliveryTerminal(Nullable<System.Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, AsyncErrorHandler errorHandler, Action resultHandler);


        /// <summary>
        /// Unlike RegisterDeliveryTerminal, this variant returns a Nullable&lt;Guid&gt;, so the
        /// result type admits null. departmentEntityId is nullable in all three registration calls.
        /// </summary>
        System.Threading.Tasks.Task<Nullable<System.Guid>> RegisterDeliveryTerminalIfNeeded(Nullable<System.Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<Nullable<System.Guid>> RegisterDeliveryTerminalIfNeeded(Nullable<System.Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings);

        void RegisterDeliveryTerminalIfNeeded(Nullable<System.Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, AsyncErrorHandler errorHandler, Action<Nullable<System.Guid>> resultHandler);


        /// <summary>
        /// The third registration variant takes exactly the same inputs as the other two but
        /// returns a DeliveryTerminalRegistrationResult object instead of a Guid or nothing.
        /// </summary>
        System.Threading.Tasks.Task<DeliveryTerminalRegistrationResult> RegisterDeliveryTerminalWithTimeZoneCheck(Nullable<System.Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, object asyncState, Nullable<TimeSpan> requestTimeout = null);

        IServiceMethodCall<DeliveryTerminalRegistrationResult> RegisterDeliveryTerminalWithTimeZoneCheck(Nullable<System.Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings);

        void RegisterDeliveryTerminalWithTimeZoneCheck(Nullable<System.Guid> departmentEntityId, DeliveryTerminalSettingsDto terminalSettings, AsyncErrorHandler errorHandler, Action<DeliveryTerminalRegistrationResult> resultHandler);
    }
}
