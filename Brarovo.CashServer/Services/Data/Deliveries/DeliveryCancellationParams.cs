/*
 * Immutable record of why, when and with what remark a delivery was cancelled. Only the cause is
 * required; the comment may be null and the time is stored exactly as given.
 */
using System;

namespace Brarovo.CashServer.Services.Data.Deliveries
{
    public sealed class DeliveryCancellationParams
    {
        private readonly IDeliveryCancelCause cause;
        private readonly string comment;
        private readonly DateTime time;

        /// <summary>
        /// A null cause throws ArgumentNullException, while comment and time are accepted without
        /// any check.
        /// </summary>
        public DeliveryCancellationParams(IDeliveryCancelCause cause, string comment, DateTime time)
        {
            if (cause == null)
            {
                throw new ArgumentNullException("cause");
            }
            this.cause = cause;
            this.comment = comment;
            this.time = time;
        }

        public IDeliveryCancelCause Cause
        {
            get { return cause; }
        }

        public string Comment
        {
            get { return comment; }
        }

        public DateTime Time
        {
            get { return time; }
        }
    }
}
