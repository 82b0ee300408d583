/*
 * Gives plugins read access to server entities through the V7 API, converting each server entity
 * into its V7 API counterpart. The collection methods read every not-deleted entity of one server
 * type from ServiceFactory.Instance.ServerEntities. They run each one through a Projector created
 * for that call and return the results as a list. Lookups by id come in pairs: the Try method
 * fetches and projects one entity, and the matching Get method calls it and throws
 * EntityNotFoundException when the result is null. The shown collection and Try methods all write
 * the same paired start and end trace messages, naming the plugin held in the shared plugin field.
 */
extern alias IxteMexApiV7;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Extensions;
using IxteMexApiV7::IxteMex.Api.Extensions;
using IxteMex.Api.V7.Data;

namespace IxteMex.Api.V7
{
    using IxteMexApiV7::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        #region Collections

        /// <summary>
        /// Explicit interface implementation, so callers reach it only through
        /// IOperationServiceInternal. An empty store yields an empty list, not null.
        /// </summary>
        IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Security.IUser> IOperationServiceInternal.GetUsers()
        {
            // The trace level is read once per call, and the same flag guards both messages. A
            // call therefore logs either both start and end or neither, even if the level changes
            // midway.
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh GUID tags the start and end messages of one call, so overlapping calls can
            // be paired in the log. Without tracing, no GUID is created and the empty string is
            // never printed.
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace("Start method GetUsers from plugin “" + plugin.Name + "” (" + timingGuid + ")");

            // One Projector instance serves every element projected by the lambda below.
            Projector projector = new Projector();
            // ToList forces the query and every projection to run here, before the end message.
            // The count written there is the number of projected items returned, and the caller
            // gets a materialized list rather than a deferred query.
            var values = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IUser>().Select(e => projector.CreateFrom(e)).ToList();
            if (traceTiming)
                Log.Trace(String.Format("End method GetUsers from plugin “{0}” with {1} items ({2})", plugin.Name, values.Count, timingGuid));
            return values;
        }

        /// <summary>
        /// Same pattern as GetUsers, applied to roles.
        /// </summary>
        IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Security.IRole> IOperationServiceInternal.GetRoles()
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace("Start method GetRoles from plugin “" + plugin.Name + "” (" + timingGuid + ")");

