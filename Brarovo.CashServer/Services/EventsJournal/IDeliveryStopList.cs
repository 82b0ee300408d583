namespace Brarovo.CashServer.Services.EventsJournal
{
    /// <summary>
    /// Содержит информацию о записи в журнале событий с событием *Изменение состояния доставочного стоп-листа*
    /// </summary>
    public interface IDeliveryStopList : IBraratroDelivery
    {
        /// <summary>
        /// Текущее имя терминала
        /// </summary>
        string DeliveryTerminal { get; }
        /// <summary>
        /// Имя блюда (Стоп-лист по ресторану)
        /// </summary>
        string DeliveryProduct { get; }
        /// <summary>
        /// Остаток блюда в доставочном стоп-листе.
        /// </summary>
        decimal? DeliveryStopListBalance { get; }
    }
}
