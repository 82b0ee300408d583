/*
 * Represents one price list entry tied to a document. It holds a department and product, an
 * optional product size, combo, combo size and combo group, an optional scheduled document and
 * schedule, a nullable base price with an included flag, a tax category, and per-client-category
 * prices and inclusion flags. It extends DocumentBasedTimeTableItem, which receives the id, the
 * optional date range and the document id and number, and it implements WithProductSize. The
 * Department, Product and TaxCategory setters throw on null, and the two category dictionaries are
 * created with the object and have no setters.
 */
using System;
using System.Collections.Generic;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("PriceListItem")]
    public class PriceListItem : DocumentBasedTimeTableItem, WithProductSize
    {
        /// <summary>
        /// A non-nullable DateTime, unlike the nullable dateFrom and dateTo passed to the base
        /// class, so every item carries a value here; after the protected constructor it is
        /// default(DateTime).
        /// </summary>
        private DateTime dateToLimit;
        [NotNullField]
        private DepartmentEntity department;
        [NotNullField]
        private Product product;
        private ProductSize productSize;
        private Combo combo;
        private ProductSize comboSize;
        private ComboGroup comboGroup;
        private Guid? scheduledDocument;
        private PeriodScheduleInfo schedule;
        private decimal? price;
        private bool included;
        [NotNullField]
        private CachedSwitchable<TaxCategory> taxCategory;
        /// <summary>
        /// Both category maps are readonly and never null, so callers add, change or remove entries
        /// in place. Each ClientPriceCategory key appears at most once per map, and nothing here
        /// requires the two maps to share the same keys.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<ClientPriceCategory, decimal> pricesForCategories = new Dictionary<ClientPriceCategory, decimal>();
        [NotNullField]
        [HasDefaultValue]
        private readonly Dictionary<ClientPriceCategory, bool> includeForCategories = new Dictionary<ClientPriceCategory, bool>();
		/// <summary>
		/// Nullable but initialized to false, so a new item reports false rather than null, while
		/// the setter still accepts null afterwards; isFlyerProgram below behaves the same way.
		/// </summary>
		[HasDefaultValue]
		private bool? isDishOfDay = false;
		[HasDefaultValue]
		private bool? isFlyerProgram = false;
        public DateTime DateToLimit
        {
            get { return this.dateToLimit; }
            set { this.dateToLimit = value; }
        }

        /// <summary>
        /// Department, Product and TaxCategory share one guard: assigning null through the property
        /// throws ArgumentNullException, while the constructors store whatever they are given.
        /// </summary>
        public DepartmentEntity Department
        {
            get { return this.department; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", @"Unable to assign null to property marked as NotNull");
                }
                this.department = value;
            }
        }

        public Product Product
        {
            get { return this.product; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", @"Unable to assign null to property marked as NotNull");
                }
                this.product = value;
            }
        }

        public ProductSize ProductSize
        {
            get { return this.productSize; }
            set { this.productSize = value; }
        }

        public Combo Combo
        {
            get { return this.combo; }
            set { this.combo = value; }
        }

        public ProductSize ComboSize
        {
            get { return this.comboSize; }
            set { this.comboSize = value; }
        }

        public ComboGroup ComboGroup
        {
            get { return this.comboGroup; }
            set { this.comboGroup = value; }
        }

        public Guid? ScheduledDocument
        {
            get { return this.scheduledDocument; }
            set { this.scheduledDocument = value; }
        }

        public PeriodScheduleInfo Schedule
        {
            get { return this.schedule; }
            set { this.schedule = value; }
        }

        public decimal? Price
        {
            get { return this.price; }
            set { this.price = value; }
        }

        public bool Included
        {
            get { return this.included; }
            set { this.included = value; }
        }

        public Dictionary<ClientPriceCategory, decimal> PricesForCategories
        {
            get { return this.pricesForCategories; }
        }

        public Dictionary<ClientPriceCategory, bool> IncludeForCategories
        {
            get { return this.includeForCategories; }
        }

        public CachedSwitchable<TaxCategory> TaxCategory
        {
            get { return this.taxCategory; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value", @"Unable to assign null to property marked as NotNull");
                }
                this.taxCategory = value;
            }
        }

		public bool? IsDishOfDay
		{
			get { return this.isDishOfDay; }
			set { this.isDishOfDay = value; }
		}

		public bool? IsFlyerProgram
		{
			get { return this.isFlyerProgram; }
			set { this.isFlyerProgram = value; }
		}

        protected PriceListItem()
        {
        }

        /// <summary>
        /// Full constructor: passes the id, date range and document identity to the base class. It
        /// sets every own field except scheduledDocument, schedule, isDishOfDay, isFlyerProgram and
        /// the two category maps, which keep their initial values.
        /// </summary>
        public PriceListItem(Guid id, DateTime? dateFrom, DateTime? dateTo, Guid documentId, string documentNumber, DateTime dateToLimit,
                                       DepartmentEntity department, Product product, ProductSize productSize, Combo combo, ProductSize comboSize, ComboGroup comboGroup,
                                       decimal? price, bool included, CachedSwitchable<TaxCategory> taxCategory)
            : base(id, dateFrom, dateTo, documentId, documentNumber)
        {
            this.dateToLimit = dateToLimit;
            this.department = department;
            this.product = product;
            this.productSize = productSize;
            this.combo = combo;
            this.comboSize = comboSize;
            this.comboGroup = comboGroup;
            this.price = price;
            this.included = included;
            this.taxCategory = taxCategory;
        }

        /// <summary>
        /// Minimal form in which the base receives the id and document identity but no dates;
        /// productSize, combo, comboSize, comboGroup and price stay null, and included stays false.
        /// </summary>
        public PriceListItem(Guid id, Guid documentId, string documentNumber, DateTime dateToLimit,
                                       DepartmentEntity department, Product product, CachedSwitchable<TaxCategory> taxCategory)
            : base(id, documentId, documentNumber)
        {
            this.dateToLimit = dateToLimit;
            this.department = department;
            this.product = product;
            this.taxCategory = taxCategory;
        }
    }
}
