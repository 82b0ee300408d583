using System;
using System.Reflection;
using Brarovo.CashServer.Services.Data;
using NSubstitute;
using Xunit;

namespace Brarovo.Tests.CashServer
{
    /// <summary>
    /// Closing a shift whose cash stays in the drawer (nothing taken, the whole book cash left as
    /// the rest) records no cash difference.
    /// </summary>
    public class CloseSessionEventHelperTests
    {
        [Fact]
        public void CashLeftInTheDrawerGivesNoDifference()
        {
            var parameters = Substitute.For<ISessionCloseParameters>();
            parameters.CashTaking.Returns(0m);
            parameters.CashRest.Returns(1200m);
            var closeInfo = Substitute.For<ISessionCloseInfo>();
            closeInfo.BookCash.Returns(1200m);
            closeInfo.CloseParameters.Returns(parameters);
            var closeSessionEvent = Substitute.For<ICloseSessionEvent>();

            var helper = typeof(Brarovo.CashServer.Data.CafeSession).Assembly
                .GetType("Brarovo.CashServer.Data.Helpers.CloseSessionEventHelper", true);
            helper.GetMethod("UpdateFieldsOnSessionClose", BindingFlags.Static | BindingFlags.Public)
                .Invoke(null, new object[] { closeSessionEvent, closeInfo });

            Assert.Equal(0m, closeSessionEvent.CashDiff);
        }
    }
}
