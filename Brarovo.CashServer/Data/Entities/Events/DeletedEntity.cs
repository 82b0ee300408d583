using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.Data;

namespace Brarovo.CashServer.Data.Entities.Events
{
    /// <summary>
    /// Сущность для кеширования удаленных объектов rms.
    /// Требуется для репликации этих объектов с родительских станций на дочерние
    /// </summary>
    [Table("DeletedEntities")]
    [GenerateAdoNetHelpers]
    sealed class DeletedEntity
    {
        /// <summary>
        /// Идентификатор удаленного объекта
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public Guid Id { get; set; }

        /// <summary>
        /// Тип удаленного объекта
        /// </summary>
        [Column(Name = "Type", DbType = "nvarchar(4000)", CanBeNull = false)]
        public string Type { get; set; }

        /// <summary>
        /// Ревизия
        /// </summary>
        [Column]
        public int Revision { get; set; }

        /// <summary>
        /// Дата удаления объекта
        /// </summary>
        [Column]
        public DateTime Date { get; set; }
    }
}
