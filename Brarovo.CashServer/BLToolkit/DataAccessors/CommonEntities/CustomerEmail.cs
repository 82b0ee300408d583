/*
 * Maps one row of the Emails table to a mutable class that GenerateResultSetHelpers pairs with the
 * immutable Email type. CustomerId ties each row to a customer, which can own several emails.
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
    [Table(Name = "Emails")]
    [GenerateResultSetHelpers(UseImmutableType = typeof(Email))]
    internal sealed class CustomerEmail
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid CustomerId { get; set; }
        [Column(DbType = "nvarchar(255)", CanBeNull = false)]
        public string Value { get; set; }
        /// <summary>
        /// IsMain is a required flag stored on each row. The Value column is required, while
        /// Comment may be NULL; both are limited to 255 characters.
        /// </summary>
        [Column(CanBeNull = false)]
        public bool IsMain { get; set; }
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Comment { get; set; }
    }
}
