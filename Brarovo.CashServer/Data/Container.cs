/*
 * Describes a packing container with a name, its own weight, the gross weight, the count it holds
 * and a barcode map. It is built either from a Brarovo.Data.Container or from explicit values with
 * an empty Id. Every field is read-only after construction. Equality and hashing look only at Name
 * and Weight, and an IContainer of another type never compares equal.
 */
using System;
using System.Collections.Generic;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Информация о вмещающем объекте, например, коробке, термопакете и т.д.
    /// </summary>
    [CashServerDataClass]
    public sealed class Container : IContainer, IEquatable<IContainer>
    {
        /// <summary>
        /// Sets the name to empty so Equals and GetHashCode never meet a null name on an instance
        /// built this way; the other fields keep their defaults.
        /// </summary>
        private Container()
        {
            name = string.Empty;
        }

        public Container(Brarovo.Data.Container container, IReadOnlyDictionary<string, BarcodeKind> barcodes, bool isDefault)
        {
            if (container == null)
                throw new ArgumentNullException(nameof(container));

            // ContainerWeight maps to Weight, FullContainerWeight to Gross and Count to Amount;
            // the barcode map is kept as passed and may be null.
            this.id = container.Id;
            this.name = container.Name;
            this.weight = container.ContainerWeight;
            this.gross = container.FullContainerWeight;
            this.amount = container.Count;
            this.isDefault = isDefault;
            this.barcodes = barcodes;
        }
        
        public Container(string name, decimal weight, decimal amount, decimal gross, bool isDefault, IReadOnlyDictionary<string, BarcodeKind> barcodes)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));

            // A container built from plain values has no identity of its own, so Id is Guid.Empty,
            // and equality does not depend on it.
            this.id = Guid.Empty;
            this.name = name;
            this.weight = weight;
            this.amount = amount;
            this.gross = gross;
            this.isDefault = isDefault;
            this.barcodes = barcodes;
        }

        /// <summary>
        /// Id /name/weight контейнера
        /// </summary>
        private readonly Guid id;
        private readonly string name;
        private readonly decimal weight;

        public Guid Id
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
        }

        public decimal Weight
        {
            get { return weight; }
        }

        private readonly decimal amount;
        private readonly decimal gross;
        private readonly bool isDefault;

        public decimal Gross
        {
            get { return gross; }
        }

        public decimal Amount
        {
            get { return amount; }
        }

        public bool IsDefault
        {
            get { return isDefault; }
        }

        public bool IsImplicit
        {
            // Always false here, whereas MeasuringUnitContainer reports true as the container
            // derived from a unit.
            get { return false; }
        }

        [DefaultType(typeof(Dictionary<string, BarcodeKind>))]
        private readonly IReadOnlyDictionary<string, BarcodeKind> barcodes;

        public IReadOnlyDictionary<string, BarcodeKind> Barcodes
        {
            // A null map yields a new empty dictionary on each read, so callers can enumerate it
            // without a null check.
            get { return barcodes ?? new Dictionary<string, BarcodeKind>(); }
        }

        #region Equality members
        public bool Equals(IContainer other)
        {
            if (other == null) return false;
            if (ReferenceEquals(this, other)) return true;
            var otherC = other as Container;
            if (otherC == null) return false;
            // Compares name and weight only; Id, Gross, Amount, IsDefault and barcodes are
            // ignored, so two containers that differ only in Id are equal, and a
            // MeasuringUnitContainer fails the cast and compares unequal.
            return Equals(otherC.Name, name) && otherC.Weight == weight;
        }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Any IContainer is handed to the typed Equals, which then rejects other container
            // types.
            return obj is IContainer && Equals((IContainer)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines the same two fields as Equals by multiplying by 397 and XOR-ing, so
                // equal containers share a hash.
                int hashCode = name.GetHashCode();
                hashCode = (hashCode * 397) ^ weight.GetHashCode();
                return hashCode;
            }
        }
        #endregion

        public override string ToString()
        {
            return $"Name: {name}, Weight: {weight}, IsDefault: {isDefault}";
        }
    }
}
