using System;
using System.Reflection;

namespace Brarovo.Framework.Common.Helpers
{
    /// <summary>
    /// Reads members that a type does not expose publicly.
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// The value of the named property of the object, looked up with the given binding flags
        /// on its type and its base types; null when there is no such property.
        /// </summary>
        public static object GetProperty(object target, string name, BindingFlags flags)
        {
            if (target == null)
                throw new ArgumentNullException(nameof(target));

            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var property = type.GetProperty(name, flags | BindingFlags.DeclaredOnly);
                if (property != null)
                    return property.GetValue(target, null);
            }

            return null;
        }
    }
}
