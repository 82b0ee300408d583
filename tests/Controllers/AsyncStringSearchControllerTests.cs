using System;
using System.Collections;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Brarovo.Framework.Common.Search;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.Search;
using IxteMex.Controllers.Interfaces;
using Xunit;

namespace Brarovo.Tests.Controllers
{
    public class AsyncStringSearchControllerTests
    {
        // A parallel search splits the list into contiguous chunks and keeps their order: an empty
        // query answers the list's first items, as the sequential search does.
        [Fact]
        public void AParallelSearchKeepsTheListOrder()
        {
            var items = Enumerable.Range(0, 30).Select(i => i.ToString()).ToList();
            var controller = typeof(IOrderOperationsController).Assembly.GetType("IxteMex.Controllers.AsyncStringSearchController`2");
            var searcherType = controller.GetNestedType("ParallelAsyncSearcher", System.Reflection.BindingFlags.NonPublic)
                .MakeGenericType(typeof(string), typeof(StringSearchModel<string>));
            var searcher = Activator.CreateInstance(searcherType, new SearchAlgorithm<string>().AddProperty(s => s), items, 5, 3);

            var task = (Task)searcherType.GetMethod("Search").Invoke(searcher, new object[] { "", CancellationToken.None });
            var found = ((IEnumerable)task.GetType().GetProperty("Result").GetValue(task)).Cast<SearchMatches<string>>();

            Assert.Equal(new[] { "0", "1", "2", "3", "4" }, found.Select(m => m.Object));
        }
    }
}
