using System;
using System.Collections.Generic;
using System.Reactive;
using Brarovo.CashServer.Services.Core;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Src;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.MainCash
{
    /// <summary>
    /// Local view of the main cash: whether this terminal is the main cash, whether one is
    /// reachable, and its cash registers.
    /// </summary>
    public interface IMainCashService : IInitable
    {
        bool IsMainCash { get; }

        bool IsMainCashPresent { get; }

        /// <summary>
        /// May be null when no main cash is known.
        /// </summary>
        IAgent MainCashAgent { get; }

        IReadOnlyList<ICashRegister> CashRegisters { get; }

        ICashRegister DefaultCashRegister { get; }

        IPointOfSale DefaultPointOfSale { get; }

        bool IsInitialized { get; }

        bool HasStandbyTerminals { get; }

        /// <summary>
        /// Raised when the link to the main cash is gained or lost.
        /// </summary>
        event EventHandler<MainCashConnectionStatusChangedEventArgs> OnMainCashConnectionStatusChanged;

        /// <summary>
        /// Switch current agent to offline mode.
        /// </summary>
        /// <param name="requestTime">Time of registration of offline mode request.</param>
        /// <returns>True if operation requiring data storage must be performed. It means that either it is main cash or agent is already offline.</returns>
        bool SwitchToOffline(TimeStamp requestTime);

        /// <summary>
        /// Switch current agent to online mode.
        /// </summary>
        void SwitchToOnline();

        /// <summary>
        /// Проверяет, подключены ли мы к Main Cash. На Main Cash возвращает true.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Проверяет, является ли террминал альтернативной Main Cash.
        /// </summary>
        /// <param name="agent">Агент для проверки.</param>
        bool IsTerminalAvailable(IAgent agent);

        /// <summary>
        /// Возвращает список альтернативных Main Cash терминалов.
        /// </summary>
        IEnumerable<IAgent> GetAdjacentMainCashAgents();

        /// <summary>
        /// Возвращает Main Cash терминал группы.
        /// </summary>
        /// <param name="group">Группа.</param>
        /// <returns>Терминал.</returns>
        IAgent TryGetMainCashAgent(IGroup group);

        /// <summary>
        /// Поток изменений настроек, существенно влияющих на работу главной кассы.
        /// </summary>
        IObservable<Unit> MainCashAffectingSettingsChanged { get; }

        /// <summary>
        /// Поток изменений терминалов, которые могут являться главной кассой в группе.
        /// Значение - список терминалов, которые могут являться главной кассой в Фронте.
        /// </summary>
        IObservable<IReadOnlyCollection<IAgent>> AdjacentMainCashAgentsAndCurrentGroupAgentsChanges { get; }

        /// <summary>
        /// Moves the main cash role in a group from one terminal to another, on behalf of the given
        /// user.
        /// </summary>
        void ChangeMainTerminal(Group group, ITerminal oldMainTerminal, ITerminal newMainTerminal, IUser user);

        /// <summary>
        /// Делает проверку связи с главной кассой
        /// - Вызывает TryRecoverConnection, в случае неудачи выставляет isMainCashConnected  в false
        /// - В случае удачи(или если мы главная касса) вызывает TabBill
        /// </summary>
        void CheckMainCashConnected();
    }
}
