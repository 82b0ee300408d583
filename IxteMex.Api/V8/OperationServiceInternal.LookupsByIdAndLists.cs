/*
 * Reads cash-server entities and hands them to plugins as objects of the V8 API types from the
 * assembly bound to the IxteMexApiV8 alias. Lookups by Guid come in pairs: a Try method fetches
 * one entity from the server's entity store and converts it with a new Projector, and the matching
 * Get method calls it and turns a null result into an EntityNotFoundException. List methods
 * implement IOperationServiceInternal explicitly and project every non-deleted entity of one kind
 * into a list; for order types a second method returns only the deleted ones. The Try and list
 * methods each write paired Start and End trace entries that share a per-call Guid and carry the
 * plugin's name.
 */
extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using log4net.Core;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV8::IxteMex.Api.Data.Organization;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.V8.Data;
using Brarovo.CashServer.Services;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Security;

// ReSharper disable once CheckNamespace

namespace IxteMex.Api.V8
{
	using IxteMexApiV8::IxteMex.Api;
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
	{
        #region ISurveyOperationService Members

        /// <summary>
        /// Relies on TryGetSurveyItemById the same way the Get wrappers below rely on their Try
        /// counterparts. A null result becomes an EntityNotFoundException carrying the requested id
        /// and the V8 ISurveyItem type. Any other result is returned as is. The Brd namespace is
        /// not imported, so the return type is spelled out through the IxteMexApiV8 alias.
        /// </summary>
        public IxteMexApiV8::IxteMex.Api.Data.Brd.ISurveyItem GetSurveyItemById(Guid id)
        {
            var result = TryGetSurveyItemById(id);
            if (result == null)
            {
                throw new EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Brd.ISurveyItem));
            }
            return result;
        }
        #endregion


		#region IOperationServiceInternal Members

		public IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType TryGetPaymentTypeById(Guid id)
		{
			// The level is read once so the Start and End entries of one call are both written or
			// both skipped, even if logging configuration changes while the lookup runs.
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			// A fresh Guid is made only when tracing is on, so untraced calls skip its cost. It
			// tags both entries, which lets interleaved calls from several plugins be paired in
			// the log.
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method TryGetPaymentTypeById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, pendingOperationId));

			// The server entity and the API type are both named IPaymentType in different
			// namespaces. Full qualification on each side keeps them apart.
			Brarovo.CashServer.Services.Data.IPaymentType paymentType =
				ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(id);

			// The Projector turns the server entity into the API-facing type, and the End trace
			// entry prints that result through its string form. A new Projector is built for each
			// call, so nothing carries over between lookups.
			var result = new Projector().CreateFrom(paymentType);
			if (isTrace)
				Log.Trace(string.Format("End method TryGetPaymentTypeById from plugin “{0}” with {1} ({2})", plugin.Name, result, pendingOperationId));

			return result;
		}

		/// <summary>
		/// The Get form of the payment-type lookup. Tracing happens inside the Try call, and this
		/// method only adds the null check and the exception, which names the V8 IPaymentType type
		/// and the id.
		/// </summary>
		public IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType GetPaymentTypeById(Guid id)
		{
			IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType result = TryGetPaymentTypeById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType));
			}
			return result;
		}

        /// <summary>
        /// Follows the payment-type lookup step for step, but for tax categories read from
        /// ServerEntities.
        /// </summary>
        public IxteMexApiV8::IxteMex.Api.Data.Taxes.ITaxCategory TryGetTaxCategoryById(Guid id)
        {
            bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
            string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace)
                Log.Trace(string.Format("Start method TryGetTaxCategoryById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, pendingOperationId));

            Brarovo.CashServer.Services.Data.ITaxCategory taxCategory =
                ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(id);

            // Converts the server tax category into the V8 Taxes.ITaxCategory type. The End entry
            // shows whatever this produced.
            var result = new Projector().CreateFrom(taxCategory);
            if (isTrace)
                Log.Trace(string.Format("End method TryGetTaxCategoryById from plugin “{0}” with {1} ({2})", plugin.Name, result, pendingOperationId));

            return result;
        }

        /// <summary>
        /// Throws EntityNotFoundException for the V8 ITaxCategory type when the Try lookup yields
        /// null, and otherwise returns its result.
        /// </summary>
        public IxteMexApiV8::IxteMex.Api.Data.Taxes.ITaxCategory GetTaxCategoryById(Guid id)
        {
            IxteMexApiV8::IxteMex.Api.Data.Taxes.ITaxCategory result = TryGetTaxCategoryById(id);

            if (result == null)
            {
                throw new EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Taxes.ITaxCategory));
            }
            return result;
        }
        #region DeviceService

        /// <summary>
        /// The server stores an ICashRegister, while plugins receive an ICashRegisterInfo. The
        /// Projector overload chosen by the argument type performs that mapping.
        /// </summary>
        public IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo TryGetCashRegisterInfoById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method TryGetCashRegisterInfoById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, pendingOperationId));

			Brarovo.CashServer.Services.Data.ICashRegister cashRegister =
				ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(id);

			var result = new Projector().CreateFrom(cashRegister);
			if (isTrace)
				Log.Trace(string.Format("End method TryGetCashRegisterInfoById from plugin “{0}” with {1} ({2})", plugin.Name, result, pendingOperationId));

			return result;
		}

		/// <summary>
		/// Callers that need a cash register to exist use this; those that can handle its absence
		/// call the Try form and check for null themselves.
		/// </summary>
		public IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo GetCashRegisterInfoById(Guid id)
		{
			IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo result = TryGetCashRegisterInfoById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo));
			}
			return result;
		}

		/// <summary>
		/// Maps a server IPrintingDevice to the API's IPrintingDeviceInfo, with the same trace
		/// bracketing as the other Try lookups.
		/// </summary>
		public IxteMexApiV8::IxteMex.Api.Data.Device.IPrintingDeviceInfo TryGetPrintingDeviceInfoById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method TryGetPrintingDeviceInfoById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, pendingOperationId));

			Brarovo.CashServer.Services.Data.IPrintingDevice printingDevice =
				ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(id);

			var result = new Projector().CreateFrom(printingDevice);
			if (isTrace)
				Log.Trace(string.Format("End method TryGetPrintingDeviceInfoById from plugin “{0}” with {1} ({2})", plugin.Name, result, pendingOperationId));

			return result;
		}

		/// <summary>
		/// Null from the Try lookup becomes EntityNotFoundException typed as the V8
		/// IPrintingDeviceInfo.
		/// </summary>
		public IxteMexApiV8::IxteMex.Api.Data.Device.IPrintingDeviceInfo GetPrintingDeviceInfoById(Guid id)
		{
			IxteMexApiV8::IxteMex.Api.Data.Device.IPrintingDeviceInfo result = TryGetPrintingDeviceInfoById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Device.IPrintingDeviceInfo));
			}
			return result;
		}

		public IxteMexApiV8::IxteMex.Api.Data.Device.ICafeSession TryGetCafeSessionById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method TryGetCafeSessionById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, pendingOperationId));

			// Unlike every other lookup here, cafe sessions come from
			// ServiceFactory.Instance.FrontEntities rather than ServerEntities. Moving this lookup
			// to the other store would change which sessions can be found.
			Brarovo.CashServer.Services.Data.ICafeSession cashSession =
				ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(id);

			var result = new Projector().CreateFrom(cashSession);
			if (isTrace)
				Log.Trace(string.Format("End method TryGetCafeSessionById from plugin “{0}” with {1} ({2})", plugin.Name, result, pendingOperationId));

			return result;
		}

		/// <summary>
		/// Throws EntityNotFoundException for the V8 ICafeSession type when the FrontEntities
		/// lookup yields null.
		/// </summary>
		public IxteMexApiV8::IxteMex.Api.Data.Device.ICafeSession GetCafeSessionById(Guid id)
		{
			IxteMexApiV8::IxteMex.Api.Data.Device.ICafeSession result = TryGetCafeSessionById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Device.ICafeSession));
			}
			return result;
		}


		/// <summary>
		/// Reads the waiter team from ServerEntities and projects it into the API's
		/// Device.IWaiterTeam.
		/// </summary>
		public IxteMexApiV8::IxteMex.Api.Data.Device.IWaiterTeam TryGetWaiterTeamById(Guid id)
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method TryGetWaiterTeamById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, pendingOperationId));

			Brarovo.CashServer.Services.Data.IWaiterTeam waiterTeam =
				ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(id);

			var result = new Projector().CreateFrom(waiterTeam);
			if (isTrace)
				Log.Trace(string.Format("End method TryGetWaiterTeamById from plugin “{0}” with {1} ({2})", plugin.Name, result, pendingOperationId));

			return result;
		}

		/// <summary>
		/// The Get form of the waiter-team lookup, with the same null-to-exception rule.
		/// </summary>
		public IxteMexApiV8::IxteMex.Api.Data.Device.IWaiterTeam GetWaiterTeamById(Guid id)
		{
			IxteMexApiV8::IxteMex.Api.Data.Device.IWaiterTeam result = TryGetWaiterTeamById(id);

			if (result == null)
			{
				throw new EntityNotFoundException(id, typeof(IxteMexApiV8::IxteMex.Api.Data.Device.IWaiterTeam));
			}
			return result;
		}
