/*
 * Maps a row of the EgaisProductsMapping table that links a product id to an alcohol code. No
 * column is marked as primary key, and the constructor keeps the code as given, without padding.
 */
using System;
using LinqToDB.Mapping;

namespace Brarovo.CashServer.Data
{
    [Table(Name = "EgaisProductsMapping")]
    public sealed class EgaisProductMapping
    {
        [Column(CanBeNull = false)]
        public Guid ProductId { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = false)]
        public string AlcCode { get; set; }

        public EgaisProductMapping()
        {
        }

        public EgaisProductMapping(Guid productId, string alcCode)
        {
            if (alcCode == null)
            {
                throw new ArgumentNullException(nameof(alcCode));
            }

            ProductId = productId;
            AlcCode = alcCode;
        }
    }
}
