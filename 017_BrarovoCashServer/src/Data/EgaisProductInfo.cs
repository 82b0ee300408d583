using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// IDataEntity для таблицы EGAIS продуктов
    /// </summary>
    [Table("EgaisProductsInfo")]
    [GenerateAdoNetHelpers]
    public sealed class EgaisProductInfo : IEgaisProductInfo
    {
        /// <summary>
        /// Код продукции в соответствии с классификацией Росалкогольрегулирования
        /// </summary>
        [Column(IsPrimaryKey = true, DbType = "nvarchar(4000)", CanBeNull = false)]
        public string AlcCode { get; set; }

        /// <summary>
        /// Полное наименование продукции
        /// </summary>
        [Column(DbType = "nvarchar(4000)", CanBeNull = false)]
        public string FullName { get; set; }

        /// <summary>
        /// Объем потребительской тары в литрах
        /// </summary>
        [Column(DbType = "numeric(29,4)", CanBeNull = true, Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", CanBeNull = true, Configuration = "SQLite")]
        public decimal? Capacity { get; set; }

        /// <summary>
        /// Признак «Продукция в упаковке»
        /// </summary>
        [Column(CanBeNull = true)]
        public bool? Packed { get; set; }

        public EgaisProductInfo()
        {}

        public EgaisProductInfo(string alcCode, string fullName, decimal? capacity, bool? packed)
        {
            if (alcCode == null)
                throw new ArgumentNullException(nameof(alcCode));

            if (fullName == null)
                throw new ArgumentNullException(nameof(fullName));

            // Padded to 19 characters like the mark's alcohol code, so both tables hold the same
            // form of the code.
            AlcCode = alcCode.Length == 19 ? alcCode : alcCode.PadLeft(19, '0');
            FullName = fullName;
            Capacity = capacity;
            Packed = packed;
        }
    }
}
