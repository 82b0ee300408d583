using System.Runtime.Serialization;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data
{
    /// <summary>
    /// Информация о дополнительных параметрах чека, которые необходимо отправить в онлайн-кассу при регистрации,
    /// или в виде данных чека при печати
    /// </summary>
    [DataContract]
    public sealed class ChequeAdditionalInfo
    {
        /// <summary>
        /// Необходимо напечатать чек, несмотря на то, что телефон и e-mail отсутствуют
        /// </summary>
        [DataMember]
        public bool NeedReceipt { get; set; }

        [DataMember]
        public string Phone { get; set; }

        [DataMember]
        public string Email { get; set; }

        /// <summary>
        /// Место расчетов. Адрес и ссылка на сайт, с которого идет продажа. Используется для сайтов и приложений продажи билетов в кино и театры.
        /// </summary>
        [DataMember]
        public string SettlementPlace { get; set; }

        [DataMember]
        public string RetailAddress { get; set; }

        /// <summary>
        /// Признак расчета в сети "Интернет".
        /// В чеках с флагом "Признак расчёта в сети «Интернет»" не печатается :
        //- информация о принявшей череке кассе,
        //- АТОЛ надпись для НДС не облагается,
        //- адрес электронной почты отправителя чека.
        /// </summary>
        [DataMember]
        public bool IsInternetPayment { get; set; }

        /// <summary>
        /// Private parameterless constructor for deserialization of the data contract.
        /// </summary>
        private ChequeAdditionalInfo()
        { }

        /// <param name="needReceipt">Необходимо напечатать чек, несмотря на то, что телефон и e-mail отсутствуют</param>
        /// <param name="retailAddress">Адрес точки продаж. Передается в одном из полей чека, печатаемых перед отправкой онлайн</param>
        /// <param name="settlementPlace">Место расчетов. Передается командой Settlement place</param>
        /// <param name="isInternetPayment">Признак расчета в сети "Интернет"</param>
        public ChequeAdditionalInfo(bool needReceipt, string phone, string email, string retailAddress, string settlementPlace = null, bool isInternetPayment = false)
        {
            NeedReceipt = needReceipt;
            // Only a phone with visible characters is cleaned; null, empty or blank values are
            // stored as given.
            if (!string.IsNullOrWhiteSpace(phone))
                phone = phone.RemoveExtraCharsFromPhoneString();
            Phone = phone;
            Email = email;
            SettlementPlace = settlementPlace;
            RetailAddress = retailAddress;
            IsInternetPayment = isInternetPayment;
        }

        /// <summary>
        /// True when neither e-mail nor phone is set, so there is nowhere to send the receipt
        /// electronically; NeedReceipt is not taken into account.
        /// </summary>
        public bool NoSend
        {
            get { return Email.IsNullOrEmpty() && Phone.IsNullOrEmpty(); }
        }
    }
}
