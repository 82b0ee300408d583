/*
 * Maps rows of the Addresses table for LINQ to DB, one row per customer address. The free-text
 * parts are nullable strings limited to 255 or 500 characters. StreetId is a required Guid, and
 * the RegionId column is read into the nullable Region property. Guid columns are stored as TEXT
 * under the SQLite configuration, and IsMain marks the customer's main address.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.LinqToDB
{
    /// <summary>
    /// No column here is marked as primary key; each address points at its customer through
    /// CustomerId.
    /// </summary>
    [Table(Name = "Addresses")]
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    internal sealed class CustomerAddressNoGuidToTypeMapping
    {
        /// <summary>
        /// This is the required link to the customer, tagged with IsForeignKey. The attribute
        /// without a Configuration applies by default, and the SQLite one stores the value as TEXT.
        /// </summary>
        [Column(CanBeNull = false)]
        [IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", Configuration = "SQLite")]
        public Guid CustomerId { get; set; }

        /// <summary>
        /// Первая строка
        /// </summary>
        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
        public string Line1 { get; set; }

        /// <summary>
        /// Вторая строка
        /// </summary>
        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
        public string Line2 { get; set; }

        /// <summary>
        /// Номер дома
        /// </summary>
        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
        public string House { get; set; }

        /// <summary>
        /// Строение
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Building { get; set; }

        /// <summary>
        /// Квартира
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Flat { get; set; }

        /// <summary>
        /// Подъезд
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Entrance { get; set; }

        /// <summary>
        /// Этаж
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Floor { get; set; }

        /// <summary>
        /// Домофон
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Doorphone { get; set; }

        /// <summary>
        /// Индекс
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Index { get; set; }

        /// <summary>
        /// Внешний идентификатор картографии
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string ExternalCartographyId { get; set; }

        /// <summary>
        /// Дополнительная информация
        /// </summary>
        [Column(DbType = "nvarchar(500)", CanBeNull = true)]
        public string AdditionalInfo { get; set; }

        /// <summary>
        /// Улица
        /// </summary>
        [Column(CanBeNull = false), Column(CanBeNull = false, DbType = "TEXT", Configuration = "SQLite")]
        public Guid StreetId { get; set; }

        /// <summary>
        /// Регион
        /// </summary>
        [Column(Name = "RegionId", CanBeNull = true, DbType = "uniqueidentifier"), Column(Name = "RegionId", CanBeNull = true, DbType = "TEXT", Configuration = "SQLite")]
        public Guid? Region { get; set; }

        /// <summary>
        /// Является ли адрес основным
        /// </summary>
        [Column(CanBeNull = false)]
        public bool IsMain { get; set; }
    }
}
