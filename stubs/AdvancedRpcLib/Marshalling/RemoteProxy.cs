// Part of the AdvancedRpcLib stand-in: the client-side proxy of a server object. Each call of an
// interface method becomes an RpcCall; the answer becomes the return value, or RpcFailedException.
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading.Tasks;
using AdvancedRpcLib.Contracts;
using AdvancedRpcLib.Extra.Serialization;

namespace AdvancedRpcLib.Marshalling
{
    public sealed class RemoteProxy : RealProxy
    {
        private readonly Type interfaceType;
        private readonly Func<RpcCall, RpcResult> send;
        private readonly RpcSerializer serializer;

        public RemoteProxy(Type interfaceType, Func<RpcCall, RpcResult> send, RpcSerializer serializer)
            : base(interfaceType)
        {
            this.interfaceType = interfaceType;
            this.send = send;
            this.serializer = serializer;
        }

        public override IMessage Invoke(IMessage message)
        {
            var call = (IMethodCallMessage)message;
            var method = (MethodInfo)call.MethodBase;
            try
            {
                var result = send(new RpcCall
                {
                    ObjectType = interfaceType.FullName,
                    Method = method.Name,
                    ParameterTypes = method.GetParameters().Select(p => p.ParameterType.FullName).ToArray(),
                    Arguments = call.Args.Select(serializer.ToToken).ToArray()
                });
                if (!result.Ok)
                    throw new RpcFailedException(result.Error);

                var resultType = ResultType(method);
                var value = resultType == null ? null : serializer.FromToken(result.Value, resultType);
                if (method.ReturnType == typeof(Task))
                    value = Task.CompletedTask;
                else if (typeof(Task).IsAssignableFrom(method.ReturnType))
                    value = typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(resultType).Invoke(null, new[] { value });
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
            catch (Exception e)
            {
                return new ReturnMessage(e, call);
            }
        }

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
