using System;
using Brarovo.CashServer.Services.Core;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services
{
    /// <summary>
    /// Сервис проверки основной программы Front или Back на наличие проблем с плагинами или несовместимых с основной кассой процедур в Back-End.
    /// <para>Располагается в Brarovo.CashServer.Services в namespace Brarovo.CashServer.Services</para>
    /// </summary>
    public interface ICheckMainCashService : IInitable, IDisposable
    {
        /// <summary>
        /// Событие срабатывает при выявлении плагинов, не совместимых с основной кассой.
        /// <para>Параметр - назание плагина для формирования сообщения в оказанной ошибке. Если на сервере подключено несколько
        /// плагинов, не совместимых с основной кассой, то они передаются через запятую.</para>
        /// </summary>
        event EventHandler<EventArgs<string>> OnIncompatibleWithMainCashPlugins;

        /// <summary>
        /// Событие срабатывает при выявлении процедур в Back-End, не совместимых с основной кассой.
        /// </summary>
        event EventHandler OnIncompatibleWithMainCashRoutine;
    }
}
