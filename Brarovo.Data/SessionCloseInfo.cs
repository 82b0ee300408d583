/*
 * Carries the data for closing a session: the close parameters, a nullable book cash amount, a
 * date and a list of counteragent transactions. The public constructor fills the first three; the
 * list starts empty and is filled only by callers adding to it.
 */
using System;
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("SessionCloseInfo")]
    public class SessionCloseInfo
    {
        private SessionCloseParameters closeParameters;
        public SessionCloseParameters CloseParameters
        {
            get { return closeParameters; }
            set { closeParameters = value; }
        }

        private decimal? bookCash;
        public decimal? BookCash
        {
            get { return bookCash; }
            set { bookCash = value; }
        }

        /// <summary>
        /// The list field is readonly and exposed through a getter only, so it is never replaced;
        /// both constructors leave it empty.
        /// </summary>
        [HasDefaultValue, NotNullField]
        private readonly List<CounteragentTransaction> penaltyOrBonuses = new List<CounteragentTransaction>();
        public List<CounteragentTransaction> PenaltyOrBonuses
        {
            get { return penaltyOrBonuses; }
        }

        private DateTime? date;
        public DateTime? Date
        {
            get { return date; }
            set { date = value; }
        }

        /// <summary>
        /// Constructor to be used by RPC code ONLY!
        /// </summary>
        protected SessionCloseInfo() { }

        public SessionCloseInfo(SessionCloseParameters closeParameters, decimal? bookCash, DateTime? date)
        {
            this.closeParameters = closeParameters;
            this.bookCash = bookCash;
            this.date = date;
        }
    }
}
