using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using IxteMex.Common.Ui.Core.Collections;
using Xunit;

namespace Brarovo.Tests.CommonUi
{
    public class ReadOnlyFilterCollectionTests
    {
        [Fact]
        public void ItemAddedToTheSourceTakesItsSourceOrderInTheViewOnlyWhenItPasses()
        {
            Box one = new Box(1), two = new Box(2), three = new Box(3), five = new Box(5), four = new Box(4);
            var source = new ObservableCollection<Box> { one, two, three };
            var view = ReadOnlyFilterCollection<Box>.Create(source, b => b.Value % 2 == 1);
            NotifyCollectionChangedEventArgs added = null;
            view.CollectionChanged += (s, e) => added = e;

            source.Insert(1, five);
            source.Add(four);

            Assert.Equal(new[] { one, five, three }, view);
            Assert.Equal(NotifyCollectionChangedAction.Add, added.Action);
            Assert.Equal(1, added.NewStartingIndex);
        }

        [Fact]
        public void ItemMovedLaterPastOnlyFilteredOutItemsKeepsItsViewOrder()
        {
            Box one = new Box(1), three = new Box(3), two = new Box(2), five = new Box(5);
            var source = new ObservableCollection<Box> { one, three, two, five };
            var view = ReadOnlyFilterCollection<Box>.Create(source, b => b.Value % 2 == 1);
            view.CollectionChanged += (s, e) => { };

            source.Move(1, 2);

            Assert.Equal(new[] { one, three, five }, view);
        }

        [Fact]
        public void SourceHoldingAnItemTwiceIsRejected()
        {
            var box = new Box(1);
            var source = new ObservableCollection<Box> { box, box };

            Assert.Throws<NotSupportedException>(() => ReadOnlyFilterCollection<Box>.Create(source, b => true));
        }

        private sealed class Box
        {
            public Box(int value) { Value = value; }

            public int Value { get; }
        }
    }
}
