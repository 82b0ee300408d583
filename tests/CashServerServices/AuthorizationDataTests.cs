using Brarovo.CashServer.Services.Data.BraratroCard51;
using Xunit;

namespace Brarovo.Tests.CashServerServices
{
    public class AuthorizationDataTests
    {
        [Fact]
        public void AValidPhoneWinsOverTheCardAndAnInvalidOneFallsThroughToIt()
        {
            Assert.Equal(SearchScope.Phone, AuthorizationData.TryGetForCredentials("+79001234567", "1234567890").SearchScope);

            var byCard = AuthorizationData.TryGetForCredentials("12", "1234567890");
            Assert.Equal(SearchScope.CardNumber, byCard.SearchScope);
            Assert.Equal("******7890", byCard.GetPrintableCredential());
        }
    }
}
