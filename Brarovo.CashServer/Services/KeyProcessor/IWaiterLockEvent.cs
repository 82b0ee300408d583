namespace Brarovo.CashServer.Services.KeyProcessor
{
    /// <summary>
    /// Событие блокировки экрана ключом официанта в режиме быстрого питания.
    /// </summary>
    public interface IWaiterLockEvent
    {
        /// <summary>
        /// Произошла ошибка в блокировке.
        /// </summary>
        bool ErrorEvent { get; }

        /// <summary>
        /// Вставили ключ.
        /// </summary>
        bool KeyInserted { get; }

        /// <summary>
        /// Номер ключа официанта.
        /// </summary>
        string KeyNumber { get; }
    }
}
