using Brarovo.Framework.Data;
using JetBrains.Annotations;

namespace Brarovo.Data {
    /// <summary>
    /// Дополнительные сведения об организации, кастомное поле юридического лица для юрагентов и пищевиков.
    /// </summary>
    [DataClass("CustomerOrganizationDetailsInfo")]
    public class CustomerOrganizationDetailsInfo {
        /// <summary>
        /// Наименование
        /// </summary>
        private string name;
        /// <summary>
        /// Наименование
        /// </summary>
        public string Name {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// ИНН/КПП
        /// </summary>
        private string code;
        /// <summary>
        /// ИНН/КПП
        /// </summary>
        public string Code {
            // Stored as given with no format check. AccountingReasonCode is a separate string and
            // is not derived from this one.
            get { return code; }
            set { code = value; }
        }

        /// <summary>
        /// Код организации
        /// </summary>
        private string accountingReasonCode;
        /// <summary>
        /// Код организации
        /// </summary>
        public string AccountingReasonCode {
            get { return accountingReasonCode; }
            set { accountingReasonCode = value; }
        }

        /// <summary>
        /// Руководитель
        /// </summary>
        private string financiallyResponsiblePerson;
        /// <summary>
        /// Руководитель
        /// </summary>
        public string FinanciallyResponsiblePerson {
            get { return financiallyResponsiblePerson; }
            set { financiallyResponsiblePerson = value; }
        }

        /// <summary>
        /// Структурное подразделение
        /// </summary>
        private string recipientCode;
        /// <summary>
        /// Структурное подразделение
        /// </summary>
        public string RecipientCode {
            get { return recipientCode; }
            set { recipientCode = value; }
        }

        /// <summary>
        /// Адрес
        /// </summary>
        private string address;

        /// <summary>
        /// Адрес
        /// </summary>
        public string Address {
            // A free-text address kept apart from FullAddress. Nothing here keeps the two in
            // agreement.
            get { return address; }
            set { address = value; }
        }


        /// <summary>
        /// Полный адрес организации
        /// </summary>
        private CustomerOrganizationDetailsFullAddress fullAddress;

        /// <summary>
        /// Полный адрес организации
        /// </summary>
        public CustomerOrganizationDetailsFullAddress FullAddress {
            // Null until assigned, including after the name-only constructor, so check it before
            // reading its parts.
            get { return fullAddress; }
            set { fullAddress = value; }
        }

        /// <summary>
        /// Кастомное поле юридического лица для юрагентов и пищевиков, содержит коды проекта и тендера
        /// </summary>
        private CustomerPublicOrganizationDetailsInfo publicAuthorityInfo;

        /// <summary>
        /// Кастомное поле юридического лица для юрагентов и пищевиков, содержит коды проекта и тендера
        /// </summary>
        public CustomerPublicOrganizationDetailsInfo PublicAuthorityInfo {
            // Null unless it is set, so check it before reading ProjectCode or TenderCode.
            get { return publicAuthorityInfo; }
            set { publicAuthorityInfo = value; }
        }

        /// <summary>
        /// Protected. Every field starts null.
        /// </summary>
        protected CustomerOrganizationDetailsInfo() {
        }

        /// <summary>
        /// Only the name is set. All other strings and both nested objects stay null.
        /// </summary>
        public CustomerOrganizationDetailsInfo( string name ) {
            this.name = name;
        }
    }
}
