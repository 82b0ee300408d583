using Brarovo.CashServer.Services.Licensing;
using Xunit;

namespace Brarovo.Tests.Licensing
{
    /// <summary>
    /// The localized text of a refused licence slot is chosen by the reason of the refusal.
    /// </summary>
    public class InsufficientLicenseExceptionTests
    {
        [Theory]
        [InlineData(RejectReason.Unlicensed, "Unlicensed module ID")]
        [InlineData(RejectReason.Expired, "Expired module ID")]
        [InlineData(RejectReason.Exceeded, "Exceeded module ID")]
        public void RejectMessageFollowsTheReason(RejectReason reason, string message)
        {
            var exception = new InsufficientLicenseException(1200, reason);

            Assert.Equal(message, exception.RejectMessage);
            Assert.Equal($"Couldn't acquire slot for module 1200: {reason}.", exception.Message);
        }
    }
}
