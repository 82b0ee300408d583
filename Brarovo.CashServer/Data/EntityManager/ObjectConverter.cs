/*
 * Maps RMS entity types to the server entity types that can absorb them, and runs that conversion.
 * The static constructor scans the executing assembly for FrontEntity and ServerEntity subclasses
 * and registers each by full name. For each ServerEntity subclass it records every
 * IRmsAssignable<T> the class declares itself, as a mapping from T to that class.
 * ConvertRmsEntityToServerEntity checks its inputs and fetches a per-RMS-type compiled delegate
 * from a cache. That delegate calls the generic core method, which casts the server entity to
 * IRmsAssignable<T> and calls ConvertFrom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Brarovo.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using Brarovo.CashServer.EntityManager;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data.Deserialization.BackwardReferences;

namespace Brarovo.CashServer.Data.EntityManager
{
    public static class ObjectConverter
    {
        /// <summary>
        /// Keyed by the exact RMS runtime type. Filling it with Dictionary.Add means one RMS type
        /// can map to only one server type; a second directly declaring class makes Add throw.
        /// </summary>
        private static readonly LazyObject<Dictionary<Type, Type>> RmsToCashServerTypeMapping =
            new LazyObject<Dictionary<Type, Type>>(() => new Dictionary<Type, Type>());
        
        /// <summary>
        /// One delegate per RMS runtime type, produced by CreateRmsEntityToCsEntityConverter.
        /// </summary>
        private static readonly Cache<Type, Action<PersistedEntity, ServerEntity, IDeserializationContext>> RmsEntityToCsEntityConvertMethods =
            new Cache<Type, Action<PersistedEntity, ServerEntity, IDeserializationContext>>(CreateRmsEntityToCsEntityConverter);

        /// <summary>
        /// Filled on the first GetAllConvertibleRmsTypeClassNames call and reused afterwards, so
        /// mappings added later through PutCashServerType do not show up in it.
        /// </summary>
        private static List<string> convertibleRmsTypeClassNames;

        private static readonly Type RmsAssignableType = typeof(IRmsAssignable<>);

        private static void ProcessIRmsAssignableType(Type type)
        {
            // Example: if A declares IRmsAssignable<X> and B derives from A and declares
            // IRmsAssignable<Y>, processing B adds only Y to B. X stays mapped to A, which avoids
            // a duplicate key.
            type.GetInterfaces()
                .Where(itf => IsRmsAssignableType(itf) && !CheckIsBaseClassInterface(type, itf))
                .Select(itf => itf.GetGenericArguments()[0])
                .ForEach(rmsType => RmsToCashServerTypeMapping.Value.Add(rmsType, type));
        }

        private static bool IsRmsAssignableType(Type itf)
        {
            return itf.IsGenericType && (itf.GetGenericTypeDefinition() == RmsAssignableType);
        }

        private static bool CheckIsBaseClassInterface(Type type, Type itf)
        {
            // GetInterfaces includes inherited interfaces, so a match on any ancestor counts as
            // inherited.
            for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
            {
                if (baseType.GetInterfaces().Contains(itf))
                {
                    return true;
                }
            }
            return false;
        }

        private static void PutCashServerType(Type type)
        {
            // FrontEntity subclasses and other non-server types are skipped, so only server
            // entities become conversion targets.
            if (!type.IsSubclassOf(typeof(ServerEntity)))
            {
                return;
            }

            ProcessIRmsAssignableType(type);
        }

        /// <summary>
        /// Public entry for registering a type; for a type whose RMS types are already mapped, for
        /// example one found by the assembly scan, Dictionary.Add throws.
        /// </summary>
        public static void PutCashServerType<T>() where T : ServerEntity, new()
        {
            PutCashServerType(typeof(T));
        }
        
        /// <summary>
        /// Runs before the first use of any member, so lookups always see the scanned assembly
        /// types.
        /// </summary>
        static ObjectConverter()
        {
            // Регистрируем фронтовые и серверные сущности
            var cs_entities = System.Reflection.Assembly.GetExecutingAssembly().GetTypes().Where(cashServerType =>
                                                 cashServerType.IsSubclassOf(typeof(FrontEntity)) ||
                                                 cashServerType.IsSubclassOf(typeof(ServerEntity)));
            foreach (var cs_entity in cs_entities)
            {
                EntitiesRegistryBase.AddTypeWithFullName(cs_entity);
                PutCashServerType(cs_entity);
            }
        }

        public static bool IsConvertibleRmsType(Type rmsType)
        {
            return RmsToCashServerTypeMapping.Value.ContainsKey(rmsType);
        }

        /// <summary>
        /// Uses the registry's class name for each mapped RMS type.
        /// </summary>
        public static List<string> GetAllConvertibleRmsTypeClassNames()
        {
            return convertibleRmsTypeClassNames ??
                   (convertibleRmsTypeClassNames = RmsToCashServerTypeMapping.Value.Keys.Select(EntitiesRegistryBase.GetClassName).ToList());
        }

        /// <summary>
        /// The lookup uses the exact runtime type, so a subclass of a mapped RMS type is not found
        /// and causes an ArgumentException.
        /// </summary>
        public static Type GetServerEntityTypeForRmsEntity(PersistedEntity rmsEntity)
        {
            if (rmsEntity == null)
            {
                throw new ArgumentNullException("rmsEntity");
            }
            
            var type = rmsEntity.GetType();
            Type serverEntityType;
            if (!RmsToCashServerTypeMapping.Value.TryGetValue(type, out serverEntityType))
            {
                throw new ArgumentException(String.Format("Cannot convert instance of type '{0}'. Use IRmsAssignable<T> interface declaration.", type), "rmsEntityType");
            }
            
            return serverEntityType;
        }

        public static void ConvertRmsEntityToServerEntity(PersistedEntity rmsEntity, ServerEntity csEntity, IDeserializationContext cache)
        {
            if (rmsEntity == null)
            {
                throw new ArgumentNullException("rmsEntity");
            }
            if (csEntity == null)
            {
                throw new ArgumentNullException("csEntity");
            }
            if (cache == null)
            {
                throw new ArgumentNullException("cache");
            }
            
            // Conversion is only allowed between entities with the same Id.
            if (rmsEntity.Id != csEntity.Id)
            {
                throw new ArgumentException(String.Format("Cannot convert {0} ({1}) to {2} ({3})", rmsEntity.GetType(), rmsEntity.Id, csEntity.GetType(), csEntity.Id));
            }

            // Any failure is rethrown as RmsEntityConversionException, carrying the id, revision
            // and both type names, with the original exception as the inner one. This covers a
            // failure while building the delegate, a failed cast in the core method, or an error
            // inside ConvertFrom.
            try
            {
                RmsEntityToCsEntityConvertMethods[rmsEntity.GetType()].Invoke(rmsEntity, csEntity, cache);
            }
            catch (Exception e)
            {
                throw new RmsEntityConversionException(
                    string.Format("Cannot convert rms entity {0} rev {1} from type {2} to type {3}.",
                                  rmsEntity.Id, rmsEntity.Revision, rmsEntity.GetType().FullName, csEntity.GetType().FullName), e);
            }
        }

        /// <summary>
        /// Builds a lambda that calls the private generic core method closed over rmsEntityType,
        /// then compiles it. Each later conversion is a direct delegate call instead of a
        /// reflection call. The type argument meets the PersistedEntity constraint because it is
        /// always the runtime type of a PersistedEntity.
        /// </summary>
        private static Action<PersistedEntity, ServerEntity, IDeserializationContext> CreateRmsEntityToCsEntityConverter(Type rmsEntityType)
        {
            const string castMethodName = "ConvertRmsEntityToCashServerEntityCore";
            var rmsEntityParameter = Expression.Parameter(typeof(PersistedEntity), "rmsEntity");
            var csEntityParameter = Expression.Parameter(typeof(ServerEntity), "csEntity");
            var cacheParameter = Expression.Parameter(typeof(IDeserializationContext), "cache");
            var methodCallExpression = Expression.Call(typeof(ObjectConverter), castMethodName, new[] { rmsEntityType },
                                                       new Expression[] { rmsEntityParameter, csEntityParameter, cacheParameter });
            return (Action<PersistedEntity, ServerEntity, IDeserializationContext>)
                Expression.Lambda(typeof(Action<PersistedEntity, ServerEntity, IDeserializationContext>),
                                    methodCallExpression, new[] { rmsEntityParameter, csEntityParameter, cacheParameter }).Compile();
        }

        private static void ConvertRmsEntityToCashServerEntityCore<T>(PersistedEntity rmsEntity, ServerEntity csEntity, IDeserializationContext cache)
            where T : PersistedEntity
        {
            // Throws InvalidCastException when the server entity does not implement IRmsAssignable
            // for this RMS type.
            var iRmsAssignable = (IRmsAssignable<T>)csEntity;
            iRmsAssignable.ConvertFrom((T)rmsEntity, cache);
        }
    }
}
