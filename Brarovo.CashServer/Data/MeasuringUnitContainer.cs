/*
 * Presents a measuring unit as an implicit container: Id and Name come from the unit, Amount and
 * Gross are fixed at 1, Weight is fixed at 0, and IsImplicit is true. Besides the unit, only the
 * default flag and the barcode map are stored. Equality and hashing use the name alone and never
 * match a Container.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary> Информация о вмещающем объекте на основе единицы измерения </summary>
    [CashServerDataClass]
    internal sealed class MeasuringUnitContainer : IContainer, IEquatable<IContainer>
    {
        /// <summary>
        /// Единица измерения
        /// </summary>
        private readonly IMeasuringUnit measuringUnit;

        [DefaultType(typeof(Dictionary<string, BarcodeKind>))]
        private readonly IReadOnlyDictionary<string, BarcodeKind> barcodes;
        private readonly bool isDefault;

        private MeasuringUnitContainer()
        {
        }

        public MeasuringUnitContainer(
            IMeasuringUnit measuringUnit, IReadOnlyDictionary<string, BarcodeKind> barcodes, bool isDefault)
        {
            // Both the unit and the barcode map must be non-null; the map is stored exactly as
            // passed.
            if (measuringUnit == null)
            {
                throw new ArgumentNullException(nameof(measuringUnit));
            }

            if (barcodes == null)
            {
                throw new ArgumentNullException(nameof(barcodes));
            }

            this.measuringUnit = measuringUnit;
            this.barcodes = barcodes;
            this.isDefault = isDefault;
        }

        public Guid Id
        {
            get { return measuringUnit.Id; }
        }

        public string Name
        {
            get { return measuringUnit.Name; }
        }

        /// <summary>
        /// Together with Weight and Gross this describes one unit with no tare: an Amount of 1, a
        /// Gross of 1 and a Weight of 0.
        /// </summary>
        public decimal Amount
        {
            get { return 1; }
        }

        public decimal Weight
        {
            get { return 0; }
        }

        public decimal Gross
        {
            get { return 1; }
        }

        public bool IsDefault
        {
            get { return isDefault; }
        }

        public bool IsImplicit
        {
            get { return true; }
        }

        public IReadOnlyDictionary<string, BarcodeKind> Barcodes
        {
            // The null guard still matters for an instance from the private constructor, which
            // leaves the map null.
            get { return barcodes ?? new Dictionary<string, BarcodeKind>(); }
        }

        #region Equality members
        public bool Equals(IContainer other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            var otherC = other as MeasuringUnitContainer;
            if (otherC == null) return false;
            // Two unit containers are equal when their unit names match, whatever their Id,
            // barcodes or default flag; a Container with the same name fails the cast and is
            // unequal.
            return Equals(otherC.Name, Name);
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj is IContainer && Equals((IContainer)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Hashes only Name, matching Equals, so unit containers with equal names share a
                // hash.
                return Name.GetHashCode();
            }
        }

        #endregion
    }
}
