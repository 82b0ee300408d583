using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    /// <summary>
    /// Строка в таблице дополнительных групп модификаторов
    /// </summary>
    [Table(Name = "ModifierSchemaAdditions")]
    [GenerateAdoNetHelpers]
    public sealed class ModifierSchemaAdditionsTableItem
    {
        /// <summary>
        /// Id блюда, в котором определяются свойства модификатора схемы
        /// </summary>
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductId { get; set; }

        /// <summary>
        /// Id группы модификаторов в дополнительной схеме для блюда, совпадает с группой модификаторов в правиле
        /// </summary>
        [Column(CanBeNull = false)]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ModifierProductGroupId { get; set; }

        /// <summary>
        /// Id рекомендуемого блюду модификатора.
        /// </summary>
        [Column(CanBeNull = false)]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ModifierProductId { get; set; }

        /// <summary>
        /// Количество необходимого модификатора.
        /// </summary>
        [Column(CanBeNull = false)]
        public int FreeOfChargeAmount { get; set; }

        /// <summary>
        /// Количество необходимого модификатора по умолчанию.
        /// </summary>
        [Column(CanBeNull = false)]
        public int DefaultAmount { get; set; }

        /// <summary>
        /// Минимальное количество необходимого модификатора
        /// </summary>
        [Column(CanBeNull = true)]
        public int? MinimumAmount { get; set; }

        /// <summary>
        /// Максимальное количество необходимого модификатора
        /// </summary>
        [Column(CanBeNull = true)]
        public int? MaximumAmount { get; set; }
    }
}
