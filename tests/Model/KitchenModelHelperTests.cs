using System.Collections.Generic;
using IxteMex.Model.Kitchen.Helpers;
using Xunit;

namespace Brarovo.Tests.Model
{
    public class KitchenModelHelperTests
    {
        [Fact]
        public void FastCodesWithALeadingZeroComeFirstShorterCodesBeforeLongerAndBlanksLast()
        {
            var codes = new List<string> { null, "100", "", "15", "2", "05" };

            codes.Sort(KitchenModelHelper.FastCodeComparer);

            Assert.Equal(new[] { "05", "2", "15", "100", "", null }, codes);
        }
    }
}
