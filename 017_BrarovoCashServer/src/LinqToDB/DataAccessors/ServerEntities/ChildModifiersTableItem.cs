using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using System;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    /// <summary>
    /// Строка в таблице рекомендуемых модификаторов с информацией об их свойствах в конкретном блюде в ресторане.
    /// </summary>
    [Table(Name = "ChildModifiers")]
    [GenerateAdoNetHelpers]
    public sealed class ChildModifiersTableItem
    {
        /// <summary>
        /// Id блюда, в котором определяются свойства модификатора.
        /// </summary>
        [Column(CanBeNull = false), IsForeignKey]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductId { get; set; }

        /// <summary>
        /// Id группы модификаторов, к которой принадлежит рекомендуемый блюду модификатор.
        /// </summary>
        [Column(CanBeNull = false)]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ProductGroupId { get; set; }

        /// <summary>
        /// Id рекомендуемого блюду модификатора.
        /// </summary>
        [Column(CanBeNull = false)]
        [Column(CanBeNull = false, DbType = "TEXT", CreateFormat = "{0} {1} {2} {3} COLLATE NOCASE", Configuration = "SQLite")]
        public Guid ModifierProductId { get; set; }

        /// <summary>
        /// Минимальное количество рекомендуемого модификатора.
        /// </summary>
        [Column(CanBeNull = false)]
        public int MinimumAmount { get; set; }

        /// <summary>
        /// Максимальное количество рекомендуемого модификатора.
        /// </summary>
        [Column(CanBeNull = false)]
        public int MaximumAmount { get; set; }

        /// <summary>
        /// Бесплатное количество рекомендуемого модификатора.
        /// </summary>
        [Column(CanBeNull = false)]
        public int FreeOfChargeAmount { get; set; }

        /// <summary>
        /// Количество рекомендуемого модификатора по умолчанию.
        /// </summary>
        [Column(CanBeNull = false)]
        public int DefaultAmount { get; set; }

        /// <summary>
        /// Скрыть рекомендуемый модификатор, если он установлен по умолчанию.
        /// </summary>
        [Column(CanBeNull = false)]
        public bool HideIfDefaultAmount { get; set; }
    }
}
