using System.Collections.Generic;
using Brarovo.Common.Services.DeliveryServices.Restrictions;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Delivery
{
    /// <summary>
    /// A zone binding covers a house of its street as its range of houses says (the address check
    /// of the cash server's delivery restrictions).
    /// </summary>
    public class HousesRangeTests
    {
        private static bool Includes(IHousesRange range, string house)
        {
            return CommonDeliveryRestrictionService.HousesRangeIncludes(range.Type, range.SpecificNumbers, range.IsUnlimitedRange, range.StartingNumber, range.MaxNumber, house);
        }

        [Fact]
        public void AnEvenRangeTakesTheHousesLeadingNumberWithinItsBounds()
        {
            var range = new HousesRange(HousesRangeType.EVEN, 2, 40, false);
            Assert.True(Includes(range, "12A"));
            Assert.False(Includes(range, "13"));
            Assert.False(Includes(range, "42"));
            Assert.True(Includes(new HousesRange(HousesRangeType.EVEN, 2, 40, true), "42"));
        }

        [Fact]
        public void SpecificNumbersListTheHousesAsWritten()
        {
            var range = new HousesRange(HousesRangeType.SPECIFIC_NUMBERS, 0, 0, false) { SpecificNumbers = new List<string> { "1", "3A" } };
            Assert.True(Includes(range, " 3a"));
            Assert.False(Includes(range, "3"));
        }
    }
}
