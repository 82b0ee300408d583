using System;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Data
{
    public class AccountTypeTests
    {
        [Fact]
        public void EveryStoredAccountTypeReadsBackAsTheSameTypeAndUnknownOnesAreRefused()
        {
            foreach (AccountType type in AccountType.VALUES)
            {
                Assert.Same(type, AccountType.Parse(type._Value));
            }
            Assert.Throws<ArgumentException>(() => AccountType.Parse("NO_SUCH_TYPE"));
        }

        [Fact]
        public void AccountTypesFallIntoTheirBalanceSheetGroupWithTheirCounteragentKind()
        {
            Assert.Same(AccountTypeGroup.LIABILITIES, AccountType.ACCOUNTS_PAYABLE.Group);
            Assert.Same(CounteragentType.SUPPLIER, AccountType.ACCOUNTS_PAYABLE.CounteragentType);
            Assert.Same(AccountTypeGroup.ASSETS, AccountType.DEBTS_OF_EMPLOYEES.Group);
            Assert.Same(CounteragentType.EMPLOYEE, AccountType.DEBTS_OF_EMPLOYEES.CounteragentType);
            Assert.True(AccountType.INVENTORY_ASSETS.SystemType);
            Assert.False(AccountType.CASH.SystemType);
        }
    }
}
