using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reflection;
using System.Windows;

namespace Brarovo.Framework.Common.ObjectPaths
{
    /// <summary>
    /// Paths from a root object to the data a value depends on: dependency properties, CLR
    /// members and the items of collections on the way. A path tracks every object it passes for
    /// a root and reports any change of what it leads to.
    /// </summary>
    public static class ObjectPath
    {
        /// <summary>
        /// A path along a member chain such as <c>m =&gt; m.Order.Table</c>; a static first member
        /// (<c>_ =&gt; ModelFactory.CafeSetup</c>) starts the path regardless of the root.
        /// </summary>
        public static LinearPath Create<T>(Expression<Func<T, object>> members)
        {
            return new LinearPath(ParseSteps(members));
        }

        public static LinearPath CreatePath(DependencyProperty property)
        {
            return new LinearPath(new Step[] { new DependencyPropertyStep(property) });
        }

        public static Path Merge(params Path[] paths)
        {
            return Merge((IEnumerable<Path>)paths);
        }

        public static Path Merge(IEnumerable<Path> paths)
        {
            return new MergedPath(paths);
        }

        public static Path Merge(params DependencyProperty[] properties)
        {
            return Merge(properties.Select(CreatePath));
        }

        /// <summary>
        /// Emits the object each time the data the path leads to changes; nothing on subscribe.
        /// </summary>
        public static IObservable<T> CreateObservableFor<T>(Path path, T obj)
        {
            return path.CreateObservableFor(obj);
        }

        public abstract class Path
        {
            private readonly Dictionary<DependencyObject, Registration> registrations = new Dictionary<DependencyObject, Registration>();

            /// <summary>
            /// Raised with the tracked root whose data changed.
            /// </summary>
            public event PathDataChangedHandler PathDataChanged;

            /// <summary>
            /// Calls are counted per object: tracking stops at the matching number of
            /// <see cref="StopTrackingChanges"/> calls.
            /// </summary>
            public void StartTrackingChanges(DependencyObject dependencyObject)
            {
                if (registrations.TryGetValue(dependencyObject, out var registration))
                {
                    registration.Count++;
                    return;
                }

                registrations.Add(dependencyObject, new Registration(Track(dependencyObject, () => PathDataChanged?.Invoke(this, dependencyObject))));
            }

            public void StopTrackingChanges(DependencyObject dependencyObject)
            {
                if (!registrations.TryGetValue(dependencyObject, out var registration) || --registration.Count > 0)
                {
                    return;
                }

                registrations.Remove(dependencyObject);
                registration.Subscription.Dispose();
            }

            public IObservable<T> CreateObservableFor<T>(T obj)
            {
                return Observable.Create<T>(observer => Track(obj, () => observer.OnNext(obj)));
            }

            /// <summary>
            /// Watches everything the path passes from the root and calls back on any change.
            /// </summary>
            internal abstract IDisposable Track(object root, Action changed);

            /// <summary>
            /// A dependency property alone is the path to that property.
            /// </summary>
            public static implicit operator Path(DependencyProperty property)
            {
                return CreatePath(property);
            }

            private sealed class Registration
            {
                public Registration(IDisposable subscription)
                {
                    Subscription = subscription;
                    Count = 1;
                }

                public IDisposable Subscription { get; }

                public int Count { get; set; }
            }
        }

        public sealed class LinearPath : Path
        {
            private readonly Step[] steps;

            internal LinearPath(IEnumerable<Step> steps)
            {
                this.steps = steps.ToArray();
            }

            public LinearPath Combine(DependencyProperty property)
            {
                return new LinearPath(steps.Concat(new Step[] { new DependencyPropertyStep(property) }));
            }

            public LinearPath Combine<T>(Expression<Func<T, object>> members)
            {
                return new LinearPath(steps.Concat(ParseSteps(members)));
            }

            /// <summary>
            /// Continues the path from the object it leads to, as <see cref="Combine{T}"/>.
            /// </summary>
            public LinearPath Create<T>(Expression<Func<T, object>> members)
            {
                return Combine(members);
            }

            internal override IDisposable Track(object root, Action changed)
            {
                return new Tracker(steps, root, changed);
            }
        }

        private sealed class MergedPath : Path
        {
            private readonly Path[] paths;

            public MergedPath(IEnumerable<Path> paths)
            {
                this.paths = paths.ToArray();
            }

            internal override IDisposable Track(object root, Action changed)
            {
                return new CompositeDisposable(paths.Select(path => path.Track(root, changed)));
            }
        }

        /// <summary>
        /// The watchers of one root along a linear path. Any change drops them all, walks the path
        /// again from the root and then calls back, so objects that left the path are no longer
        /// watched.
        /// </summary>
        private sealed class Tracker : IDisposable
        {
            private readonly Step[] steps;
            private readonly object root;
            private readonly Action changed;
            private readonly List<IDisposable> watchers = new List<IDisposable>();
            private bool disposed;

            public Tracker(Step[] steps, object root, Action changed)
            {
                this.steps = steps;
                this.root = root;
                this.changed = changed;
                Walk(root, 0);
            }

            public void Dispose()
            {
                disposed = true;
                Unwatch();
            }

