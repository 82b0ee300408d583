namespace IxteMex.Views.Cheques.Reports.DataModels {
    /// <summary>
    /// Свойства шаблона печати.
    /// </summary>
    public sealed class Torg12TemplateProperties {
        /// <summary>
        /// Конструктор.
        /// </summary>
        public Torg12TemplateProperties(string date, string allSum, string operationType, string organisation,
            string organisationBusinessClassificationCode, string organisationEconomicActivityClassificationCode, string structDev,
            string buyer, string buyerBusinessClassificationCode, string sender, string senderBusinessClassificationCode,
            string payer, string payerBusinessClassificationCode, string number, string accountant, string comment, string currencyCombined) {
            // Every field is a string, including Date, AllSum and Number, so all formatting of
            // dates, money and numbers happens before construction and the template prints the
            // text as it is.
            Date = date;
            AllSum = allSum;
            OperationType = operationType;
            Organisation = organisation;
            // The classification code fields are stored as given, with no validation of length or
            // digits.
            OrganisationBusinessClassificationCode = organisationBusinessClassificationCode;
            OrganisationEconomicActivityClassificationCode = organisationEconomicActivityClassificationCode;
            StructDev = structDev;
            Buyer = buyer;
            BuyerBusinessClassificationCode = buyerBusinessClassificationCode;
            Sender = sender;
            SenderBusinessClassificationCode = senderBusinessClassificationCode;
            Payer = payer;
            PayerBusinessClassificationCode = payerBusinessClassificationCode;
            // Number is the invoice number kept as text, so leading zeros and prefixes survive.
            Number = number;
            Accountant = accountant;
            Comment = comment;
            // CurrencyCombined is a single already-combined currency label; the class does not
            // build it from parts.
            CurrencyCombined = currencyCombined;
        }

        /// <summary>
        /// Дата.
        /// </summary>
        public string Date { get; }

        /// <summary>
        /// Сумма товаров.
        /// </summary>
        public string AllSum { get; }

        /// <summary>
        /// Вид операции.
        /// </summary>
        public string OperationType { get; }

        /// <summary>
        /// Организация.
        /// </summary>
        public string Organisation { get; }

        /// <summary> Код классификации хозяйственной деятельности для организации. </summary>
        public string OrganisationBusinessClassificationCode { get; }

        /// <summary> Код вида деятельности для организации. </summary>
        public string OrganisationEconomicActivityClassificationCode { get; }

        /// <summary>
        /// Структурное подразделение.
        /// </summary>
        public string StructDev { get; }

        /// <summary>
        /// Грузополучатель.
        /// </summary>
        public string Buyer { get; }

        /// <summary> Код классификации хозяйственной деятельности для грузополучателя. </summary>
        public string BuyerBusinessClassificationCode { get; }

        /// <summary>
        /// Грузоотправитель.
        /// </summary>
        public string Sender { get; }

        /// <summary> Код классификации хозяйственной деятельности для грузоотправителя. </summary>
        public string SenderBusinessClassificationCode { get; }

        /// <summary>
        /// Плательщик.
        /// </summary>
        public string Payer { get; }

        /// <summary> Код классификации хозяйственной деятельности для плательщика. </summary>
        public string PayerBusinessClassificationCode { get; }

        /// <summary>
        /// Номер накладной.
        /// </summary>
        public string Number { get; }

        /// <summary> Бухгалтер. </summary>
        public string Accountant { get; }

        /// <summary> Комментарий. </summary>
        public string Comment { get; }

        /// <summary> Валюта документа. </summary>
        public string CurrencyCombined { get; }
    }
}
