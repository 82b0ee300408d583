/*
 * Describes one product as a flat record. It holds an identity, a packed flag, a product type,
 * full and short names, an alc code, capacity and alc volume as nullable decimals, producer and
 * importer organizations, and a product code string. Fields sit behind pass-through properties
 * with no validation. The full constructor assigns every field, and the parameterless one leaves
 * them all null. EgaisBalanceDocumentItem takes an instance of this class and hands it to its base
 * class.
 */
using System;
using Brarovo.Common.Localization;
using Brarovo.Framework.Attributes;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Localization;
using Brarovo.Framework.Common.Localization.SideSpecific;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization.XML;

namespace Brarovo.Data
{
    [DataClass("EgaisProductInfo")]
    public class EgaisProductInfo
    {
        #region EGAIS_PRODUCT_INFO.IDENTITY_ID
        private string identityId;

        public string IdentityId
        {
            get { return identityId; }
            set { identityId = value; }
        }
        #endregion
        #region EGAIS_PRODUCT_INFO.PACKED
        /// <summary>
        /// Nullable, so 'not stated' (null) stays separate from false.
        /// </summary>
        private bool? packed;

        public bool? Packed
        {
            get { return packed; }
            set { packed = value; }
        }
        #endregion
        #region EGAIS_PRODUCT_INFO.TYPE
        /// <summary>
        /// An EgaisProductType reference, which is null when not set.
        /// </summary>
        private EgaisProductType type;

        public EgaisProductType Type
        {
            get { return type; }
            set { type = value; }
        }
        #endregion
        #region EGAIS_PRODUCT_INFO.FULL_NAME
        private string fullName;

        public string FullName
        {
            get { return fullName; }
            set { fullName = value; }
        }
        #endregion
        #region EGAIS_PRODUCT_INFO.SHORT_NAME
        private string shortName;

        public string ShortName
        {
            get { return shortName; }
            set { shortName = value; }
        }
        #endregion
        #region EGAIS_PRODUCT_INFO.ALC_CODE
        /// <summary>
        /// A string, so any value, including null or empty, is accepted.
        /// </summary>
        private string alcCode;

        public string AlcCode
        {
            get { return alcCode; }
            set { alcCode = value; }
        }
        #endregion
        #region EGAIS_PRODUCT_INFO.CAPACITY
        /// <summary>
        /// decimal? keeps exact decimal values and keeps 'not given' (null) separate from zero. The
        /// same holds for AlcVolume.
        /// </summary>
        private decimal? capacity;

        public decimal? Capacity
        {
            get { return capacity; }
            set { capacity = value; }
        }
        #endregion
        #region EGAIS_PRODUCT_INFO.ALC_VOLUME
        private decimal? alcVolume;

        public decimal? AlcVolume
        {
            get { return alcVolume; }
            set { alcVolume = value; }
        }
        #endregion
        #region EGAIS_PRODUCT_INFO.PRODUCER
        /// <summary>
        /// Producer and importer reuse EgaisOrganizationInfo, so a product points to up to two
        /// organization records. Both are held by reference, not copied.
        /// </summary>
        private EgaisOrganizationInfo producer;

        public EgaisOrganizationInfo Producer
        {
            get { return producer; }
            set { producer = value; }
        }
        #endregion
        #region EGAIS_PRODUCT_INFO.IMPORTER
        private EgaisOrganizationInfo importer;

        public EgaisOrganizationInfo Importer
        {
            get { return importer; }
            set { importer = value; }
        }
        #endregion
        #region EGAIS_PRODUCT_INFO.PRODUCT_V_CODE
        private string productVCode;

        public string ProductVCode
        {
            get { return productVCode; }
            set { productVCode = value; }
        }
        #endregion

        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public EgaisProductInfo() {
        }

        /// <summary>
        /// Stores all eleven arguments unchanged. Because several neighbouring parameters share a
        /// type (strings, decimal?, EgaisOrganizationInfo), swapped arguments compile silently, so
        /// keep the order at call sites.
        /// </summary>
        public EgaisProductInfo(string identityId, bool? packed, EgaisProductType type, string fullName, string shortName, string alcCode, decimal? capacity, decimal? alcVolume, EgaisOrganizationInfo producer, EgaisOrganizationInfo importer, string productVCode)
        {
            this.identityId = identityId;
            this.packed = packed;
            this.type = type;
            this.fullName = fullName;
            this.shortName = shortName;
            this.alcCode = alcCode;
            this.capacity = capacity;
            this.alcVolume = alcVolume;
            this.producer = producer;
            this.importer = importer;
            this.productVCode = productVCode;
        }
    }
}
