/*
 * Holds the close date, book cash and close parameters of a session in readonly fields that only
 * the constructor sets. It converts them to the Brarovo.Data form, passing the date and cash as
 * nullable values.
 */
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;

namespace Brarovo.CashServer.Data
{
    public sealed class SessionCloseInfo : ISessionCloseInfo, IRmsCompatible<Brarovo.Data.SessionCloseInfo>
    {
        public ISessionCloseParameters CloseParameters => sessionCloseParameters;
        readonly ISessionCloseParameters sessionCloseParameters;

        public decimal BookCash => bookCash;
        readonly decimal bookCash;

        public System.DateTime CloseDate => closeDate;
        readonly System.DateTime closeDate;

        /// <summary>
        /// The parameterless constructor leaves the date at DateTime.MinValue, the cash at zero and
        /// the parameters null.
        /// </summary>
        public SessionCloseInfo() { }

        public SessionCloseInfo(System.DateTime closeDate, decimal bookCash, ISessionCloseParameters closeParameters)
        {
            this.closeDate = closeDate;
            this.bookCash = bookCash;
            sessionCloseParameters = closeParameters;
        }

        public Brarovo.Data.SessionCloseInfo ConvertTo()
        {
            var convertedBookCash = (decimal?)BookCash;
            var convertedCloseDate = (System.DateTime?)CloseDate;
            // The nullable casts always carry a value, so the result never gets null cash or date.
            // Null close parameters become a null argument and are not converted.
            return new Brarovo.Data.SessionCloseInfo(CloseParameters?.ConvertTo(), convertedBookCash, convertedCloseDate);
        }
    }
}
