/*
 * Maps one row of the Addresses table to a mutable class that GenerateResultSetHelpers pairs with
 * the immutable Address type. Each row is tied to a customer through CustomerId. The column
 * attributes set which values may be NULL and how long each nvarchar value may be, and stored
 * values must fit those limits.
 */
using System;
using System.Data;
using System.Data.Linq.Mapping;
using BLToolkit.Mapping;
using Common.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.FunctionalExtensions;
using Brarovo.CashServer.BLToolkit.ResultSetHelpers;
using Guid = System.Guid;

namespace Brarovo.CashServer.BLToolkit.DataAccessors.CommonEntities
{
    /// <summary>
    /// No column is declared as a primary key, so several address rows can share one CustomerId,
    /// and IsMain is a flag kept on each row.
    /// </summary>
    [Table(Name = "Addresses")]
    [GenerateResultSetHelpers(UseImmutableType = typeof(Address))]
    internal sealed class CustomerAddress
    {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid CustomerId { get; set; }
        [Column(CanBeNull = true, DbType = "nvarchar(500)")]
        public string Line1 { get; set; }
        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
        public string Line2 { get; set; }
        /// <summary>
        /// House is the only text column declared non-nullable, so it needs a value even when
        /// Line1, Line2 and every other text column are left empty.
        /// </summary>
        [Column(DbType = "nvarchar(500)", CanBeNull = false)]
        public string House { get; set; }
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Building { get; set; }
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Flat { get; set; }
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Entrance { get; set; }
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Floor { get; set; }
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Doorphone { get; set; }
        /// <summary>
        /// Index, like the other short text columns, is limited to 255 characters. Longer free-form
        /// text belongs in the 500-character Line1, Line2, House or AdditionalInfo columns.
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Index { get; set; }
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string ExternalCartographyId { get; set; }
        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
        public string AdditionalInfo { get; set; }
        /// <summary>
        /// StreetId is a required Guid, while the region reference below may be NULL.
        /// </summary>
        [Column(CanBeNull = false)]
        public Guid StreetId { get; set; }
        /// <summary>
        /// The property holds an IRegion object, but the column is a nullable uniqueidentifier
        /// named RegionId. GenericMemberMapper&lt;IRegion&gt; is attached to convert between the
        /// two, so the property name and type differ from the stored column.
        /// </summary>
        [Column(CanBeNull = true, Name = "RegionId", DbType = "uniqueidentifier"), MemberMapper(typeof(GenericMemberMapper<IRegion>))]
        public IRegion Region { get; set; }
        [Column(CanBeNull = false)]
        public bool IsMain { get; set; }
    }
}
