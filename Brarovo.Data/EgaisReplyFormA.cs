using System;
using Brarovo.Framework.Data;


namespace Brarovo.Data
{
    /// <summary>
    /// Ответ с содержимым документа формы А
    /// </summary>
    [DataClass("EgaisReplyFormA")]
    public class EgaisReplyFormA : CachedEntity
    {
        /// <summary>
        /// Регистрационный номер справки
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private String aRegId = "";

        /// <summary>
        /// Оригинальная справка формы 1: справка формы 2 и Расходная накладная формы 1
        /// </summary>
        private EgaisOrganizationInfo originalClient;

        /// <summary>
        /// Номер справки
        /// </summary>
        private String originalDocNumber;

        /// <summary>
        /// Дата справки
        /// </summary>
        private DateTime? originalDocDate;

        /// <summary>
        /// Алкогольная продукция
        /// </summary>
        [NotNullField]
        private EgaisProductInfo productInfo;

        /// <summary>
        /// Дата розлива
        /// </summary>
        private DateTime? bottlingDate;

        /// <summary>
        /// Количество
        /// </summary>
        private Decimal? quantity;

        /// <summary>
        /// Номер сводной справки ЕГАИС 2.0, справки 1
        /// </summary>
        private String egaisNumber;

        /// <summary>
        /// Дата сводной справки ЕГАИС 2.0, справки 1
        /// </summary>
        private DateTime? egaisDate;

        /// <summary>
        /// Номер таможенной приходной декларации
        /// </summary>
        private String gtdNumber;

        /// <summary>
        /// Дата таможенной приходной декларации
        /// </summary>
        private DateTime? gtdDate;

        /// <summary>
        /// Дата и время обновления
        /// </summary>
        private DateTime? dateUpdated;

        /// <summary>
        /// Here aRegId is "" and productInfo stays null despite being marked NotNull. Only the
        /// ProductInfo setter enforces the rule.
        /// </summary>
        protected EgaisReplyFormA()
        {
        }

        /// <summary>
        /// Создает ответ с содержимым документа формы А
        /// </summary>
        public EgaisReplyFormA(Guid id, string aRegId, EgaisOrganizationInfo originalClient, String originalDocNumber, DateTime? originalDocDate, EgaisProductInfo productInfo, DateTime? bottlingDate, Decimal? quantity, String egaisNumber, DateTime? egaisDate, String gtdNumber, DateTime? gtdDate) : base(id)
        {
            // The full overload stores every argument as given. Only aRegId and productInfo are
            // NotNull fields, and neither is checked here.
            this.aRegId = aRegId;
            this.originalClient = originalClient;
            this.originalDocNumber = originalDocNumber;
            this.originalDocDate = originalDocDate;
            this.productInfo = productInfo;
            this.bottlingDate = bottlingDate;
            this.quantity = quantity;
            this.egaisNumber = egaisNumber;
            this.egaisDate = egaisDate;
            this.gtdNumber = gtdNumber;
            // dateUpdated is not set by either constructor, so it stays null until it is assigned
            // through DateUpdated.
            this.gtdDate = gtdDate;
        }

        /// <summary>
        /// Создает ответ с содержимым документа формы А
        /// </summary>
        public EgaisReplyFormA(Guid id, string aRegId, EgaisProductInfo productInfo) : base(id)
        {
            // The short overload leaves all optional fields null, which means they are absent. A
            // null quantity is not the same as zero.
            this.aRegId = aRegId;
            this.productInfo = productInfo;
        }

        /// <summary>
        /// Регистрационный номер справки
        /// </summary>
        public String ARegId
        {
            get
            {
                return aRegId;
            }
            set
            {
                // Null is rejected because the field is marked NotNull. An empty string passes.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                aRegId = value;
            }
        }

        /// <summary>
        /// Оригинальная справка формы 1: справка формы 2 и Расходная накладная формы 1
        /// </summary>
        public EgaisOrganizationInfo OriginalClient
        {
            get
            {
                return originalClient;
            }
            set
            {
                originalClient = value;
            }
        }

        /// <summary>
        /// Номер справки
        /// </summary>
        public String OriginalDocNumber
        {
            get
            {
                return originalDocNumber;
            }
            set
            {
                originalDocNumber = value;
            }
        }

        /// <summary>
        /// Дата справки
        /// </summary>
        public DateTime? OriginalDocDate
        {
            get
            {
                return originalDocDate;
            }
            set
            {
                originalDocDate = value;
            }
        }

        /// <summary>
        /// Алкогольная продукция
        /// </summary>
        public EgaisProductInfo ProductInfo
        {
            get
            {
                return productInfo;
            }
            set
            {
                // Null is rejected here, even though the constructors can store null.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                productInfo = value;
            }
        }

        /// <summary>
        /// Дата розлива
        /// </summary>
        public DateTime? BottlingDate
        {
            get
            {
                return bottlingDate;
            }
            set
            {
                bottlingDate = value;
            }
        }

        /// <summary>
        /// Количество
        /// </summary>
        public Decimal? Quantity
        {
            get
            {
                return quantity;
            }
            set
            {
                // Null means the quantity is absent. It is never turned into zero here.
                quantity = value;
            }
        }

        /// <summary>
        /// Номер сводной справки ЕГАИС 2.0, справки 1
        /// </summary>
        public String EgaisNumber
        {
            get
            {
                return egaisNumber;
            }
            set
            {
                egaisNumber = value;
            }
        }

        /// <summary>
        /// Дата сводной справки ЕГАИС 2.0, справки 1
        /// </summary>
        public DateTime? EgaisDate
        {
            get
            {
                return egaisDate;
            }
            set
            {
                egaisDate = value;
            }
        }

        /// <summary>
        /// Номер таможенной приходной декларации
        /// </summary>
        public String GtdNumber
        {
            get
            {
                return gtdNumber;
            }
            set
            {
                gtdNumber = value;
            }
        }

        /// <summary>
        /// Дата таможенной приходной декларации
        /// </summary>
        public DateTime? GtdDate
        {
            get
            {
                return gtdDate;
            }
            set
            {
                gtdDate = value;
            }
        }

        /// <summary>
        /// Дата и время обновления
        /// </summary>
        public DateTime? DateUpdated
        {
            get
            {
                return dateUpdated;
            }
            set
            {
                // Not updated automatically when other fields change. The caller sets it.
                dateUpdated = value;
            }
        }
    }
}
