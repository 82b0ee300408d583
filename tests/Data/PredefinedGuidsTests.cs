using System.Linq;
using Brarovo.Data;
using Xunit;

namespace Brarovo.Tests.Data
{
    /// <summary>
    /// Each predefined entry names its own entity: no two entries of one data class share an Id.
    /// </summary>
    public class PredefinedGuidsTests
    {
        [Fact]
        public void IdsAreDistinctWithinEachDataClass()
        {
            var shared = PredefinedGuids.VALUES
                .GroupBy(g => new { g.DataClassName, g.Id })
                .Where(group => group.Count() > 1)
                .Select(group => string.Join(",", group.Select(g => g.ToString())));

            Assert.Empty(shared);
        }
    }
}
