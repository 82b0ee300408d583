using Brarovo.CashServer.Data.XmlSerialization;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    /// <summary>
    /// Named accounts used for cash postings; the setters are private, so values are only filled in
    /// by deserialization.
    /// </summary>
    public sealed class ChartOfAccounts : IChartOfAccounts
    {
        /// <summary>
        /// DefaultType tells the deserializer to build an Account for each IAccount property when
        /// the data names no type.
        /// </summary>
        [DefaultType(typeof(Account))]
        public IAccount CashRegistersAccount { get; private set; }

        [DefaultType(typeof(Account))]
        public IAccount CashInTheWay { get; private set; }

        [DefaultType(typeof(Account))]
        public IAccount MoneyGivenOnAccount { get; private set; }

        [DefaultType(typeof(Account))]
        public IAccount CashTakenOnAccount { get; private set; }

        [DefaultType(typeof(Account))]
        public IAccount PrepayAccount { get; private set; }

        [DefaultType(typeof(Account))]
        public IAccount EmployeeCurrentLiabilities { get; private set; }

        [DefaultType(typeof(Account))]
        public IAccount SuppliersAccount { get; private set; }

        [DefaultType(typeof(Account))]
        public IAccount SuppliersAdvancePaymentAccount { get; private set; }

        [DefaultType(typeof(Account))]
        public IAccount RevenueIncoming { get; private set; }

        [DefaultType(typeof(Account))]
        public IAccount SalaryExpense { get; private set; }

        [DefaultType(typeof(Account))]
        public IAccount EmployeesFreeFood { get; private set; }

        [DefaultType(typeof(Account))]
        public IAccount ClientDeposits { get; private set; }

        [DefaultType(typeof(Account))]
        public IAccount RevenuesWithoutDiscountsAccount { get; private set; }

        [DefaultType(typeof(Account))]
        public IAccount DiscountsAccount { get; private set; }
    }
}
