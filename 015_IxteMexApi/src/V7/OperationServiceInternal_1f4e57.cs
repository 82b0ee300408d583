/*
 * Converts between the plugin-facing API data objects and the cash server's own entities, in both
 * directions. The *Source methods take an API object, reject null and look up the matching server
 * entity by its Id. The Get variants throw EntityNotFoundException when the lookup finds nothing,
 * and the TryGet variants return null. The *ById methods fetch a server entity by Guid and turn it
 * into an API object with a fresh Data.Projector; each Get*ById wraps its TryGet twin and throws
 * when that yields null. The lookups write paired Start/End trace lines, keyed by a per-call GUID
 * and the calling plugin's name.
 */
extern alias IxteMexApiV7;
using System;
using log4net.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV7::IxteMex.Api.Data.Common;
using IxteMexApiV7::IxteMex.Api.Data.Payments;
using IxteMexApiV7::IxteMex.Api.Data.Taxes;
using IxteMexApiV7::IxteMex.Api.Data.Device;
using IxteMexApiV7::IxteMex.Api.Data.Security;
using IxteMexApiV7::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV7::IxteMex.Api.Data.Organization;
using IxteMexApiV7::IxteMex.Api.Data.Assortment;
using IxteMexApiV7::IxteMex.Api.Exceptions;
using Brarovo.CashServer.Services;
using ServerData = Brarovo.CashServer.Services.Data;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;