            Projector projector = new Projector();
            // Only roles that GetAllNotDeleted returns are projected, so roles marked deleted are
            // not returned.
            var values = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRole>().Select(e => projector.CreateFrom(e)).ToList();
            if (traceTiming)
                Log.Trace(String.Format("End method GetRoles from plugin “{0}” with {1} items ({2})", plugin.Name, values.Count, timingGuid));
            return values;
        }

        /// <summary>
        /// Same pattern, returning tables as the V7 section table type.
        /// </summary>
        IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.ITable> IOperationServiceInternal.GetTables()
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace("Start method GetTables from plugin “" + plugin.Name + "” (" + timingGuid + ")");

            Projector projector = new Projector();
            var values = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITable>().Select(e => projector.CreateFrom(e)).ToList();
            if (traceTiming)
                Log.Trace(String.Format("End method GetTables from plugin “{0}” with {1} items ({2})", plugin.Name, values.Count, timingGuid));
            return values;
        }

        /// <summary>
        /// Same pattern for restaurant sections.
        /// </summary>
        IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Organization.Sections.IRestaurantSection> IOperationServiceInternal.GetRestaurantSections()
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace("Start method GetRestaurantSections from plugin “" + plugin.Name + "” (" + timingGuid + ")");

            Projector projector = new Projector();
            var values = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRestaurantSection>().Select(e => projector.CreateFrom(e)).ToList();
            if (traceTiming)
                Log.Trace(String.Format("End method GetRestaurantSections from plugin “{0}” with {1} items ({2})", plugin.Name, values.Count, timingGuid));
            return values;
        }

        /// <summary>
        /// Same pattern, but the server type read is IGroup while the API type returned is
        /// ITerminalsGroup.
        /// </summary>
        IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Organization.ITerminalsGroup> IOperationServiceInternal.GetTerminalsGroups()
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace("Start method GetTerminalsGroups from plugin “" + plugin.Name + "” (" + timingGuid + ")");

            Projector projector = new Projector();
            var values = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IGroup>().Select(e => projector.CreateFrom(e)).ToList();
            if (traceTiming)
                Log.Trace(String.Format("End method GetTerminalsGroups from plugin “{0}” with {1} items ({2})", plugin.Name, values.Count, timingGuid));
            return values;
        }

        /// <summary>
        /// Returns order types that are not deleted; GetDeletedOrderTypes returns the complementary
        /// set.
        /// </summary>
        IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType> IOperationServiceInternal.GetOrderTypes()
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace("Start method GetOrderTypes from plugin “" + plugin.Name + "” (" + timingGuid + ")");

            Projector projector = new Projector();
            var values = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>().Select(e => projector.CreateFrom(e)).ToList();
            if (traceTiming)
                Log.Trace(String.Format("End method GetOrderTypes from plugin “{0}” with {1} items ({2})", plugin.Name, values.Count, timingGuid));
            return values;
        }

        /// <summary>
        /// Unlike the other collection methods, this one selects only entities flagged as deleted.
        /// </summary>
        IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Organization.IOrderType> IOperationServiceInternal.GetDeletedOrderTypes()
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace("Start method GetDeletedOrderTypes from plugin “" + plugin.Name + "” (" + timingGuid + ")");

            Projector projector = new Projector();
            // GetAll is used instead of GetAllNotDeleted, and the Deleted filter keeps just the
            // removed ones. For example, with five order types of which two are deleted,
            // GetOrderTypes returns three and this method returns two.
            var values = ServiceFactory.Instance.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IOrderType>().Where(e => e.Deleted).Select(e => projector.CreateFrom(e)).ToList();
            if (traceTiming)
                Log.Trace(String.Format("End method GetDeletedOrderTypes from plugin “{0}” with {1} items ({2})", plugin.Name, values.Count, timingGuid));
            return values;
        }

        #endregion

        #region Catalogs

        /// <summary>
        /// Same pattern for product groups.
        /// </summary>
        IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductGroup> IOperationServiceInternal.GetProductGroups()
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace("Start method GetProductGroups from plugin “" + plugin.Name + "” (" + timingGuid + ")");

            Projector projector = new Projector();
            var values = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>().Select(e => projector.CreateFrom(e)).ToList();
            if (traceTiming)
                Log.Trace(String.Format("End method GetProductGroups from plugin “{0}” with {1} items ({2})", plugin.Name, values.Count, timingGuid));
            return values;
        }

        /// <summary>
        /// Same pattern for product categories.
        /// </summary>
        IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductCategory> IOperationServiceInternal.GetProductCategories()
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace("Start method GetProductCategories from plugin “" + plugin.Name + "” (" + timingGuid + ")");

            Projector projector = new Projector();
            var values = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductCategory>().Select(e => projector.CreateFrom(e)).ToList();
            if (traceTiming)
                Log.Trace(String.Format("End method GetProductCategories from plugin “{0}” with {1} items ({2})", plugin.Name, values.Count, timingGuid));
            return values;
        }

        /// <summary>
        /// Same pattern for product scales.
        /// </summary>
        IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductScale> IOperationServiceInternal.GetProductScales()
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace("Start method GetProductScales from plugin “" + plugin.Name + "” (" + timingGuid + ")");

            Projector projector = new Projector();
            var values = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductScale>().Select(e => projector.CreateFrom(e)).ToList();
            if (traceTiming)
                Log.Trace(String.Format("End method GetProductScales from plugin “{0}” with {1} items ({2})", plugin.Name, values.Count, timingGuid));
            return values;
        }

        /// <summary>
        /// Same pattern for product sizes.
        /// </summary>
        IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Assortment.IProductSize> IOperationServiceInternal.GetProductSizes()
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace("Start method GetProductSizes from plugin “" + plugin.Name + "” (" + timingGuid + ")");

            Projector projector = new Projector();
            var values = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>().Select(e => projector.CreateFrom(e)).ToList();
            if (traceTiming)
                Log.Trace(String.Format("End method GetProductSizes from plugin “{0}” with {1} items ({2})", plugin.Name, values.Count, timingGuid));
            return values;
        }

        /// <summary>
        /// Same pattern, but the compound item templates are built from server IModifierSchema
        /// entities.
        /// </summary>
        IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Assortment.ICompoundItemTemplate> IOperationServiceInternal.GetCompoundItemTemplates()
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace("Start method GetCompoundItemTemplates from plugin “" + plugin.Name + "” (" + timingGuid + ")");

            Projector projector = new Projector();
            var values = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IModifierSchema>().Select(e => projector.CreateFrom(e)).ToList();
            if (traceTiming)
                Log.Trace(String.Format("End method GetCompoundItemTemplates from plugin “{0}” with {1} items ({2})", plugin.Name, values.Count, timingGuid));
            return values;
        }

        /// <summary>
        /// Same pattern, reading server IClientPriceCategory entities and returning them as
        /// IPriceCategory.
        /// </summary>
        IReadOnlyList<IxteMexApiV7::IxteMex.Api.Data.Orders.IPriceCategory> IOperationServiceInternal.GetPriceCategories()
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace("Start method GetPriceCategories from plugin “" + plugin.Name + "” (" + timingGuid + ")");

            Projector projector = new Projector();
            var values = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IClientPriceCategory>().Select(e => projector.CreateFrom(e)).ToList();
            if (traceTiming)
                Log.Trace(String.Format("End method GetPriceCategories from plugin “{0}” with {1} items ({2})", plugin.Name, values.Count, timingGuid));
            return values;
        }

        #endregion

        #region Brd

        /// <summary>
        /// Strict lookup: it delegates to TryGetMarketingSourceById and turns a null result into an
        /// EntityNotFoundException. The exception carries the requested id and the V7 API type.
        /// This method writes no trace messages of its own.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Brd.IMarketingSource GetMarketingSourceById(Guid id)
        {
            var marketingSource = TryGetMarketingSourceById(id);
            if (marketingSource == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof (IxteMexApiV7::IxteMex.Api.Data.Brd.IMarketingSource));
            }
            return marketingSource;
        }

        /// <summary>
        /// Non-throwing lookup of a survey item by id. A null result is how GetSurveyItemById
        /// detects a missing item.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Brd.ISurveyItem TryGetSurveyItemById(Guid id)
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace(String.Format("Start method TryGetSurveyItemById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, timingGuid));

            // TryGet is used rather than a throwing fetch, so a missing id reaches the projector
            // instead of raising an error here.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(id);
            // The entity is passed to the projector without a null check. The caller's contract
            // depends on the projection result being null when nothing was found.
            var value = new Projector().CreateFrom(entity);
            if (traceTiming)
                Log.Trace(String.Format("End method TryGetSurveyItemById from plugin “{0}” with {1} ({2})", plugin.Name, value, timingGuid));
            return value;
        }

        /// <summary>
        /// Strict wrapper over TryGetSurveyItemById. It returns the projected item or throws
        /// EntityNotFoundException with the id and the survey item API type.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Brd.ISurveyItem GetSurveyItemById(Guid id)
        {
            var surveyItem = TryGetSurveyItemById(id);
            if (surveyItem == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof (IxteMexApiV7::IxteMex.Api.Data.Brd.ISurveyItem));
            }
            return surveyItem;
        }

        #endregion

        #region Payments

        /// <summary>
        /// Non-throwing lookup of a payment type by id, traced like the other Try methods.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType TryGetPaymentTypeById(Guid id)
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace(String.Format("Start method TryGetPaymentTypeById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, timingGuid));

            // Reads from ServerEntities; a missing id goes on to the projector rather than
            // throwing here.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(id);
            var value = new Projector().CreateFrom(entity);
            if (traceTiming)
                Log.Trace(String.Format("End method TryGetPaymentTypeById from plugin “{0}” with {1} ({2})", plugin.Name, value, timingGuid));
            return value;
        }

        /// <summary>
        /// Throws EntityNotFoundException naming the payment type API type when the Try lookup
        /// returns null. Otherwise it returns the same object the Try method produced.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType GetPaymentTypeById(Guid id)
        {
            var paymentType = TryGetPaymentTypeById(id);
            if (paymentType == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof (IxteMexApiV7::IxteMex.Api.Data.Payments.IPaymentType));
            }
            return paymentType;
        }

        #endregion
        #region Taxes

        /// <summary>
        /// Non-throwing lookup of a tax category by id, with the usual start and end trace.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Taxes.ITaxCategory TryGetTaxCategoryById(Guid id)
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace(String.Format("Start method TryGetTaxCategoryById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, timingGuid));

            // Tax categories, like payment types, are read from ServerEntities.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(id);
            var value = new Projector().CreateFrom(entity);
            if (traceTiming)
                Log.Trace(String.Format("End method TryGetTaxCategoryById from plugin “{0}” with {1} ({2})", plugin.Name, value, timingGuid));
            return value;
        }

        /// <summary>
        /// Strict tax category lookup. A null result from TryGetTaxCategoryById becomes
        /// EntityNotFoundException carrying the id and the tax category API type.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Taxes.ITaxCategory GetTaxCategoryById(Guid id)
        {
            var taxCategory = TryGetTaxCategoryById(id);
            if (taxCategory == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof (IxteMexApiV7::IxteMex.Api.Data.Taxes.ITaxCategory));
            }
            return taxCategory;
        }

        #endregion

        #region Device

        /// <summary>
        /// Looks up a server ICashRegister by id and returns it projected as ICashRegisterInfo, or
        /// whatever the projector returns for a missing entity.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Device.ICashRegisterInfo TryGetCashRegisterInfoById(Guid id)
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace(String.Format("Start method TryGetCashRegisterInfoById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, timingGuid));

            // The server type read here differs from the API type returned, so the matching
            // Projector overload is the one taking ICashRegister.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(id);
            var value = new Projector().CreateFrom(entity);
            if (traceTiming)
                Log.Trace(String.Format("End method TryGetCashRegisterInfoById from plugin “{0}” with {1} ({2})", plugin.Name, value, timingGuid));
            return value;
        }

        /// <summary>
        /// Strict cash register lookup. The exception names ICashRegisterInfo, the API type, rather
        /// than the server type that was searched.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Device.ICashRegisterInfo GetCashRegisterInfoById(Guid id)
        {
            var computerDevice = TryGetCashRegisterInfoById(id);
            if (computerDevice == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof (IxteMexApiV7::IxteMex.Api.Data.Device.ICashRegisterInfo));
            }
            return computerDevice;
        }

        /// <summary>
        /// Unlike every other lookup in this file, cafe sessions are read from FrontEntities rather
        /// than ServerEntities.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Device.ICafeSession TryGetCafeSessionById(Guid id)
        {
            bool traceTiming = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string timingGuid = traceTiming ? Guid.NewGuid().ToString() : String.Empty;
            if (traceTiming)
                Log.Trace(String.Format("Start method TryGetCafeSessionById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, timingGuid));

            // Because this goes through FrontEntities, an id stored only in ServerEntities is not
            // found here and the result is treated as missing.
            var entity = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(id);
            var value = new Projector().CreateFrom(entity);
            if (traceTiming)
                Log.Trace(String.Format("End method TryGetCafeSessionById from plugin “{0}” with {1} ({2})", plugin.Name, value, timingGuid));
            return value;
        }

        /// <summary>
        /// Strict cafe session lookup. It throws EntityNotFoundException with the id and the
        /// ICafeSession API type when TryGetCafeSessionById returns null.
        /// </summary>
        public IxteMexApiV7::IxteMex.Api.Data.Device.ICafeSession GetCafeSessionById(Guid id)
        {
            var computerDevice = TryGetCafeSessionById(id);
            if (computerDevice == null)
            {
                throw new Exceptions.EntityNotFoundException(id, typeof (IxteMexApiV7::IxteMex.Api.Data.Device.ICafeSession));
            }
            return computerDevice;
        }

        #endregion
    }
}
