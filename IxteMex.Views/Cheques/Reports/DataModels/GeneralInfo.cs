/*
 * Immutable general block of a report: payment items, leader name, number, fiscal cheque and
 * register numbers, document info, issue date, order close dates and actual address. Every member
 * is a string, including IssueDate and OrderCloseDates, so dates arrive already formatted and
 * nothing here parses them.
 */
namespace IxteMex.Views.Cheques.Reports.DataModels
{
    public sealed class GeneralInfo
    {
        /// <summary>
        /// All parameters are positional strings of the same type, so arguments must follow this
        /// order exactly.
        /// </summary>
        public GeneralInfo(string paymentItems
            , string leaderName
            , string number
            , string fiscalChequeNumber
            , string fiscalRegisterNumber
            , string documentInfo
            , string issueDate
            , string orderCloseDates
            , string actualAddress)
        {
            PaymentItems = paymentItems;
            LeaderName = leaderName;
            Number = number;
            FiscalChequeNumber = fiscalChequeNumber;
            FiscalRegisterNumber = fiscalRegisterNumber;
            DocumentInfo = documentInfo;
            IssueDate = issueDate;
            OrderCloseDates = orderCloseDates;
            ActualAddress = actualAddress;
        }
        public string PaymentItems { get; }
        public string LeaderName { get; }
        public string Number { get; }
        public string FiscalChequeNumber { get; }
        public string FiscalRegisterNumber { get; }
        public string DocumentInfo { get; }
        public string IssueDate { get; }
        public string OrderCloseDates { get; }
        public string ActualAddress { get; }
    }
}
