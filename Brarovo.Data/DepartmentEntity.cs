/*
 * Abstract base shared by Department and Manufacture, adding to CorporatedEntity a point's
 * identifying strings, five free category slots, accounting settings, period-closing data, a
 * call-center flag, linked conceptions, a schedule and EGAIS connection settings. Five settings
 * references are required: the distribution algorithm, verification act filter, accounting method,
 * business date settings and operational day settings. Their setters reject null, and they are the
 * only values both constructors take besides id. The full constructor forwards id, description,
 * name and parent to CorporatedEntity and fills the descriptive strings. The short one forwards
 * only id and leaves every string null.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;
using Brarovo.Framework.Serialization;


namespace Brarovo.Data
{
    /// <summary>
    /// Точка, которой принадлежит менеджер.
    /// </summary>
    [DataClass("DepartmentEntity")]
    public abstract class DepartmentEntity : CorporatedEntity
    {
        private string shortName;

        public string ShortName { get { return shortName; } set { shortName = value;  } }

        private string departmentId;

        public string DepartmentId { get { return departmentId; } set { departmentId = value;  } }

        private string address;

        public string Address { get { return address; } set { address = value;  } }

        private string accountingReasonCode;

        /// <summary>
        /// Код причины постановки на учёт в налоговом органе
        /// </summary>
        public string AccountingReasonCode { get { return accountingReasonCode; } set { accountingReasonCode = value;  } }
        
        private string registrationNumber;

        /// <summary>
        /// Регистрационный номер
        /// </summary>
        public string RegistrationNumber { get { return registrationNumber; } set { registrationNumber = value;  } }

        /// <summary>
        /// The five category slots are plain strings with no link to DepartmentCategory or to each
        /// other; only the full constructor fills them, and the short constructor leaves all five
        /// null.
        /// </summary>
        private string category1;

        public string Category1 { get { return category1; } set { category1 = value;  } }

        private string category2;

        public string Category2 { get { return category2; } set { category2 = value;  } }

        private string category3;

        public string Category3 { get { return category3; } set { category3 = value;  } }

        private string category4;

        public string Category4 { get { return category4; } set { category4 = value;  } }

        private string category5;

        public string Category5 { get { return category5; } set { category5 = value;  } }
        
        /// <summary>
        /// Has no initializer, so a new instance starts with Registered false.
        /// </summary>
        [HasDefaultValue]
        private bool registered;

        /// <summary>
        /// Признак "Зарегистрирован" (используется для акцизных точек)
        /// </summary>
        public bool Registered { get { return registered; } set { registered = value;  } }

        /// <summary>
        /// Required value: the property setter throws ArgumentNullException on null, while both
        /// constructors write this field directly without that check.
        /// </summary>
        [NotNullField]
        private DistributionAlgorithmType defaultDistributionAlgorithm;

        /// <summary>
        /// On null the exception is thrown before the field changes, so the previous value stays in
        /// place.
        /// </summary>
        public DistributionAlgorithmType DefaultDistributionAlgorithm { get { return defaultDistributionAlgorithm; } set {
            if (value == null) {
                throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
            } else {
                defaultDistributionAlgorithm = value;
            }
        }}

        /// <summary>
        /// Held as an Account reference, unlike FrontCorporatedProperties, which carries the
        /// department VAT accumulator only as a nullable Guid.
        /// </summary>
        private Account vatAccumulator;

        public Account VatAccumulator { get { return vatAccumulator; } set { vatAccumulator = value;  } }

        /// <summary>
        /// Фильтр счетов для показа в актах сверки (приход/расход денег).
        /// </summary>
        [NotNullField]
        private VerificationActAccountsFilter verificationActAccountsFilter;

        /// <summary>
        /// Фильтр счетов для показа в актах сверки (приход/расход денег).
        /// </summary>
        public VerificationActAccountsFilter VerificationActAccountsFilter { get { return verificationActAccountsFilter; } set {
            if (value == null) {
                throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
            } else {
                verificationActAccountsFilter = value;
            }
        }}

        /// <summary>
        /// Метод бухгалтерского учета.
        /// </summary>
        [NotNullField]
        private AccountingMethod accountingMethod;

        /// <summary>
        /// Same null guard as the other four required settings; a caller that wants to change it
        /// must supply a replacement object, not null.
        /// </summary>
        public AccountingMethod AccountingMethod { get { return accountingMethod; } set {
            if (value == null) {
                throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
            } else {
                accountingMethod = value;
            }
        }}

        private SavedImageInfo background;

        public SavedImageInfo Background { get { return background; } set { background = value;  } }

        /// <summary>
        /// PeriodCloseDate and PeriodClosingDate are two independent nullable dates; nothing in
        /// this class keeps them in order or ties either one to UsePeriodClosingDate.
        /// </summary>
        private System.Nullable<System.DateTime> periodCloseDate;
      
        public System.Nullable<System.DateTime> PeriodCloseDate { get { return periodCloseDate; } set { periodCloseDate = value;  } }

        private System.Nullable<System.DateTime> periodClosingDate;

        public System.Nullable<System.DateTime> PeriodClosingDate { get { return periodClosingDate; } set { periodClosingDate = value;  } }


        /// <summary>
        /// Настройки бизнес-даты.
        /// </summary>
        [NotNullField]
        private BusinessDateSettings businessDateSettings;

        /// <summary>
        /// Настройки бизнес-даты.
        /// </summary>
        public BusinessDateSettings BusinessDateSettings { get { return businessDateSettings; } set {
            if (value == null) {
                throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
            } else {
                businessDateSettings = value;
            }
        }}

        /// <summary>
        /// Настройки операционного дня.
        /// </summary>
        [NotNullField]
        private OperationalDaySettings operationalDaySettings;

        /// <summary>
        /// Настройки операционного дня.
        /// </summary>
        public OperationalDaySettings OperationalDaySettings { get { return operationalDaySettings; } set {
            if (value == null) {
                throw new System.ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
            } else {
                operationalDaySettings = value;
            }
        }}

        /// <summary>
        /// Has no initializer, so it starts false; it is stored separately from PeriodClosingDate,
        /// and setting one does not change the other.
        /// </summary>
        [HasDefaultValue]
        private bool usePeriodClosingDate;

        /// <summary>
        /// Флаг использования даты закрытия периода
        /// </summary>
        public bool UsePeriodClosingDate { get { return usePeriodClosingDate; } set { usePeriodClosingDate = value;  } }

        /// <summary>
        /// Nullable, so null stands for no length set; this class fixes no unit for the interval
        /// and makes no range check, so zero or negative values are stored as given.
        /// </summary>
        private System.Nullable<int> periodLength;

        /// <summary>
        /// Промежуток времени, через который нужно инициировать запись периода
        /// </summary>
        public System.Nullable<int> PeriodLength { get { return periodLength; } set { periodLength = value;  } }

        private string version;

        public string Version { get { return version; } set { version = value;  } }

        /// <summary>
        /// Подразделение является колл-центром
        /// </summary>
        [HasDefaultValue]
        private bool isCallCenter;
        
        /// <summary>
        /// Подразделение является колл-центром
        /// </summary>
        public bool IsCallCenter
        {
            get
            {
                return isCallCenter;
            }
            set
            {
                isCallCenter = value;
            }
        }

        private string crmId;

        public string CrmId { get { return crmId; } set { crmId = value;  } }
		
		/// <summary>
		/// Created empty with the instance and exposed without a setter, so callers add or remove
		/// conceptions in place; the list itself cannot be replaced or set to null through the
		/// property.
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly List<Conception> conceptions = new List<Conception>();

		public List<Conception> Conceptions { get { return conceptions; } }

        /// <summary>
        /// Plain reference with no null check, so it can hold null.
        /// </summary>
        private CustomSchedule scheduleInternal;

		public CustomSchedule ScheduleInternal { get { return scheduleInternal; } set { scheduleInternal = value;  } }

        /// <summary>
        /// Unlike the five required settings, it has no setter check and no constructor sets it, so
        /// it stays null until assigned.
        /// </summary>
        private EgaisConnectionsSettings egaisConnectionsSettings;

        /// <summary>
        /// Настройки подключения к ЕГАИС 
        /// </summary>
        public EgaisConnectionsSettings EgaisConnectionsSettings { get { return egaisConnectionsSettings; } set { egaisConnectionsSettings = value;  } }

        /// <summary>
        /// Parameterless constructor for derived classes; it runs the field initializers, so
        /// Conceptions is an empty list, but every required setting stays null until assigned.
        /// </summary>
        protected DepartmentEntity()
        {            
        }

        /// <summary>
        /// Forwards id, description, name and parent to CorporatedEntity, then copies the
        /// descriptive strings and the five required settings; AccountingReasonCode,
        /// RegistrationNumber, VatAccumulator and all later fields keep their defaults.
        /// </summary>
        protected DepartmentEntity(System.Guid id, 
            string description, 
            string name, 
            CorporatedEntity parent, 
            string shortName, 
            string departmentId, 
            string address, 
            string category1, 
            string category2, 
            string category3, 
            string category4, 
            string category5, 
            DistributionAlgorithmType defaultDistributionAlgorithm,
            VerificationActAccountsFilter verificationActAccountsFilter,
            AccountingMethod accountingMethod,
            BusinessDateSettings businessDateSettings,
            OperationalDaySettings operationalDaySettings)
            : base(id, description, name, parent)
        {
            this.shortName = shortName;
            this.departmentId = departmentId;
            this.address = address;
            this.category1 = category1;
            this.category2 = category2;
            this.category3 = category3;
            this.category4 = category4;
            this.category5 = category5;
            this.defaultDistributionAlgorithm = defaultDistributionAlgorithm;
            this.verificationActAccountsFilter = verificationActAccountsFilter;
            this.accountingMethod = accountingMethod;
            this.businessDateSettings = businessDateSettings;
            this.operationalDaySettings = operationalDaySettings;
        }

        /// <summary>
        /// Short form built from an id and the five required settings only; just id reaches
        /// CorporatedEntity, and all descriptive strings stay null.
        /// </summary>
        protected DepartmentEntity(System.Guid id, 
            DistributionAlgorithmType defaultDistributionAlgorithm, 
            VerificationActAccountsFilter verificationActAccountsFilter, 
            AccountingMethod accountingMethod, 
            BusinessDateSettings businessDateSettings, 
            OperationalDaySettings operationalDaySettings)
			: base(id)
        {
            this.defaultDistributionAlgorithm = defaultDistributionAlgorithm;
            this.verificationActAccountsFilter = verificationActAccountsFilter;
            this.accountingMethod = accountingMethod;
            this.businessDateSettings = businessDateSettings;
            this.operationalDaySettings = operationalDaySettings;
        }
    }
}
