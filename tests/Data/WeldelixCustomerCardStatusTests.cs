using System;
using Brarovo.Common.Weldelix;
using Xunit;

namespace Brarovo.Tests.Data
{
    /// <summary>
    /// Only an active or an authorized card counts as active; every other status, including a value
    /// the service adds later, does not.
    /// </summary>
    public class WeldelixCustomerCardStatusTests
    {
        [Fact]
        public void OnlyActiveAndAuthorizedCardsAreActive()
        {
            foreach (WeldelixCustomerCardStatus status in Enum.GetValues(typeof(WeldelixCustomerCardStatus)))
            {
                bool expected = status == WeldelixCustomerCardStatus.Active || status == WeldelixCustomerCardStatus.Authorized;
                Assert.Equal(expected, status.IsActive());
            }
            Assert.False(((WeldelixCustomerCardStatus)99).IsActive());
            Assert.True(new WeldelixCustomerCardInfo(0, WeldelixCustomerCardStatus.Authorized).CardStatus.IsActive());
        }
    }
}
