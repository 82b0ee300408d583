// Stand-in for BLToolkit.Reflection.TypeAccessor: creates objects of one type.
using System;

namespace BLToolkit.Reflection
{
    public sealed class TypeAccessor
    {
        public TypeAccessor(Type type)
        {
            OriginalType = type ?? throw new ArgumentNullException(nameof(type));
        }

        public Type OriginalType { get; }

        /// <summary>A new object through the type's parameterless constructor, public or not.</summary>
        public object CreateInstance() => Activator.CreateInstance(OriginalType, nonPublic: true);
    }
}
