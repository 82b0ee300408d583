/*
 * Maps one row of the Counteragents table to a class that derives from FrontEntity and that
 * GenerateResultSetHelpers pairs with the immutable Counteragent type. CustomerId ties each row to
 * a customer. Name is the only text column declared non-nullable, and every other text column may
 * be NULL.
 */
using System;
using System.Data;
using System.Data.Linq.Mapping;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.FunctionalExtensions;
using Brarovo.CashServer.BLToolkit.ResultSetHelpers;
using Guid = System.Guid;

namespace Brarovo.CashServer.BLToolkit.DataAccessors.CommonEntities
{
    [Table(Name = "Counteragents")]
    [GenerateResultSetHelpers(UseImmutableType = typeof(Counteragent))]
    internal sealed class CustomerCounteragent : FrontEntity
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid CustomerId { get; set; }
        /// <summary>
        /// Name, Code, Address and AccountingReasonCode each allow up to 4000 characters, while
        /// RecipientCode and the two public-organization codes are limited to 255.
        /// </summary>
        [Column(DbType = "nvarchar(4000)", CanBeNull = false)]
        public string Name { get; set; }
        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string Code { get; set; }
        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string Address { get; set; }
        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string AccountingReasonCode { get; set; }
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string RecipientCode { get; set; }
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string PublicOrganizationProjectCode { get; set; }
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string PublicOrganizationTenderCode { get; set; }
        /// <summary>
        /// The FullAddress columns hold an address split into parts with much tighter limits than
        /// the single Address column. The post code allows 6 characters, the house 8, and country,
        /// region, city and street 60 each. A longer value will not fit its column.
        /// </summary>
        [Column(DbType = "nvarchar(6)", CanBeNull = true)]
        public string FullAddressPostCode { get; set; }
        [Column(DbType = "nvarchar(60)", CanBeNull = true)]
        public string FullAddressCountry { get; set; }
        [Column(DbType = "nvarchar(60)", CanBeNull = true)]
        public string FullAddressRegion { get; set; }
        [Column(DbType = "nvarchar(60)", CanBeNull = true)]
        public string FullAddressCity { get; set; }
        [Column(DbType = "nvarchar(60)", CanBeNull = true)]
        public string FullAddressStreet { get; set; }
        [Column(DbType = "nvarchar(8)", CanBeNull = true)]
        public string FullAddressHouse { get; set; }
    }
}
