/*
 * Groups a list of order sales data and a list of pay-in/out events under one CloseSessionEvent.
 * Both lists are created with the object and exposed without setters, so callers add to them in
 * place. Only the session event can be replaced, and the protected constructor leaves it null.
 */
using System.Collections.Generic;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CafeSessionSalesData")]
    public class CafeSessionSalesData
    {
        /// <summary>
        /// Readonly and initialized here, so Orders never returns null, even after the protected
        /// constructor runs.
        /// </summary>
        [NotNullField]
        [HasDefaultValue]
        private readonly List<OrderSalesData> orders = new List<OrderSalesData>();

        private CloseSessionEvent sessionEvent;

        [NotNullField]
        [HasDefaultValue]
        private readonly List<PayInOutEvent> payInOutEvents = new List<PayInOutEvent>();

        protected CafeSessionSalesData()
        {
        }

        public CafeSessionSalesData(CloseSessionEvent sessionEvent)
        {
            this.sessionEvent = sessionEvent;
        }

        public CloseSessionEvent SessionEvent {
            get { return sessionEvent; }
            set { sessionEvent = value; }
        }

        public List<OrderSalesData> Orders => orders;

        public List<PayInOutEvent> PayInOutEvents {
            get { return payInOutEvents; }
        }
    }
}
