namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Представляет информацию о сущности «Позиция меню» alc code которой встречен в базе справочников ЕГАИС.
    /// </summary>
    public interface IEgaisProductInfo
    {
        /// <summary>
        /// Код алкогольной продукции из справочника продукции ЕГАИС для алкогольной декларации.
        /// </summary>
        string AlcCode { get; }

        /// <summary>
        /// Полное наименование алкогольной продукции в соответствии с нормативными документами.
        /// </summary>
        string FullName { get; }

        /// <summary>
        /// Номинальная ёмкость бутылки, а не упаковки, в мл.
        /// </summary>
        decimal? Capacity { get; }

        /// <summary>
        /// Признак фасованной продукции (true - только бутылка, которая может быть отдельным продуктом, false -упаковка, на которую нанести акцизную марку-код).
        /// </summary>
        bool? Packed { get; }
    }
}