            /// <summary>
            /// A collection met where the next step does not apply to it is passed item by item;
            /// any collection reached on the way is watched for added and removed items.
            /// </summary>
            private void Walk(object obj, int index)
            {
                if (obj == null)
                {
                    return;
                }

                if (index > 0 && obj is INotifyCollectionChanged collection)
                {
                    NotifyCollectionChangedEventHandler handler = (sender, args) => OnChanged();
                    collection.CollectionChanged += handler;
                    watchers.Add(Disposable.Create(() => collection.CollectionChanged -= handler));
                }

                if (index == steps.Length)
                {
                    return;
                }

                var step = steps[index];
                if (!step.AppliesTo(obj))
                {
                    if (obj is IEnumerable items && !(obj is string))
                    {
                        foreach (var item in items.Cast<object>().ToList())
                        {
                            Walk(item, index);
                        }
                    }

                    return;
                }

                watchers.Add(step.Watch(obj, OnChanged));
                Walk(step.GetValue(obj), index + 1);
            }

            private void OnChanged()
            {
                if (disposed)
                {
                    return;
                }

                Unwatch();
                Walk(root, 0);
                changed();
            }

            private void Unwatch()
            {
                watchers.ForEach(watcher => watcher.Dispose());
                watchers.Clear();
            }
        }

        internal abstract class Step
        {
            public abstract bool AppliesTo(object obj);

            public abstract object GetValue(object obj);

            public abstract IDisposable Watch(object obj, Action changed);

            protected static IDisposable WatchDependencyProperty(DependencyPropertyDescriptor descriptor, object obj, Action changed)
            {
                if (descriptor == null)
                {
                    return Disposable.Empty;
                }

                EventHandler handler = (sender, args) => changed();
                descriptor.AddValueChanged(obj, handler);
                return Disposable.Create(() => descriptor.RemoveValueChanged(obj, handler));
            }
        }

        private sealed class DependencyPropertyStep : Step
        {
            private readonly DependencyProperty property;

            public DependencyPropertyStep(DependencyProperty property)
            {
                this.property = property ?? throw new ArgumentNullException(nameof(property));
            }

            public override bool AppliesTo(object obj)
            {
                return obj is DependencyObject;
            }

            public override object GetValue(object obj)
            {
                return ((DependencyObject)obj).GetValue(property);
            }

            public override IDisposable Watch(object obj, Action changed)
            {
                return WatchDependencyProperty(DependencyPropertyDescriptor.FromProperty(property, obj.GetType()), obj, changed);
            }
        }

        /// <summary>
        /// A property or field. On a dependency object a member backed by a dependency property of
        /// the same name is watched through it; otherwise INotifyPropertyChanged is used when the
        /// object has it. A member read from a static or captured target takes no input.
        /// </summary>
        private sealed class MemberStep : Step
        {
            private readonly MemberInfo member;
            private readonly bool hasFixedTarget;
            private readonly object fixedTarget;

            public MemberStep(MemberInfo member, bool hasFixedTarget, object fixedTarget)
            {
                this.member = member;
                this.hasFixedTarget = hasFixedTarget;
                this.fixedTarget = fixedTarget;
            }

            public override bool AppliesTo(object obj)
            {
                return hasFixedTarget || member.DeclaringType.IsInstanceOfType(obj);
            }

            public override object GetValue(object obj)
            {
                var target = hasFixedTarget ? fixedTarget : obj;
                var property = member as PropertyInfo;
                return property != null ? property.GetValue(target) : ((FieldInfo)member).GetValue(target);
            }

            public override IDisposable Watch(object obj, Action changed)
            {
                var target = hasFixedTarget ? fixedTarget : obj;
                if (target is DependencyObject)
                {
                    var descriptor = DependencyPropertyDescriptor.FromName(member.Name, target.GetType(), target.GetType());
                    if (descriptor != null)
                    {
                        return WatchDependencyProperty(descriptor, target, changed);
                    }
                }

                if (target is INotifyPropertyChanged notifying)
                {
                    PropertyChangedEventHandler handler = (sender, args) =>
                    {
                        if (string.IsNullOrEmpty(args.PropertyName) || args.PropertyName == member.Name)
                        {
                            changed();
                        }
                    };
                    notifying.PropertyChanged += handler;
                    return Disposable.Create(() => notifying.PropertyChanged -= handler);
                }

                return Disposable.Empty;
            }
        }

        private static IEnumerable<Step> ParseSteps(LambdaExpression lambda)
        {
            var steps = new List<Step>();
            var expression = lambda.Body;
            while (true)
            {
                while (expression.NodeType == ExpressionType.Convert || expression.NodeType == ExpressionType.TypeAs)
                {
                    expression = ((UnaryExpression)expression).Operand;
                }

                if (expression is ParameterExpression)
                {
                    break;
                }

                var memberExpression = expression as MemberExpression;
                if (memberExpression == null)
                {
                    throw new ArgumentException("An object path is a chain of properties and fields: " + lambda, nameof(lambda));
                }

                if (memberExpression.Expression == null)
                {
                    steps.Add(new MemberStep(memberExpression.Member, true, null));
                    break;
                }

                if (memberExpression.Expression is ConstantExpression constant)
                {
                    steps.Add(new MemberStep(memberExpression.Member, true, constant.Value));
                    break;
                }

                steps.Add(new MemberStep(memberExpression.Member, false, null));
                expression = memberExpression.Expression;
            }

            steps.Reverse();
            return steps;
        }
    }
}
