/*
 * Plain data holder for one cafe session: its id, number, operation day, open and close dates,
 * cash number and manager. Each field is read and written through a matching property, with no
 * validation and no derived values.
 */
using System;
using Brarovo.Framework.Data;

namespace Brarovo.Data
{
    [DataClass("CafeSessionInfo")]
    public class CafeSessionInfo
    {
        private Guid? sessionId;
        private int number;
        private DateTime? operationDay;
        private DateTime? openDate;
        private DateTime? closeDate;
        private int cashNumber;
        private User manager;

        /// <summary>
        /// Leaves the nullable fields and the manager null, and both ints at 0.
        /// </summary>
        public CafeSessionInfo()
        {
        }

        /// <summary>
        /// Stores each argument as given; nothing ties closeDate to openDate or rejects a null
        /// manager.
        /// </summary>
        public CafeSessionInfo(Guid? sessionId, int number, DateTime? operationDay, DateTime? openDate, DateTime? closeDate, int cashNumber, User manager)
        {
            this.sessionId = sessionId;
            this.number = number;
            this.operationDay = operationDay;
            this.openDate = openDate;
            this.closeDate = closeDate;
            this.cashNumber = cashNumber;
            this.manager = manager;
        }

        public Guid? SessionId
        {
            get { return sessionId; }
            set { sessionId = value; }
        }

        public int Number
        {
            get { return number; }
            set { number = value; }
        }

        public DateTime? OperationDay
        {
            get { return operationDay; }
            set { operationDay = value; }
        }

        public DateTime? OpenDate
        {
            get { return openDate; }
            set { openDate = value; }
        }

        public DateTime? CloseDate
        {
            get { return closeDate; }
            set { closeDate = value; }
        }

        public int CashNumber
        {
            get { return cashNumber; }
            set { cashNumber = value; }
        }

        /// <summary>
        /// Holds the User reference passed in, not a copy.
        /// </summary>
        public User Manager
        {
            get { return manager; }
            set { manager = value; }
        }
    }
}
