using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using IxteMex.Controllers.Interfaces;
using Xunit;

namespace Brarovo.Tests.Controllers
{
    public class UserPersonalPageServerDataAccessorTests
    {
        // The personal page asks for one period a month: a start in mid-month is followed by the
        // first days of the months before it, so no month is asked for twice or skipped.
        [Fact]
        public void PeriodsBeforeAMidMonthStartBeginOnEarlierMonths()
        {
            var accessor = typeof(IOrderOperationsController).Assembly.GetType("IxteMex.Controllers.UserPersonalPageServerDataAccessor");
            var getStarts = accessor.GetMethod("GetStarts", BindingFlags.NonPublic | BindingFlags.Static);

            var starts = ((IEnumerable<DateTime>)getStarts.Invoke(null, new object[] { new DateTime(2024, 3, 15), 3 })).ToList();

            Assert.Equal(new[] { new DateTime(2024, 3, 15), new DateTime(2024, 2, 1), new DateTime(2024, 1, 1) }, starts);
        }
    }
}
