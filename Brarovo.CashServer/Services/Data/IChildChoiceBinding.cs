namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Привязка для выбора продуктов в группе продуктов
    /// </summary>
    public interface IChildChoiceBinding
    {
        /// <summary>
        /// Продукт.
        /// </summary>
        IProduct Product { get; }

        /// <summary>
        /// Минимально доступное количество в группе
        /// </summary>
        int MinimumAmount { get; }
        
        /// <summary>
        /// Максимально доступное количество в группе
        /// </summary>
        int MaximumAmount { get; }
        
        /// <summary>
        /// Количество бесплатных позиций в группе
        /// </summary>
        int FreeOfChargeAmount { get; }
        
        /// <summary>
        /// Количество включенных в группу автоматически или выбранных по умолчанию
        /// </summary>
        int DefaultAmount { get; }
        
        /// <summary>
        /// Скрывать, если выбирается по умолчанию
        /// </summary>
        bool HideIfDefaultAmount { get; }
    }
}
