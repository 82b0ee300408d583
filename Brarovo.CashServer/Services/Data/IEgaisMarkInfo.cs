using System;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Интерфейс, представляющий данные об упаковке с контролем ЕГАИС.
    /// </summary>
    public interface IEgaisMarkInfo
    {
        /// <summary>
        /// Код алкогольной продукции из справочника продукции ЕГАИС для алкогольной декларации.
        /// </summary>
        string AlcCode { get; }

        /// <summary>
        /// Идентификатор организации-предприятия-источника, из которого получено акцизное марка-кода (бутылки).
        /// </summary>
        string FsRarIdOrganization { get; }

        /// <summary>
        /// КМ бутылки.
        /// </summary>
        string MarkSigned { get; }

        /// <summary>
        /// Регистрационный номер справки Б.
        /// </summary>
        string BRegId { get; }

        /// <summary>
        /// Дата окончания действия справки Б.
        /// </summary>
        DateTime DateTo { get; }

        /// <summary>
        /// Количество бутылок в упаковке.
        /// </summary>
        int MarkCount { get; }
    }
}
