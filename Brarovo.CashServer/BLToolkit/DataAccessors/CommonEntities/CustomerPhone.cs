/*
 * Maps one row of the Phones table to a mutable class that GenerateResultSetHelpers pairs with the
 * immutable Phone type. CustomerId ties each row to a customer, which can own several phones.
 */
using System;
using System.Data;
using System.Data.Linq.Mapping;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.FunctionalExtensions;
using Brarovo.CashServer.BLToolkit.ResultSetHelpers;
using Guid = System.Guid;

namespace Brarovo.CashServer.BLToolkit.DataAccessors.CommonEntities
{
    [Table(Name = "Phones")]
    [GenerateResultSetHelpers(UseImmutableType = typeof(Phone))]
    internal sealed class CustomerPhone
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid CustomerId { get; set; }
        [Column(DbType = "nvarchar(255)", CanBeNull = false)]
        public string Number { get; set; }
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Comment { get; set; }
        /// <summary>
        /// IsMain is a required flag stored on each row. The Number column is required, while
        /// Comment may be NULL; both are limited to 255 characters.
        /// </summary>
        [Column(CanBeNull = false)]
        public bool IsMain { get; set; }
    }
}
