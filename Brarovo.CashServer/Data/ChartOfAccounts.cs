/*
 * Holds the cash server's references to the standard accounts of the chart, such as the cash
 * register, supplier, revenue, salary and discount accounts. Every setter is private, so
 * ConvertFrom is the only path that sets them. ConvertFrom resolves each office-server account to
 * the cash-server Account entity through the deserialization context. The class converts in one
 * direction only; it has no ConvertTo.
 */
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Data.XmlSerialization;
using Brarovo.CashServer.Services.Data;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;

namespace Brarovo.CashServer.Data
{
    public sealed class ChartOfAccounts : IChartOfAccounts
    {
        /// <summary>
        /// DefaultType names Account as the concrete type behind each IAccount property, the same
        /// type ConvertFrom resolves.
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

        /// <summary>
        /// Takes the named accounts from the office server's chart of accounts; an account it does
        /// not name reads as null.
        /// </summary>
        public void ConvertFrom(Brarovo.Data.ChartOfAccounts source, IDeserializationContext cache)
        {
            // Each line is independent, so their order does not matter. Adding an account means
            // adding both a property and a matching line here; otherwise the new property is never
            // assigned and stays null.
            CashRegistersAccount = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.CashRegistersAccount);
            CashInTheWay = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.CashInTheWay);
            MoneyGivenOnAccount = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.MoneyGivenOnAccount);
            CashTakenOnAccount = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.CashTakenOnAccount);
            PrepayAccount = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.PrepayAccount);
            EmployeeCurrentLiabilities = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.EmployeeCurrentLiabilities);
            SuppliersAccount = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.SuppliersAccount);
            SuppliersAdvancePaymentAccount = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.SuppliersAdvancePaymentAccount);
            RevenueIncoming = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.RevenueIncoming);
            SalaryExpense = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.SalaryExpense);
            EmployeesFreeFood = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.EmployeesFreeFood);
            ClientDeposits = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.ClientDeposits);
            RevenuesWithoutDiscountsAccount = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.RevenuesWithoutDiscountsAccount);
            DiscountsAccount = cache.GetServerEntityForIfNotNull<Account, Brarovo.Data.Account>(source.DiscountsAccount);
        }
    }
}
