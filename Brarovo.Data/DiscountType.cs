using System;
using System.Collections.Generic;

using Brarovo.Framework.Common;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Тип скидки.
	/// </summary>
	[RootEntity]
	[DataClass("DiscountType")]
	public abstract class DiscountType : LocalizableNamePersistedEntity
	{

		protected DiscountType() // Для RPC
		{
		}

        /// <summary>
        /// The short name is stored without the null check the ShortName setter does, so a null can
        /// get in this way.
        /// </summary>
        protected DiscountType(Guid id, LocalizableValue name, LocalizableValue shortName) : base(id, name)
        {
            this.shortName = shortName;
        }

		/// <summary>
		/// Rights and discountPeriod may be null; applyOnlyInPeriod is stored whether or not a
		/// period is given.
		/// </summary>
		protected DiscountType(Guid id, LocalizableValue name, LocalizableValue shortName, bool isConformationRequired, DiscountRights rights, bool applyOnlyInPeriod, DiscountPeriod discountPeriod, bool activated) : base(id, name)
		{
			this.shortName = shortName;
			this.isConformationRequired = isConformationRequired;
			this.rights = rights;
			this.applyOnlyInPeriod = applyOnlyInPeriod;
			this.discountPeriod = discountPeriod;
			this.activated = activated;
		}

        /// <summary>
        /// Starts true, so types are treated as card discounts unless cleared.
        /// </summary>
        public bool IsCard
		{
			get { return isCard; }
			set { isCard = value; }
		}
        
        /// <summary>
        /// Локализуемое краткое имя типа скидки
        /// </summary>
        public LocalizableValue ShortName
        {
            get { return shortName; }
            set
            {
                // The field is NotNullField, so the setter refuses null instead of storing it; the
                // constructors bypass this check.
                if (value == null)
                {
                    throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
                }
                shortName = value;
            }
        }

		/// <summary>
		/// Признак того, что применение скидки необходимо подтвердить
		/// </summary>
		public bool IsConformationRequired
		{
			get { return isConformationRequired; }
			set { isConformationRequired = value; }
		}

		/// <summary>
		/// Права операторов применения скидки
		/// </summary>
		public DiscountRights Rights
		{
			get { return rights; }
			set { rights = value; }
		}

		/// <summary>
		/// Признак того, что скидка может применяться только в определенные периоды
		/// </summary>
		public bool ApplyOnlyInPeriod
		{
			get { return applyOnlyInPeriod; }
			set { applyOnlyInPeriod = value; }
		}

		/// <summary>
		/// Период скидки
		/// </summary>
		public DiscountPeriod DiscountPeriod
		{
			get { return discountPeriod; }
			set { discountPeriod = value; }
		}

		/// <summary>
		/// Признак того, что скидка активна
		/// </summary>
		public bool Activated
		{
			get { return activated; }
			set { activated = value; }
		}

		/// <summary>
		/// Признак того, что скидка доступна оператору для ручного выбора
		/// </summary>
		public bool IsManual
		{
			get { return isManual; }
			set { isManual = value; }
		}
		
		/// <summary>
		/// Признак того, что скидка может применяться по номеру карты.
		/// </summary>
		public bool CanApplyByCardNumber
		{
			get { return canApplyByCardNumber; }
			set { canApplyByCardNumber = value; }
		}

		/// <summary>
		/// Признак того, что скидка применяется автоматически при закрытии заказа
		/// </summary>
		public bool IsAutomatic
		{
			get { return isAutomatic; }
			set { isAutomatic = value; }
		}

		/// <summary>
		/// Признак того, что необходимо проверять период действия для каждого блюда по отдельности.
		/// </summary>
		public bool MatchPeriodForEachDish
		{
			get { return matchPeriodForEachDish; }
			set { matchPeriodForEachDish = value; }
		}

		/// <summary>
		/// Признак того, что с этой скидкой можно комбинировать другие скидки
		/// </summary>
		public bool IsCombinable
		{
			get { return isCombinable; }
			set { isCombinable = value; }
		}

		/// <summary>
		/// Разделы
		/// </summary>
		public List<RestaurantSection> Sections
		{
			// Null unless assigned; no constructor creates the list.
			get { return sections; }
			set { sections = value; }
		}

		/// <summary>
		/// Отделы
		/// </summary>
		public HashSet<DepartmentEntity> Departments
		{
			get { return departments; }
			set { departments = value; }
		}

		/// <summary>
		/// Применять до вычета налога с продажи(НСП)
		/// </summary>
		public bool ApplyBeforeExcludedVat
		{
			get { return applyBeforeExcludedVat; }
			set { applyBeforeExcludedVat = value; }
		}

		/// <summary>
		/// Признак того, что скидку можно выбрать вручную.
		/// </summary>
		public bool IsSelectable
		{
			get { return isSelectable; }
			set { isSelectable = value; }
		}

		/// <summary>
		/// Признак того, что при вызове скидки операторов требуется вводить дополнительные данные.
		/// </summary>
		public bool IsConfigurable
		{
			get { return isConfigurable; }
			set { isConfigurable = value; }
		}

		/// <summary>
		/// Типы заказа, для которых доступна наценка.
		/// </summary>
		public HashSet<OrderServiceType> ServiceTypes
		{
			// No setter; the readonly set is created at construction and never null. It is edited
			// in place.
			get { return serviceTypes; }
		}

		/// <summary>
		/// These HasDefaultValue initializers set the defaults: isCard, isCombinable,
		/// applyBeforeExcludedVat, isSelectable and isConfigurable start true, the other marked
		/// flags false.
		/// </summary>
		[HasDefaultValue] private bool isCard = true;
		[HasDefaultValue] private bool isCombinable = true;
		[NotNullField] private LocalizableValue shortName;
		private bool isConformationRequired;
		private DiscountRights rights;
		private bool applyOnlyInPeriod;
		private DiscountPeriod discountPeriod;
		private bool activated;
		[HasDefaultValue] private bool isManual;
		[HasDefaultValue] private bool canApplyByCardNumber;
		[HasDefaultValue] private bool isAutomatic;
		[HasDefaultValue] private bool matchPeriodForEachDish;
		private List<RestaurantSection> sections;
		private HashSet<DepartmentEntity> departments;
		[HasDefaultValue] private bool applyBeforeExcludedVat = true;
		[HasDefaultValue] private bool isSelectable = true;
		[HasDefaultValue] private bool isConfigurable = true;
		[NotNullField] [HasDefaultValue] private readonly HashSet<OrderServiceType> serviceTypes = new HashSet<OrderServiceType>();
	}
}
