/*
 * Describes the VAT of an item: tax category, percent, taxable and calculated flags, and an
 * optional mapping that binds a fiscal tax id to one cash register. VatData and its nested
 * MappingData compare by value and hash consistently with that equality. Extension helpers give
 * defaults for null data and return a mapped tax id only for the matching register.
 * VatDataComparer orders instances by percent, flags, category and then mapping, so that only
 * equal instances compare as 0.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Services.Data.Orders
{
    public sealed class VatData
    {
        #region public properties

        /// <summary>
        /// This attribute marks the three value properties; TaxCategoryId and Mapping do not carry
        /// it.
        /// </summary>
        [DontSerializeIfDefaultValue]
        public bool IsTaxable { get; private set; }

        [DontSerializeIfDefaultValue]
        public bool IsCalculated { get; private set; }

        [DontSerializeIfDefaultValue]
        public decimal VatPercent { get; private set; }

        public Guid? TaxCategoryId { get; private set; }

        /// <summary>
        /// Null unless the constructor that takes a cash register and tax id was used.
        /// </summary>
        public MappingData Mapping { get; private set; }

        #endregion

        #region ctor

        /// <summary>
        /// The private parameterless constructor leaves every property at its default and is not
        /// reachable from outside the class except by reflection.
        /// </summary>
        private VatData() { }

        public VatData(Guid? taxCategoryId, decimal vatPercent, bool isTaxable, bool isCalculated)
        {
            TaxCategoryId = taxCategoryId;
            VatPercent = vatPercent;
            IsTaxable = isTaxable;
            IsCalculated = isCalculated;
        }

        public VatData(Guid? taxCategoryId, decimal vatPercent, Guid cashRegisterId, string taxId, bool isTaxable, bool isCalculated)
        {
            TaxCategoryId = taxCategoryId;
            VatPercent = vatPercent;
            IsTaxable = isTaxable;
            IsCalculated = isCalculated;
            Mapping = new MappingData(cashRegisterId, taxId);
        }
        #endregion

        #region public methods

        /// <summary>
        /// All five properties must match. Mapping goes through static object.Equals, so two null
        /// mappings are equal, and non-null ones use MappingData's value equality.
        /// </summary>
        public bool Equals(VatData other)
        {
            if (other == null) return false;
            return IsTaxable == other.IsTaxable
                   && IsCalculated == other.IsCalculated
                   && VatPercent == other.VatPercent
                   && TaxCategoryId == other.TaxCategoryId
                   && Equals(Mapping, other.Mapping);

        }

        public override bool Equals(object obj)
        {
            var other = obj as VatData;
            return other != null && Equals(other);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplications by 397 wrap on overflow even in a checked build.
            // Every field compared by Equals is folded in, so equal instances hash alike.
            unchecked
            {
                var hashCode = IsTaxable.GetHashCode();
                hashCode = (hashCode * 397) ^ IsCalculated.GetHashCode();
                hashCode = (hashCode * 397) ^ VatPercent.GetHashCode();
                hashCode = (hashCode * 397) ^ TaxCategoryId.GetHashCode();
                // A null Mapping contributes 0, which keeps this in line with Equals treating two
                // null mappings as equal.
                hashCode = (hashCode * 397) ^ (Mapping?.GetHashCode() ?? 0);
                return hashCode;
            }
        }
        #endregion

        #region classes

        public sealed class MappingData
        {
            #region public properties

            public Guid CashRegisterId { get; private set; } = Guid.Empty;

            /// <summary>
            /// These defaults apply only through the private constructor. The public one can store
            /// a null taxId, which Equals and GetHashCode both accept.
            /// </summary>
            public string TaxId { get; private set; } = string.Empty;
            #endregion

            #region ctor

            private MappingData() { }

            /// <summary>
            /// Equality is by register id and tax id together, so the same tax id bound to two
            /// registers gives two different mappings.
            /// </summary>
            public MappingData(Guid cashRegisterId, string taxId)
            {
                CashRegisterId = cashRegisterId;
                TaxId = taxId;
            }
            #endregion

            #region public methods

            public bool Equals(MappingData other)
            {
                if (other == null) return false;
                return CashRegisterId == other.CashRegisterId
                       && TaxId == other.TaxId;
            }

            public override bool Equals(object obj)
            {
                var other = obj as MappingData;
                return other != null && Equals(other);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    var hashCode = CashRegisterId.GetHashCode();
                    hashCode = (hashCode * 397) ^ (TaxId?.GetHashCode() ?? 0);
                    return hashCode;
                }
            }
            #endregion

        }
        #endregion
    }

    public static class VatDataExtentions
    {
        #region public methods

        /// <summary>
        /// Проверяем не на null и возвращаем значение если не null, иначе возвращаем значение по умолчанию.
        /// </summary>
        public static decimal GetValueOrDefault(this VatData vatData, decimal defaultValue = 0m) =>
            vatData?.VatPercent ?? defaultValue;

        /// <summary>
        /// Получаем идентификатор фискального устройства с учетом маппинга.
        /// </summary>
        public static string TaxIdOrDefault(this VatData vatData, ICashRegister cashRegister)
        {
            // Returns an empty string unless a mapping exists and its register matches the given
            // one. For example, a mapping for register A asked about register B returns empty.
            if (vatData?.Mapping == null || cashRegister == null || vatData.Mapping.CashRegisterId != cashRegister.Id)
                return string.Empty;
            return vatData.Mapping.TaxId;
        }

        /// <summary>
        /// Проверяем не на null и возвращаем объект, если не null,
        /// иначе возвращаем стандартное значение объекта.
        /// </summary>
        public static VatData GetOrDefault(this VatData vatData) =>
            vatData ?? new VatData(null, 0m, false, false);
        #endregion
    }

    #region comparing

    public sealed class VatDataComparer : IComparer<VatData>
    {
        #region static fields and constants

        private static VatDataComparer instance;

        #endregion

        #region static properties

        public static VatDataComparer Instance
        {
            // The instance is created on first access and reused after that.
            get { return instance ?? (instance = new VatDataComparer()); }
        }

        #endregion

        #region IVatDataComparer implementation

        public int Compare(VatData x, VatData y)
        {
            // Null sorts before any instance, and two nulls are equal.
            if (x == null)
                return y == null ? 0 : -1;

            if (y == null)
                return 1;

            // Equal instances return 0 early, so the checks below only have to separate unequal
            // ones.
            if (x.Equals(y))
                return 0;

            var res = x.VatPercent.CompareTo(y.VatPercent);
            if (res != 0) return res;

            res = x.IsTaxable.CompareTo(y.IsTaxable);
            if (res != 0) return res;

            res = x.IsCalculated.CompareTo(y.IsCalculated);
            if (res != 0) return res;

            // Nullable.Compare orders a null category before any value.
            res = Nullable.Compare(x.TaxCategoryId, y.TaxCategoryId);
            if (res != 0) return res;

            if (x.Mapping != null && y.Mapping != null)
            {
                // Two mappings are ordered by their hash codes, which gives a repeatable order
                // rather than one based on their contents.
                res = x.Mapping.GetHashCode().CompareTo(y.Mapping.GetHashCode());
                if (res != 0) return res;
            }
            else if (x.Mapping == null && y.Mapping != null) return -1;
            else if (x.Mapping != null && y.Mapping == null) return 1;

            // Reached only when every compared field ties even though Equals reported the
            // instances as different.
            throw new InvalidOperationException("Compare function cannot return 0 for non-equal objects");
        } 
        #endregion
    }
    #endregion
}
