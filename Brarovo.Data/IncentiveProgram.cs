using System;
using System.Collections.Generic;
using Brarovo.Common.Localization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    ///     Программа мотивации
    /// </summary>
    [DataClass("IncentiveProgram")]
    [RootEntity]
    public class IncentiveProgram : LocalizableNamePersistedEntity
    {
        /// <summary>
        /// Free text with no rule on content; it may stay null.
        /// </summary>
        private string comment;
        private bool active;
        /// <summary>
        /// HasDefaultValue lets stored records without this field load; the flag is then false.
        /// </summary>
        [HasDefaultValue]
        private bool informational;
        /// <summary>
        /// Null when built through the two-argument or persistence constructor.
        /// </summary>
        private SearchInfo searchInfo;
        /// <summary>
        /// Starts null and is not created by any constructor, so readers must handle null as well
        /// as an empty set.
        /// </summary>
        private HashSet<User> employees;
        private HashSet<Role> selectedRoles;
        /// <summary>
        /// Both availability bounds are nullable; a null bound sets no limit on that side. Nothing
        /// here checks that From is before To.
        /// </summary>
        private DateTime? availableFrom;
        private DateTime? availableTo;
        /// <summary>
        /// Holds one of the shared IncentiveType instances, so reference comparison with
        /// IncentiveType.ORDER and the others works.
        /// </summary>
        private IncentiveType incentiveType;
        /// <summary>
        /// Like the employee and role sets, this starts null and only a setter gives it a value.
        /// </summary>
        private HashSet<CookingPlaceType> cookingPlaces;
        private HashSet<RestaurantSection> restaurantSections;
        private HashSet<Conception> conceptions;
        private CalculationType calculationType;
        private CompensationType compensationType;
        /// <summary>
        /// Nullable. It holds a value only when a fixed payout is set, and no check here ties it to
        /// CompensationType.
        /// </summary>
        private decimal? fixedCompensationValue;
        private RevenueCalculationType revenueCalculationType;
        private RevenueKpiType revenueKpiType;
        private DistributionType distributionType;
        /// <summary>
        /// Separate from quantityPayOnce, so the revenue and quantity payout rules each keep their
        /// own one-time flag.
        /// </summary>
        private bool revenuePayOnce;
        /// <summary>
        /// The program's last modification time in the head office; records stored without it load as the default.
        /// </summary>
        [HasDefaultValue]
        private DateTime modified;
        private DateTime? revenueStartDate;
        private DateTime? revenueEndDate;
        /// <summary>
        /// NotNullField with a readonly initializer means the map always exists. It is never
        /// replaced, only filled or cleared in place.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly Dictionary<decimal, decimal> revenueCompensationMap = new Dictionary<decimal, decimal>();
        [NotNullField, HasDefaultValue]
        private readonly Dictionary<decimal, string> revenueLevelNames = new Dictionary<decimal, string>();
        /// <summary>
        /// Tells whether a threshold key is the lower ("from") edge of its revenue band.
        /// </summary>
        private bool revenueAmountTypeFrom;
        private bool quantityPayOnce;
        [NotNullField, HasDefaultValue]
        private readonly Dictionary<object, AmountPercent> quantityCompensationMap = new Dictionary<object, AmountPercent>();
        [NotNullField, HasDefaultValue]
        private readonly HashSet<Department> departments = new HashSet<Department>();
        private HashSet<PaymentType> paymentTypes;
        /// <summary>
        /// Points to another program of the same type. Nothing here stops a chain from looping back
        /// to this program.
        /// </summary>
        private IncentiveProgram mainProgram;
        private TimeConstraintType timeConstraintType;
        private DiscountPeriod timeConstraintPeriod;

        /// <summary>
        ///     Конструктор по умолчанию. Использовать only for persistence!
        /// </summary>
        protected IncentiveProgram()
        {
        }

        /// <param name="id">Идентификатор программы</param>
        /// <param name="name">Название программы</param>
        /// <param name="comment">Комментарий</param>
        /// <param name="active">Активность программы</param>
        /// <param name="searchInfo">Условия для поиска блюд</param>
        /// <param name="availableFrom">Дата начала доступности программы</param>
        /// <param name="availableTo">Дата окончания доступности программы</param>
        /// <param name="incentiveType">Тип мотивации</param>
        /// <param name="calculationType">Тип расчёта компенсации</param>
        /// <param name="compensationType">Тип компенсации</param>
        /// <param name="fixedCompensationValue">Фиксированная сумма компенсации</param>
        /// <param name="revenueCalculationType">Тип расчёта выручки</param>
        /// <param name="revenueKpiType">Способ распределения KPI</param>
        /// <param name="distributionType">Тип распределения KPI</param>
        /// <param name="revenuePayOnce">Однократность вручения компенсации</param>
        /// <param name="revenueStartDate">Дата с</param>
        /// <param name="revenueEndDate">Дата по</param>
        /// <param name="revenueAmountTypeFrom">Порог региона выручки</param>
        /// <param name="quantityPayOnce">Однократность вручения компенсации</param>
        public IncentiveProgram(
            Guid id,
            LocalizableValue name,
            string comment,
            bool active,
            SearchInfo searchInfo,
            DateTime? availableFrom,
            DateTime? availableTo,
            IncentiveType incentiveType,
            CalculationType calculationType,
            CompensationType compensationType,
            decimal? fixedCompensationValue,
            RevenueCalculationType revenueCalculationType,
            RevenueKpiType revenueKpiType,
            DistributionType distributionType,
            bool revenuePayOnce,
            DateTime? revenueStartDate,
            DateTime? revenueEndDate,
            bool revenueAmountTypeFrom,
            bool quantityPayOnce)
            : base(id, name)
        {
            // Only scalar settings are taken here. Sets, maps, departments and time limits are
            // filled afterwards through properties.
            this.comment = comment;
            this.active = active;
            this.searchInfo = searchInfo;
            this.availableFrom = availableFrom;
            this.availableTo = availableTo;
            this.incentiveType = incentiveType;
            this.calculationType = calculationType;
            this.compensationType = compensationType;
            this.fixedCompensationValue = fixedCompensationValue;
            this.revenueCalculationType = revenueCalculationType;
            this.revenueKpiType = revenueKpiType;
            this.distributionType = distributionType;
            this.revenuePayOnce = revenuePayOnce;
            this.revenueStartDate = revenueStartDate;
            this.revenueEndDate = revenueEndDate;
            this.revenueAmountTypeFrom = revenueAmountTypeFrom;
            this.quantityPayOnce = quantityPayOnce;
        }

        /// <summary>
        /// Leaves every setting at its default: flags false, nullable values null, and collection
        /// sets other than the maps and departments null.
        /// </summary>
        public IncentiveProgram(Guid id, LocalizableValue name)
            : base(id, name)
        {
        }

        /// <summary>
        ///     Комментарий
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        public DateTime Modified
        {
            get { return modified; }
            set { modified = value; }
        }

        /// <summary>
        ///     Активность программы
        /// </summary>
        public bool Active
        {
            get { return active; }
            set { active = value; }
        }

        /// <summary>
        ///     Информационная программа
        /// </summary>
        public bool Informational
        {
            get { return informational; }
            set { informational = value; }
        }

        /// <summary>
        ///     Условия для поиска блюд
        /// </summary>
        public SearchInfo SearchInfo
        {
            get { return searchInfo; }
            set { searchInfo = value; }
        }

        /// <summary>
        ///     Сотрудники
        /// </summary>
        public HashSet<User> Employees
        {
            get { return employees; }
            set { employees = value; }
        }

        /// <summary>
        ///     Роли
        /// </summary>
        public HashSet<Role> SelectedRoles
        {
            get { return selectedRoles; }
            set { selectedRoles = value; }
        }

        /// <summary>
        ///     Дата начала доступности программы
        /// </summary>
        public DateTime? AvailableFrom
        {
            get { return availableFrom; }
            set { availableFrom = value; }
        }

        /// <summary>
        ///     Дата окончания доступности программы
        /// </summary>
        public DateTime? AvailableTo
        {
            get { return availableTo; }
            set { availableTo = value; }
        }

        /// <summary>
        ///     Тип мотивации
        /// </summary>
        public IncentiveType IncentiveType
        {
            get { return incentiveType; }
            set { incentiveType = value; }
        }

        /// <summary>
        ///     Группы кухонь
        /// </summary>
        public HashSet<CookingPlaceType> CookingPlaces
        {
            get { return cookingPlaces; }
            set { cookingPlaces = value; }
        }

        /// <summary>
        ///     Секции ресторана
        /// </summary>
        public HashSet<RestaurantSection> RestaurantSections
        {
            get { return restaurantSections; }
            set { restaurantSections = value; }
        }

        /// <summary>
        ///     Концепции
        /// </summary>
        public HashSet<Conception> Conceptions
        {
            get { return conceptions; }
            set { conceptions = value; }
        }

        /// <summary>
        ///     Тип расчета компенсации
        /// </summary>
        public CalculationType CalculationType
        {
            get { return calculationType; }
            set { calculationType = value; }
        }

        /// <summary>
        ///     Тип компенсации
        /// </summary>
        public CompensationType CompensationType
        {
            get { return compensationType; }
            set { compensationType = value; }
        }

        /// <summary>
        ///     Фиксированная сумма компенсации
        /// </summary>
        public decimal? FixedCompensationValue
        {
            get { return fixedCompensationValue; }
            set { fixedCompensationValue = value; }
        }

        /// <summary>
        ///     Тип расчёта выручки
        /// </summary>
        public RevenueCalculationType RevenueCalculationType
        {
            get { return revenueCalculationType; }
            set { revenueCalculationType = value; }
        }

        /// <summary>
        ///     Способ распределения KPI
        /// </summary>
        public RevenueKpiType RevenueKpiType
        {
            get { return revenueKpiType; }
            set { revenueKpiType = value; }
        }

        /// <summary>
        ///     Тип распределения по уровням
        /// </summary>
        public DistributionType DistributionType
        {
            get { return distributionType; }
            set { distributionType = value; }
        }

        /// <summary>
        ///     Однократность вручения компенсации
        /// </summary>
        public bool RevenuePayOnce
        {
            get { return revenuePayOnce; }
            set { revenuePayOnce = value; }
        }

        /// <summary>
        ///     Дата с
        /// </summary>
        public DateTime? RevenueStartDate
        {
            get { return revenueStartDate; }
            set { revenueStartDate = value; }
        }

        /// <summary>
        ///     Дата по
        /// </summary>
        public DateTime? RevenueEndDate
        {
            get { return revenueEndDate; }
            set { revenueEndDate = value; }
        }

        /// <summary>
        ///     Суммы компенсации выручке
        /// </summary>
        public Dictionary<decimal, decimal> RevenueCompensationMap
        {
            // Has no setter, so callers change this map in place and the same instance is
            // persisted.
            get { return revenueCompensationMap; }
        }

        /// <summary>
        ///     Названия уровней
        /// </summary>
        public Dictionary<decimal, string> RevenueLevelNames
        {
            get { return revenueLevelNames; }
        }

        /// <summary>
        ///     Выручка указывается в регионе "От"
        /// </summary>
        public bool RevenueAmountTypeFrom
        {
            get { return revenueAmountTypeFrom; }
            set { revenueAmountTypeFrom = value; }
        }

        /// <summary>
        ///     Однократность вручения компенсации
        /// </summary>
        public bool QuantityPayOnce
        {
            get { return quantityPayOnce; }
            set { quantityPayOnce = value; }
        }

        /// <summary>
        ///     Суммы и проценты компенсации блюдам/количеству
        /// </summary>
        public Dictionary<object, AmountPercent> QuantityCompensationMap
        {
            // Mutated in place the same way; there is no setter.
            get { return quantityCompensationMap; }
        }

        /// <summary>
        ///     Департаменты
        /// </summary>
        public HashSet<Department> Departments
        {
            // Has no setter; add departments to the returned set.
            get { return departments; }
        }

        /// <summary>
        /// Типы платежей
        /// </summary>
        public HashSet<PaymentType> PaymentTypes
        {
            get { return paymentTypes; }
            set { paymentTypes = value; }
        }

        /// <summary>
        /// Основная программа мотивации
        /// </summary>
        public IncentiveProgram MainProgram
        {
            get { return mainProgram; }
            set { mainProgram = value; }
        }

        /// <summary>
        /// Тип отсечки по времени
        /// </summary>
        public TimeConstraintType TimeConstraintType
        {
            get { return timeConstraintType; }
            set { timeConstraintType = value; }
        }

        /// <summary>
        ///     Временной отрезок
        /// </summary>
        public DiscountPeriod TimeConstraintPeriod
        {
            get { return timeConstraintPeriod; }
            set { timeConstraintPeriod = value; }
        }
    }
}
