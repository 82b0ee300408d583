/*
 * Maps the Phones table to a mutable class holding a customer id, a number, a comment and a
 * main-number flag.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.CommonEntities
{
    [Table("Phones")]
    [GenerateAdoNetHelpers(UseImmutableType = typeof(Phone))]
    public sealed class CustomerPhone
    {
        /// <summary>
        /// The second mapping applies only under the SQLite configuration, storing the Guid as TEXT
        /// with NOCASE collation so that its text compares case-insensitively.
        /// </summary>
        [Column(CanBeNull = false)]
        [Column(DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite", CanBeNull = false)]
        [IsForeignKey]
        public Guid CustomerId { get; set; }

        /// <summary>
        /// Number and Comment may be null in both the column and the property.
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Number { get; set; }

        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Comment { get; set; }

        [Column(CanBeNull = false)]
        public bool IsMain { get; set; }
    }
}
