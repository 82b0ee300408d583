using System.Windows;
using Brarovo.Framework.Common.ObjectPaths;

namespace IxteMex.Model
{
    /// <summary>
    /// A dependency property of a model, typed by its value: it is the registered
    /// <see cref="DependencyProperty"/> and converts to and from it (and to a path step).
    /// </summary>
    public sealed class ModelProperty<T>
    {
        private ModelProperty(DependencyProperty property)
        {
            Property = property;
        }

        public DependencyProperty Property { get; }

        public static implicit operator ModelProperty<T>(DependencyProperty property) =>
            property == null ? null : new ModelProperty<T>(property);

        public static implicit operator DependencyProperty(ModelProperty<T> property) => property?.Property;

        public static implicit operator ObjectPath.Path(ModelProperty<T> property) => property?.Property;
    }

    /// <summary>
    /// The key of a read-only dependency property of a model, typed by its value: it is the
    /// registered <see cref="DependencyPropertyKey"/> and converts to and from it.
    /// </summary>
    public sealed class ReadOnlyPropertyKey<T>
    {
        private ReadOnlyPropertyKey(DependencyPropertyKey key)
        {
            Key = key;
        }

        public DependencyPropertyKey Key { get; }

        public DependencyProperty DependencyProperty => Key.DependencyProperty;

        public static implicit operator ReadOnlyPropertyKey<T>(DependencyPropertyKey key) =>
            key == null ? null : new ReadOnlyPropertyKey<T>(key);

        public static implicit operator DependencyPropertyKey(ReadOnlyPropertyKey<T> key) => key?.Key;
    }
}
