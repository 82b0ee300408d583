/*
 * Immutable description of an opened alcohol product for declaration: the product, the EGAIS
 * alcohol and mark codes, the barcode, the write-off type, the organization identifier, the open
 * time, the unpacked amount and the container volume. Value equality compares the product and the
 * write-off type by reference and all other fields by value, and the == and != operators follow
 * the same rule. EqualsWithoutDate offers a looser comparison against any IEgaisUnsealProduct that
 * ignores the open time, the unpacked amount and the barcode.
 */
using System;
using Brarovo.CashServer.Services.DataExchange.Serialization.Wcf;
using Brarovo.Data;
using JetBrains.Annotations;
namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Товар для декларирования.
    /// </summary>
    [ValueObject]
    public sealed class EgaisUnsealProduct : IEgaisUnsealProduct
    {
        private readonly IProduct product;
        private readonly string egaisAlcCode;
        private readonly string egaisMarkCode;
        private readonly string productBarCode;
        private readonly EgaisShopWriteoffType writeoffType;
        private readonly string fsRarIdOrganization;
        private readonly DateTime openTime;
        private readonly decimal? unpackedAmount;
        private readonly int? volume;

        //Для сериализации WCF
        public EgaisUnsealProduct()
        {            
        }

        /// <summary>
        /// Only writeoffType and fsRarIdOrganization are required, and either one being null throws
        /// ArgumentNullException. Product, both codes, the barcode, unpackedAmount and volume may
        /// be null. The parameter list puts unpackedAmount before openTime.
        /// </summary>
        public EgaisUnsealProduct(IProduct product,
            string egaisAlcCode,
            string egaisMarkCode,
            string productBarCode,
            EgaisShopWriteoffType writeoffType,
            string fsRarIdOrganization,
            decimal? unpackedAmount,
            DateTime openTime,
            int? volume)
        {
            if (writeoffType == null) throw new ArgumentNullException("writeoffType");
            if (fsRarIdOrganization == null) throw new ArgumentNullException("fsRarIdOrganization");

            this.product = product;
            this.egaisAlcCode = egaisAlcCode;
            this.egaisMarkCode = egaisMarkCode;
            this.productBarCode = productBarCode;
            this.writeoffType = writeoffType;
            this.fsRarIdOrganization = fsRarIdOrganization;
            this.unpackedAmount = unpackedAmount;
            this.openTime = openTime;
            this.volume = volume;
        }

        /// <summary>
        /// Дата вскрытия.
        /// </summary>
        public DateTime OpenTime
        {
            get { return openTime; }
        }

        /// <summary>
        /// Объём тары.
        /// </summary>
        public int? Volume
        {
            get { return volume; }
        }

        /// <summary>
        /// Код ЕГАИС складской справки.
        /// </summary>
        public string EgaisAlcCode
        {
            get { return egaisAlcCode; }
        }

        /// <summary>
        /// Идентификатор организации ФСРАР.
        /// </summary>
        public string FsRarIdOrganization
        {
            get { return fsRarIdOrganization; }
        }

        /// <summary>
        /// Тип списания.
        /// </summary>
        public EgaisShopWriteoffType WriteoffType
        {
            get { return writeoffType; }
        }

        /// <summary>
        /// Код марки ЕГАИС. Для пива равен идентификатору нестандартной бутылки.
        /// </summary>
        public string EgaisMarkCode
        {
            get { return egaisMarkCode; }
        }

        /// <summary>
        /// Вскрываемый продукт.
        /// </summary>
        public IProduct Product
        {
            get { return product; }
        }

        /// <summary>
        /// Штрихкод вскрываемого продукта. Для продуктов, у которых больше одного штрихкода определяем при декларировании.
        /// </summary>
        [CanBeNull]
        public string ProductBarCode
        {
            get { return productBarCode; }
        }

        /// <summary>
        /// Вскрываемый объем (нетто).
        /// </summary>
        public decimal? UnpackedAmount
        {
            get { return unpackedAmount; }
        }

        #region Методы для сравнения

        /// <summary>
        /// Field-by-field comparison used by Equals(object). The other == null test goes through
        /// the overloaded == operator, which reaches the static object.Equals and returns false for
        /// a null argument without calling back into this method. Product and writeoffType must be
        /// the very same instances, so an equal but separate product object makes the result false.
        /// </summary>
        private bool Equals(EgaisUnsealProduct other)
        {
            if(other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // Strings compare ordinally and two nulls count as equal. The nullable unpackedAmount
            // and volume also match when both are null.
            return
                ReferenceEquals(product, other.product) &&
                String.Equals(egaisAlcCode, other.egaisAlcCode) &&
                String.Equals(egaisMarkCode, other.egaisMarkCode) &&
                ReferenceEquals(writeoffType, other.writeoffType) &&
                openTime.Equals(other.openTime) &&
                unpackedAmount == other.unpackedAmount &&
                String.Equals(productBarCode, other.productBarCode) &&
                fsRarIdOrganization == other.fsRarIdOrganization &&
                volume == other.volume;
        }       

        /// <summary>
        /// Returns false for null and for any object that is not an EgaisUnsealProduct. Because the
        /// class is sealed, the as cast succeeds only for exactly this type.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;

            if (ReferenceEquals(this, obj))
                return true;

            var other = obj as EgaisUnsealProduct;
            return other != null && Equals(other);
        }

        /// <summary>
        /// Builds the hash by multiplying the running value by 397 and XOR-ing in the next field's
        /// hash. The unchecked block lets the multiplication wrap on overflow instead of throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (product != null ? product.GetHashCode() : 0);
                hashCode = (egaisAlcCode != null ? (hashCode*397) ^ egaisAlcCode.GetHashCode() : 0);
                hashCode = (egaisMarkCode != null ? (hashCode*397) ^ egaisMarkCode.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ writeoffType.GetHashCode();
                hashCode = (productBarCode != null ? (hashCode*397) ^ productBarCode.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ fsRarIdOrganization.GetHashCode();
                hashCode = (hashCode*397) ^ openTime.GetHashCode();
                hashCode = unpackedAmount.HasValue ? (hashCode * 397) ^ unpackedAmount.GetHashCode() : 0;
                hashCode = volume.HasValue ? (hashCode * 397) ^ volume.GetHashCode() : 0;
                return hashCode;
            }
        }

        /// <summary>
        /// Both operators delegate to the static object.Equals. It treats two nulls as equal and
        /// one null as unequal, and otherwise calls the Equals(object) override.
        /// </summary>
        public static bool operator ==(EgaisUnsealProduct left, EgaisUnsealProduct right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(EgaisUnsealProduct left, EgaisUnsealProduct right)
        {
            return !Equals(left, right);
        }

        /// <summary>
        /// Runs the same comparison as Equals, but against any IEgaisUnsealProduct and leaving out
        /// openTime, unpackedAmount and productBarCode. So two openings of the same product at
        /// different times, with different barcodes or amounts, still match. The product and the
        /// write-off type must again be the same instances.
        /// </summary>
        public bool EqualsWithoutDate(IEgaisUnsealProduct other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return
                ReferenceEquals(product, other.Product) &&
                String.Equals(egaisAlcCode, other.EgaisAlcCode) &&
                String.Equals(egaisMarkCode, other.EgaisMarkCode) &&
                ReferenceEquals(writeoffType, other.WriteoffType) &&
                fsRarIdOrganization == other.FsRarIdOrganization &&
                volume == other.Volume;
        }

        #endregion
    }
}
