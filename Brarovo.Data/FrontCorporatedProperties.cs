/*
 * A plain data holder that flattens values of a corporation, its legal person and one department
 * into a single object. Entities are reduced to strings and nullable Guids, while currency,
 * personal-data settings, address-display settings and the detailed legal address stay as objects.
 * There is no logic or validation, and every field has a getter and a setter. The public
 * parameterless constructor leaves every field at its default (null, 0 or false). The full
 * constructor fills every field except CourseCustomNames, which can only be set through its
 * property.
 */
using System;
using System.Collections.Generic;

using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Relevant part of properties of <see cref="IFrontEnabledCorporatedEntity"/>. Is meant to be used in places where <see cref="IFrontEnabledCorporatedEntity"/> object is not available for example in publics.
    /// </summary>
    [DataClass("FrontCorporatedProperties")]
    public class FrontCorporatedProperties
    {

        /// <summary>
        /// Nullable, so null means no corporation id was supplied; nothing here checks it against
        /// CorporationName.
        /// </summary>
        private Nullable<Guid> corporationId;

        public Nullable<Guid> CorporationId { get { return corporationId; } set { corporationId = value;  } }

        private string corporationName;

        public string CorporationName { get { return corporationName; } set { corporationName = value;  } }

        private Currency currency;

        public Currency Currency { get { return currency; } set { currency = value;  } }

        /// <summary>
        /// Stored as given with no range check; the parameterless constructor leaves it 0.
        /// </summary>
        private int moneyPrecision;

        public int MoneyPrecision { get { return moneyPrecision; } set { moneyPrecision = value;  } }

        /// <summary>
        /// Keyed by int with one custom name per key; it is not a constructor parameter, so it
        /// stays null until assigned, and readers must handle null.
        /// </summary>
        private Dictionary<int, string> courseCustomNames;

        public Dictionary<int, string> CourseCustomNames { get { return courseCustomNames; } set { courseCustomNames = value;  } }

        private PersonalDataProcessingSettings personalDataProcessingSettings;

        public PersonalDataProcessingSettings PersonalDataProcessingSettings { get { return personalDataProcessingSettings; } set { personalDataProcessingSettings = value;  } }

        private AddressShowTypeSettings addressShowTypeSettings;

        public AddressShowTypeSettings AddressShowTypeSettings { get { return addressShowTypeSettings; } set { addressShowTypeSettings = value;  } }

        /// <summary>
        /// The legal person values are held as string references, so if the source legal person
        /// later gets a new value, this object keeps the old one.
        /// </summary>
        private string jurPersonName;

        public string JurPersonName { get { return jurPersonName; } set { jurPersonName = value;  } }

        private string jurPersonAddress;

        /// <summary>
        /// JurPersonAddress and JurPersonDetailedAddress are separate values; nothing keeps the
        /// single-line address and the LegalAddress parts in agreement.
        /// </summary>
        public string JurPersonAddress { get { return jurPersonAddress; } set { jurPersonAddress = value;  } }

        private LegalAddress jurPersonDetailedAddress;

        /// <summary>
        /// Held by reference, so changes made to that LegalAddress object are visible through this
        /// property too.
        /// </summary>
        public LegalAddress JurPersonDetailedAddress { get { return jurPersonDetailedAddress; } set { jurPersonDetailedAddress = value;  } }

        private string jurPersonInn;

        public string JurPersonInn { get { return jurPersonInn; } set { jurPersonInn = value;  } }

        private string jurPersonLeader;

        public string JurPersonLeader { get { return jurPersonLeader; } set { jurPersonLeader = value;  } }

        private string jurPersonAccountant;

        public string JurPersonAccountant { get { return jurPersonAccountant; } set { jurPersonAccountant = value;  } }

        private string jurPersonTechnologist;

        public string JurPersonTechnologist { get { return jurPersonTechnologist; } set { jurPersonTechnologist = value;  } }

        /// <summary>
        /// The reason code and both classification codes are free strings with no format check
        /// here.
        /// </summary>
        private string jurPersonAccountingReasonCode;

        /// <summary>
        /// Код причины постановки на учёт в налоговом органе
        /// </summary>
        public string JurPersonAccountingReasonCode { get { return jurPersonAccountingReasonCode; } set { jurPersonAccountingReasonCode = value;  } }

        private string jurPersonBusinessClassificationCode;

        /// <summary>
        /// Классификатор видов экономической деятельности (строка)
        /// </summary>
        public string JurPersonBusinessClassificationCode { get { return jurPersonBusinessClassificationCode; } set { jurPersonBusinessClassificationCode = value;  } }

        private string jurPersonEconomicActivityClassificationCode;

        /// <summary>
        /// Классификатор основного вида деятельности
        /// </summary>
        public string JurPersonEconomicActivityClassificationCode { get { return jurPersonEconomicActivityClassificationCode; } set { jurPersonEconomicActivityClassificationCode = value;  } }

        /// <summary>
        /// Bank, settlement account, BIK and correspondent account, along with IBAN and SWIFT/BIC
        /// further down, are independent optional strings; any of them may be null while others are
        /// set.
        /// </summary>
        private string jurPersonBank;

        public string JurPersonBank { get { return jurPersonBank; } set { jurPersonBank = value;  } }

        private string jurPersonSettlementAccount;

        public string JurPersonSettlementAccount { get { return jurPersonSettlementAccount; } set { jurPersonSettlementAccount = value;  } }

        private string jurPersonBik;

        public string JurPersonBik { get { return jurPersonBik; } set { jurPersonBik = value;  } }

        private string jurPersonCorrespondentAccount;

        public string JurPersonCorrespondentAccount { get { return jurPersonCorrespondentAccount; } set { jurPersonCorrespondentAccount = value;  } }

        private string jurPersonPhone;

        public string JurPersonPhone { get { return jurPersonPhone; } set { jurPersonPhone = value;  } }

        private string jurPersonIban;

        public string JurPersonIban { get { return jurPersonIban; } set { jurPersonIban = value;  } }

        private string jurPersonSwiftBic;

        public string JurPersonSwiftBic { get { return jurPersonSwiftBic; } set { jurPersonSwiftBic = value;  } }

        private string jurPersonRegistrationNumber;

        /// <summary>
        /// Регистрационный номер
        /// </summary>
        public string JurPersonRegistrationNumber { get { return jurPersonRegistrationNumber; } set { jurPersonRegistrationNumber = value;  } }

        /// <summary>
        /// Null means no registration date; the value is stored as given, including any time part.
        /// </summary>
        private Nullable<DateTime> jurPersonRegistrationDate;

        /// <summary>
        /// Дата регистрации (для юридических лиц)
        /// </summary>
        public Nullable<DateTime> JurPersonRegistrationDate { get { return jurPersonRegistrationDate; } set { jurPersonRegistrationDate = value;  } }

        private string departmentName;

        public string DepartmentName { get { return departmentName; } set { departmentName = value;  } }

        private string departmentAddress;

        public string DepartmentAddress { get { return departmentAddress; } set { departmentAddress = value;  } }

        /// <summary>
        /// Unlike DepartmentEntity.DepartmentId, which is a string, this property is a nullable
        /// Guid; the separate string DepartmentCode is not derived from it.
        /// </summary>
        private Nullable<Guid> departmentId;

        public Nullable<Guid> DepartmentId { get { return departmentId; } set { departmentId = value;  } }

        /// <summary>
        /// Holds only a nullable Guid, not an Account object, so this class carries no account
        /// details beyond that value.
        /// </summary>
        private Nullable<Guid> departmentVatAccumulator;

        public Nullable<Guid> DepartmentVatAccumulator { get { return departmentVatAccumulator; } set { departmentVatAccumulator = value;  } }

        private string departmentCode;

        public string DepartmentCode { get { return departmentCode; } set { departmentCode = value;  } }

        /// <summary>
        /// The two rounding flags are independent; both default to false with the parameterless
        /// constructor.
        /// </summary>
        private bool roundCostForGuests;

        public bool RoundCostForGuests { get { return roundCostForGuests; } set { roundCostForGuests = value;  } }

        private bool roundPricePerUnitForGuests;

        public bool RoundPricePerUnitForGuests { get { return roundPricePerUnitForGuests; } set { roundPricePerUnitForGuests = value;  } }

        /// <summary>
        /// Public and parameterless, leaving all fields at their type defaults; properties must
        /// then be set one by one.
        /// </summary>
        public FrontCorporatedProperties() { }

        /// <summary>
        /// Parameters follow field order minus CourseCustomNames; since many neighbours are
        /// strings, swapping two arguments compiles and silently stores values in the wrong fields.
        /// </summary>
        public FrontCorporatedProperties(Nullable<Guid> corporationId, 
            string corporationName, 
            Currency currency, 
            int moneyPrecision,
            PersonalDataProcessingSettings personalDataProcessingSettings,
            AddressShowTypeSettings addressShowTypeSettings,
            string jurPersonName, 
            string jurPersonAddress, 
            LegalAddress jurPersonDetailedAddress, 
            string jurPersonInn, 
            string jurPersonLeader, 
            string jurPersonAccountant, 
            string jurPersonTechnologist,
            string jurPersonAccountingReasonCode,
            string jurPersonBusinessClassificationCode,
            string jurPersonEconomicActivityClassificationCode,
            string jurPersonBank, 
            string jurPersonSettlementAccount, 
            string jurPersonBik, 
            string jurPersonCorrespondentAccount, 
            string jurPersonPhone,
            string jurPersonIban,
            string jurPersonSwiftBic,
            string jurPersonRegistrationNumber,
            Nullable<DateTime> jurPersonRegistrationDate,
            string departmentName, 
            string departmentAddress, 
            Nullable<Guid> departmentId,
            Nullable<Guid> departmentVatAccumulator,
            string departmentCode,
            bool roundCostForGuests,
            bool roundPricePerUnitForGuests)
        {
            // Every argument is stored directly with no null or range checks, so the object holds
            // exactly what the caller passed.
            this.corporationId = corporationId; 
            this.corporationName = corporationName; 
            this.currency = currency; 
            this.moneyPrecision = moneyPrecision; 
            // Settings objects are stored by reference, not copied, so later changes to them show
            // through this instance.
            this.personalDataProcessingSettings = personalDataProcessingSettings;
            this.addressShowTypeSettings = addressShowTypeSettings;
            this.jurPersonName = jurPersonName; 
            this.jurPersonAddress = jurPersonAddress; 
            this.jurPersonDetailedAddress = jurPersonDetailedAddress;
            this.jurPersonInn = jurPersonInn; 
            this.jurPersonLeader = jurPersonLeader; 
            this.jurPersonAccountant = jurPersonAccountant; 
            this.jurPersonTechnologist = jurPersonTechnologist;
            this.jurPersonAccountingReasonCode = jurPersonAccountingReasonCode;
            this.jurPersonBusinessClassificationCode = jurPersonBusinessClassificationCode;
            this.jurPersonEconomicActivityClassificationCode = jurPersonEconomicActivityClassificationCode;
            this.jurPersonBank = jurPersonBank; 
            this.jurPersonSettlementAccount = jurPersonSettlementAccount;  
            this.jurPersonBik = jurPersonBik; 
            this.jurPersonCorrespondentAccount = jurPersonCorrespondentAccount; 
            this.jurPersonPhone = jurPersonPhone; 
            this.jurPersonIban = jurPersonIban;
            this.jurPersonSwiftBic = jurPersonSwiftBic;
            this.jurPersonRegistrationNumber = jurPersonRegistrationNumber;
            this.jurPersonRegistrationDate = jurPersonRegistrationDate;
            this.departmentName = departmentName; 
            this.departmentAddress = departmentAddress; 
            this.departmentId = departmentId;
            this.departmentVatAccumulator = departmentVatAccumulator; 
            this.departmentCode = departmentCode;
            this.roundCostForGuests = roundCostForGuests;
            // The last two booleans are passed side by side, so swapping them flips which rounding
            // flag is set without any compile error.
            this.roundPricePerUnitForGuests = roundPricePerUnitForGuests;
        }
    }
}
