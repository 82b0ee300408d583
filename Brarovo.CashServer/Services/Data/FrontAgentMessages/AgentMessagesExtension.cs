/*
 * Converts responses between Brarovo.Data types and this namespace's DTO types by copying a
 * declared list of members. Each direction keeps a cache keyed by the runtime type of the object
 * being converted. On first use the mapping pair is found in AgentMessagesCastList.CastList,
 * BuildConverter compiles an expression-tree delegate, and later calls reuse that delegate. Member
 * lists are always looked up by the Brarovo.Data type, whichever way the conversion goes, and
 * GetMemberInfo resolves each member name on both types.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.Serialization;
using log4net;
using Brarovo.Data;
using Brarovo.Framework.Common;

namespace Brarovo.CashServer.Services.Data.FrontAgentMessages
{
    public static class AgentMessagesExtension
    {
        private static readonly ILog Log = LogFactory.Instance.GetLogger(typeof(AgentMessagesExtension));

        /// <summary>
        /// GetOrAdd may run the factory more than once for the same type under contention, but only
        /// one delegate is stored per type.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Func<Brarovo.Data.ServerResponse, ServerResponse>> ToDTO =
            new ConcurrentDictionary<Type, Func<Brarovo.Data.ServerResponse, ServerResponse>>();

        private static readonly ConcurrentDictionary<Type, Func<ServerResponse, Brarovo.Data.ServerResponse>> FromDTO =
            new ConcurrentDictionary<Type, Func<ServerResponse, Brarovo.Data.ServerResponse>>();

        public static T ConvertFromDTO<T>(this ServerResponse response) where T : Brarovo.Data.ServerResponse
        {
            Type type = response.GetType();

            // If no mapping exists the factory throws and nothing is cached, so each later call
            // for that type searches and throws again. The cast to T throws InvalidCastException
            // when the mapped type is not a T.
            return (T)FromDTO.GetOrAdd(type, t =>
            {
                var sw = Stopwatch.StartNew();
                (Type dataType, Type messageType) = AgentMessagesCastList.CastList
                    .FirstOrDefault(x => x.Item2 == t);

                // FirstOrDefault yields the default tuple (null, null) when no pair has t as its
                // second type.
                if(dataType == null && messageType == null)
                    throw new InvalidOperationException("No mapping found for DTO type " + t.FullName);

                // Copies from the DTO type into the data type; the third argument selects the
                // member list, which is keyed by the data type.
                var func = BuildConverter(messageType, dataType, dataType);
                sw.Stop();
                Log.DebugFormat("Built FromDTO converter for {0} in {1} ms", t.Name, sw.ElapsedMilliseconds);

                return src => (Brarovo.Data.ServerResponse)func(src);
            })(response);
        }

        public static T ConvertToDTO<T>(this Brarovo.Data.ServerResponse response) where T : ServerResponse
        {
            Type type = response.GetType();

            return (T)ToDTO.GetOrAdd(type, t =>
            {
                var sw = Stopwatch.StartNew();
                (Type dataType, Type messageType) = AgentMessagesCastList.CastList
                    .FirstOrDefault(x => x.Item1 == t);

                if (dataType == null && messageType == null)
                    throw new InvalidOperationException("No mapping found for Brarovo type " + t.FullName);

                var func = BuildConverter(dataType, messageType, dataType);
                sw.Stop();
                Log.DebugFormat("Built ToDTO converter for {0} in {1} ms", t.Name, sw.ElapsedMilliseconds);

                return src => (ServerResponse)func(src);
            })(response);
        }

        /// <summary>
        /// The compiled body casts the object to fromType, creates toType without running any
        /// constructor, copies each listed member and returns the new object. Members left out of
        /// the list keep default values, because no constructor or field initializer runs.
        /// </summary>
        private static Func<object, object> BuildConverter(Type fromType, Type toType, Type brarovoType)
        {
            ParameterExpression src = Expression.Parameter(typeof(object), "src");
            ParameterExpression typedSrc = Expression.Variable(fromType, "typedSrc");
            ParameterExpression dest = Expression.Variable(toType, "dest");

            BinaryExpression assignTypedSrc = Expression.Assign(typedSrc, Expression.Convert(src, fromType));
            BinaryExpression assignDest = Expression.Assign(dest, Expression.Convert(
                Expression.Call(typeof(FormatterServices), nameof(FormatterServices.GetUninitializedObject),
                    null, Expression.Constant(toType)), toType));

            List<Expression> expressions = new List<Expression>{assignTypedSrc, assignDest};

            foreach (var member in AgentMessagesCastList.MemberList[brarovoType])
            {
                var memberInfoFrom = GetMemberInfo(member.Name, member.IsField, fromType);
                var memberInfoTo = GetMemberInfo(member.Name, member.IsField, toType);

                // A listed member missing on either side is a mapping error and fails the whole
                // build.
                if(memberInfoFrom == null || memberInfoTo == null)
                    throw new InvalidOperationException($"Field or property {member.Name} was not found when converting {fromType.FullName} to {toType.FullName}");

                Expression valueFrom = memberInfoFrom is PropertyInfo toProp ?
                    Expression.Property(typedSrc, toProp) :
                    Expression.Field(typedSrc, (FieldInfo)memberInfoFrom);

                Expression valueTo = memberInfoTo is PropertyInfo fromProp ?
                    Expression.Property(dest, fromProp) :
                    Expression.Field(dest, (FieldInfo)memberInfoTo);

                // An expression assignment cannot target a readonly field, so such fields are
                // written through FieldInfo.SetValue with both values converted to object. This
                // reflection call runs on every conversion.
                if (memberInfoTo is FieldInfo fieldInfo && fieldInfo.IsInitOnly)
                {
                    var setFieldValue = Expression.Call(
                        Expression.Constant(fieldInfo),
                        typeof(FieldInfo).GetMethod(nameof(FieldInfo.SetValue), new[] { typeof(object), typeof(object) }),
                        Expression.Convert(dest, typeof(object)),
                        Expression.Convert(valueFrom, typeof(object))
                    );

                    expressions.Add(setFieldValue);
                }
                else
                    expressions.Add(Expression.Assign(valueTo, valueFrom));
            }

            // The last expression of a block is its value, so the lambda returns dest.
            expressions.Add(dest);

            var block = Expression.Block(new []{typedSrc, dest}, expressions);
            var lambda = Expression.Lambda<Func<object, object>>(block, src);

            return lambda.Compile();
        }

        /// <summary>
        /// Returns the field or read-write property named name, or null when nothing by that name
        /// is found.
        /// </summary>
        private static MemberInfo GetMemberInfo(string name, bool isField, Type type)
        {
            if (isField)
            {
                // Queries each base type in turn with DeclaredOnly, because private fields
                // declared in a base class are not returned when querying a derived type.
                while (type != null)
                {
                    FieldInfo field = type.GetField(
                        name,
                        BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);

                    if (field != null)
                        return field;
                    type = type.BaseType;
                }
                return null;
            }

            // У агента NonPublic поле может быть объявлено в предке. Это ужос!
            PropertyInfo prop = type.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (prop == null)
                return null;

            // A property that lacks a getter or setter is looked up again on its declaring type.
            // If it is still not read-write, the method throws instead of returning null.
            if (prop.CanRead && prop.CanWrite)
                return prop;

            prop = prop.DeclaringType.GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (prop.CanRead && prop.CanWrite)
                return prop;

            throw new InvalidOperationException($"Property {name} in {type.FullName} does not have a getter or setter");
        }
    }
}
