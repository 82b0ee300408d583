/*
 * Legal person entity built on CorporatedEntity, adding tax, registration, address and banking
 * fields, two bank-statement accounts, linked conceptions and official employees keyed by role.
 * Inn is the only required value: it starts as an empty string and its setter rejects null. The
 * full constructor passes id, description, name and parent to the base, while the short one passes
 * only id. Both constructors set Inn, and all other fields stay at their defaults until assigned.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Юридическое лицо.
    /// </summary>
    [DataClass("JurPerson")]
    public class JurPerson : CorporatedEntity
    {
        /// <summary>
        /// Starts as an empty string rather than null, so a JurPerson created without an INN never
        /// reads null here.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private string inn = "";

        /// <summary>
        /// On null the setter throws before changing the field, so the previous INN is kept;
        /// constructors assign the field directly and skip this check.
        /// </summary>
        public string Inn { get { return inn; } set {
			if (value == null) { 
				throw new ArgumentNullException("value", "Unable to assign null to property marked as NotNull"); 
			} else {
				inn = value; 
			}
		}}

        private string accountingReasonCode;

        /// <summary>
        /// Код причины постановки на учёт в налоговом органе
        /// </summary>
        public string AccountingReasonCode { get { return accountingReasonCode; } set { accountingReasonCode = value;  } }

        private string businessClassificationCode;

        /// <summary>
        /// Классификатор видов экономической деятельности (строка)
        /// </summary>
        public string BusinessClassificationCode { get { return businessClassificationCode; } set { businessClassificationCode = value;  } }

        private string economicActivityClassificationCode;

        /// <summary>
        /// Классификатор основного вида деятельности
        /// </summary>
        public string EconomicActivityClassificationCode { get { return economicActivityClassificationCode; } set { economicActivityClassificationCode = value;  } }

        private string iban;

        public string Iban { get { return iban; } set { iban = value;  } }

        private string swiftBic;

        public string SwiftBic { get { return swiftBic; } set { swiftBic = value;  } }

        private string registrationNumber;

        /// <summary>
        /// Регистрационный номер
        /// </summary>
        public string RegistrationNumber { get { return registrationNumber; } set { registrationNumber = value;  } }

        private DateTime? registrationDate;

        /// <summary>
        /// Дата регистрации (для юридических лиц)
        /// </summary>
        public DateTime? RegistrationDate { get { return registrationDate; } set { registrationDate = value;  } }

        /// <summary>
        /// Address and DetailedAddress are kept independently; nothing ties the free-form string to
        /// the LegalAddress parts.
        /// </summary>
        private string address;

        public string Address { get { return address; } set { address = value;  } }

        private LegalAddress detailedAddress;

        public LegalAddress DetailedAddress { get { return detailedAddress; } set { detailedAddress = value;  } }

        private string settlementAccount;

        public string SettlementAccount { get { return settlementAccount; } set { settlementAccount = value;  } }

        /// <summary>
        /// Bik, Bank, BankCity and CorrespondentAccount are separate strings; BankCity has no
        /// constructor parameter and is set only through its property.
        /// </summary>
        private string bik;

        public string Bik { get { return bik; } set { bik = value;  } }

        private string bank;

        public string Bank { get { return bank; } set { bank = value;  } }

        private string bankCity;

        public string BankCity { get { return bankCity; } set { bankCity = value;  } }

        private string correspondentAccount;

        public string CorrespondentAccount { get { return correspondentAccount; } set { correspondentAccount = value;  } }
        
        /// <summary>
        /// Created empty with the instance and get-only, so callers change the contents in place
        /// and cannot replace the list.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly List<Conception> conceptions = new List<Conception>();

        public List<Conception> Conceptions { get { return conceptions; } }
        
        /// <summary>
        /// Счет для зачисления выписок по дебету
        /// </summary>
        private Account bankStatementAccountIn;
        
        /// <summary>
        /// Счет для зачисления выписок по дебету
        /// </summary>
        public Account BankStatementAccountIn { get { return bankStatementAccountIn; } set { bankStatementAccountIn = value;  } }

        /// <summary>
        /// Счет для зачисления выписок по кредиту
        /// </summary>
        private Account bankStatementAccountOut;

        /// <summary>
        /// Счет для зачисления выписок по кредиту
        /// </summary>
        public Account BankStatementAccountOut { get { return bankStatementAccountOut; } set { bankStatementAccountOut = value;  } }

        private string fsrarId;

        public string FsrarId { get { return fsrarId; } set { fsrarId = value;  } }

        /// <summary>
        /// Keyed by role, so each role maps to at most one official employee; assigning through the
        /// indexer to an existing role replaces the previous employee, while Add with a duplicate
        /// role throws ArgumentException.
        /// </summary>
        [NotNullField, HasDefaultValue]
        private readonly Dictionary<OfficialEmployeeRole, OfficialEmployee> officialEmployees = new Dictionary<OfficialEmployeeRole, OfficialEmployee>();

        public Dictionary<OfficialEmployeeRole, OfficialEmployee> OfficialEmployees { get { return officialEmployees; } }

        private string phone;

        public string Phone { get { return phone; } set { phone = value;  } }

        /// <summary>
        /// Field initializers still run for this constructor, so Inn is an empty string and both
        /// collections are empty rather than null.
        /// </summary>
        [Obsolete("Although this constructor is public, it is advisable not to call it in C# code, because it is intended for RPC purposes only.")]
        public JurPerson()
        { }

        /// <summary>
        /// Passes id, description, name and parent to CorporatedEntity and sets only the INN,
        /// address and listed banking fields; IBAN, SWIFT/BIC, the classification codes and both
        /// statement accounts remain null.
        /// </summary>
        public JurPerson(Guid id, 
            string description, 
            string name, 
            CorporatedEntity parent, 
            string inn, 
            string address, 
            string settlementAccount, 
            string bik, 
            string bank, 
            string correspondentAccount)
			: base (id, description, name, parent)
        {
            this.inn = inn;
            this.address = address;
            this.settlementAccount = settlementAccount;
            this.bik = bik;
            this.bank = bank;
            this.correspondentAccount = correspondentAccount;
        }

        /// <summary>
        /// Minimal form that sets only id and INN; every other value here, including name, is left
        /// unset.
        /// </summary>
        public JurPerson(Guid id, string inn)
			: base(id)
        {
            this.inn = inn;
        }
    }
}
