using System;
using LinqToDB;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.Data.Entities.Events
{
    /// <summary>
    /// Представляет сущность из очереди на отправку в виде набора значений
    /// </summary>
    [Table("UploadQueue")]
    [GenerateAdoNetHelpers]
    sealed class UploadQueueItem
    {
        /// <summary>
        /// Порядковый номер для выбора в нужной последовательности
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public int Index { get; set; }

        /// <summary>
        /// Уникальный идентификатор объекта (сущности rms)
        /// </summary>
        [Column(CanBeNull = false)]
        public Guid Id { get; set; }

        /// <summary>
        /// Тип объекта (сущности rms)
        /// </summary>
        [Column(CanBeNull = false, DbType = "nvarchar(4000)")]
        public string Type { get; set; }

        /// <summary>
        /// True - объект для удаления, в этом случае форма не содержит сериализованного объекта
        /// </summary>
        [Column(CanBeNull = false)]
        public bool IsDeleted { get; set; }

        /// <summary>
        /// Сериализованный объект (сущность rms), представленная в виде ddt объекта
        /// </summary>
        [Column(DbType = "ntext", CanBeNull = true)]
        [Column(DbType = "ntext", CanBeNull = true, DataType = DataType.NText, Configuration = "SqlCe")]
        public string Xml { get; set; }
    }
}
