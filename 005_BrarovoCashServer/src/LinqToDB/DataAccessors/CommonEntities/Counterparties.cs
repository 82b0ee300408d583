/*
 * Maps the customer-related tables Addresses, Counteragents, Emails and Phones to LinqToDB row
 * classes. Each class is tied to its customer by a non-null CustomerId column marked IsForeignKey.
 * GenerateAdoNetHelpers pairs each class with the immutable type named in UseImmutableType:
 * Address, Counteragent, Email or Phone. The Column attributes set the SQL type and nullability
 * that the mapping uses. Text goes to nullable nvarchar columns with a set maximum length, while
 * ids and flags are not null.
 */
using System.Data;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.CommonEntities {
    using System;

    using global::LinqToDB;
    using global::LinqToDB.Common;
    using global::LinqToDB.Data;
    using global::LinqToDB.DataProvider;
    using global::LinqToDB.Expressions;
    using global::LinqToDB.Linq;
    using global::LinqToDB.Mapping;

    using Brarovo.CashServer.Data;
    using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
    using Brarovo.CashServer.LinqToDB.MemberAccessor;

    using Services.Data;

    // Entities for customer and counteragents here

    [Table("Addresses")]
    [GenerateAdoNetHelpers(UseImmutableType = typeof(Address))]
    internal sealed class CustomerAddress {
        /// <summary>
        /// The mapping declares no key on Addresses, so several address rows may share one
        /// CustomerId.
        /// </summary>
        [Column(CanBeNull = false), IsForeignKey]
        public Guid CustomerId { get; set; }

        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
        public string Line1 { get; set; }

        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
        public string Line2 { get; set; }

        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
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

        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Index { get; set; }

        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string ExternalCartographyId { get; set; }

        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// Unlike the text parts, StreetId is required, so every address row must carry a street
        /// id.
        /// </summary>
        [Column(CanBeNull = false)]
        public Guid StreetId { get; set; }

        /// <summary>
        /// The property holds an IRegion object, but the column, renamed to RegionId, is a nullable
        /// uniqueidentifier. Converting between the two is left to the MemberMapper attribute.
        /// </summary>
        [Column(Name = "RegionId", DbType = "uniqueidentifier", CanBeNull = true), MemberMapper(typeof(IRegion))]
        public IRegion Region { get; set; }

        /// <summary>
        /// IsMain is a required flag, and nothing in this mapping stops several rows of one
        /// customer from all having it set.
        /// </summary>
        [Column(CanBeNull = false)]
        public bool IsMain { get; set; }
    }

    /// <summary>
    /// Counteragents is the only table in this file whose row class derives from FrontEntity, so
    /// its columns sit on top of any that base class maps.
    /// </summary>
    [Table("Counteragents")]
    [GenerateAdoNetHelpers(UseImmutableType = typeof(Counteragent))]
    internal sealed class CustomerCounteragent : FrontEntity {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid CustomerId { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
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
        /// The FullAddress columns split an address into parts with tight limits: 6 characters for
        /// the post code, 60 each for country, region, city and street, and 8 for the house. They
        /// are kept apart from the 4000-character free-text Address column above.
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

    [Table("Emails")]
    [GenerateAdoNetHelpers(UseImmutableType = typeof(Email))]
    internal sealed class CustomerEmail {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid CustomerId { get; set; }

        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Value { get; set; }

        [Column(CanBeNull = false)]
        public bool IsMain { get; set; }

        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Comment { get; set; }
    }

    /// <summary>
    /// Phones mirrors Emails column for column, with Number in place of Value.
    /// </summary>
    [Table("Phones")]
    [GenerateAdoNetHelpers(UseImmutableType = typeof(Phone))]
    internal sealed class CustomerPhone {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid CustomerId { get; set; }

        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Number { get; set; }

        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Comment { get; set; }

        [Column(CanBeNull = false)]
        public bool IsMain { get; set; }
    }}
