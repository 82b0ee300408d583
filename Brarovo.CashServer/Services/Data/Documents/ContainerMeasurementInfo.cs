using System;

namespace Brarovo.CashServer.Services.Data.Documents
{
    /// <summary>
    /// Сведения об измерении количества тары
    /// </summary>
    public sealed class ContainerMeasurementInfo
    {
        private readonly InventoryMode mode;
        private readonly decimal amount;
        private readonly IContainer container;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="container">Тара</param>
        /// <param name="mode">Режим инвентаризации</param>
        /// <param name="amount">Количество измерения</param>
        /// <exception cref="ArgumentNullException"><paramref name="container"/> <see langword="null"/></exception>
        public ContainerMeasurementInfo(IContainer container, InventoryMode mode, decimal amount)
        {
            // Container is required, while mode and amount are stored as given, so a zero or
            // negative amount is accepted.
            if (container == null) throw new ArgumentNullException("container");
            this.mode = mode;
            this.amount = amount;
            this.container = container;
        }

        /// <summary>
        /// Тара
        /// </summary>
        public IContainer Container
        {
            get { return container; }
        }

        /// <summary>
        /// Количество единиц измерения
        /// </summary>
        public decimal Amount
        {
            get { return amount; }
        }

        /// <summary>
        /// Режим инвентаризации
        /// </summary>
        public InventoryMode Mode
        {
            get { return mode; }
        }
    }
}
