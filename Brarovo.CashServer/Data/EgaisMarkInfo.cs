/*
 * Maps a row of the EgaisMarksInfo table, keyed by the signed mark, the organization id and BRegId
 * together, and implements IEgaisMarkInfo. The second constructor builds a row from an
 * EgaisMarkState; it rejects a null state or null key parts and normalizes the alcohol code.
 * Equality, the hash and the == and != operators all use exactly the three key columns. Two
 * objects for the same row therefore compare equal even when AlcCode, DateTo or MarkCount differ.
 */
using System;
using LinqToDB.Mapping;
using Brarovo.CashServer.LinqToDB.AdoNetHelpers;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Data
{
    [Table(Name = "EgaisMarksInfo")]
    [GenerateAdoNetHelpers]
    public sealed class EgaisMarkInfo : IEgaisMarkInfo
    {
        [Column(DbType = "nvarchar(4000)", IsPrimaryKey = true, CanBeNull = false)]
        public string MarkSigned { get; set; }

        [Column(DbType = "nvarchar(4000)", CanBeNull = true)]
        public string AlcCode { get; set; }

        [Column(DbType = "nvarchar(4000)", IsPrimaryKey = true, CanBeNull = false)]
        public string FsRarIdOrganization { get; set; }

        [Column(DbType = "nvarchar(4000)", IsPrimaryKey = true, CanBeNull = false)]
        public string BRegId { get; set; }
    
        [Column(CanBeNull = false)]
        public DateTime DateTo { get; set; }

        [Column(CanBeNull = false)]
        public int MarkCount { get; set; }
        
        public EgaisMarkInfo()
        {
        }

        public EgaisMarkInfo(EgaisMarkState source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            if (source.Key.EgaisMark.Mark == null)
            {
                throw new ArgumentException("source.Key.EgaisMark.Mark is null", nameof(source));
            }

            if (source.Key.SourceRarId == null)
            {
                throw new ArgumentException("source.Key.SourceRarId", nameof(source));
            }
            if (source.Key.BRegId == null)
            {
                throw new ArgumentException("source.Key.BRegId", nameof(source));
            }

            MarkSigned = source.Key.EgaisMark.Mark;
            // Codes shorter than 19 characters get leading zeros, so "123" becomes sixteen zeros
            // followed by 123. Longer codes pass through unchanged because PadLeft never
            // truncates, and a null code stays null.
            AlcCode = source.AlcCode?.Length == 19 ? source.AlcCode : source.AlcCode?.PadLeft(19, '0');
            FsRarIdOrganization = source.Key.SourceRarId;
            BRegId = source.Key.BRegId;
            DateTo = source.DateTo;
            MarkCount = source.MarkCount;
        }

        private bool Equals(EgaisMarkInfo other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // The strings are compared with ==, so the match is ordinal and case-sensitive.
            return MarkSigned == other.MarkSigned && FsRarIdOrganization == other.FsRarIdOrganization && BRegId == other.BRegId;
        }

        public override bool Equals(object obj)
        {
            var other = obj as EgaisMarkInfo;
            return Equals(other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = MarkSigned.GetHashCode();
                hashCode = (hashCode * 397) ^ FsRarIdOrganization.GetHashCode();
                hashCode = (hashCode * 397) ^ BRegId.GetHashCode();
                return hashCode;
            }
        }

        public static bool operator ==(EgaisMarkInfo left, EgaisMarkInfo right)
        {
            // With two arguments this resolves to the static object.Equals. It returns true for
            // two nulls and false for one null, and otherwise calls the Equals override.
            return Equals(left, right);
        }

        public static bool operator !=(EgaisMarkInfo left, EgaisMarkInfo right)
        {
            return !Equals(left, right);
        }
    }
}
