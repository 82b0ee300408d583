using System;
using LinqToDB.Mapping;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// IDataEntity, для таблицы EGAIS'овых маппингов.
    /// </summary>
    [Table("EgaisProductsMapping")]
    public sealed class EgaisProductMapping
    {
        /// <summary>
        /// ID продукта.
        /// </summary>
        [Column(CanBeNull = false),
         Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductId { get; set; }

        /// <summary>
        /// Код продукции в соответствии с классификацией Росалкогольрегулирования.
        /// </summary>
        [Column(DbType = "nvarchar(4000)", CanBeNull = false)]
        public string AlcCode { get; set; }

        public EgaisProductMapping()
        {}

        /// <summary>
        /// The alcohol code is stored unpadded, unlike the mark and product tables.
        /// </summary>
        public EgaisProductMapping(Guid productId, string alcCode)
        {
            if (alcCode == null)
                throw new ArgumentNullException(nameof(alcCode));

            ProductId = productId;
            AlcCode = alcCode;
        }
    }
}
