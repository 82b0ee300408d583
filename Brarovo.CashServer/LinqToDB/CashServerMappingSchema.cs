/*
 * Builds one linq2db mapping schema that writes server and front entities as their Guid ids and
 * reads them back as entity objects, and also converts several value types to strings, tick counts
 * or ARGB numbers. The private constructor first fills three entity lookup tables, then the
 * converter table, then registers the expressions linq2db calls. Writes go through
 * ConvertParameterValue and reads go through ConvertChangeType. Reads resolve ids through a
 * deserialization context that the caller installs on the current thread with
 * SetDeserializationContext and removes with ResetDeserializationContext.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using LinqToDB.Common;
using LinqToDB.Data;
using LinqToDB.Expressions;
using LinqToDB.Mapping;
using LinqToDB.Internal.SqlProvider;
using Brarovo.CashServer.Data;
using Brarovo.CashServer.Data.Deliveries;
using Brarovo.CashServer.Data.Entities;
using Brarovo.CashServer.LinqToDB.SQLite;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.Data;
using Brarovo.Framework.Common.XmlSerialization.DeserializationContexts;
using Brarovo.Framework.Data;
using ProductGroup = Brarovo.CashServer.Data.ProductGroup;
using ReserveStatus = Brarovo.Data.ReserveStatus;
using Role = Brarovo.CashServer.Data.Role;
using User = Brarovo.CashServer.Data.User;
using PayInOutType = Brarovo.CashServer.Data.PayInOutType;

namespace Brarovo.CashServer.LinqToDB
{
	internal sealed class CashServerMappingSchema : MappingSchema
	{
		/// <summary>
		/// The single shared instance; the static conversion helpers below call back into it.
		/// </summary>
		internal static CashServerMappingSchema Instance { get; } = new CashServerMappingSchema();

		/// <summary>
		/// Each thread has its own slot, so reads running on different threads can use different
		/// contexts.
		/// </summary>
		[ThreadStatic]
		private static IDeserializationContext deserializationContext;
		/// <summary>
		/// Entity types that are read back only as server entities that already exist in the
		/// context.
		/// </summary>
		private readonly HashSet<Type> knownXmlSavedServerEntityTypes = new();
		/// <summary>
		/// Maps an entity interface to the concrete server entity type that the context returns for
		/// an id.
		/// </summary>
		private readonly Dictionary<Type, Type> serverEntityInterfaceTypeToEntityType = new();
		private readonly Dictionary<Type, Type> frontEntityInterfaceTypeToEntityType = new();
		/// <summary>
		/// Keyed by the converted type; each non-generic value type is also keyed by its
		/// Nullable&lt;T&gt; form, pointing to the same converter.
		/// </summary>
		private readonly Dictionary<Type, IValueConverter> converters = new();

		private CashServerMappingSchema()
		{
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

			AddServerEntityInterfaceToTypeMapping<IRole, Role>();
			AddServerEntityInterfaceToTypeMapping<IUser, User>();
			AddServerEntityInterfaceToTypeMapping<IProductGroup, ProductGroup>();

			AddFrontEntityInterfaceToTypeMapping<IDeliveryOrderEntity, DeliveryOrder>();

			// Each type is added with Dictionary.Add, so two converters for the same type would
			// make the constructor throw ArgumentException; TimeSpanConverter, for example, is
			// stored under both TimeSpan and TimeSpan?.
			foreach (var converter in GetConverters())
			{
				var type = converter.Type;
				converters.Add(type, converter);

				if (type.IsValueType && !type.IsGenericType)
				{
					converters.Add(typeof(Nullable<>).MakeGenericType(type), converter);
				}
			}

			// Guids go to the database as upper-case text, as the ADO.NET helpers write and look them up
			// (DbCommandExtensions.AddParameter).
			SetConvertExpression<Guid, DataParameter>(id => new DataParameter(null, id.ToString().ToUpper(), global::LinqToDB.DataType.NVarChar));
			// A null Guid? becomes a parameter whose value is null, still typed NVarChar.
			SetConvertExpression<Guid?, DataParameter>(id => new DataParameter(null, id == null ? null : id.Value.ToString().ToUpper(), global::LinqToDB.DataType.NVarChar));

			AddLinqToDBTwoWayConversions<IAccount>();
			AddLinqToDBTwoWayConversions<IAccountingCategory>();
			AddLinqToDBTwoWayConversions<ICardDiscountType>();
			AddLinqToDBTwoWayConversions<ICashDrawer>();
			AddLinqToDBTwoWayConversions<ICashFlowCategory>();
			AddLinqToDBTwoWayConversions<ICashRegister>();
			AddLinqToDBTwoWayConversions<IClientPriceCategory>();
			AddLinqToDBTwoWayConversions<ICookingPlaceType>();
			AddLinqToDBTwoWayConversions<IMarketingSource>();
			AddLinqToDBTwoWayConversions<IMeasuringUnit>();
			AddLinqToDBTwoWayConversions<IModifierSchema>();
			AddLinqToDBTwoWayConversions<IOuterEconomicActivityNomenclatureCode>();
			AddLinqToDBTwoWayConversions<IPayInOutType>();
			AddLinqToDBTwoWayConversions<IPaymentType>();
			AddLinqToDBTwoWayConversions<IProduct>();
			AddLinqToDBTwoWayConversions<IProductCategory>();
			AddLinqToDBTwoWayConversions<IProductGroup>();
			AddLinqToDBTwoWayConversions<IProductItemCategory>();
			AddLinqToDBTwoWayConversions<IProductScale>();
			AddLinqToDBTwoWayConversions<IProductSize>();
			AddLinqToDBTwoWayConversions<IRegion>();
			AddLinqToDBTwoWayConversions<IRemovalType>();
			AddLinqToDBTwoWayConversions<IRestaurantSection>();
			AddLinqToDBTwoWayConversions<IRole>();
			AddLinqToDBTwoWayConversions<IStore>();
			AddLinqToDBTwoWayConversions<ITaxCategory>();
			AddLinqToDBTwoWayConversions<IUser>();
			AddLinqToDBTwoWayConversions<IWaiterTeam>();

			// These value types also get the entity-style expressions, but the converter table is
			// checked before any entity handling.
			AddLinqToDBTwoWayConversions<ProductTransferType>();
			AddLinqToDBTwoWayConversions<ProductType>();
			AddLinqToDBTwoWayConversions<RoleScheduleType>();
			AddLinqToDBTwoWayConversions<UserActionEventType>();
			AddLinqToDBTwoWayConversions<TransactionType>();
			AddLinqToDBTwoWayConversions<FfdAgentType>();
			AddLinqToDBTwoWayConversions<TimeSpan>();
			AddLinqToDBTwoWayConversions<TimeSpan?>();

			AddLinqToDBTwoWayConversions<RgbColor?>();
		}

		/// <summary>
		/// Registers the write side through EntityToDataParameter and a Guid reader through
		/// GuidToEntity; both end in ConvertParameterValue or ConvertChangeType on the shared
		/// instance. The string reader is skipped for types whose converter already stores them as
		/// string, such as ProductType, because their stored text comes from that converter and is
		/// not a Guid.
		/// </summary>
		private void AddLinqToDBTwoWayConversions<T>()
		{
			SetConvertExpression((T value) => EntityToDataParameter(value));

			SetConverter((Guid key) => GuidToEntity<T>(key));

			if (!converters.TryGetValue(typeof(T), out var converter) || converter.DbType != typeof(string))
			{
				SetConverter((string key) => StringGuidToEntity<T>(key));
			}
		}

		private static T GuidToEntity<T>(Guid id)
		{
			return (T)Instance.ConvertChangeType(id, typeof(T));
		}

		/// <summary>
		/// A null string or one that is not a Guid leaves the result null; for example, "abc" read
		/// as an entity interface gives null.
		/// </summary>
		private static T StringGuidToEntity<T>(string stringId)
		{
			object convertionResult = null;
			if (Guid.TryParse(stringId, out var guid))
			{
				convertionResult = Instance.ConvertChangeType(guid, typeof(T));
			}

			return (T)convertionResult;
		}

		/// <summary>
		/// The parameter has no name; an entity becomes its Id boxed as Guid?, and a null entity
		/// becomes null.
		/// </summary>
		private static DataParameter EntityToDataParameter<T>(T entity)
		{
			var value = Instance.ConvertParameterValue(entity, typeof(T));
			return new DataParameter(null, value);
		}
		
		/// <summary>
		/// Puts typed conversions behind the object-based IValueConverter; null passes straight
		/// through in both directions without calling the typed method, and Type and DbType record
		/// the two sides for the lookups.
		/// </summary>
		private abstract class BaseConverter<TValue, TDbValue> : IValueConverter
		{
			protected abstract TDbValue ConvertToDbValue(TValue value);
			protected abstract TValue ConvertFromDbValue(TDbValue value);

			public object ConvertToDbValue(object value) => value is null ? null : ConvertToDbValue((TValue)value);
			public object ConvertFromDbValue(object value) => value is null ? null : ConvertFromDbValue((TDbValue)value);
			public Type Type { get; } = typeof(TValue);
			public Type DbType { get; } = typeof(TDbValue);
		}

		private sealed class GenericConverter<TValue, TDbValue> : BaseConverter<TValue, TDbValue>
		{
			private readonly Func<TValue, TDbValue> convertTo;
			private readonly Func<TDbValue, TValue> convertFrom;

			public GenericConverter(Func<TValue, TDbValue> convertTo, Func<TDbValue, TValue> convertFrom)
			{
				this.convertTo = convertTo;
				this.convertFrom = convertFrom;
			}

			protected override TDbValue ConvertToDbValue(TValue value) => convertTo(value);
			protected override TValue ConvertFromDbValue(TDbValue value) => convertFrom(value);
		}

		private sealed class TimeSpanConverter : BaseConverter<TimeSpan, long>
		{
			/// <summary>
			/// Stored as a tick count, so one second is stored as 10,000,000.
			/// </summary>
			protected override long ConvertToDbValue(TimeSpan value) => value.Ticks;
			protected override TimeSpan ConvertFromDbValue(long value) => new(value);
		}

		private sealed class RgbColorConverter : BaseConverter<RgbColor, long>
		{
			/// <summary>
			/// Stored as the ToArgb value in a long and read back through an int cast.
			/// </summary>
			protected override long ConvertToDbValue(RgbColor value) => value.ToArgb();
			protected override RgbColor ConvertFromDbValue(long value) => new((int)value);
		}

		/// <summary>
		/// Each string-backed converter writes the type's _Value and reads it back with that type's
		/// Parse.
		/// </summary>
		private static IEnumerable<IValueConverter> GetConverters()
		{
			yield return new GenericConverter<RoleScheduleType, string>(x => x._Value, RoleScheduleType.Parse);
			yield return new GenericConverter<Permission, string>(x => x._Value, Permission.Parse);
			yield return new GenericConverter<ProductType, string>(x => x._Value, ProductType.Parse);
			yield return new GenericConverter<ProductTransferType, string>(x => x._Value, ProductTransferType.Parse);
			yield return new GenericConverter<UserActionEventType, string>(x => x._Value, UserActionEventType.Parse);
			yield return new GenericConverter<ReserveStatus, string>(x => x._Value, ReserveStatus.Parse);
			yield return new GenericConverter<TransactionType, string>(x => x._Value, TransactionType.Parse);
			yield return new GenericConverter<FfdAgentType, string>(x => x._Value, FfdAgentType.Parse);
			yield return new TimeSpanConverter();
			yield return new RgbColorConverter();
		}

		/// <summary>
		/// Checks in a fixed order: a registered converter comes first, then any registered entity
		/// type is reduced to its id, and anything else passes through unchanged; an IProduct
		/// value, for example, comes out as its Id as a Guid?, and a null product as null.
		/// </summary>
		public object ConvertParameterValue(object value, Type systemType)
		{
			if (converters.TryGetValue(systemType, out var converter))
			{
				return converter.ConvertToDbValue(value);
			}

			if (knownXmlSavedServerEntityTypes.Contains(systemType) ||
				serverEntityInterfaceTypeToEntityType.ContainsKey(systemType) ||
				frontEntityInterfaceTypeToEntityType.ContainsKey(systemType))
			{
				// The value must implement IEntity, or this cast throws.
				return ConvertEntityToId((IEntity)value);
			}

			return value;
		}

		/// <summary>
		/// Checks in this order: converters, then interface-mapped server and front entities
		/// fetched from the context by id, then XML-saved types that must already exist in the
		/// context, and finally linq2db's default ChangeType. The interface branches read
		/// DeserializationContext before they check the id, so without a context they throw
		/// InvalidOperationException even for a null id; the XML-saved branch reads the context
		/// only for a non-null id. The (Guid?) casts need the value to be a Guid or null.
		/// </summary>
		public object ConvertChangeType(object value, Type conversionType)
		{
			if (converters.TryGetValue(conversionType, out var converter))
			{
				return converter.ConvertFromDbValue(value);
			}

			if (serverEntityInterfaceTypeToEntityType.TryGetValue(conversionType, out var entityType))
			{
				return GetOrCreateServerEntityById((Guid?)value, entityType, DeserializationContext);
			}

			if (frontEntityInterfaceTypeToEntityType.TryGetValue(conversionType, out entityType))
			{
				return GetOrCreateFrontEntityById((Guid?)value, entityType, DeserializationContext);
			}

			if (knownXmlSavedServerEntityTypes.Contains(conversionType))
			{
				return value == null ? null : DeserializationContext.GetExistingServerEntity<ServerEntity>((Guid)value);
			}

			return ChangeType(value, conversionType);
		}

		/// <summary>
		/// Records the type as one read back only as an existing server entity, and tells linq2db
		/// that its column holds a Guid.
		/// </summary>
		private void AddXmlSavedServerEntityType<T>()
			where T : IServerEntity
		{
			knownXmlSavedServerEntityTypes.Add(typeof(T));
			SetDataType(typeof(T), global::LinqToDB.DataType.Guid); // stored as the entity's id
		}

		/// <summary>
		/// Dictionary.Add makes a second registration of the same interface throw.
		/// </summary>
		private void AddServerEntityInterfaceToTypeMapping<TInterface, TType>()
			where TInterface : IServerEntity
			where TType : ServerEntity, TInterface
		{
			serverEntityInterfaceTypeToEntityType.Add(typeof(TInterface), typeof(TType));
			SetDataType(typeof(TInterface), global::LinqToDB.DataType.Guid); // stored as the entity's id
		}

		private void AddFrontEntityInterfaceToTypeMapping<TInterface, TType>()
			where TInterface : IFrontEntity
			where TType : FrontEntity, TInterface
		{
			frontEntityInterfaceTypeToEntityType.Add(typeof(TInterface), typeof(TType));
			SetDataType(typeof(TInterface), global::LinqToDB.DataType.Guid); // stored as the entity's id
		}

		/// <summary>
		/// Installs the context for the current thread only when the slot is empty; if a context is
		/// already there it throws InvalidOperationException, so each Set must be matched by a
		/// Reset with the same instance before the next Set.
		/// </summary>
		internal static void SetDeserializationContext(IDeserializationContext context)
		{
			if (Interlocked.CompareExchange(ref deserializationContext, context, null) != null)
			{
				throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// Clears the slot only if it holds exactly this instance; a different context or an empty
		/// slot throws InvalidOperationException and leaves the slot unchanged.
		/// </summary>
		internal static void ResetDeserializationContext(IDeserializationContext context)
		{
			if (!ReferenceEquals(Interlocked.CompareExchange(ref deserializationContext, null, context), context))
			{
				throw new InvalidOperationException();
			}
		}

		internal static IDeserializationContext DeserializationContext
			=> deserializationContext
			   ?? throw new InvalidOperationException();

		/// <summary>
		/// Checks in the same order as ConvertChangeType(object, Type), but takes an explicit
		/// context and a non-null id, so it does not use the thread-static slot.
		/// </summary>
		public TConversionType ConvertChangeType<TConversionType>(Guid id, IDeserializationContext context)
		{
			if (converters.TryGetValue(typeof(TConversionType), out var converter))
			{
				return (TConversionType)converter.ConvertFromDbValue(id);
			}

			if (serverEntityInterfaceTypeToEntityType.TryGetValue(typeof(TConversionType), out var entityType))
			{
				return (TConversionType)(object)GetOrCreateServerEntityById(id, entityType, context);
			}

			if (frontEntityInterfaceTypeToEntityType.TryGetValue(typeof(TConversionType), out entityType))
			{
				return (TConversionType)(object)GetOrCreateFrontEntityById(id, entityType, context);
			}

			if (knownXmlSavedServerEntityTypes.Contains(typeof(TConversionType)))
			{
				return (TConversionType)(object)context.GetExistingServerEntity<ServerEntity>(id);
			}

			return (TConversionType)ChangeType(id, typeof(TConversionType));
		}

		/// <summary>
		/// DbType is compared with string when deciding whether to register the Guid-text reader.
		/// </summary>
		private interface IValueConverter
		{
			object ConvertToDbValue(object value);
			object ConvertFromDbValue(object value);
			Type Type { get; }
			Type DbType { get; }
		}

		private static object ConvertEntityToId(IEntity entity)
		{
			return entity == null ? null : (Guid?)entity.Id;
		}

		/// <summary>
		/// A null id returns null without asking the context; otherwise the context is asked for an
		/// entity of the mapped concrete type.
		/// </summary>
		private static ServerEntity GetOrCreateServerEntityById(Guid? id, Type entityType, IDeserializationContext context)
		{
			return id == null ? null : context.GetRootEntity<ServerEntity>(id.Value, entityType);
		}

		private static FrontEntity GetOrCreateFrontEntityById(Guid? id, Type entityType, IDeserializationContext context)
		{
			return id == null ? null : context.GetRootEntity<FrontEntity>(id.Value, entityType);
		}
	}
}
