/*
 * Carries a batch of corporation-wide settings as one object: images, notification and salary
 * configuration, invoice and VAT accounting defaults, and collections of entities, stores,
 * cooking-place mappings, replication configs, period-close tasks, document numbering and budget
 * accounts to disable. The public constructor fills only the single-value settings, so every list,
 * set and dictionary property starts null and has to be assigned through its setter. Each property
 * is a plain get/set pair that stores and returns the exact reference it is given. The request
 * holds no copies and does no validation.
 */
using System;
using System.Collections.Generic;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CorporationSettingsRequest")]
    public class CorporationSettingsRequest
    {
        /// <summary>
        /// Leaves every field at its language default, so nothing is set until properties are
        /// assigned.
        /// </summary>
        protected CorporationSettingsRequest()
        {
        }

        /// <summary>
        /// Takes only the settings passed as single values; collection properties such as Entities,
        /// Stores and CookingMap are not parameters and remain null after this call.
        /// </summary>
        public CorporationSettingsRequest(
            ImageChangeRequest corporationIcon,
            ImageChangeRequest corporationBackgroundImage,
            ByValue<NotificationConfiguration> notificationConfiguration,
            ByValue<SalarySettings> salarySettings,
            bool? incomingInvoiceIsInvoiceRequired,
            Account defaultInvoiceRevenueAccount,
            Account defaultInvoiceAccountTo,
            DistributionAlgorithmType defaultDistributionAlgorithm,
            VatAccounting vatAccounting)
        {
            this.corporationIcon = corporationIcon;
            this.corporationBackgroundImage = corporationBackgroundImage;
            this.notificationConfiguration = notificationConfiguration;
            this.salarySettings = salarySettings;
            this.incomingInvoiceIsInvoiceRequired = incomingInvoiceIsInvoiceRequired;
            this.defaultInvoiceRevenueAccount = defaultInvoiceRevenueAccount;
            this.defaultInvoiceAccountTo = defaultInvoiceAccountTo;
            this.defaultDistributionAlgorithm = defaultDistributionAlgorithm;
            this.vatAccounting = vatAccounting;
        }

        /// <summary>
        /// Two-level map: the outer key is a Guid, the inner key an OfficialEmployeeRole, and the
        /// value the ImageChangeRequest for that pair, so one Guid can hold a separate image change
        /// per role. It is null, not empty, until assigned.
        /// </summary>
        private Dictionary<Guid, Dictionary<OfficialEmployeeRole, ImageChangeRequest>> jurPersonsImageChanges;
        public Dictionary<Guid, Dictionary<OfficialEmployeeRole, ImageChangeRequest>> JurPersonsImageChanges
        {
            get { return this.jurPersonsImageChanges; }
            set { this.jurPersonsImageChanges = value; }
        }

        private ImageChangeRequest corporationIcon;
        public ImageChangeRequest CorporationIcon
        {
            get { return this.corporationIcon; }
            set { this.corporationIcon = value; }
        }

        private ImageChangeRequest corporationBackgroundImage;
        public ImageChangeRequest CorporationBackgroundImage
        {
            get { return this.corporationBackgroundImage; }
            set { this.corporationBackgroundImage = value; }
        }

        private List<ByValue<CorporatedEntity>> entities;
        public List<ByValue<CorporatedEntity>> Entities
        {
            get { return this.entities; }
            set { this.entities = value; }
        }

        private List<StoreInfo> stores;
        public List<StoreInfo> Stores
        {
            get { return this.stores; }
            set { this.stores = value; }
        }

        /// <summary>
        /// The outer key is a Guid, and the inner dictionary maps each CookingPlaceType to another
        /// Guid. Because Dictionary keys are unique, each outer key holds at most one Guid per
        /// cooking place type.
        /// </summary>
        private Dictionary<Guid, Dictionary<CookingPlaceType, Guid>> cookingMap;
        public Dictionary<Guid, Dictionary<CookingPlaceType, Guid>> CookingMap
        {
            get { return this.cookingMap; }
            set { this.cookingMap = value; }
        }

        private List<ByValue<CookingPlaceType>> cookingPlaceTypes;
        public List<ByValue<CookingPlaceType>> CookingPlaceTypes
        {
            get { return this.cookingPlaceTypes; }
            set { this.cookingPlaceTypes = value; }
        }

        private List<ByValue<ReplicationConfig>> replicationsConfigs;
        public List<ByValue<ReplicationConfig>> ReplicationsConfigs
        {
            get { return replicationsConfigs; }
            set { replicationsConfigs = value; }
        }

        /// <summary>
        /// Tasks to add are carried as full DepartmentPeriodCloseTask objects, while
        /// PeriodCloseTasksToRemove below carries only Guids; the two are separate collections.
        /// </summary>
        private ICollection<DepartmentPeriodCloseTask> periodCloseTasksToSchedule;
        public ICollection<DepartmentPeriodCloseTask> PeriodCloseTasksToSchedule
        {
            get { return periodCloseTasksToSchedule; }
            set { periodCloseTasksToSchedule = value; }
        }

        private ICollection<Guid> periodCloseTasksToRemove;
        public ICollection<Guid> PeriodCloseTasksToRemove
        {
            get { return periodCloseTasksToRemove; }
            set { periodCloseTasksToRemove = value; }
        }

        private ICollection<ByValue<DocumentNumberingSettings>> documentNumberingSettings;
        public ICollection<ByValue<DocumentNumberingSettings>> DocumentNumberingSettings
        {
            get { return documentNumberingSettings; }
            set { documentNumberingSettings = value; }
        }

        private ICollection<DocumentNumberingAutoincrementValues> documentNumberingAutoincrementValues;
        public ICollection<DocumentNumberingAutoincrementValues> DocumentNumberingAutoincrementValues
        {
            get { return this.documentNumberingAutoincrementValues; }
            set { this.documentNumberingAutoincrementValues = value; }
        }

        private ByValue<NotificationConfiguration> notificationConfiguration;
        public ByValue<NotificationConfiguration> NotificationConfiguration
        {
            get { return notificationConfiguration; }
            set { notificationConfiguration = value; }
        }


        /// <summary>
        /// Holds only Guids, not account objects. The setter keeps the caller's list instance, so
        /// items the caller adds later are visible through this property.
        /// </summary>
        private List<Guid> budgetAccountsToDisableId;
        public List<Guid> BudgetAccountsToDisableId
        {
            get { return this.budgetAccountsToDisableId; }
            set { this.budgetAccountsToDisableId = value; }
        }


        private ByValue<SalarySettings> salarySettings;
        public ByValue<SalarySettings> SalarySettings
        {
            get { return salarySettings; }
            set { salarySettings = value; }
        }

        /// <summary>
        /// Nullable, so it has three states: true, false and null. Null is distinct from false, and
        /// code reading this value must handle all three.
        /// </summary>
        private bool? incomingInvoiceIsInvoiceRequired;
        public bool? IncomingInvoiceIsInvoiceRequired
        {
            get { return incomingInvoiceIsInvoiceRequired; }
            set { incomingInvoiceIsInvoiceRequired = value; }
        }

        private Account defaultInvoiceRevenueAccount;
        public Account DefaultInvoiceRevenueAccount
        {
            get { return defaultInvoiceRevenueAccount; }
            set { defaultInvoiceRevenueAccount = value; }
        }

        private Account defaultInvoiceAccountTo;
        public Account DefaultInvoiceAccountTo
        {
            get { return defaultInvoiceAccountTo; }
            set { defaultInvoiceAccountTo = value; }
        }

        private DistributionAlgorithmType defaultDistributionAlgorithm;
        public DistributionAlgorithmType DefaultDistributionAlgorithm
        {
            get { return defaultDistributionAlgorithm; }
            set { defaultDistributionAlgorithm = value; }
        }

        private VatAccounting vatAccounting;

        public VatAccounting VatAccounting
        {
            get { return this.vatAccounting; }
            set { this.vatAccounting = value; }
        }
    }
}
