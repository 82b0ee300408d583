using System;
using Brarovo.Data;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Продукт с данными по ЕГАИС.
    /// </summary>
    public interface IEgaisUnsealProduct
    {
        /// <summary>
        /// Продукт.
        /// </summary>
        IProduct Product { get; }

        /// <summary>
        /// Код алкогольной продукции из справочника продукции ЕГАИС для декларации.
        /// </summary>
        string EgaisAlcCode { get; }

        /// <summary>
        /// Штрихкод упаковки с КМ.
        /// </summary>
        string ProductBarCode { get; }

        /// <summary>
        /// КМ упаковки.
        /// </summary>
        string EgaisMarkCode { get; }

        /// <summary>
        /// Количество со склада.
        /// </summary>
        decimal? UnpackedAmount { get; }

        /// <summary>
        /// Тип списания.
        /// </summary>
        EgaisShopWriteoffType WriteoffType { get; }

        /// <summary>
        /// Идентификатор ресторана.
        /// </summary>
        string FsRarIdOrganization { get; }

        /// <summary>
        /// Дата и время открытия бутылки.
        /// </summary>
        DateTime OpenTime { get; }

        /// <summary>
        /// Объем открытой бутылки в мл.
        /// </summary>
        int? Volume { get; }

        /// <summary>
        /// Сравнивает с другим продуктом без учёта даты.
        /// </summary>
        bool EqualsWithoutDate(IEgaisUnsealProduct other);
    }

    /// <summary>
    /// Список алкогольных продуктов.
    /// </summary>
    public interface IEgaisUnsealProducts : ISynchronizedFrontEntity
    {
        /// <summary>
        /// Список алкогольных продуктов.
        /// </summary>
        System.Collections.Generic.ICollection<IEgaisUnsealProduct> EgaisProducts { get; }
    }
}
