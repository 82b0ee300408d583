/*
 * Maps entity-typed members to and from database values for BLToolkit through one shared instance.
 * Outgoing parameters go through ConvertParameterValue and incoming values through
 * ConvertChangeType. Both check four tables in the same order: value converters first, then
 * server-entity interface mappings, then front-entity interface mappings, then the set of
 * XML-saved server types, and anything else goes to the base schema. Entity columns hold Guid ids,
 * and reading an id back asks an IDeserializationContext for the entity object. That context is
 * supplied either explicitly or through a per-thread slot bracketed by SetDeserializationContext
 * and ResetDeserializationContext.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using BLToolkit.Mapping;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Deliveries;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.Data;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using IDeliveryOrderEntity = Brarovo.CashServer.Services.Data.Deliveries.IDeliveryOrderEntity;

namespace Brarovo.CashServer.BLToolkit
{
    internal sealed class CashServerMappingSchema : MappingSchema
	{
        #region Static Members

        /// <summary>
        /// The constructor is private, so this is the only instance; GenericMemberMapper and
        /// ServerEntityObjectFactory both go through it.
        /// </summary>
        internal static CashServerMappingSchema Instance { get; } = new CashServerMappingSchema();

        #endregion

        #region Fields

        /// <summary>
        /// Each thread has its own slot, so the context set on one thread is invisible to mapping
        /// code running on another thread.
        /// </summary>
        [ThreadStatic]
        private static IDeserializationContext deserializationContext;

        /// <summary>
        /// Types whose entities are only looked up among objects already held by the
        /// deserialization context.
        /// </summary>
        private readonly HashSet<Type> knownXmlSavedServerEntityTypes = new HashSet<Type>();
        /// <summary>
        /// Maps an entity interface to the concrete ServerEntity type handed to GetRootEntity when
        /// an id is read back.
        /// </summary>
        private readonly Dictionary<Type, Type> serverEntityInterfaceTypeToEntityType = new Dictionary<Type, Type>();
        private readonly Dictionary<Type, Type> frontEntityInterfaceTypeToEntityType = new Dictionary<Type, Type>();
        /// <summary>
        /// Keyed by the converter's CLR type, and for non-generic value types also by the matching
        /// Nullable type.
        /// </summary>
        private readonly Dictionary<Type, IValueConverter> converters = new Dictionary<Type, IValueConverter>();

        #endregion

        #region .ctor

        private CashServerMappingSchema()
        {
            // These go into a HashSet, so registering a type twice is harmless.
            AddXmlSavedServerEntityType<IAccount>();
            AddXmlSavedServerEntityType<IAccountingCategory>();
            AddXmlSavedServerEntityType<IAllergenGroup>();
            AddXmlSavedServerEntityType<ICardDiscountType>();
            AddXmlSavedServerEntityType<ICashRegister>();
            AddXmlSavedServerEntityType<ICashDrawer>();
            AddXmlSavedServerEntityType<ICashFlowCategory>();
            AddXmlSavedServerEntityType<ICity>();
            AddXmlSavedServerEntityType<IClientPriceCategory>();
            AddXmlSavedServerEntityType<ICookingPlaceType>();
            AddXmlSavedServerEntityType<IDeliveryCancelCause>();
            AddXmlSavedServerEntityType<IGroup>();
            AddXmlSavedServerEntityType<IMarketingSource>();
            AddXmlSavedServerEntityType<IMeasuringUnit>();
            AddXmlSavedServerEntityType<IModifierSchema>();
            AddXmlSavedServerEntityType<IPayInOutType>();
            AddXmlSavedServerEntityType<IPaymentType>();
            AddXmlSavedServerEntityType<IProduct>();
            AddXmlSavedServerEntityType<IOuterEconomicActivityNomenclatureCode>();
            AddXmlSavedServerEntityType<IProductCategory>();
            AddXmlSavedServerEntityType<IProductItemCategory>();
            AddXmlSavedServerEntityType<IProductSize>();
            AddXmlSavedServerEntityType<IPaymentMethod>();
            AddXmlSavedServerEntityType<IProductScale>();
            AddXmlSavedServerEntityType<IRegion>();
            AddXmlSavedServerEntityType<IRemovalType>();
            AddXmlSavedServerEntityType<IRestaurantSection>();
            AddXmlSavedServerEntityType<IStore>();
            AddXmlSavedServerEntityType<ISurveyItem>();
            AddXmlSavedServerEntityType<ITable>();
            AddXmlSavedServerEntityType<ITaxCategory>();
            AddXmlSavedServerEntityType<PayInOutType>();
            AddXmlSavedServerEntityType<IWaiterTeam>();

            // Dictionary.Add throws ArgumentException on a repeated interface, so each interface
            // may be mapped to only one type, and a repeat would fail construction of Instance.
            AddServerEntityInterfaceToTypeMapping<IRole, Role>();
            AddServerEntityInterfaceToTypeMapping<IUser, User>();
            AddServerEntityInterfaceToTypeMapping<IProductGroup, ProductGroup>();

            AddFrontEntityInterfaceToTypeMapping<IDeliveryOrderEntity, DeliveryOrder>();

            // A converter type repeated in GetConverters would make converters.Add throw during
            // construction.
            foreach (var converter in GetConverters())
            {
                var convertType = converter.Type;

                converters.Add(convertType, converter);
                // Example: TimeSpanConverter reports TimeSpan, so it is stored under both TimeSpan
                // and TimeSpan?. Generic value types are skipped, so Nullable<T> itself is never
                // wrapped a second time.
                if (convertType.IsValueType && !convertType.IsGenericType)
                    converters.Add(typeof(Nullable<>).MakeGenericType(convertType), converter);
            }
        }

        #endregion

        #region Public Methods

        private void AddXmlSavedServerEntityType<T>()
            where T : IServerEntity
        {
            knownXmlSavedServerEntityTypes.Add(typeof(T));
        }

        private void AddServerEntityInterfaceToTypeMapping<TInterface, TType>()
            where TInterface : IServerEntity
            where TType : ServerEntity, TInterface
        {
            serverEntityInterfaceTypeToEntityType.Add(typeof(TInterface), typeof(TType));
        }

        private void AddFrontEntityInterfaceToTypeMapping<TInterface, TType>()
            where TInterface : IFrontEntity
            where TType : FrontEntity, TInterface
        {
            frontEntityInterfaceTypeToEntityType.Add(typeof(TInterface), typeof(TType));
        }

        private static IEnumerable<IValueConverter> GetConverters()
        {
            yield return new GenericConverter<RoleScheduleType, string>(x => x._Value, RoleScheduleType.Parse);
            yield return new GenericConverter<Permission, string>(x => x._Value, Permission.Parse);
            yield return new GenericConverter<ProductType, string>(x => x._Value, ProductType.Parse);
            yield return new GenericConverter<ProductTransferType, string>(x => x._Value, ProductTransferType.Parse);
            yield return new GenericConverter<UserActionEventType, string>(x => x._Value, UserActionEventType.Parse);
            yield return new GenericConverter<ReserveStatus, string>(x => x._Value, ReserveStatus.Parse);
            yield return new GenericConverter<TransactionType, string>(x => x._Value, TransactionType.Parse);
            yield return new TimeSpanConverter();
            yield return new RgbColorConverter();
        }

        /// <summary>
        /// A typed variant for callers that already hold a Guid and a context, so it does not touch
        /// the per-thread slot. The lookup order matches the object overload, but because the id
        /// cannot be null there is no null branch.
        /// </summary>
        public TConversionType ConvertChangeType<TConversionType>(Guid id, IDeserializationContext context)
        {
            if (converters.TryGetValue(typeof(TConversionType), out var converter))
            {
                return (TConversionType)converter.ConvertFromDbValue(id);
            }

            if (serverEntityInterfaceTypeToEntityType.TryGetValue(typeof(TConversionType), out var serverEntityType))
            {
                return (TConversionType)(object)GetOrCreateServerEntityById(id, serverEntityType, context);
            }

            if (frontEntityInterfaceTypeToEntityType.TryGetValue(typeof(TConversionType), out var frontEntityType))
            {
                return (TConversionType)(object)GetOrCreateFrontEntityById(id, frontEntityType, context);
            }

            // Types found in none of the tables fall back to BLToolkit's own conversion of the
            // boxed Guid.
            if (!knownXmlSavedServerEntityTypes.Contains(typeof(TConversionType)))
            {
                return (TConversionType)base.ConvertChangeType(id, typeof(TConversionType));
            }

            // Known XML-saved types are fetched from the context as existing entities rather than
            // created.
            return (TConversionType)(object)context.GetExistingServerEntity<ServerEntity>(id);
        }

        #endregion

        #region Base Overrides

        /// <summary>
        /// Write direction: turns a member value into what is sent to the database.
        /// </summary>
        public override object ConvertParameterValue(object value, Type systemType)
        {
            if (converters.TryGetValue(systemType, out var converter))
            {
                return converter.ConvertToDbValue(value);
            }

            if (!knownXmlSavedServerEntityTypes.Contains(systemType)
                && !serverEntityInterfaceTypeToEntityType.ContainsKey(systemType)
                && !frontEntityInterfaceTypeToEntityType.ContainsKey(systemType))
            {
                return base.ConvertParameterValue(value, systemType);
            }

            // Every entity-typed member is stored as its id, so the value must implement IEntity.
            return ConvertEntityToId((IEntity)value);
        }

        /// <summary>
        /// Read direction: turns a database value into the member type. The entity branches read
        /// DeserializationContext, which throws if no context is set on this thread.
        /// </summary>
        public override object ConvertChangeType(object value, Type conversionType)
        {
            if (converters.TryGetValue(conversionType, out var converter))
            {
                return converter.ConvertFromDbValue(value);
            }

            if (serverEntityInterfaceTypeToEntityType.TryGetValue(conversionType, out var serverEntityType))
            {
                // Unboxing to Guid? accepts both a boxed Guid and null, and a null column yields a
                // null reference instead of an entity.
                return GetOrCreateServerEntityById((Guid?) value, serverEntityType, DeserializationContext);
            }

            if (frontEntityInterfaceTypeToEntityType.TryGetValue(conversionType, out var frontEntityType))
            {
                return GetOrCreateFrontEntityById((Guid?) value, frontEntityType, DeserializationContext);
            }

            if (!knownXmlSavedServerEntityTypes.Contains(conversionType))
            {
                return base.ConvertChangeType(value, conversionType);
            }

            var serverEntityId = (Guid?)value;
            if (serverEntityId != null)
            {
                // NOTE: здесь мы не создаем новый экземпляр класса, т.к. все такие классы были инициализированы раньше
                return DeserializationContext.GetExistingServerEntity<ServerEntity>(serverEntityId.Value);
            }
            return null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A null entity becomes a null Guid?; otherwise the entity's Id is returned boxed.
        /// </summary>
        private static object ConvertEntityToId(IEntity entity)
        {
            return entity == null ? (Guid?)null : entity.Id;
        }

        /// <summary>
        /// A missing id short-circuits to null without consulting the context.
        /// </summary>
        private static ServerEntity GetOrCreateServerEntityById(Guid? id, Type entityType, IDeserializationContext context)
        {
            if (id.HasValue)
                return context.GetRootEntity<ServerEntity>(id.Value, entityType);
            return null;
        }

        private static FrontEntity GetOrCreateFrontEntityById(Guid? id, Type entityType, IDeserializationContext context)
        {
            if (id.HasValue)
                return context.GetRootEntity<FrontEntity>(id.Value, entityType);
            return null;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Fills this thread's slot only if it is empty; a second Set without a Reset throws
        /// InvalidOperationException and keeps the first context.
        /// </summary>
        internal static void SetDeserializationContext(IDeserializationContext context)
        {
            if (Interlocked.CompareExchange(ref deserializationContext, context, null) != null)
                throw new InvalidOperationException();
        }

        /// <summary>
        /// Clears the slot only if it still holds this exact instance; otherwise it throws and
        /// leaves the slot as it was, so Set and Reset must pair on the same thread with the same
        /// object.
        /// </summary>
        internal static void ResetDeserializationContext(IDeserializationContext context)
        {
            if (Interlocked.CompareExchange(ref deserializationContext, null, context) != context)
                throw new InvalidOperationException();
        }

        /// <summary>
        /// Throws InvalidOperationException outside a Set/Reset bracket on the calling thread.
        /// </summary>
        internal static IDeserializationContext DeserializationContext
        {
            get
            {
                if (deserializationContext == null)
                    throw new InvalidOperationException();
                return deserializationContext;
            }
        }

        #endregion

        #region Nested Types

        #region IValueConverter

        /// <summary>
        /// Type is the CLR-side type that serves as the key in the converters table.
        /// </summary>
        private interface IValueConverter
        {
            object ConvertToDbValue(object value);
            object ConvertFromDbValue(object value);
            Type Type { get; }
        }

        #endregion

        #region BaseConverter

        private abstract class BaseConverter<TValue, TDbValue> : IValueConverter
        {
            #region Protected Methods

            protected abstract TDbValue ConvertToDbValue(TValue value);
            protected abstract TValue ConvertFromDbValue(TDbValue value);

            #endregion

            #region IValueConverter impementation

            /// <summary>
            /// Null passes through untouched in both directions. A non-null boxed T? is boxed as T,
            /// so the cast to TValue works for nullable members too.
            /// </summary>
            public object ConvertToDbValue(object value)
            {
                return value == null ? null : ConvertToDbValue((TValue)value);
            }

            public object ConvertFromDbValue(object value)
            {
                return value == null ? null : ConvertFromDbValue((TDbValue)value);
            }

            public Type Type => typeof(TValue);

            #endregion
        }

        #endregion

        #region GenericConverter

        /// <summary>
        /// Wraps a pair of delegates; for example, RoleScheduleType is stored as its _Value string
        /// and rebuilt with RoleScheduleType.Parse.
        /// </summary>
        private sealed class GenericConverter<TValue, TDbValue> : BaseConverter<TValue, TDbValue>
        {
            private readonly Func<TValue, TDbValue> convertTo;
            private readonly Func<TDbValue, TValue> convertFrom;

            public GenericConverter(Func<TValue, TDbValue> convertTo, Func<TDbValue, TValue> convertFrom)
            {
                this.convertTo = convertTo;
                this.convertFrom = convertFrom;
            }

            protected override TDbValue ConvertToDbValue(TValue value)
            {
                return convertTo(value);
            }

            protected override TValue ConvertFromDbValue(TDbValue value)
            {
                return convertFrom(value);
            }
        }

        #endregion

        #region TimeSpanConverter

        /// <summary>
        /// Stores a TimeSpan as its tick count; for example, 1.5 seconds is written as 15,000,000
        /// and read back as the same TimeSpan.
        /// </summary>
        private sealed class TimeSpanConverter : BaseConverter<TimeSpan, long>
        {
            protected override long ConvertToDbValue(TimeSpan value)
            {
                return value.Ticks;
            }

            protected override TimeSpan ConvertFromDbValue(long value)
            {
                return new TimeSpan(value);
            }
        }

        #endregion

        #region RgbColorConverter

        /// <summary>
        /// Stores the colour as the int from ToArgb and rebuilds it with the RgbColor(int)
        /// constructor.
        /// </summary>
        private sealed class RgbColorConverter : BaseConverter<RgbColor, int>
        {
            protected override int ConvertToDbValue(RgbColor value)
            {
                return value.ToArgb();
            }

            protected override RgbColor ConvertFromDbValue(int value)
            {
                return new RgbColor(value);
            }
        }

        #endregion

        #endregion
    }
}
