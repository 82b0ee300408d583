// Part of the AdvancedRpcLib stand-in: turns call arguments and results into JSON and back, by
// the declared types of the method (no type names are read from the wire).
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace AdvancedRpcLib.Extra.Serialization
{
    public sealed class RpcSerializer
    {
        private readonly JsonSerializer serializer;

        /// <param name="shouldForceDefaultConstructor">Which types are built through their parameterless constructor; none when null.</param>
        public RpcSerializer(Func<Type, bool> shouldForceDefaultConstructor)
        {
            serializer = JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = new Resolver(shouldForceDefaultConstructor ?? (type => false))
            });
        }

        public JToken ToToken(object value) => value == null ? JValue.CreateNull() : JToken.FromObject(value, serializer);

        public object FromToken(JToken token, Type type) => token == null || token.Type == JTokenType.Null ? null : token.ToObject(type, serializer);

        private sealed class Resolver : DefaultContractResolver
        {
            private readonly Func<Type, bool> shouldForceDefaultConstructor;

            public Resolver(Func<Type, bool> shouldForceDefaultConstructor)
            {
                this.shouldForceDefaultConstructor = shouldForceDefaultConstructor;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                var constructor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (constructor != null && shouldForceDefaultConstructor(objectType))
                    contract.OverrideCreator = arguments => constructor.Invoke(null);
                return contract;
            }
        }
    }
}
