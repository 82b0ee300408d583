using System.Linq;
using System.Reflection;
using IpcServiceFramework.Data.Dto;

namespace Brarovo.CashServer.Helpers
{
    internal static class IpcRequestExtensions
    {
        /// <summary>
        /// The call of <paramref name="method"/> with <paramref name="args"/> on the service hosted
        /// under <paramref name="serviceName"/>; the parameter types tell overloads apart.
        /// </summary>
        public static IpcRequest ToIpcRequest(this MethodInfo method, string serviceName, object[] args)
        {
            return new IpcRequest
            {
                ServiceName = serviceName,
                MethodName = method.Name,
                Parameters = args ?? new object[0],
                ParameterTypes = method.GetParameters().Select(parameter => parameter.ParameterType).ToArray()
            };
        }
    }
}
