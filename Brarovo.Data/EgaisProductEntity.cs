/*
 * Holds one cached alcohol product record: its alcCode and full name, a deleted flag, and two
 * separately stored product-info snapshots, each with its own update date. It also keeps an
 * optional minimum retail price and links to a Product and a container id. The alcCode and full
 * name fields are marked not-null and start as empty strings. Their setters throw on null, while
 * every other property accepts any value, null included.
 */
using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Продукция ЕГАИС
    /// </summary>
    [DataClass("EgaisProductEntity")]
    public class EgaisProductEntity : CachedEntity
    {
        private Boolean deleted;

        [NotNullField]
        [HasDefaultValue]
        private String alcCode = "";

        [NotNullField]
        [HasDefaultValue]
        private String fullName = "";

        /// <summary>
        /// Set independently of productInfoV1; no setter here updates this date when the info
        /// changes, so callers keep the pair in step.
        /// </summary>
        private DateTime? dateUpdatedProductInfoV1;

        private EgaisProductInfo productInfoV1;

        /// <summary>
        /// Paired with productInfoV2 in the same way as the V1 date and info.
        /// </summary>
        private DateTime? dateUpdatedProductInfoV2;

        private EgaisProductInfo productInfoV2;

        /// <summary>
        /// Null when no minimum price is stored; no range check is applied, so any decimal is
        /// accepted.
        /// </summary>
        private Decimal? minimumRetailPrice;

        private Product product;

        /// <summary>
        /// Only an id is kept here, whereas product holds the object itself.
        /// </summary>
        private Guid? containerId;

        /// <summary>
        /// No setter in this class fills this; whoever changes the entity sets it.
        /// </summary>
        private OperationInfo modified;

        protected EgaisProductEntity()
        {
        }

        /// <summary>
        /// Stores alcCode and fullName as given, without the null check their setters perform; the
        /// info snapshots, dates, price, links and modified stay null.
        /// </summary>
        public EgaisProductEntity(Guid id, Boolean deleted, String alcCode, String fullName) : base(id)
        {
            this.deleted = deleted;
            this.alcCode = alcCode;
            this.fullName = fullName;
        }

        public Boolean Deleted
        {
            get
            {
                return deleted;
            }
            set
            {
                deleted = value;
            }
        }

        public String AlcCode
        {
            get
            {
                return alcCode;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                alcCode = value;
            }
        }

        public String FullName
        {
            get
            {
                return fullName;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                fullName = value;
            }
        }

        public DateTime? DateUpdatedProductInfoV1
        {
            get
            {
                return dateUpdatedProductInfoV1;
            }
            set
            {
                dateUpdatedProductInfoV1 = value;
            }
        }

        public EgaisProductInfo ProductInfoV1
        {
            get
            {
                return productInfoV1;
            }
            set
            {
                productInfoV1 = value;
            }
        }

        public DateTime? DateUpdatedProductInfoV2
        {
            get
            {
                return dateUpdatedProductInfoV2;
            }
            set
            {
                dateUpdatedProductInfoV2 = value;
            }
        }

        public EgaisProductInfo ProductInfoV2
        {
            get
            {
                return productInfoV2;
            }
            set
            {
                productInfoV2 = value;
            }
        }

        public Decimal? MinimumRetailPrice
        {
            get
            {
                return minimumRetailPrice;
            }
            set
            {
                minimumRetailPrice = value;
            }
        }

        public Product Product
        {
            get
            {
                return product;
            }
            set
            {
                product = value;
            }
        }

        public Guid? ContainerId
        {
            get
            {
                return containerId;
            }
            set
            {
                containerId = value;
            }
        }

        public OperationInfo Modified
        {
            get
            {
                return modified;
            }
            set
            {
                modified = value;
            }
        }
    }
}
