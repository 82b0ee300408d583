// Stand-in for AdvancedRpcLib.Extra.JsonSerializationRules: the rules the channels' JSON
// serialization follows.
using System;
using System.Reflection;

namespace AdvancedRpcLib.Extra
{
    public static class JsonSerializationRules
    {
        /// <summary>
        /// True when objects of the type are to be built through their parameterless constructor,
        /// even a non-public one, rather than through a constructor taking values.
        /// </summary>
        public static bool ShouldForceDefaultConstructor(Type type) =>
            !type.IsAbstract && !type.IsInterface &&
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
    }
}
