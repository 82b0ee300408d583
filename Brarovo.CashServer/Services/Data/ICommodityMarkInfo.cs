using Brarovo.Framework.Common.Barcodes;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Класс, который представляет данные об КМ. Информация о произвольном КМ. Для учета в мелкооптовой розничной торговле.
    /// </summary>
    public interface ICommodityMarkInfo
    {
        /// <summary>
        /// Штрихкод содержащий счет короба и значение КМ.
        /// </summary>
        IBarcode Barcode { get; }

        /// <summary>
        /// Значение КМ.
        /// </summary>
        string MarkBarcode { get; }

        /// <summary>
        /// Короб.
        /// </summary>
        IContainer Container { get; }

        /// <summary>
        /// Количество единиц товара на полке.
        /// </summary>
        int? FractionalAmount { get; set; }
    }
}
