/*
 * Maps a SimpleModifiers row, tying a product directly to a modifier product with minimum,
 * maximum, free-of-charge and default amounts, a Rank and an IsSplittable flag. Every column is
 * non-nullable. Only ProductId carries the IsForeignKey marker used by the AdoNetHelpers
 * generation attribute.
 */
using System;
using LinqToDB.Mapping;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    [Table(Name = "SimpleModifiers")]
    [AdoNetHelpers.GenerateAdoNetHelpers]
    internal sealed class SimpleModifiersTableItem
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
        public int Rank
        {
            get;
            set;
        }

        [Column(CanBeNull = false)]
        public bool IsSplittable
        {
            get;
            set;
        }

        #endregion
    }
}
