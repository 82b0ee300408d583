/*
 * Maps two product-owned tables, ModifierSchemaAdditions and ProductsExcludedSections, to LinqToDB
 * row classes with generated ADO.NET helpers. Each is tied to its product by a ProductId marked
 * IsForeignKey. A modifier row links a product to a modifier product within a modifier group and
 * carries amount settings. An excluded-section row pairs a product with a restaurant section id.
 */
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities {
    using System;

    using global::LinqToDB;
    using global::LinqToDB.Data;
    using global::LinqToDB.DataProvider;
    using global::LinqToDB.Mapping;


    [Table("ModifierSchemaAdditions")]
    [GenerateAdoNetHelpers]
    internal sealed class ModifierSchemaAdditionsTableItem {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId { get; set; }

        [Column(CanBeNull = false)]
        public Guid ModifierProductGroupId { get; set; }

        [Column(CanBeNull = false)]
        public Guid ModifierProductId { get; set; }

        [Column(CanBeNull = false)]
        public int FreeOfChargeAmount { get; set; }

        [Column(CanBeNull = false)]
        public int DefaultAmount { get; set; }

        /// <summary>
        /// Only the minimum and maximum may be null; the free-of-charge and default amounts must
        /// always be present.
        /// </summary>
        [Column(CanBeNull = true)]
        public int? MinimumAmount { get; set; }

        [Column(CanBeNull = true)]
        public int? MaximumAmount { get; set; }
    }

    [Table("ProductsExcludedSections")]
    [GenerateAdoNetHelpers]
    internal sealed class ProductsExcludedSectionsTableItem {
        [Column(CanBeNull = false), IsForeignKey]
        public Guid ProductId {get;set;}
        [Column(CanBeNull = false)]
        public Guid RestaurantSectionId{ get; set; }
    }
}
