// Stand-in for IpcServiceFramework.Data.Dto.IpcRequest: one call of a service method.
using System;

namespace IpcServiceFramework.Data.Dto
{
    public sealed class IpcRequest
    {
        /// <summary>The contract name the service is hosted under.</summary>
        public string ServiceName { get; set; }

        public string MethodName { get; set; }

        public object[] Parameters { get; set; } = new object[0];

        /// <summary>The method's parameter types, which tell overloads apart.</summary>
        public Type[] ParameterTypes { get; set; } = new Type[0];
    }
}
