// Stand-in for BLToolkit.Reflection.ObjectFactoryAttribute: names the IObjectFactory that builds a
// mapped type's objects.
using System;

namespace BLToolkit.Reflection
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class ObjectFactoryAttribute : Attribute
    {
        public ObjectFactoryAttribute(Type type)
        {
            ObjectFactory = (IObjectFactory)Activator.CreateInstance(type ?? throw new ArgumentNullException(nameof(type)));
        }

        public IObjectFactory ObjectFactory { get; }
    }
}
