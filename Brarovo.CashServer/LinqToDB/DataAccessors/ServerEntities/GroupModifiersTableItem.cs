/*
 * Maps a GroupModifiers row, tying a product to a product group with minimum, maximum and
 * free-of-charge amounts, a Rank and an IsSplittable flag. All columns are non-nullable, and only
 * ProductId is marked IsForeignKey for the AdoNetHelpers generation.
 */
using System;
using LinqToDB.Mapping;

namespace Brarovo.CashServer.LinqToDB.DataAccessors.ServerEntities
{
    [Table(Name = "GroupModifiers")]
    [AdoNetHelpers.GenerateAdoNetHelpers]
    internal sealed class GroupModifiersTableItem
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
