// Stand-in for WPF's WindowsBase (see WindowsBase.csproj): its component-model helpers (property descriptors, collection views, weak collection events).
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;

namespace System.ComponentModel
{
    public sealed class DependencyPropertyDescriptor : PropertyDescriptor
    {
        private readonly Type targetType;

        private DependencyPropertyDescriptor(DependencyProperty dependencyProperty, Type targetType)
            : base(dependencyProperty.Name, null)
        {
            DependencyProperty = dependencyProperty;
            this.targetType = targetType;
        }

        // As WPF: a descriptor for a property the target type shows as a public property (direct), or that
        // its owner gets through a public static Get method (attached); else null.
        public static DependencyPropertyDescriptor FromProperty(DependencyProperty dependencyProperty, Type targetType)
        {
            if (dependencyProperty == null)
                throw new ArgumentNullException(nameof(dependencyProperty));
            if (targetType == null)
                throw new ArgumentNullException(nameof(targetType));
            var name = dependencyProperty.Name;
            if (targetType.GetMember(name, MemberTypes.Property, BindingFlags.Public | BindingFlags.Instance).Length == 0
                && dependencyProperty.OwnerType.GetMember("Get" + name, MemberTypes.Method, BindingFlags.Public | BindingFlags.Static).Length == 0)
                return null;
            return new DependencyPropertyDescriptor(dependencyProperty, targetType);
        }

        public static DependencyPropertyDescriptor FromName(string name, Type ownerType, Type targetType)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            if (ownerType == null)
                throw new ArgumentNullException(nameof(ownerType));
            if (targetType == null)
                throw new ArgumentNullException(nameof(targetType));
            var dp = DependencyProperty.FromName(name, ownerType);
            return dp == null ? null : FromProperty(dp, targetType);
        }

        public DependencyProperty DependencyProperty { get; }

        public PropertyMetadata Metadata => DependencyProperty.GetMetadata(targetType);

        public override Type ComponentType => DependencyProperty.OwnerType;

        public override bool IsReadOnly => DependencyProperty.ReadOnly;

        public override Type PropertyType => DependencyProperty.PropertyType;

        public override bool SupportsChangeEvents => true;

        public override bool CanResetValue(object component) => !IsReadOnly && ShouldSerializeValue(component);

        public override object GetValue(object component) => ((DependencyObject)component).GetValue(DependencyProperty);

        public override void SetValue(object component, object value) => ((DependencyObject)component).SetValue(DependencyProperty, value);

        public override void ResetValue(object component) => ((DependencyObject)component).ClearValue(DependencyProperty);

        public override bool ShouldSerializeValue(object component) => ((DependencyObject)component).HasLocalValue(DependencyProperty);

        public override void AddValueChanged(object component, EventHandler handler)
        {
            if (component == null)
                throw new ArgumentNullException(nameof(component));
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            ((DependencyObject)component).AddValueChanged(DependencyProperty, handler);
        }

        public override void RemoveValueChanged(object component, EventHandler handler)
        {
            if (component == null)
                throw new ArgumentNullException(nameof(component));
            if (handler == null)
                throw new ArgumentNullException(nameof(handler));
            ((DependencyObject)component).RemoveValueChanged(DependencyProperty, handler);
        }

        public override string ToString() => Name;
    }

    // Only the members the callers use.
    public interface ICollectionView : IEnumerable, INotifyCollectionChanged
    {
        object CurrentItem { get; }
    }

    public interface ICollectionViewFactory
    {
        ICollectionView CreateView();
    }

    public abstract class GroupDescription
    {
        protected GroupDescription() { }

        public ObservableCollection<object> GroupNames { get; } = new ObservableCollection<object>();

        public abstract object GroupNameFromItem(object item, int level, CultureInfo culture);

        public virtual bool NamesMatch(object groupName, object itemName) => Equals(groupName, itemName);
    }
}

namespace System.Collections.Specialized
{
    // Hands a source's CollectionChanged to its listeners, holding them weakly.
    public class CollectionChangedEventManager
    {
        private static readonly ConditionalWeakTable<INotifyCollectionChanged, List<WeakReference>> Listeners =
            new ConditionalWeakTable<INotifyCollectionChanged, List<WeakReference>>();

        private CollectionChangedEventManager() { }

        public static void AddListener(INotifyCollectionChanged source, IWeakEventListener listener)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (listener == null)
                throw new ArgumentNullException(nameof(listener));
            var list = Listeners.GetValue(source, s =>
            {
                var l = new List<WeakReference>();
                s.CollectionChanged += (sender, e) => Deliver(l, sender, e);
                return l;
            });
            lock (list)
                list.Add(new WeakReference(listener));
        }

        public static void RemoveListener(INotifyCollectionChanged source, IWeakEventListener listener)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            if (listener == null)
                throw new ArgumentNullException(nameof(listener));
            List<WeakReference> list;
            if (!Listeners.TryGetValue(source, out list))
                return;
            lock (list)
            {
                var i = list.FindIndex(r => r.Target == listener);
                if (i >= 0)
                    list.RemoveAt(i);
            }
        }

        private static void Deliver(List<WeakReference> list, object sender, NotifyCollectionChangedEventArgs e)
        {
            var listeners = new List<IWeakEventListener>();
            lock (list)
            {
                list.RemoveAll(r => !r.IsAlive);
                foreach (var r in list)
                {
                    var listener = (IWeakEventListener)r.Target;
                    if (listener != null)
                        listeners.Add(listener);
                }
            }
            foreach (var listener in listeners)
                listener.ReceiveWeakEvent(typeof(CollectionChangedEventManager), sender, e);
        }
    }
}
