/*
 * Maps a row of the EgaisMarksInfo table through LinqToDB column attributes, keyed by the signed
 * mark, the organization's RAR id and BRegId. An instance comes either from the parameterless
 * constructor or from an EgaisMarkState, whose key parts must be non-null. Equality and hashing
 * use only those three key columns, so rows that differ in AlcCode, DateTo or MarkCount still
 * compare equal.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// IDataEntity для таблицы EGAIS марок
    /// </summary>
    [Table("EgaisMarksInfo")]
    [GenerateAdoNetHelpers]
    public sealed class EgaisMarkInfo : IEgaisMarkInfo
    {
        /// <summary>
        /// Подписанная марка
        /// </summary>
        [Column(IsPrimaryKey = true, DbType = "nvarchar(4000)", CanBeNull = false)]
        public string MarkSigned { get; set; }

        /// <summary>
        /// Код алкогольной продукции
        /// </summary>
        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string AlcCode { get; set; }

        /// <summary>
        /// Код предприятия
        /// </summary>
        [Column(IsPrimaryKey = true, DbType = "nvarchar(4000)", CanBeNull = false)]
        public string FsRarIdOrganization { get; set; }

        /// <summary>
        /// Код установленного устройства УТМ 
        /// </summary>
        [Column(IsPrimaryKey = true, DbType = "nvarchar(4000)", CanBeNull = false)]
        public string BRegId { get; set; }

        /// <summary>
        /// Действительно до
        /// </summary>
        [Column(CanBeNull = false)]
        public DateTime DateTo { get; set; }

        /// <summary>
        /// Кол-во марок на единицу продукции
        /// </summary>
        [Column(CanBeNull = false)]
        public int MarkCount { get; set; }

        public EgaisMarkInfo()
        {}

        /// <summary>
        /// Throws on a null state or on any null key part before copying, so every row built here
        /// has values in all three primary-key columns.
        /// </summary>
        public EgaisMarkInfo(EgaisMarkState source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            if (source.Key.EgaisMark.Mark == null)
                throw new ArgumentException("source.Key.EgaisMark.Mark is null", nameof(source));

            if (source.Key.SourceRarId == null)
                throw new ArgumentException("source.Key.SourceRarId", nameof(source));

            if (source.Key.BRegId == null)
                throw new ArgumentException("source.Key.BRegId", nameof(source));

            MarkSigned = source.Key.EgaisMark.Mark;
            // Normalizes the alcohol code to 19 characters by left-padding with zeros, e.g.
            // "12345" becomes fourteen zeros followed by 12345; a null code stays null, and a
            // longer code is kept as is because PadLeft never truncates.
            AlcCode = source.AlcCode?.Length == 19 ? source.AlcCode : source.AlcCode?.PadLeft(19, '0');
            FsRarIdOrganization = source.Key.SourceRarId;
            BRegId = source.Key.BRegId;
            DateTo = source.DateTo;
            MarkCount = source.MarkCount;
        }

        #region Equality Members
        private bool Equals(EgaisMarkInfo other)
        {
            // This test goes through the overloaded == operator, which calls static object.Equals
            // and so returns false for a non-null argument without re-entering this method.
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return MarkSigned == other.MarkSigned
                    && FsRarIdOrganization == other.FsRarIdOrganization
                    && BRegId == other.BRegId;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            return obj is EgaisMarkInfo && Equals((EgaisMarkInfo) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes the same three key fields as Equals, so equal rows share a hash; it
                // relies on those fields being non-null, as the state-based constructor ensures.
                var hashCode = MarkSigned.GetHashCode();
                hashCode = (hashCode * 397) ^ FsRarIdOrganization.GetHashCode();
                hashCode = (hashCode * 397) ^ BRegId.GetHashCode();
                return hashCode;
            }
        }

        public static bool operator ==(EgaisMarkInfo left, EgaisMarkInfo right)
        {
            // Static object.Equals handles the cases of two nulls or one null before calling the
            // virtual Equals, so comparing null rows never throws.
            return Equals(left, right);
        }

        public static bool operator !=(EgaisMarkInfo left, EgaisMarkInfo right)
        {
            return !Equals(left, right);
        }
        #endregion
    }
}