namespace IxteMex.Api.V7 {
	using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
		/// <summary>
		/// Returns the server payment type whose Id matches paymentType.Id, or whatever TryGet
		/// returns when none matches; no not-found exception is raised here.
		/// </summary>
		internal ServerData.IPaymentType TryGetPaymentTypeSource(IPaymentType paymentType) {
			// Read once per call so that, with Trace off, neither the GUID nor any message string
			// is built.
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			// The GUID is appended to both the Start and End lines so the two can be matched when
			// calls from several plugins interleave in the log. With tracing off it stays empty
			// and is never used.
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method TryGetPaymentTypeSource from plugin “{plugin.Name}” with paymentType=\"{paymentType?.Id}\" ({methodId})");
			if (paymentType == null)
				throw new ArgumentNullException(nameof(paymentType));
			// Only the Id of the API object is used, so any object whose Id matches a server
			// payment type resolves, whatever its other fields hold.
			var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IPaymentType>(paymentType.Id);
			if (isTraceEnabled)
				Log.Trace($"End method TryGetPaymentTypeSource from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Strict form of TryGetDonationTypeSource: same lookup, but a missing entity throws. When
		/// it throws, no End line is traced, so a Start line without a matching End for the same
		/// GUID marks a failed call.
		/// </summary>
		internal ServerData.IDonationType GetDonationTypeSource(IDonationType donationType) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method GetDonationTypeSource from plugin “{plugin.Name}” with donationType=\"{donationType?.Id}\" ({methodId})");
			if (donationType == null)
				throw new ArgumentNullException(nameof(donationType));
			var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IDonationType>(donationType.Id);
			// The exception carries the API interface type IDonationType, not the server type that
			// was searched, so callers see the type they passed in.
			if (result == null)
				throw new EntityNotFoundException(donationType.Id, typeof(IDonationType));
			if (isTraceEnabled)
				Log.Trace($"End method GetDonationTypeSource from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Lenient twin of GetDonationTypeSource; a null result is returned to the caller
		/// unchanged.
		/// </summary>
		internal ServerData.IDonationType TryGetDonationTypeSource(IDonationType donationType) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method TryGetDonationTypeSource from plugin “{plugin.Name}” with donationType=\"{donationType?.Id}\" ({methodId})");
			if (donationType == null)
				throw new ArgumentNullException(nameof(donationType));
			var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IDonationType>(donationType.Id);
			if (isTraceEnabled)
				Log.Trace($"End method TryGetDonationTypeSource from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Resolves an API tax category to the server tax category with the same Id. It throws
		/// ArgumentNullException for a null argument and EntityNotFoundException when no match
		/// exists.
		/// </summary>
		internal ServerData.ITaxCategory GetTaxCategorySource(ITaxCategory taxCategory) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method GetTaxCategorySource from plugin “{plugin.Name}” with taxCategory=\"{taxCategory?.Id}\" ({methodId})");
			if (taxCategory == null)
				throw new ArgumentNullException(nameof(taxCategory));
			var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.ITaxCategory>(taxCategory.Id);
			if (result == null)
				throw new EntityNotFoundException(taxCategory.Id, typeof(ITaxCategory));
			if (isTraceEnabled)
				Log.Trace($"End method GetTaxCategorySource from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Same lookup as GetTaxCategorySource, but it returns the lookup result even when nothing
		/// was found.
		/// </summary>
		internal ServerData.ITaxCategory TryGetTaxCategorySource(ITaxCategory taxCategory) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method TryGetTaxCategorySource from plugin “{plugin.Name}” with taxCategory=\"{taxCategory?.Id}\" ({methodId})");
			if (taxCategory == null)
				throw new ArgumentNullException(nameof(taxCategory));
			var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.ITaxCategory>(taxCategory.Id);
			if (isTraceEnabled)
				Log.Trace($"End method TryGetTaxCategorySource from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// The API type ICashRegisterInfo maps onto the server type ICashRegister, and the
		/// not-found exception reports ICashRegisterInfo.
		/// </summary>
		internal ServerData.ICashRegister GetCashRegisterInfoSource(ICashRegisterInfo cashRegisterInfo) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method GetCashRegisterInfoSource from plugin “{plugin.Name}” with cashRegisterInfo=\"{cashRegisterInfo?.Id}\" ({methodId})");
			if (cashRegisterInfo == null)
				throw new ArgumentNullException(nameof(cashRegisterInfo));
			var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.ICashRegister>(cashRegisterInfo.Id);
			if (result == null)
				throw new EntityNotFoundException(cashRegisterInfo.Id, typeof(ICashRegisterInfo));
			if (isTraceEnabled)
				Log.Trace($"End method GetCashRegisterInfoSource from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Lenient form of GetCashRegisterInfoSource; it only rejects a null argument.
		/// </summary>
		internal ServerData.ICashRegister TryGetCashRegisterInfoSource(ICashRegisterInfo cashRegisterInfo) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method TryGetCashRegisterInfoSource from plugin “{plugin.Name}” with cashRegisterInfo=\"{cashRegisterInfo?.Id}\" ({methodId})");
			if (cashRegisterInfo == null)
				throw new ArgumentNullException(nameof(cashRegisterInfo));
			var result = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.ICashRegister>(cashRegisterInfo.Id);
			if (isTraceEnabled)
				Log.Trace($"End method TryGetCashRegisterInfoSource from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Unlike every other lookup in this file, cafe sessions are read from FrontEntities rather
		/// than ServerEntities. Code that moves this type between stores must change both the Get
		/// and TryGet variants.
		/// </summary>
		internal ServerData.ICafeSession GetCafeSessionSource(ICafeSession cafeSession) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method GetCafeSessionSource from plugin “{plugin.Name}” with cafeSession=\"{cafeSession?.Id}\" ({methodId})");
			if (cafeSession == null)
				throw new ArgumentNullException(nameof(cafeSession));
			var result = ServiceFactory.Instance.FrontEntities.TryGet<ServerData.ICafeSession>(cafeSession.Id);
			if (result == null)
				throw new EntityNotFoundException(cafeSession.Id, typeof(ICafeSession));
			if (isTraceEnabled)
				Log.Trace($"End method GetCafeSessionSource from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Lenient form of GetCafeSessionSource, also reading from FrontEntities.
		/// </summary>
		internal ServerData.ICafeSession TryGetCafeSessionSource(ICafeSession cafeSession) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method TryGetCafeSessionSource from plugin “{plugin.Name}” with cafeSession=\"{cafeSession?.Id}\" ({methodId})");
			if (cafeSession == null)
				throw new ArgumentNullException(nameof(cafeSession));
			var result = ServiceFactory.Instance.FrontEntities.TryGet<ServerData.ICafeSession>(cafeSession.Id);
			if (isTraceEnabled)
				Log.Trace($"End method TryGetCafeSessionSource from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}
		

		/// <summary>
		/// There is no null check because Guid is a value type. Guid.Empty is passed straight to
		/// the lookup like any other id.
		/// </summary>
		public IUser TryGetUserById(Guid id) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method TryGetUserById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			// The lookup result may be null. It is handed to the projector either way, and the
			// returned value is whatever CreateFrom produces for it.
			var source = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IUser>(id);
			// A new Projector is created on every call, so nothing is kept between calls by this
			// method.
			var result = new Data.Projector().CreateFrom(source);
			if (isTraceEnabled)
				Log.Trace($"End method TryGetUserById from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Delegates to TryGetUserById, so the trace lines for this call carry the TryGetUserById
		/// name. The exception is raised only when that call returns null.
		/// </summary>
		public IUser GetUserById(Guid id) {
			var resultItem = TryGetUserById(id);
			if (resultItem == null)
				throw new EntityNotFoundException(id, typeof(IUser));
			return resultItem;
		}

		/// <summary>
		/// Same steps as TryGetUserById, for roles: server lookup by id, then projection.
		/// </summary>
		public IRole TryGetRoleById(Guid id) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method TryGetRoleById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			var source = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IRole>(id);
			var result = new Data.Projector().CreateFrom(source);
			if (isTraceEnabled)
				Log.Trace($"End method TryGetRoleById from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Throws EntityNotFoundException with the requested id when TryGetRoleById yields null.
		/// </summary>
		public IRole GetRoleById(Guid id) {
			var resultItem = TryGetRoleById(id);
			if (resultItem == null)
				throw new EntityNotFoundException(id, typeof(IRole));
			return resultItem;
		}

		/// <summary>
		/// Looks up a server table by id and projects it into the API ITable.
		/// </summary>
		public ITable TryGetTableById(Guid id) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method TryGetTableById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			var source = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.ITable>(id);
			var result = new Data.Projector().CreateFrom(source);
			if (isTraceEnabled)
				Log.Trace($"End method TryGetTableById from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Strict wrapper over TryGetTableById.
		/// </summary>
		public ITable GetTableById(Guid id) {
			var resultItem = TryGetTableById(id);
			if (resultItem == null)
				throw new EntityNotFoundException(id, typeof(ITable));
			return resultItem;
		}

		/// <summary>
		/// Looks up a restaurant section in ServerEntities and projects it.
		/// </summary>
		public IRestaurantSection TryGetRestaurantSectionById(Guid id) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method TryGetRestaurantSectionById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			var source = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IRestaurantSection>(id);
			var result = new Data.Projector().CreateFrom(source);
			if (isTraceEnabled)
				Log.Trace($"End method TryGetRestaurantSectionById from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Strict wrapper over TryGetRestaurantSectionById; the exception names IRestaurantSection.
		/// </summary>
		public IRestaurantSection GetRestaurantSectionById(Guid id) {
			var resultItem = TryGetRestaurantSectionById(id);
			if (resultItem == null)
				throw new EntityNotFoundException(id, typeof(IRestaurantSection));
			return resultItem;
		}

		/// <summary>
		/// The API ITerminalsGroup is backed by the server type ServerData.IGroup, not by a type
		/// with a matching name.
		/// </summary>
		public ITerminalsGroup TryGetTerminalsGroupById(Guid id) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method TryGetTerminalsGroupById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			var source = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IGroup>(id);
			var result = new Data.Projector().CreateFrom(source);
			if (isTraceEnabled)
				Log.Trace($"End method TryGetTerminalsGroupById from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Strict wrapper over TryGetTerminalsGroupById; the exception names the API type
		/// ITerminalsGroup.
		/// </summary>
		public ITerminalsGroup GetTerminalsGroupById(Guid id) {
			var resultItem = TryGetTerminalsGroupById(id);
			if (resultItem == null)
				throw new EntityNotFoundException(id, typeof(ITerminalsGroup));
			return resultItem;
		}

		/// <summary>
		/// Looks up a server terminal by id and projects it into ITerminal.
		/// </summary>
		public ITerminal TryGetTerminalById(Guid id) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method TryGetTerminalById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			var source = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.ITerminal>(id);
			var result = new Data.Projector().CreateFrom(source);
			if (isTraceEnabled)
				Log.Trace($"End method TryGetTerminalById from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Strict wrapper over TryGetTerminalById.
		/// </summary>
		public ITerminal GetTerminalById(Guid id) {
			var resultItem = TryGetTerminalById(id);
			if (resultItem == null)
				throw new EntityNotFoundException(id, typeof(ITerminal));
			return resultItem;
		}

		/// <summary>
		/// Looks up a server conception by id and projects it into IConception.
		/// </summary>
		public IConception TryGetConceptionById(Guid id) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method TryGetConceptionById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			var source = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IConception>(id);
			var result = new Data.Projector().CreateFrom(source);
			if (isTraceEnabled)
				Log.Trace($"End method TryGetConceptionById from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Strict wrapper over TryGetConceptionById.
		/// </summary>
		public IConception GetConceptionById(Guid id) {
			var resultItem = TryGetConceptionById(id);
			if (resultItem == null)
				throw new EntityNotFoundException(id, typeof(IConception));
			return resultItem;
		}

		/// <summary>
		/// Looks up a server point of sale by id and projects it into IPointOfSale.
		/// </summary>
		public IPointOfSale TryGetPointOfSaleById(Guid id) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method TryGetPointOfSaleById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			var source = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IPointOfSale>(id);
			var result = new Data.Projector().CreateFrom(source);
			if (isTraceEnabled)
				Log.Trace($"End method TryGetPointOfSaleById from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Strict wrapper over TryGetPointOfSaleById.
		/// </summary>
		public IPointOfSale GetPointOfSaleById(Guid id) {
			var resultItem = TryGetPointOfSaleById(id);
			if (resultItem == null)
				throw new EntityNotFoundException(id, typeof(IPointOfSale));
			return resultItem;
		}

		/// <summary>
		/// Looks up a server order type by id and projects it into IOrderType.
		/// </summary>
		public IOrderType TryGetOrderTypeById(Guid id) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method TryGetOrderTypeById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			var source = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IOrderType>(id);
			var result = new Data.Projector().CreateFrom(source);
			if (isTraceEnabled)
				Log.Trace($"End method TryGetOrderTypeById from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Strict wrapper over TryGetOrderTypeById.
		/// </summary>
		public IOrderType GetOrderTypeById(Guid id) {
			var resultItem = TryGetOrderTypeById(id);
			if (resultItem == null)
				throw new EntityNotFoundException(id, typeof(IOrderType));
			return resultItem;
		}

		/// <summary>
		/// Looks up a server product by id and projects it into IProduct, following the same
		/// trace-lookup-project steps as the other ById methods.
		/// </summary>
		public IProduct TryGetProductById(Guid id) {
			var isTraceEnabled = Log.Logger.IsEnabledFor(Level.Trace);
			var methodId = isTraceEnabled ? Guid.NewGuid().ToString() : String.Empty;
			if (isTraceEnabled)
				Log.Trace($"Start method TryGetProductById from plugin “{plugin.Name}” with id=\"{id}\" ({methodId})");
			var source = ServiceFactory.Instance.ServerEntities.TryGet<ServerData.IProduct>(id);
			var result = new Data.Projector().CreateFrom(source);
			if (isTraceEnabled)
				Log.Trace($"End method TryGetProductById from plugin “{plugin.Name}” with {result} ({methodId})");
			return result;
		}

		/// <summary>
		/// Strict wrapper over TryGetProductById. As with the other wrappers, a not-found id is
		/// reported only through the exception, after the inner call has already traced its End
		/// line with an empty result.
		/// </summary>
		public IProduct GetProductById(Guid id) {
			var resultItem = TryGetProductById(id);
			if (resultItem == null)
				throw new EntityNotFoundException(id, typeof(IProduct));
			return resultItem;
		}
	}
}
