using System;

namespace Brarovo.CashServer.Services.EventsJournal
{
    /// <summary>
    /// Every value is optional, so a journal entry may leave any of them unset. Sum is not derived
    /// here from Amount and Price, so it may differ from their product.
    /// </summary>
    public interface IPetroleumGroup : ICommonGroup
    {
        /// <summary>
        /// Номер заказа
        /// </summary>
        Int32? OrderNum { get; }

        /// <summary>
        /// Номер раздаточного пистолета\колонки
        /// </summary>
        Int32? FuellingPointNum { get; }

        /// <summary>
        /// Нефтепродукт
        /// </summary>
        Guid? PetrolProduct { get; }

        /// <summary>
        /// Кол-во литров топлива
        /// </summary>
        decimal? Amount { get; }

        /// <summary>
        /// Цена литра топлива
        /// </summary>
        decimal? Price { get; }

        /// <summary>
        /// Сумма продажи
        /// </summary>
        decimal? Sum { get; }

        /// <summary>
        /// ID транзакции
        /// </summary>
        string TransactionId { get; }
    }
}
