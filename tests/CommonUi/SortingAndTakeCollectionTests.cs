using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Brarovo.Framework.Common;
using IxteMex.Common.Ui.Core.Collections;
using NSubstitute;
using Unity;
using Xunit;

namespace Brarovo.Tests.CommonUi
{
    public class SortingAndTakeCollectionTests
    {
        static SortingAndTakeCollectionTests()
        {
            // Every change of an ObservableCollectionEx asks the main-thread dispatcher first.
            var container = UnityHelper.GetFactoryContainer();
            if (!container.IsRegistered(typeof(IMainThreadDispatcher)))
                container.RegisterInstance(Substitute.For<IMainThreadDispatcher>());
        }

        [Fact]
        public void SortedViewPutsAddedAndReplacingItemsInComparerOrder()
        {
            var source = new ObservableCollection<int> { 5, 1, 3 };
            using (var sorted = ReadOnlySortingObservableCollection<int>.Create(source, Comparer<int>.Default))
            {
                var events = new List<NotifyCollectionChangedEventArgs>();
                sorted.CollectionChanged += (s, e) => events.Add(e);

                source.Add(2);
                source[0] = 4;

                Assert.Equal(new[] { 1, 2, 3, 4 }, sorted);
                Assert.Equal(NotifyCollectionChangedAction.Add, events[0].Action);
                Assert.Equal(1, events[0].NewStartingIndex);
            }
        }

        [Fact]
        public void TakeViewForwardsChangesWithinItsLimitAndResetsOnceTheSourceGrowsPastIt()
        {
            var source = new ObservableCollection<string> { "a" };
            var firstTwo = ReadOnlyTakeObservableCollection<string>.Create(source, 2);
            var actions = new List<NotifyCollectionChangedAction>();
            firstTwo.CollectionChanged += (s, e) => actions.Add(e.Action);

            source.Add("b");
            source.Add("c");

            Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Reset }, actions.ToArray());
            Assert.Equal(new[] { "a", "b" }, firstTwo);
            Assert.Equal(-1, firstTwo.IndexOf("c"));
        }
    }
}
