// Stand-in for WPF's WindowsBase (see WindowsBase.csproj): its dependency property system (values, metadata per type, coercion, change callbacks).
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public delegate object CoerceValueCallback(DependencyObject d, object baseValue);

    public delegate bool ValidateValueCallback(object value);

    public delegate void DependencyPropertyChangedEventHandler(object sender, DependencyPropertyChangedEventArgs e);

    public interface IWeakEventListener
    {
        bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e);
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class AttachedPropertyBrowsableForTypeAttribute : Attribute
    {
        public AttachedPropertyBrowsableForTypeAttribute(Type targetType)
        {
            TargetType = targetType ?? throw new ArgumentNullException(nameof(targetType));
        }

        public Type TargetType { get; }
    }

    public struct DependencyPropertyChangedEventArgs
    {
        public DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
            : this(property, null, oldValue, newValue) { }

        internal DependencyPropertyChangedEventArgs(DependencyProperty property, PropertyMetadata metadata, object oldValue, object newValue)
        {
            Property = property;
            Metadata = metadata;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; }

        public object OldValue { get; }

        public object NewValue { get; }

        internal PropertyMetadata Metadata { get; }
    }

    public class PropertyMetadata
    {
        private object defaultValue;
        private bool defaultValueSet;
        private PropertyChangedCallback propertyChangedCallback;
        private CoerceValueCallback coerceValueCallback;

        public PropertyMetadata() { }

        public PropertyMetadata(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
        {
            PropertyChangedCallback = propertyChangedCallback;
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
            : this(defaultValue)
        {
            PropertyChangedCallback = propertyChangedCallback;
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback, CoerceValueCallback coerceValueCallback)
            : this(defaultValue, propertyChangedCallback)
        {
            CoerceValueCallback = coerceValueCallback;
        }

        public object DefaultValue
        {
            get => defaultValue;
            set
            {
                CheckNotSealed();
                if (value == DependencyProperty.UnsetValue)
                    throw new ArgumentException("Default value cannot be 'Unset'.");
                defaultValue = value;
                defaultValueSet = true;
            }
        }

        public PropertyChangedCallback PropertyChangedCallback
        {
            get => propertyChangedCallback;
            set
            {
                CheckNotSealed();
                propertyChangedCallback = value;
            }
        }

        public CoerceValueCallback CoerceValueCallback
        {
            get => coerceValueCallback;
            set
            {
                CheckNotSealed();
                coerceValueCallback = value;
            }
        }

        protected bool IsSealed { get; private set; }

        internal bool DefaultValueWasSet => defaultValueSet;

        internal bool IsSealedInternal => IsSealed;

        // What this metadata leaves unset comes from the base type's; the base's change callbacks run first.
        protected virtual void Merge(PropertyMetadata baseMetadata, DependencyProperty dp)
        {
            if (baseMetadata == null)
                throw new ArgumentNullException(nameof(baseMetadata));
            CheckNotSealed();
            if (!defaultValueSet)
                defaultValue = baseMetadata.DefaultValue;
            propertyChangedCallback = baseMetadata.PropertyChangedCallback + propertyChangedCallback;
            if (coerceValueCallback == null)
                coerceValueCallback = baseMetadata.CoerceValueCallback;
        }

        protected virtual void OnApply(DependencyProperty dp, Type targetType) { }

        internal void InvokeMerge(PropertyMetadata baseMetadata, DependencyProperty dp) => Merge(baseMetadata, dp);

        internal void Seal(DependencyProperty dp, Type targetType)
        {
            OnApply(dp, targetType);
            IsSealed = true;
        }

        private void CheckNotSealed()
        {
            if (IsSealed)
                throw new InvalidOperationException("Cannot change property metadata after it has been associated with a property.");
        }
    }

    public sealed class DependencyPropertyKey
    {
        internal DependencyPropertyKey(DependencyProperty dependencyProperty)
        {
            DependencyProperty = dependencyProperty;
        }

        public DependencyProperty DependencyProperty { get; }
    }

    public sealed class DependencyProperty
    {
        private sealed class NamedObject
        {
            public override string ToString() => "{DependencyProperty.UnsetValue}";
        }

        public static readonly object UnsetValue = new NamedObject();

        // Every (name, owner) pair, and under the same lock every property's metadata per type.
        private static readonly Dictionary<Tuple<string, Type>, DependencyProperty> Registered = new Dictionary<Tuple<string, Type>, DependencyProperty>();

        private readonly Dictionary<Type, PropertyMetadata> metadataMap = new Dictionary<Type, PropertyMetadata>();
        private DependencyPropertyKey readOnlyKey;

        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata, ValidateValueCallback validateValueCallback)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
            DefaultMetadata = defaultMetadata;
            ValidateValueCallback = validateValueCallback;
        }

        public string Name { get; }

        public Type PropertyType { get; }

        public Type OwnerType { get; }

        public PropertyMetadata DefaultMetadata { get; }

        public ValidateValueCallback ValidateValueCallback { get; }

        public bool ReadOnly => readOnlyKey != null;

        internal DependencyPropertyKey ReadOnlyKey => readOnlyKey;

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType) => Register(name, propertyType, ownerType, null, null);

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata) => Register(name, propertyType, ownerType, typeMetadata, null);

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata, ValidateValueCallback validateValueCallback)
        {
            var dp = RegisterCommon(name, propertyType, ownerType, DefaultOf(typeMetadata), validateValueCallback);
            if (typeMetadata != null)
                dp.OverrideMetadata(ownerType, typeMetadata);
            return dp;
        }

        public static DependencyPropertyKey RegisterReadOnly(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata) => RegisterReadOnly(name, propertyType, ownerType, typeMetadata, null);

        public static DependencyPropertyKey RegisterReadOnly(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata, ValidateValueCallback validateValueCallback)
        {
            var dp = RegisterCommon(name, propertyType, ownerType, DefaultOf(typeMetadata), validateValueCallback);
            dp.readOnlyKey = new DependencyPropertyKey(dp);
            dp.ApplyMetadata(ownerType, typeMetadata ?? new PropertyMetadata(dp.DefaultMetadata.DefaultValue));
            return dp.readOnlyKey;
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType) => RegisterAttached(name, propertyType, ownerType, null, null);

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata) => RegisterAttached(name, propertyType, ownerType, defaultMetadata, null);

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata, ValidateValueCallback validateValueCallback) =>
            RegisterCommon(name, propertyType, ownerType, defaultMetadata, validateValueCallback);

        public static DependencyPropertyKey RegisterAttachedReadOnly(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata) => RegisterAttachedReadOnly(name, propertyType, ownerType, defaultMetadata, null);

        public static DependencyPropertyKey RegisterAttachedReadOnly(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata, ValidateValueCallback validateValueCallback)
        {
            var dp = RegisterCommon(name, propertyType, ownerType, defaultMetadata, validateValueCallback);
            return dp.readOnlyKey = new DependencyPropertyKey(dp);
        }

        // A type's own metadata keeps only its default value as the property's default metadata.
        private static PropertyMetadata DefaultOf(PropertyMetadata typeMetadata) =>
            typeMetadata != null && typeMetadata.DefaultValueWasSet ? new PropertyMetadata(typeMetadata.DefaultValue) : null;

        private static DependencyProperty RegisterCommon(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata, ValidateValueCallback validateValueCallback)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            if (name.Length == 0)
                throw new ArgumentException("Parameter cannot be a zero-length string.", nameof(name));
            if (propertyType == null)
                throw new ArgumentNullException(nameof(propertyType));
            if (ownerType == null)
                throw new ArgumentNullException(nameof(ownerType));
            var key = Tuple.Create(name, ownerType);
            lock (Registered)
            {
                if (Registered.ContainsKey(key))
                    throw new ArgumentException($"'{name}' property was already registered by '{ownerType.Name}'.");
            }
            if (defaultMetadata == null)
                defaultMetadata = new PropertyMetadata();
            if (!defaultMetadata.DefaultValueWasSet)
                defaultMetadata.DefaultValue = propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null;
            var dp = new DependencyProperty(name, propertyType, ownerType, defaultMetadata, validateValueCallback);
            dp.ValidateDefaultValue(defaultMetadata.DefaultValue);
            defaultMetadata.Seal(dp, null);
            lock (Registered)
            {
                if (Registered.ContainsKey(key))
                    throw new ArgumentException($"'{name}' property was already registered by '{ownerType.Name}'.");
                Registered.Add(key, dp);
            }
            return dp;
        }

        // The property registered under this name on ownerType or its nearest base type (their static constructors run first), or null.
        internal static DependencyProperty FromName(string name, Type ownerType)
        {
            for (; ownerType != null; ownerType = ownerType.BaseType)
            {
                RuntimeHelpers.RunClassConstructor(ownerType.TypeHandle);
                DependencyProperty dp;
                lock (Registered)
                {
                    if (Registered.TryGetValue(Tuple.Create(name, ownerType), out dp))
                        return dp;
                }
            }
            return null;
        }

        public DependencyProperty AddOwner(Type ownerType) => AddOwner(ownerType, null);

        public DependencyProperty AddOwner(Type ownerType, PropertyMetadata typeMetadata)
        {
            if (ownerType == null)
                throw new ArgumentNullException(nameof(ownerType));
            var key = Tuple.Create(Name, ownerType);
            lock (Registered)
            {
                if (Registered.ContainsKey(key))
                    throw new ArgumentException($"'{Name}' property was already registered by '{ownerType.Name}'.");
                Registered.Add(key, this);
            }
            if (typeMetadata != null)
                OverrideMetadata(ownerType, typeMetadata);
            return this;
        }

        public void OverrideMetadata(Type forType, PropertyMetadata typeMetadata)
        {
            if (ReadOnly)
                throw new InvalidOperationException($"Cannot override metadata on the read-only property '{Name}' without using a DependencyPropertyKey.");
            ApplyMetadata(forType, typeMetadata);
        }

        private void ApplyMetadata(Type forType, PropertyMetadata typeMetadata)
        {
            if (forType == null)
                throw new ArgumentNullException(nameof(forType));
            if (typeMetadata == null)
                throw new ArgumentNullException(nameof(typeMetadata));
            if (typeMetadata.IsSealedInternal)
                throw new ArgumentException("Metadata is already associated with a type and property. A new one must be created.");
            var dType = DependencyObjectType.FromSystemType(forType);
            if (typeMetadata.DefaultValueWasSet)
                ValidateDefaultValue(typeMetadata.DefaultValue);
            var baseMetadata = GetMetadata(dType.BaseType);
            lock (Registered)
            {
                if (metadataMap.ContainsKey(forType))
                    throw new ArgumentException($"PropertyMetadata is already registered for type '{forType.Name}'.");
                metadataMap.Add(forType, typeMetadata);
            }
            typeMetadata.InvokeMerge(baseMetadata, this);
            typeMetadata.Seal(this, forType);
        }

        private void ValidateDefaultValue(object value)
        {
            if (!IsValidType(value))
                throw new ArgumentException($"Default value type does not match type of property '{Name}'.");
            if (ValidateValueCallback != null && !ValidateValueCallback(value))
                throw new ArgumentException($"Default value for the '{Name}' property is not valid.");
        }

        public PropertyMetadata GetMetadata(Type forType)
        {
            if (forType == null)
                throw new ArgumentNullException(nameof(forType));
            return GetMetadata(DependencyObjectType.FromSystemType(forType));
        }

        public PropertyMetadata GetMetadata(DependencyObject dependencyObject)
        {
            if (dependencyObject == null)
                throw new ArgumentNullException(nameof(dependencyObject));
            return GetMetadata(dependencyObject.DependencyObjectType);
        }

        // The metadata given for the type or its nearest base type, else the default metadata.
        public PropertyMetadata GetMetadata(DependencyObjectType dependencyObjectType)
        {
            lock (Registered)
            {
                for (var t = dependencyObjectType; t != null; t = t.BaseType)
                {
                    PropertyMetadata metadata;
                    if (metadataMap.TryGetValue(t.SystemType, out metadata))
                        return metadata;
                }
            }
            return DefaultMetadata;
        }

        public bool IsValidType(object value) =>
            value == null ? !PropertyType.IsValueType || Nullable.GetUnderlyingType(PropertyType) != null : PropertyType.IsInstanceOfType(value);

        public bool IsValidValue(object value) => IsValidType(value) && (ValidateValueCallback == null || ValidateValueCallback(value));

        // As WPF compares: value types and strings by Equals, other references by identity.
        internal bool ValuesEqual(object a, object b) =>
            PropertyType.IsValueType || PropertyType == typeof(string) ? Equals(a, b) : ReferenceEquals(a, b);

        public override string ToString() => Name;
    }

    public class DependencyObjectType
    {
        private static readonly Dictionary<Type, DependencyObjectType> Types = new Dictionary<Type, DependencyObjectType>();

        private DependencyObjectType(Type systemType, DependencyObjectType baseType)
        {
            SystemType = systemType;
            BaseType = baseType;
        }

        public static DependencyObjectType FromSystemType(Type systemType)
        {
            if (systemType == null)
                throw new ArgumentNullException(nameof(systemType));
            if (!typeof(DependencyObject).IsAssignableFrom(systemType))
                throw new ArgumentException($"'{systemType.Name}' type does not have a matching DependencyObjectType.");
            lock (Types)
            {
                DependencyObjectType dType;
                if (!Types.TryGetValue(systemType, out dType))
                    Types.Add(systemType, dType = new DependencyObjectType(systemType,
                        systemType == typeof(DependencyObject) ? null : FromSystemType(systemType.BaseType)));
                return dType;
            }
        }

        public Type SystemType { get; }

        public DependencyObjectType BaseType { get; }

        public string Name => SystemType.Name;
    }

    public class DependencyObject : DispatcherObject
    {
        // A local value and/or the value its coercion gave (UnsetValue when none).
        private sealed class Entry
        {
            public object Local = DependencyProperty.UnsetValue;
            public object Coerced = DependencyProperty.UnsetValue;

            public object Effective => Coerced != DependencyProperty.UnsetValue ? Coerced : Local;
        }

        private readonly Dictionary<DependencyProperty, Entry> values = new Dictionary<DependencyProperty, Entry>();
        private Dictionary<DependencyProperty, EventHandler> valueChangedHandlers;
        private DependencyObjectType dependencyObjectType;

        public DependencyObject() { }

        public DependencyObjectType DependencyObjectType => dependencyObjectType ?? (dependencyObjectType = DependencyObjectType.FromSystemType(GetType()));

        // Set once a Freezable is frozen: its values can't change any more.
        internal bool IsSealedInternal { get; set; }

        public sealed override bool Equals(object obj) => base.Equals(obj);

        public sealed override int GetHashCode() => base.GetHashCode();

        public object GetValue(DependencyProperty dp)
        {
            if (dp == null)
                throw new ArgumentNullException(nameof(dp));
            Entry entry;
            return values.TryGetValue(dp, out entry) ? entry.Effective : dp.GetMetadata(DependencyObjectType).DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            if (dp == null)
                throw new ArgumentNullException(nameof(dp));
            if (dp.ReadOnly)
                throw new InvalidOperationException($"'{dp.Name}' property was registered as read-only and cannot be modified without an authorization key.");
            SetValueCommon(dp, value);
        }

        public void SetValue(DependencyPropertyKey key, object value)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            SetValueCommon(key.DependencyProperty, value);
        }

        public void ClearValue(DependencyProperty dp)
        {
            if (dp == null)
                throw new ArgumentNullException(nameof(dp));
            if (dp.ReadOnly)
                throw new InvalidOperationException($"'{dp.Name}' property was registered as read-only and cannot be modified without an authorization key.");
            ClearValueCommon(dp);
        }

        public void ClearValue(DependencyPropertyKey key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            ClearValueCommon(key.DependencyProperty);
        }

        public void CoerceValue(DependencyProperty dp)
        {
            if (dp == null)
                throw new ArgumentNullException(nameof(dp));
            Entry entry;
            UpdateEffectiveValue(dp, values.TryGetValue(dp, out entry) ? entry.Local : DependencyProperty.UnsetValue);
        }

        protected virtual void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.Property == null)
                throw new ArgumentException("Property in the event arguments is null.", nameof(e));
            var metadata = e.Metadata ?? e.Property.GetMetadata(DependencyObjectType);
            metadata.PropertyChangedCallback?.Invoke(this, e);
        }

        private void SetValueCommon(DependencyProperty dp, object value)
        {
            if (value == DependencyProperty.UnsetValue)
            {
                ClearValueCommon(dp);
                return;
            }
            CheckNotSealed();
            if (!dp.IsValidValue(value))
                throw new ArgumentException($"'{value}' is not a valid value for property '{dp.Name}'.");
            UpdateEffectiveValue(dp, value);
        }

        private void ClearValueCommon(DependencyProperty dp)
        {
            CheckNotSealed();
            UpdateEffectiveValue(dp, DependencyProperty.UnsetValue);
        }

        private void CheckNotSealed()
        {
            if (IsSealedInternal)
                throw new InvalidOperationException($"Cannot set a property on object '{this}' because it is in a read-only state.");
        }

        // Takes the new local value (UnsetValue: none), coerces the value it gives and tells of a change.
        private void UpdateEffectiveValue(DependencyProperty dp, object local)
        {
            var metadata = dp.GetMetadata(DependencyObjectType);
            Entry old;
            var oldValue = values.TryGetValue(dp, out old) ? old.Effective : metadata.DefaultValue;
            var baseValue = local != DependencyProperty.UnsetValue ? local : metadata.DefaultValue;
            var coerced = DependencyProperty.UnsetValue;
            if (metadata.CoerceValueCallback != null)
            {
                coerced = metadata.CoerceValueCallback(this, baseValue);
                // The coercion refuses the value: the old one stays.
                if (coerced == DependencyProperty.UnsetValue)
                    return;
                if (!dp.IsValidValue(coerced))
                    throw new ArgumentException($"'{coerced}' is not a valid value for property '{dp.Name}'.");
            }
            if (local == DependencyProperty.UnsetValue && coerced == DependencyProperty.UnsetValue)
                values.Remove(dp);
            else
                values[dp] = new Entry { Local = local, Coerced = coerced };
            var newValue = coerced != DependencyProperty.UnsetValue ? coerced : baseValue;
            if (dp.ValuesEqual(oldValue, newValue))
                return;
            OnPropertyChanged(new DependencyPropertyChangedEventArgs(dp, metadata, oldValue, newValue));
            EventHandler handlers = null;
            if (valueChangedHandlers != null && valueChangedHandlers.TryGetValue(dp, out handlers))
                handlers?.Invoke(this, EventArgs.Empty);
        }

        internal bool HasLocalValue(DependencyProperty dp)
        {
            Entry entry;
            return values.TryGetValue(dp, out entry) && entry.Local != DependencyProperty.UnsetValue;
        }

        internal IEnumerable<object> LocalValues()
        {
            foreach (var entry in values.Values)
                if (entry.Local != DependencyProperty.UnsetValue)
                    yield return entry.Local;
        }

        // DependencyPropertyDescriptor's handlers: told after the change callbacks.
        internal void AddValueChanged(DependencyProperty dp, EventHandler handler)
        {
            if (valueChangedHandlers == null)
                valueChangedHandlers = new Dictionary<DependencyProperty, EventHandler>();
            EventHandler handlers;
            valueChangedHandlers.TryGetValue(dp, out handlers);
            valueChangedHandlers[dp] = handlers + handler;
        }

        internal void RemoveValueChanged(DependencyProperty dp, EventHandler handler)
        {
            EventHandler handlers;
            if (valueChangedHandlers == null || !valueChangedHandlers.TryGetValue(dp, out handlers))
                return;
            handlers -= handler;
            if (handlers == null)
                valueChangedHandlers.Remove(dp);
            else
                valueChangedHandlers[dp] = handlers;
        }
    }

    public abstract class Freezable : DependencyObject
    {
        protected Freezable() { }

        public bool IsFrozen => IsSealedInternal;

        public bool CanFreeze => IsFrozen || FreezeCore(true);

        public void Freeze()
        {
            if (!CanFreeze)
                throw new InvalidOperationException("This Freezable cannot be frozen.");
            if (IsFrozen)
                return;
            FreezeCore(false);
            IsSealedInternal = true;
        }

        protected abstract Freezable CreateInstanceCore();

        // Freezes (or, checking, asks) the Freezables held as local values.
        protected virtual bool FreezeCore(bool isChecking)
        {
            foreach (var value in LocalValues())
            {
                var freezable = value as Freezable;
                if (freezable == null)
                    continue;
                if (isChecking)
                {
                    if (!freezable.CanFreeze)
                        return false;
                }
                else
                    freezable.Freeze();
            }
            return true;
        }
    }
}
