/*
 * Maps a ChildModifiers row, tying a product and a product group to one modifier product with
 * minimum, maximum, free-of-charge and default amounts and the HideIfDefaultAmount flag. Every
 * column is declared non-nullable. Only ProductId carries the IsForeignKey marker read by the
 * AdoNetHelpers generation attribute.
 */
using System;
using LinqToDB.Mapping;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    [Table(Name = "ChildModifiers")]
    [AdoNetHelpers.GenerateAdoNetHelpers]
    internal sealed class ChildModifiersTableItem
    {
        #region Properties

        [AdoNetHelpers.IsForeignKey]
        [Column(CanBeNull = false)]
        public Guid ProductId
        {
            get;
            set;
        }

        [Column(CanBeNull = false)]
        public Guid ProductGroupId
        {
            get;
            set;
        }

        [Column(CanBeNull = false)]
        public Guid ModifierProductId
        {
            get;
            set;
        }

        [Column(CanBeNull = false)]
        public int MinimumAmount
        {
            get;
            set;
        }

        [Column(CanBeNull = false)]
        public int MaximumAmount
        {
            get;
            set;
        }

        [Column(CanBeNull = false)]
        public int FreeOfChargeAmount
        {
            get;
            set;
        }

        [Column(CanBeNull = false)]
        public int DefaultAmount
        {
            get;
            set;
        }

        [Column(CanBeNull = false)]
        public bool HideIfDefaultAmount
        {
            get;
            set;
        }

        #endregion
    }
}
