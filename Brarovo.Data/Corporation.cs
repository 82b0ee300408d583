using Brarovo.Framework.Data;
using System;
using System.Collections.Generic;
using Vocab.Brarovo.Data;

namespace Brarovo.Data
{
	/// <summary>
	/// Top node of the company tree holding company-wide settings; most reference settings must not
	/// be null.
	/// </summary>
	[DataClass(VocabTypes.Corporation)]
	public class Corporation : CorporatedEntity
	{
		/// <summary>
		/// Kept for stored data; IconImage and BackgroundImage carry image metadata instead.
		/// </summary>
		[Obsolete("Deprecated in Java code")]
		private string icon;
		[Obsolete("Deprecated in Java code")]
		private string background;
		private SavedImageInfo iconImage;
		private SavedImageInfo backgroundImage;

		/// <summary>Получать данные</summary>
		public Currency Currency
		{
			get
			{
				return currency;
			}
			/// <summary>Устанавливает значение</summary>
			/// <param name="value">Значение свойства</param>
			set
			{
				// Setters on NotNull fields throw on null, yet the constructors assign straight
				// through, so the rule holds only for later changes.
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				currency = value;
			}
		}

		[NotNullField]
		private Currency currency;
		private DocumentSettings documentSettings;
		/// <summary>Получать данные</summary>
		public BusinessDateSettings BusinessDateSettings
		{
			get
			{
				return businessDateSettings;
			}
			/// <summary>Устанавливает значение</summary>
			/// <param name="value">Значение свойства</param>
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				businessDateSettings = value;
			}
		}

