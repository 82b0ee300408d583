using System.Xml.Serialization;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    /// <summary>
    /// Дополнительная информация о чеке
    /// </summary>
    [DataClass("ChequeAdditionalInfoDto")]
    public class ChequeAdditionalInfoDto
    {
        /// <summary>
        /// Parameterless constructor for the data framework to build an instance before filling its
        /// fields. Code should use the five-argument form.
        /// </summary>
        protected ChequeAdditionalInfoDto() {
        }
        
        /// <summary>
        /// All five values are stored as given, with no null or format checks. Phone, email and the
        /// two addresses may each be null.
        /// </summary>
        public ChequeAdditionalInfoDto(bool needReceipt, string phone, string email, string settlementPlace, string retailAddress) {
            this.needReceipt = needReceipt;
            this.phone = phone;
            this.email = email;
            this.settlementPlace = settlementPlace;
            this.retailAddress = retailAddress;
        }
        
        private bool needReceipt;
        
        /// <summary>
        /// Необходимо ли печатать чек
        /// </summary>
        public bool NeedReceipt {
            get {
                return needReceipt;
            }
            set {
                needReceipt = value;
            }
        }
        
        private string phone;
        
        /// <summary>
        /// Телефон покупателя
        /// Для отправки чека покупателю
        /// </summary>
        public string Phone {
            get {
                return phone;
            }
            set {
                phone = value;
            }
        }
        
        private string email;
        
        /// <summary>
        /// Эл. почта покупателя
        /// Для отправки чека покупателю
        /// </summary>
        public string Email {
            get {
                return email;
            }
            set {
                email = value;
            }
        }
        
        private string settlementPlace;
        
        /// <summary>
        /// Адрес для служебной информации в кассовом чеке. (ФФД 1.05) (Тег 1187)
        /// Для печати на чеке.
        /// </summary>
        public string SettlementPlace {
            get {
                return settlementPlace;
            }
            set {
                settlementPlace = value;
            }
        }
        
        private string retailAddress;
        
        /// <summary>
        /// Адрес применения контрольно-кассовой техники. (ФФД 1.05) (Тег 1009)
        /// Для печати на чеке.
        /// </summary>
        public string RetailAddress {
            get {
                return retailAddress;
            }
            set {
                retailAddress = value;
            }
        }
    }
}
