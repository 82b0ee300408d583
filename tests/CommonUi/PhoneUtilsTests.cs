using System;
using IxteMex.Common.Utils;
using Xunit;

namespace Brarovo.Tests.CommonUi
{
    public class PhoneUtilsTests
    {
        [Fact]
        public void IdentityFormIsPlusCountryCodeAndDigitsAndRejectsAnyOtherCharacter()
        {
            Assert.Equal("+79001234567", PhoneUtils.FormatPhoneNumberForIdentity("7", "9001234567"));
            Assert.Throws<ArgumentOutOfRangeException>(() => PhoneUtils.FormatPhoneNumberForIdentity("7", "900-123-45-67"));
            Assert.Throws<ArgumentNullException>(() => PhoneUtils.FormatPhoneNumberForIdentity("7", null));
        }
    }
}
