using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.CommonEntities
{
    /// <summary>
    /// Адрес электронной почты гостя
    /// </summary>
    [Table(Name = "Emails")]
    [GenerateAdoNetHelpers(UseImmutableType = typeof(Email))]
    public sealed class CustomerEmail
    {
        /// <summary>
        /// Id гостя
        /// </summary>
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid CustomerId { get; set; }
        /// <summary>
        /// Email
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Value { get; set; }
        /// <summary>
        /// Признак главного адреса
        /// </summary>
        [Column(CanBeNull = false)]
        public bool IsMain { get; set; }
        /// <summary>
        /// Комментарий к адресу
        /// </summary>
        [Column(DbType = "nvarchar(255)", CanBeNull = true)]
        public string Comment { get; set; }
    }
}
