/*
 * Resolves objects between the plugin-facing API contract and the cash server's own entities. The
 * internal *Source methods take an API object (or, for documents, a server document), read only
 * its Id and look the matching entity up in FrontEntities or ServerEntities of the shared
 * ServiceFactory instance. Their Get variants throw EntityNotFoundException on a null lookup,
 * while the TryGet variants return null. The public ById methods go the other way: they load a
 * server entity by Guid and turn it into an API object through a new Projector, and each Get*ById
 * delegates to its TryGet counterpart and throws only when that returns null. Every method that
 * does its own lookup writes paired Start and End trace lines tagged with a per-call id.
 */
extern alias IxteMexApiV9;
using System;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data.Documents;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Common;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Documents;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        
        /// <summary>
        /// Maps an API cafe session to the front-side cafe session entity with the same Id. It
        /// searches FrontEntities, not ServerEntities, and returns null when nothing matches, so
        /// the caller has to handle a missing session itself.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICafeSession TryGetCafeSessionSource(ICafeSession cafeSession) {
            // The Trace level is read once into a local, so both log calls and the call id agree
            // for the whole call even if the level changes midway. No message strings are built
            // when tracing is off.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh GUID per call is appended to both the Start and End lines, so interleaved
            // calls from several plugins can be paired in the log. When tracing is off, no GUID is
            // generated and the empty string is never written anywhere.
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                // The argument is logged before it is validated, hence the ?.Id. A null argument
                // still produces a Start line, with an empty id in the quotes.
                Log.Trace(string.Format("Start method TryGetCafeSessionSource from plugin “{0}” with cafeSession=\"{1}\" ({2})", plugin.Name, cafeSession?.Id, callId));
            }
            
            // Because this check follows the Start log, a null argument shows in the trace as a
            // Start line with no matching End line.
            if(cafeSession == null)
                throw new ArgumentNullException("cafeSession");

            // The lookup is keyed only by Id. No other property of the passed API object is read
            // or compared with the stored entity.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(cafeSession.Id);
            
            if(isTraceEnabled) {
                // The result is formatted through its ToString. A null result is rendered as empty
                // text by string.Format, so a miss shows as "with  (callId)".
                Log.Trace(string.Format("End method TryGetCafeSessionSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
        
        /// <summary>
        /// Strict counterpart of TryGetOuterEconomicActivityNomenclatureCodeSource. It does the
        /// same ServerEntities lookup by Id but never returns null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode GetOuterEconomicActivityNomenclatureCodeSource(
            IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode
        ) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method GetOuterEconomicActivityNomenclatureCodeSource from plugin “{0}” with outerEconomicActivityNomenclatureCode=\"{1}\" ({2})", plugin.Name, outerEconomicActivityNomenclatureCode?.Id, callId));
            }
            
            if(outerEconomicActivityNomenclatureCode == null)
                throw new ArgumentNullException("outerEconomicActivityNomenclatureCode");

            // When the lookup yields null, the ?? throw raises EntityNotFoundException with the
            // requested Id and the API interface type, not the server type. The throw happens
            // before the End trace, so a missing code leaves only a Start line in the log.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id) ?? throw new EntityNotFoundException(outerEconomicActivityNomenclatureCode.Id, typeof(IOuterEconomicActivityNomenclatureCode));
            
            if(isTraceEnabled) {
                Log.Trace(string.Format("End method GetOuterEconomicActivityNomenclatureCodeSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Lenient variant. It runs the same validation and ServerEntities lookup as the Get
        /// version above and returns null for an unknown Id instead of throwing.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode TryGetOuterEconomicActivityNomenclatureCodeSource(
            IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode
        ) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetOuterEconomicActivityNomenclatureCodeSource from plugin “{0}” with outerEconomicActivityNomenclatureCode=\"{1}\" ({2})", plugin.Name, outerEconomicActivityNomenclatureCode?.Id, callId));
            }
            
            // A null argument is still rejected with ArgumentNullException. Only a failed lookup
            // is tolerated in the TryGet variants.
            if(outerEconomicActivityNomenclatureCode == null)
                throw new ArgumentNullException("outerEconomicActivityNomenclatureCode");

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id);
            
            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetOuterEconomicActivityNomenclatureCodeSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Resolves an API waiter team to the server waiter team with the same Id, throwing when
        /// none exists.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IWaiterTeam GetWaiterTeamSource(IWaiterTeam waiterTeam) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method GetWaiterTeamSource from plugin “{0}” with waiterTeam=\"{1}\" ({2})", plugin.Name, waiterTeam?.Id, callId));
            }
            
            if(waiterTeam == null)
                throw new ArgumentNullException("waiterTeam");

            // The exception names IWaiterTeam from the API contract together with the Id. Callers
            // catching EntityNotFoundException therefore see the type they passed in.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(waiterTeam.Id) ?? throw new EntityNotFoundException(waiterTeam.Id, typeof(IWaiterTeam));
            
            if(isTraceEnabled) {
                Log.Trace(string.Format("End method GetWaiterTeamSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Same lookup as GetWaiterTeamSource, but an unknown Id yields null and an End trace line
        /// with an empty result.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IWaiterTeam TryGetWaiterTeamSource(IWaiterTeam waiterTeam) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetWaiterTeamSource from plugin “{0}” with waiterTeam=\"{1}\" ({2})", plugin.Name, waiterTeam?.Id, callId));
            }
            
            if(waiterTeam == null)
                throw new ArgumentNullException("waiterTeam");

            var result = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(waiterTeam.Id);
            
            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetWaiterTeamSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

         /// <summary>
         /// Unlike the other Source methods, this one takes a server-side document, fully
         /// qualified, and returns the front-side IDocumentEntity stored under the same Id in
         /// FrontEntities.
         /// </summary>
         internal IDocumentEntity GetDocumentSource(Brarovo.CashServer.Services.Data.Documents.IDocument document) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method GetDocumentSource from plugin “{0}” with document=\"{1}\" ({2})", plugin.Name, document?.Id, callId));
            }
            
            if(document == null)
                throw new ArgumentNullException("document");

            // The API IDocument type is named through the extern alias because both imported
            // Documents namespaces declare an IDocument, so the bare name would be ambiguous. If
            // no entity exists, the exception is thrown before the End trace line.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<IDocumentEntity>(document.Id) ?? throw new EntityNotFoundException(document.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Documents.IDocument));
            
            if(isTraceEnabled) {
                Log.Trace(string.Format("End method GetDocumentSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Null-returning variant of GetDocumentSource. It reads FrontEntities with the same key
        /// and reports a miss as null rather than an exception.
        /// </summary>
        internal IDocumentEntity TryGetDocumentSource(Brarovo.CashServer.Services.Data.Documents.IDocument document) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetDocumentSource from plugin “{0}” with document=\"{1}\" ({2})", plugin.Name, document?.Id, callId));
            }
            
            // The parameter name in the exception matches the method's parameter, so it stays
            // consistent with the Start log line above.
            if(document == null)
                throw new ArgumentNullException("document");

            var result = ServiceFactory.Instance.FrontEntities.TryGet<IDocumentEntity>(document.Id);
            
            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetDocumentSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

          #region GetByID methods

        /// <summary>
        /// Public lookup by raw Guid. There is no argument check because Guid is a value type, and
        /// Guid.Empty is passed to the store like any other id.
        /// </summary>
        public IUser TryGetUserById(Guid id) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetUserById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
            }

            // This fetches the server-side user, which is then converted below. The server entity
            // itself is never handed back to the caller.
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(id);
            // A new Projector is created for every call. Its CreateFrom output is what both the
            // End trace line and the caller receive.
            var result = new Projector().CreateFrom(source);

            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetUserById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Delegates the whole lookup and tracing to TryGetUserById and throws only when that
        /// returns null. The exception therefore comes after the End trace line, unlike the Source
        /// methods, where it comes between Start and End.
        /// </summary>
        public IUser GetUserById(Guid id) {
            return TryGetUserById(id) ?? throw new EntityNotFoundException(id, typeof(IUser));
        }

        /// <summary>
        /// Loads a server role by id and projects it to the API IRole, with the same trace
        /// bracketing as the user lookup.
        /// </summary>
        public IRole TryGetRoleById(Guid id) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetRoleById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(id);
            var result = new Projector().CreateFrom(source);

            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetRoleById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Strict wrapper. A null result from TryGetRoleById becomes EntityNotFoundException
        /// carrying the id and the IRole type.
        /// </summary>
        public IRole GetRoleById(Guid id) {
            return TryGetRoleById(id) ?? throw new EntityNotFoundException(id, typeof(IRole));
        }

        /// <summary>
        /// Table lookup by id from ServerEntities, converted through a fresh Projector.
        /// </summary>
        public ITable TryGetTableById(Guid id) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetTableById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(id);
            var result = new Projector().CreateFrom(source);

            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetTableById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Throws EntityNotFoundException naming ITable when TryGetTableById returns null.
        /// </summary>
        public ITable GetTableById(Guid id) {
            return TryGetTableById(id) ?? throw new EntityNotFoundException(id, typeof(ITable));
        }

        /// <summary>
        /// Restaurant section lookup. It uses the server IRestaurantSection type and the API type
        /// from the Organization.Sections namespace.
        /// </summary>
        public IRestaurantSection TryGetRestaurantSectionById(Guid id) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetRestaurantSectionById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(id);
            var result = new Projector().CreateFrom(source);

            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetRestaurantSectionById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Strict variant, and the exception names the API IRestaurantSection.
        /// </summary>
        public IRestaurantSection GetRestaurantSectionById(Guid id) {
            return TryGetRestaurantSectionById(id) ?? throw new EntityNotFoundException(id, typeof(IRestaurantSection));
        }

        /// <summary>
        /// The store is queried for the server IGroup type, and the projection yields an
        /// ITerminalsGroup. The id must therefore identify an IGroup entity for this to return
        /// anything.
        /// </summary>
        public ITerminalsGroup TryGetTerminalsGroupById(Guid id) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetTerminalsGroupById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(id);
            var result = new Projector().CreateFrom(source);

            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetTerminalsGroupById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// The exception names ITerminalsGroup, not the server IGroup that was actually looked up.
        /// </summary>
        public ITerminalsGroup GetTerminalsGroupById(Guid id) {
            return TryGetTerminalsGroupById(id) ?? throw new EntityNotFoundException(id, typeof(ITerminalsGroup));
        }

        /// <summary>
        /// Terminal lookup by id. It follows the same trace, lookup and projection sequence as the
        /// methods above.
        /// </summary>
        public ITerminal TryGetTerminalById(Guid id) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetTerminalById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(id);
            var result = new Projector().CreateFrom(source);

            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetTerminalById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Strict wrapper around TryGetTerminalById, with ITerminal as the reported type.
        /// </summary>
        public ITerminal GetTerminalById(Guid id) {
            return TryGetTerminalById(id) ?? throw new EntityNotFoundException(id, typeof(ITerminal));
        }

        /// <summary>
        /// Conception lookup by id, projected to the API IConception.
        /// </summary>
        public IConception TryGetConceptionById(Guid id) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetConceptionById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(id);
            var result = new Projector().CreateFrom(source);

            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetConceptionById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// A null result from TryGetConceptionById turns into EntityNotFoundException for
        /// IConception.
        /// </summary>
        public IConception GetConceptionById(Guid id) {
            return TryGetConceptionById(id) ?? throw new EntityNotFoundException(id, typeof(IConception));
        }

        /// <summary>
        /// Point-of-sale lookup by id from ServerEntities.
        /// </summary>
        public IPointOfSale TryGetPointOfSaleById(Guid id) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetPointOfSaleById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(id);
            var result = new Projector().CreateFrom(source);

            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetPointOfSaleById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Strict wrapper. For an id with no point of sale, the log shows Start and End from the
        /// TryGet call, and then this method throws.
        /// </summary>
        public IPointOfSale GetPointOfSaleById(Guid id) {
            return TryGetPointOfSaleById(id) ?? throw new EntityNotFoundException(id, typeof(IPointOfSale));
        }

        /// <summary>
        /// Order type lookup by id, projected through a new Projector.
        /// </summary>
        public IOrderType TryGetOrderTypeById(Guid id) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetOrderTypeById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(id);
            var result = new Projector().CreateFrom(source);

            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetOrderTypeById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Throws EntityNotFoundException naming IOrderType when the lookup yields null.
        /// </summary>
        public IOrderType GetOrderTypeById(Guid id) {
            return TryGetOrderTypeById(id) ?? throw new EntityNotFoundException(id, typeof(IOrderType));
        }

        /// <summary>
        /// Product lookup by id. The server IProduct is converted into the API IProduct from the
        /// Assortment namespace.
        /// </summary>
        public IProduct TryGetProductById(Guid id) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetProductById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(id);
            var result = new Projector().CreateFrom(source);

            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetProductById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Strict wrapper around TryGetProductById.
        /// </summary>
        public IProduct GetProductById(Guid id) {
            return TryGetProductById(id) ?? throw new EntityNotFoundException(id, typeof(IProduct));
        }

        /// <summary>
        /// Product group lookup by id from ServerEntities.
        /// </summary>
        public IProductGroup TryGetProductGroupById(Guid id) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetProductGroupById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(id);
            var result = new Projector().CreateFrom(source);

            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetProductGroupById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Throws for IProductGroup when TryGetProductGroupById returns null.
        /// </summary>
        public IProductGroup GetProductGroupById(Guid id) {
            return TryGetProductGroupById(id) ?? throw new EntityNotFoundException(id, typeof(IProductGroup));
        }

        /// <summary>
        /// Product category lookup by id, traced and projected like the other ById methods.
        /// </summary>
        public IProductCategory TryGetProductCategoryById(Guid id) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetProductCategoryById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
            }

            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(id);
            var result = new Projector().CreateFrom(source);

            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetProductCategoryById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Strict wrapper, reporting the IProductCategory type with the requested id.
        /// </summary>
        public IProductCategory GetProductCategoryById(Guid id) {
            return TryGetProductCategoryById(id) ?? throw new EntityNotFoundException(id, typeof(IProductCategory));
        }

        /// <summary>
        /// Product item category lookup by id. It returns the projection as is, so a caller that
        /// needs an exception for an unknown id must check for null itself.
        /// </summary>
        public IProductItemCategory TryGetProductItemCategoryById(Guid id) {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var callId = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if(isTraceEnabled) {
                Log.Trace(string.Format("Start method TryGetProductItemCategoryById from plugin “{0}” with id=\"{1}\" ({2})", plugin.Name, id, callId));
            }

            // Reads the server IProductItemCategory. The projection below picks the matching API
            // type from the Projector's CreateFrom overloads.
            var source = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(id);
            var result = new Projector().CreateFrom(source);

            if(isTraceEnabled) {
                Log.Trace(string.Format("End method TryGetProductItemCategoryById from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
         #endregion
    }
}
