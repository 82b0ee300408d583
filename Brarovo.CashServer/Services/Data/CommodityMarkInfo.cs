/*
 * Holds a commodity mark that has been read: its barcode, an optional container and a fractional
 * amount that can be changed later. Two instances are equal when their barcode strings match, they
 * refer to the very same container instance, and their fractional amounts are equal. The hash code
 * is built from the same three values, multiplied by 397 and combined with XOR.
 */
using System;
using Brarovo.Framework.Common.Barcodes;

namespace Brarovo.CashServer.Services.Data
{
    public sealed class CommodityMarkInfo : ICommodityMarkInfo
    {
        public String MarkBarcode { get { return barcode.BarcodeString; } }
        public IBarcode Barcode { get { return barcode; } }
        public IContainer Container { get { return container; } }

        public Int32? FractionalAmount
        {
            get { return fractionalAmount; }
            set { fractionalAmount = value; }
        }

        private readonly IContainer container;
        /// <summary>
        /// FractionalAmount takes part in Equals and GetHashCode, so changing it also changes the
        /// instance's equality and hash code.
        /// </summary>
        private Int32? fractionalAmount; // После чтения марки очень часто массово обновляем это свойство
        private readonly IBarcode barcode;

        private CommodityMarkInfo()
        { }

        public CommodityMarkInfo(IBarcode barcode, IContainer container, Int32? fractionalAmount)
        {
            if (barcode == null)
                throw new ArgumentNullException("barcode");
            this.barcode = barcode;
            this.container = container;
            this.fractionalAmount = fractionalAmount;
        }

        public bool Equals(CommodityMarkInfo other)
        {
            if (ReferenceEquals(null, other)) return false;
            if (ReferenceEquals(this, other)) return true;
            // Barcodes are compared by their string, so two different IBarcode objects with the
            // same text count as equal; containers, however, must be the same reference.
            return MarkBarcode == other.MarkBarcode && ReferenceEquals(container, other.container) && fractionalAmount == other.FractionalAmount;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj is CommodityMarkInfo && Equals((CommodityMarkInfo)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Only the private parameterless constructor can leave barcode null, and in that
                // case the hash starts from 0.
                var hashCode = (barcode != null ? MarkBarcode.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (container != null ? container.GetHashCode() : 0);
                // A null fractional amount hashes to 0.
                hashCode = (hashCode * 397) ^ fractionalAmount.GetHashCode();
                return hashCode;
            }
        }

        public static bool operator ==(CommodityMarkInfo left, CommodityMarkInfo right)
        {
            // The static object.Equals handles null and same-reference cases first, then calls the
            // overridden Equals.
            return Equals(left, right);
        }

        public static bool operator !=(CommodityMarkInfo left, CommodityMarkInfo right)
        {
            return !Equals(left, right);
        }
    }
}
