using System;
using System.Collections.Specialized;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.DependencyInjection;
using Brarovo.Framework.Data;
using IxteMex.Common.Ui.Core.Collections;
using Xunit;

namespace Brarovo.Tests.CommonUi
{
    public class ObservableCollectionExTests
    {
        static ObservableCollectionExTests()
        {
            DiHelper.Container.RegisterType(typeof(IMainThreadDispatcher), typeof(SameThreadDispatcher));
        }

        [Fact]
        public void AddRangeRaisesOneResetForTheWholeRange()
        {
            var collection = new ObservableCollectionEx<int>();
            var actions = new System.Collections.Generic.List<NotifyCollectionChangedAction>();
            collection.CollectionChanged += (s, e) => actions.Add(e.Action);

            collection.AddRange(new[] { 1, 2, 3 });

            Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(actions));
            Assert.Equal(new[] { 1, 2, 3 }, collection);
        }

        [Fact]
        public void IdSetRejectsASecondItemWithTheSameIdAndKeepsTheFirst()
        {
            var set = new IdObservableSet<int, Item>();
            var first = set.Add(new Item(7));

            Assert.Throws<ArgumentException>(() => set.Add(new Item(7)));
            Assert.Single(set);
            Assert.Same(first, set.GetById(7));
        }

        [Fact]
        public void IdSetItemReplacedByIndexIsFoundByItsNewId()
        {
            var set = new IdObservableSet<int, Item>();
            set.Add(new Item(7));
            var replacement = new Item(8);

            ((System.Collections.Generic.IList<Item>)set)[0] = replacement;

            Assert.Same(replacement, set.GetById(8));
            Assert.False(set.ContainsId(7));
        }

        [Fact]
        public void ReadOnlyViewCopiesItsItemsIntoAnObjectArray()
        {
            var collection = new ObservableCollectionEx<int>();
            collection.AddRange(new[] { 1, 2 });
            var array = new object[2];

            ((System.Collections.ICollection)collection.ReadOnlyView).CopyTo(array, 0);

            Assert.Equal(new object[] { 1, 2 }, array);
        }

        private sealed class Item : IWithId<int>
        {
            public Item(int id) { Id = id; }

            public int Id { get; }
        }

        /// <summary>Test dispatcher: the test thread is the main thread.</summary>
        private sealed class SameThreadDispatcher : IMainThreadDispatcher
        {
            public IScheduler MainThreadScheduler => ImmediateScheduler.Instance;
            public void CaptureMainThreadContext() { }
            public bool CheckAccess() => true;
            public void VerifyAccess() { }
            public void ExecuteAsync(Action action) => action();
            public void Execute(Action action) => action();
            public TResult Execute<TResult>(Func<TResult> func) => func();
            public TResult ExecuteWithMessagePumping<TResult>(Func<TResult> func) => func();
            public void ExecuteWithMessagePumping(Action action) => action();
            public void ExecuteWithMessagePumping(Task task) => task.Wait();
            public Task<TResult> ExecuteWithMessagePumping<TResult>(Task<TResult> task) => task;
            public void RethrowExceptionToMainThread(Task task) { }
        }
    }
}
