// Part of the IpcServiceFramework stand-in: finds a contract's methods by name and parameter types.
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace IpcServiceFramework
{
    public static class IpcContract
    {
        /// <summary>The method of the contract (or of the interfaces it extends) with this name and these parameter type names.</summary>
        public static MethodInfo FindMethod(Type contract, string name, string[] parameterTypeNames) =>
            new[] { contract }.Concat(contract.GetInterfaces())
                .SelectMany(type => type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
                .FirstOrDefault(method => method.Name == name &&
                    method.GetParameters().Select(p => p.ParameterType.FullName).SequenceEqual(parameterTypeNames));

        /// <summary>The type of value a call of the method gives back; null for none.</summary>
        public static Type ResultType(MethodInfo method)
        {
            var type = method.ReturnType;
            if (type == typeof(void) || type == typeof(Task))
                return null;
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>) ? type.GetGenericArguments()[0] : type;
        }
    }
}