		[NotNullField]
		private BusinessDateSettings businessDateSettings;
		/// <summary>Получать данные</summary>
		public OperationalDaySettings OperationalDaySettings
		{
			get
			{
				return operationalDaySettings;
			}
			/// <summary>Устанавливает значение</summary>
			/// <param name="value">Значение свойства</param>
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				operationalDaySettings = value;
			}
		}

		[NotNullField]
		private OperationalDaySettings operationalDaySettings;
		private string crmId;
		/// <summary>Количество знаков после запятой, округление денежных сумм производится до указанного культурой знака</summary>
		public int MoneyPrecision
		{
			get
			{
				return moneyPrecision;
			}
			/// <summary>Устанавливает значение</summary>
			/// <param name="value">Значение свойства</param>
			set
			{
				moneyPrecision = value;
			}
		}
		
		/// <summary>
		/// Defaults to two decimal places, for example 12.345 shown as 12.35 when rounded to this
		/// precision; the setter takes any integer without range check.
		/// </summary>
		[HasDefaultValue]
		private int moneyPrecision = 2;

		/// <summary>
		/// Default constructor.
		/// </summary>
		protected Corporation() : base()
		{
		}

		/// <summary>Инициализирует новый экземпляр класса Corporation</summary>
		/// <param name="id">Начальное значение свойства PersistedEntity.Id</param>
		/// <param name="description">Начальное значение свойства CorporatedEntity.Description</param>
		/// <param name="name">Начальное значение свойства CorporatedEntity.Name</param>
		/// <param name="parent">Начальное значение свойства CorporatedEntity.Parent</param>
		/// <param name="icon">Начальное значение свойства Icon</param>
		/// <param name="background">Начальное значение свойства Background</param>
		/// <param name="currency">Начальное значение свойства Currency</param>
		/// <param name="businessDateSettings">Начальное значение свойства BusinessDateSettings</param>
		/// <param name="operationalDaySettings">Начальное значение свойства OperationalDaySettings</param>
		/// <param name="defaultDistributionAlgorithm">Начальное значение свойства DefaultDistributionAlgorithm</param>
		/// <param name="vatAccounting">Начальное значение свойства VatAccounting</param>
		/// <param name="localTaxSettings">Начальное значение свойства LocalTaxSettings</param>
		/// <param name="personalDataProcessingSettings">Начальное значение свойства PersonalDataProcessingSettings</param>
		/// <param name="addressShowTypeSettings">Начальное значение свойства AddressShowTypeSettings</param>
		/// <param name="dateFormatSettings">Начальное значение свойства DateFormatSettings</param>
		/// <param name="defaultDeviationAction">Начальное значение свойства DefaultDeviationAction</param>
		/// <param name="storeAccountingSettings">Начальное значение свойства StoreAccountingSettings</param>
		public Corporation(System.Guid id, string description, string name, CorporatedEntity parent, string icon, string background, Currency currency, BusinessDateSettings businessDateSettings, OperationalDaySettings operationalDaySettings, DistributionAlgorithmType defaultDistributionAlgorithm, VatAccounting vatAccounting, LocalTaxSettings localTaxSettings, PersonalDataProcessingSettings personalDataProcessingSettings, AddressShowTypeSettings addressShowTypeSettings, DateFormatSettings dateFormatSettings, AllowableDeviationAction defaultDeviationAction, StoreAccountingSettings storeAccountingSettings) : base(id, description, name, parent)
		{
			// Icon and background are only set by this overload; the shorter one leaves them null.
			this.icon = icon;
			this.background = background;
			this.currency = currency;
			this.businessDateSettings = businessDateSettings;
			this.operationalDaySettings = operationalDaySettings;
			this.defaultDistributionAlgorithm = defaultDistributionAlgorithm;
			this.vatAccounting = vatAccounting;
			this.localTaxSettings = localTaxSettings;
			this.personalDataProcessingSettings = personalDataProcessingSettings;
			this.addressShowTypeSettings = addressShowTypeSettings;
			this.dateFormatSettings = dateFormatSettings;
			this.defaultDeviationAction = defaultDeviationAction;
			this.storeAccountingSettings = storeAccountingSettings;
		}

		/// <summary>Инициализирует новый экземпляр класса Corporation</summary>
		/// <param name="id">Начальное значение свойства PersistedEntity.Id</param>
		/// <param name="currency">Начальное значение свойства Currency</param>
		/// <param name="businessDateSettings">Начальное значение свойства BusinessDateSettings</param>
		/// <param name="operationalDaySettings">Начальное значение свойства OperationalDaySettings</param>
		/// <param name="defaultDistributionAlgorithm">Начальное значение свойства DefaultDistributionAlgorithm</param>
		/// <param name="vatAccounting">Начальное значение свойства VatAccounting</param>
		/// <param name="localTaxSettings">Начальное значение свойства LocalTaxSettings</param>
		/// <param name="personalDataProcessingSettings">Начальное значение свойства PersonalDataProcessingSettings</param>
		/// <param name="addressShowTypeSettings">Начальное значение свойства AddressShowTypeSettings</param>
		/// <param name="dateFormatSettings">Начальное значение свойства DateFormatSettings</param>
		/// <param name="defaultDeviationAction">Начальное значение свойства DefaultDeviationAction</param>
		/// <param name="storeAccountingSettings">Начальное значение свойства StoreAccountingSettings</param>
		public Corporation(System.Guid id, Currency currency, BusinessDateSettings businessDateSettings, OperationalDaySettings operationalDaySettings, DistributionAlgorithmType defaultDistributionAlgorithm, VatAccounting vatAccounting, LocalTaxSettings localTaxSettings, PersonalDataProcessingSettings personalDataProcessingSettings, AddressShowTypeSettings addressShowTypeSettings, DateFormatSettings dateFormatSettings, AllowableDeviationAction defaultDeviationAction, StoreAccountingSettings storeAccountingSettings) : base(id)
		{
			// This overload leaves description, name and parent null.
			this.currency = currency;
			this.businessDateSettings = businessDateSettings;
			this.operationalDaySettings = operationalDaySettings;
			this.defaultDistributionAlgorithm = defaultDistributionAlgorithm;
			this.vatAccounting = vatAccounting;
			this.localTaxSettings = localTaxSettings;
			this.personalDataProcessingSettings = personalDataProcessingSettings;
			this.addressShowTypeSettings = addressShowTypeSettings;
			this.dateFormatSettings = dateFormatSettings;
			this.defaultDeviationAction = defaultDeviationAction;
			this.storeAccountingSettings = storeAccountingSettings;
		}

		/// <summary>
		/// Иконка организации.
		/// </summary>
		[Obsolete("Deprecated in Java code")]
		public string Icon
		{
			get
			{
				return icon;
			}
			set
			{
				icon = value;
			}
		}
		
		/// <summary>
		/// Фон организации.
		/// </summary>
		[Obsolete("Deprecated in Java code")]
		public string Background
		{
			get
			{
				return background;
			}
			set
			{
				background = value;
			}
		}
		
		/// <summary>
		/// Метаданные изображения иконки организации.
		/// </summary>
		public SavedImageInfo IconImage
		{
			get
			{
				return iconImage;
			}
			set
			{
				iconImage = value;
			}
		}
		
		/// <summary>
		/// Метаданные изображения фона организации.
		/// </summary>
		public SavedImageInfo BackgroundImage
		{
			get
			{
				return backgroundImage;
			}
			set
			{
				backgroundImage = value;
			}
		}
		
		public DocumentSettings DocumentSettings
		{
			get
			{
				return documentSettings;
			}
			set
			{
				documentSettings = value;
			}
		}
		
		public string CrmId
		{
			get
			{
				return crmId;
			}
			set
			{
				crmId = value;
			}
		}

		public bool RoundCostForGuests
		{
			get
			{
				return roundCostForGuests;
			}
			set
			{
				roundCostForGuests = value;
			}
		}

		/// <summary>
		/// Both rounding flags default to false.
		/// </summary>
		[HasDefaultValue]
		private bool roundCostForGuests;

		public bool RoundPricePerUnitForGuests
		{
			get
			{
				return roundPricePerUnitForGuests;
			}
			set
			{
				roundPricePerUnitForGuests = value;
			}
		}

		[HasDefaultValue]
		private bool roundPricePerUnitForGuests;

		/// <summary>
		/// Default for department.
		/// </summary>
		public DistributionAlgorithmType DefaultDistributionAlgorithm
		{
			get
			{
				return defaultDistributionAlgorithm;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				defaultDistributionAlgorithm = value;
			}
		}

		[NotNullField]
		private DistributionAlgorithmType defaultDistributionAlgorithm;

		public VatAccounting VatAccounting
		{
			get
			{
				return vatAccounting;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				vatAccounting = value;
			}
		}
		
		[NotNullField]
		private VatAccounting vatAccounting;
		
		/// <summary>
		/// Детальные настройки местного налога.
		/// </summary>
		public LocalTaxSettings LocalTaxSettings
		{
			get
			{
				return localTaxSettings;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				localTaxSettings = value;
			}
		}

		[NotNullField]
		private LocalTaxSettings localTaxSettings;

		/// <summary>
		/// Имена блюд по курсам заказа.
		/// </summary>
		public Dictionary<int, string> CourseCustomNames
		{
			get
			{
				return courseCustomNames;
			}
		}

		/// <summary>
		/// Created once, never null; keys are course numbers, and adding a duplicate key throws.
		/// </summary>
		[NotNullField, HasDefaultValue]
		private readonly Dictionary<int, string> courseCustomNames = new Dictionary<int, string>();
		
		/// <summary>
		/// Настройки внесения и удаления персональных данных.
		/// </summary>
		public PersonalDataProcessingSettings PersonalDataProcessingSettings
		{
			get
			{
				return personalDataProcessingSettings;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				personalDataProcessingSettings = value;
			}
		}

		[NotNullField]
		private PersonalDataProcessingSettings personalDataProcessingSettings;
		
		/// <summary>
		/// Настройки формата отображения адреса для СА.
		/// </summary>
		public AddressShowTypeSettings AddressShowTypeSettings
		{
			get
			{
				return addressShowTypeSettings;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				addressShowTypeSettings = value;
			}
		}

		[NotNullField]
		private AddressShowTypeSettings addressShowTypeSettings;
		
		/// <summary>
		/// Настройки формата форматирования даты в Налоговых накладных.
		/// </summary>
		public DateFormatSettings DateFormatSettings
		{
			get
			{
				return dateFormatSettings;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				dateFormatSettings = value;
			}
		}

		[NotNullField]
		private DateFormatSettings dateFormatSettings;

		public bool DeleteZeroProductionOrderItems
		{
			get
			{
				return deleteZeroProductionOrderItems;
			}
			set
			{
				deleteZeroProductionOrderItems = value;
			}
		}

		/// <summary>
		/// Defaults to false, so zero-quantity production order items are kept unless enabled.
		/// </summary>
		[HasDefaultValue]
		private bool deleteZeroProductionOrderItems;
				
		/// <summary>
		/// Действие, которое должно выполнять приложение с сообщениями о выпуске продуктов по блюдам с отклонениями менее дельта весового отклонения
		/// </summary>
		public AllowableDeviationAction DefaultDeviationAction
		{
			get
			{
				return defaultDeviationAction;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				defaultDeviationAction = value;
			}
		}

		[NotNullField]
		private AllowableDeviationAction defaultDeviationAction;
		
		public StoreAccountingSettings StoreAccountingSettings
		{
			get
			{
				return storeAccountingSettings;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull");
				}
				storeAccountingSettings = value;
			}
		}

		[NotNullField]
		private StoreAccountingSettings storeAccountingSettings;
	}
}