#endregion

		/// <summary>
		/// Implemented explicitly, so callers reach it only through an IOperationServiceInternal
		/// reference. One Projector is shared by every element through the lambda.
		/// </summary>
		IReadOnlyList<IRole> IOperationServiceInternal.GetRoles()
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method GetRoles from plugin “{0}” ({1})", plugin.Name, pendingOperationId));

			var projector = new Projector();
			// ToList enumerates the store once, before the End entry is written, so the logged
			// count matches what is returned. An empty store yields an empty list, not null.
			var roles =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRole>()
					.Select(e => projector.CreateFrom(e)).ToList();
			if (isTrace)
				Log.Trace(string.Format("End method GetRoles from plugin “{0}” with {1} items ({2})", plugin.Name, roles.Count, pendingOperationId));

			return roles;
		}

		/// <summary>
		/// Projects every non-deleted server table into the V8 Sections.ITable type. The type is
		/// qualified in full because the server has its own ITable.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.ITable> IOperationServiceInternal.GetTables()
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method GetTables from plugin “{0}” ({1})", plugin.Name, pendingOperationId));

			var projector = new Projector();
			var tables =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITable>().Select(
					e => projector.CreateFrom(e)).ToList();
			if (isTrace)
				Log.Trace(string.Format("End method GetTables from plugin “{0}” with {1} items ({2})", plugin.Name, tables.Count, pendingOperationId));

			return tables;
		}

		/// <summary>
		/// Same pattern as GetTables, for restaurant sections.
		/// </summary>
		IReadOnlyList<IxteMexApiV8::IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetRestaurantSections()
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method GetRestaurantSections from plugin “{0}” ({1})", plugin.Name, pendingOperationId));

			var projector = new Projector();
			var sections =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRestaurantSection>()
					.Select(e => projector.CreateFrom(e)).ToList();
			if (isTrace)
				Log.Trace(string.Format("End method GetRestaurantSections from plugin “{0}” with {1} items ({2})", plugin.Name, sections.Count, pendingOperationId));

			return sections;
		}

		/// <summary>
		/// The server entity read here is IGroup, while the API type returned is ITerminalsGroup.
		/// The mapping comes from the Projector overload for IGroup.
		/// </summary>
		IReadOnlyList<ITerminalsGroup> IOperationServiceInternal.GetTerminalsGroups()
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method GetTerminalsGroups from plugin “{0}” ({1})", plugin.Name, pendingOperationId));

			var projector = new Projector();
			var groups =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IGroup>()
					.Select(e => projector.CreateFrom(e)).ToList();
			if (isTrace)
				Log.Trace(string.Format("End method GetTerminalsGroups from plugin “{0}” with {1} items ({2})", plugin.Name, groups.Count,
					pendingOperationId));

			return groups;
		}

		/// <summary>
		/// Returns only order types that GetAllNotDeleted yields. GetDeletedOrderTypes below
		/// returns the deleted ones.
		/// </summary>
		IReadOnlyList<IOrderType> IOperationServiceInternal.GetOrderTypes()
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method GetOrderTypes from plugin “{0}” ({1})", plugin.Name, pendingOperationId));

			var projector = new Projector();
			var orderTypes =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>().Select(
					e => projector.CreateFrom(e)).ToList();
			if (isTrace)
				Log.Trace(string.Format("End method GetOrderTypes from plugin “{0}” with {1} items ({2})", plugin.Name, orderTypes.Count,
					pendingOperationId));

			return orderTypes;
		}

		IReadOnlyList<IOrderType> IOperationServiceInternal.GetDeletedOrderTypes()
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method GetDeletedOrderTypes from plugin “{0}” ({1})", plugin.Name, pendingOperationId));

			var projector = new Projector();
			// This uses GetAll and filters on Deleted rather than GetAllNotDeleted, so it picks up
			// exactly the order types the method above leaves out. Together the two lists hold
			// every stored order type.
			var orderTypes =
				ServiceFactory.Instance.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IOrderType>().Where(e => e.Deleted).Select(
					e => projector.CreateFrom(e)).ToList();
			if (isTrace)
				Log.Trace(string.Format("End method GetDeletedOrderTypes from plugin “{0}” with {1} items ({2})", plugin.Name, orderTypes.Count,
					pendingOperationId));

			return orderTypes;
		}

		/// <summary>
		/// Projects every non-deleted product group, with one Projector reused for all elements and
		/// a count-only End entry.
		/// </summary>
		IReadOnlyList<IProductGroup> IOperationServiceInternal.GetProductGroups()
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method GetProductGroups from plugin “{0}” ({1})", plugin.Name, pendingOperationId));

			var projector = new Projector();
			var groups =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>().Select(
					e => projector.CreateFrom(e)).ToList();
			if (isTrace)
				Log.Trace(string.Format("End method GetProductGroups from plugin “{0}” with {1} items ({2})", plugin.Name, groups.Count,
					pendingOperationId));

			return groups;
		}

		/// <summary>
		/// Same list pattern for product categories.
		/// </summary>
		IReadOnlyList<IProductCategory> IOperationServiceInternal.GetProductCategories()
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method GetProductCategories from plugin “{0}” ({1})", plugin.Name, pendingOperationId));

			var projector = new Projector();
			var categories =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductCategory>().Select(
					e => projector.CreateFrom(e)).ToList();
			if (isTrace)
				Log.Trace(string.Format("End method GetProductCategories from plugin “{0}” with {1} items ({2})", plugin.Name,
					categories.Count, pendingOperationId));

			return categories;
		}

		/// <summary>
		/// Same list pattern for product item categories, which are a separate server entity type
		/// from product categories.
		/// </summary>
		IReadOnlyList<IProductItemCategory> IOperationServiceInternal.GetProductItemCategories()
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method GetProductItemCategories from plugin “{0}” ({1})", plugin.Name, pendingOperationId));

			var projector = new Projector();
			var categories =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductItemCategory>().Select(
					e => projector.CreateFrom(e)).ToList();
			if (isTrace)
				Log.Trace(string.Format("End method GetProductItemCategories from plugin “{0}” with {1} items ({2})", plugin.Name,
					categories.Count, pendingOperationId));

			return categories;
		}

		/// <summary>
		/// Lists non-deleted product scales through the shared Projector.
		/// </summary>
		IReadOnlyList<IProductScale> IOperationServiceInternal.GetProductScales()
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method GetProductScales from plugin “{0}” ({1})", plugin.Name, pendingOperationId));

			var projector = new Projector();
			var scales =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductScale>().Select(
					e => projector.CreateFrom(e)).ToList();
			if (isTrace)
				Log.Trace(string.Format("End method GetProductScales from plugin “{0}” with {1} items ({2})", plugin.Name, scales.Count,
					pendingOperationId));

			return scales;
		}

		/// <summary>
		/// Lists non-deleted product sizes.
		/// </summary>
		IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductSizes()
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method GetProductSizes from plugin “{0}” ({1})", plugin.Name, pendingOperationId));

			var projector = new Projector();
			var sizes =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>().Select(
					e => projector.CreateFrom(e)).ToList();
			if (isTrace)
				Log.Trace(string.Format("End method GetProductSizes from plugin “{0}” with {1} items ({2})", plugin.Name, sizes.Count,
					pendingOperationId));

			return sizes;
		}

		/// <summary>
		/// Lists non-deleted product tags. The End entry logs only the item count, not the tags
		/// themselves.
		/// </summary>
		IReadOnlyList<IProductTag> IOperationServiceInternal.GetProductTags()
		{
			bool isTrace = Log.Logger.IsEnabledFor(Level.Trace);
			string pendingOperationId = isTrace ? Guid.NewGuid().ToString() : string.Empty;
			if (isTrace)
				Log.Trace(string.Format("Start method GetProductTags from plugin “{0}” ({1})", plugin.Name, pendingOperationId));

			var projector = new Projector();
			var tags =
				ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTag>().Select(
					e => projector.CreateFrom(e)).ToList();
			if (isTrace)
				Log.Trace(string.Format("End method GetProductTags from plugin “{0}” with {1} items ({2})", plugin.Name, tags.Count,
					pendingOperationId));

			return tags;
		}
        #endregion
	}
}
