/*
 * Maps a row of the EgaisProductsInfo table, keyed by alcohol code, which holds the product's full
 * name, capacity and packed flag. The constructor rejects a null code or name and pads the code to
 * 19 characters with leading zeros.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.Data
{
    [Table(Name = "EgaisProductsInfo")]
    [GenerateAdoNetHelpers]
    public sealed class EgaisProductInfo : IEgaisProductInfo
    {
        [Column(DbType = "nvarchar(4000)", IsPrimaryKey = true, CanBeNull = false)]
        public string AlcCode { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = false)]
        public string FullName { get; set; }

        /// <summary>
        /// The column type depends on the database configuration: SqlCe allows up to 29 digits and
        /// SQLite up to 15, both with four digits after the point.
        /// </summary>
        [Column(DbType = "numeric(29,4)", CanBeNull = true, Configuration = "SqlCe")]
        [Column(DbType = "numeric(15,4)", CanBeNull = true, Configuration = "SQLite")]
        public decimal? Capacity { get; set; }

        [Column(CanBeNull = true)]
        public bool? Packed { get; set; }

        public EgaisProductInfo()
        {
        }

        public EgaisProductInfo(
            string alcCode, 
            string fullName, 
            decimal? capacity, 
            bool? packed)
        {
            if (alcCode == null)
            {
                throw new ArgumentNullException(nameof(alcCode));
            }

            if (fullName == null)
            {
                throw new ArgumentNullException(nameof(fullName));
            }

            // Longer codes stay as they are, since PadLeft does not truncate.
            AlcCode = alcCode.Length == 19 ? alcCode : alcCode.PadLeft(19, '0');
            FullName = fullName;
            Capacity = capacity;
            Packed = packed;
        }
    }
}
