using System;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Xunit;
using ServerChartOfAccounts = Brarovo.CashServer.Data.ChartOfAccounts;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// The cash server's chart of accounts takes each named account from the office server's, as
    /// the server entity of the same id; an account the source does not name stays null.
    /// </summary>
    public class ChartOfAccountsConversionTests
    {
        [Fact]
        public void NamedAccountsResolveByIdAndUnnamedOnesStayNull()
        {
            var cashInTheWayId = Guid.NewGuid();
            var discountsId = Guid.NewGuid();
#pragma warning disable 618
            var source = new Brarovo.Data.ChartOfAccounts
            {
                CashInTheWay = new Brarovo.Data.Account { Id = cashInTheWayId },
                DiscountsAccount = new Brarovo.Data.Account { Id = discountsId },
            };
#pragma warning restore 618

            var chart = new ServerChartOfAccounts();
            chart.ConvertFrom(source, new DeserializationContext());

            Assert.Equal(cashInTheWayId, chart.CashInTheWay.Id);
            Assert.Equal(discountsId, chart.DiscountsAccount.Id);
            Assert.Null(chart.PrepayAccount);
            Assert.Null(chart.CashRegistersAccount);
        }
    }
}
