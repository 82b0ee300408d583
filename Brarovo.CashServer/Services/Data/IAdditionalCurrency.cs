using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Дополнительная валюта
    /// (игровые фишки, braratro-монеты и т.д.)
    /// </summary>
    public interface IAdditionalCurrency : IServerEntity
    {
        /// <summary>
        /// Код ISO
        /// </summary>
        string IsoName { get; }

        /// <summary>
        /// Полное имя
        /// </summary>
        string ShortNameForGui { get; }

        /// <summary>
        /// Краткое имя
        /// </summary>
        string ShortName { get; }

        /// <summary>
        /// Флаг - нужно ли отображать валюту
        /// </summary>
        bool ShowCurrency { get; }

        /// <summary>
        /// Конвертирует в бэковую валюту
        /// </summary>
        CurrencyEntity ConvertTo();
    }
}
