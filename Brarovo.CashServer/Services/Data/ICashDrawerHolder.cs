namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Класс, описывающий объединение физической кассы и логического
    /// </summary>
    public interface ICashDrawerHolder
    {
        /// <summary>
        /// Логическая касса
        /// </summary>
        ICashRegister CashRegister { get; }

        /// <summary>
        /// Физическая касса
        /// </summary>
        ICashDrawer CashDrawer { get; }

        /// <summary>
        /// Ранг
        /// </summary>
        int Rank { get; }

        /// <summary>
        /// Имя
        /// </summary>
        string Name { get; }
    }
}
