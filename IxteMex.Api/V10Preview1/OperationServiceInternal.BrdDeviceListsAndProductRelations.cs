/*
 * Exposes read-only lists of cash-server data to a plugin: marketing sources, survey items,
 * payment types, tax categories, cash registers, printing devices, cafe sessions, waiter teams and
 * documents, plus lookups from a product or restaurant section to related data. Every method
 * follows the same path. It checks once whether trace logging is on, logs a start line, builds a
 * fresh Projector, reads entities from ServiceFactory.Instance, turns each one into an API object
 * with projector.CreateFrom, collects them into a list, logs an end line and returns. The "Try"
 * lookups return null when the source entity cannot be resolved.
 */
extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.CashServer.Services;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Documents;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMex.Api.Extensions;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.Log;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes;
using IxteMex.Api.V10Preview1.Data;

namespace IxteMex.Api.V10Preview1
{
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns every marketing source that is not marked deleted, each converted into the API's
        /// IMarketingSource shape.
        /// </summary>
        IReadOnlyList<IMarketingSource> IOperationServiceInternal.GetMarketingSources()
        {
            // The trace level is read once and reused, so the start and end log lines of one call
            // are both written or both skipped, even if the level changes during the call.
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The GUID is built only when tracing is on, because it only tags log lines. Both
            // lines of one call share it, so "Start ... (id)" and "End ... (id)" can be paired
            // when calls from several plugins interleave.
            var requestId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace("Start method GetMarketingSources from plugin “" + plugin.Name + "” (" + requestId + ")");
            // One Projector serves the whole call, and every entity in the Select below goes
            // through this same instance.
            var projector = new Projector();
            // GetAllNotDeleted filters out deleted records. ToList then runs the query and the
            // projection inside this method, so the count in the end log is real, and the caller
            // gets a finished list rather than a deferred query.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMarketingSource>()
                .Select(e =>
                {
                    // The projected item is returned unchanged. An entity set of 5 non-deleted
                    // records gives a list of 5 items, and an empty set gives an empty list, not
                    // null.
                    var res = projector.CreateFrom(e);
                    
                    return res;
                })
                .ToList();
            // The count comes from the list already built, so logging does not enumerate the query
            // a second time.
            if (traceEnabled)
                Log.Trace(string.Format("End method GetMarketingSources from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestId));
            return result;
        }
        
        /// <summary>
        /// Same flow as GetMarketingSources, applied to the survey item entities.
        /// </summary>
        IReadOnlyList<ISurveyItem> IOperationServiceInternal.GetSurveyItems()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var requestId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace("Start method GetSurveyItems from plugin “" + plugin.Name + "” (" + requestId + ")");
            var projector = new Projector();
            // The survey entity type lives in its own Survey namespace on the server side, while
            // the API result is ISurveyItem.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>()
                .Select(e =>
                {
                    var res = projector.CreateFrom(e);
                    
                    return res;
                })
                .ToList();
            if (traceEnabled)
                Log.Trace(string.Format("End method GetSurveyItems from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestId));
            return result;
        }
        
        /// <summary>
        /// Lists non-deleted payment types in API form, using the same start log, project, collect
        /// and end log sequence.
        /// </summary>
        IReadOnlyList<IPaymentType> IOperationServiceInternal.GetPaymentTypes()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var requestId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace("Start method GetPaymentTypes from plugin “" + plugin.Name + "” (" + requestId + ")");
            var projector = new Projector();
            // Deleted payment types are left out by GetAllNotDeleted, so a type deleted on the
            // server never reaches the plugin.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPaymentType>()
                .Select(e =>
                {
                    var res = projector.CreateFrom(e);
                    
                    return res;
                })
                .ToList();
            if (traceEnabled)
                Log.Trace(string.Format("End method GetPaymentTypes from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestId));
            return result;
        }
        
        /// <summary>
        /// Lists non-deleted tax categories in API form.
        /// </summary>
        IReadOnlyList<ITaxCategory> IOperationServiceInternal.GetTaxCategories()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var requestId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (traceEnabled)
                Log.Trace("Start method GetTaxCategories from plugin “" + plugin.Name + "” (" + requestId + ")");
            var projector = new Projector();
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ITaxCategory>()
                .Select(e =>
                {
                    var res = projector.CreateFrom(e);
                    
                    return res;
                })
                .ToList();
            // The end trace reports the number of items, not their contents, so the log line stays
            // short however many categories exist.
            if (traceEnabled)
            {
                Log.Trace(string.Format("End method GetTaxCategories from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestId));
            }
            return result;
        }

        /// <summary>
        /// Returns cash registers as ICashRegisterInfo. Server ICashRegister entities are projected
        /// into the smaller info type.
        /// </summary>
        IReadOnlyList<ICashRegisterInfo> IOperationServiceInternal.GetCashRegisterInfos()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var requestId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (traceEnabled)
            {
                Log.Trace("Start method GetCashRegisterInfos from plugin “" + plugin.Name + "” (" + requestId + ")");
            }

            var projector = new Projector();

            // Reads from ServerEntities and skips deleted registers, like the other catalogue
            // lists in this group.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICashRegister>()
                .Select(e =>
                {
                    var res = projector.CreateFrom(e);

                    return res;
                })
                .ToList();

            if (traceEnabled)
            {
                Log.Trace(string.Format("End method GetCashRegisterInfos from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestId));
            }

            return result;
        }

        /// <summary>
        /// Returns printing devices as IPrintingDeviceInfo, projected from server IPrintingDevice
        /// entities.
        /// </summary>
        IReadOnlyList<IPrintingDeviceInfo> IOperationServiceInternal.GetPrintingDeviceInfos()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var requestId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (traceEnabled)
            {
                Log.Trace("Start method GetPrintingDeviceInfos from plugin “" + plugin.Name + "” (" + requestId + ")");
            }

            var projector = new Projector();

            // Only non-deleted devices are read. Each one is turned into an info object by the
            // shared projector.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IPrintingDevice>()
                .Select(e =>
                {
                    var res = projector.CreateFrom(e);

                    return res;
                })
                .ToList();

            if (traceEnabled)
            {
                Log.Trace(string.Format("End method GetPrintingDeviceInfos from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestId));
            }

            return result;
        }

        /// <summary>
        /// Returns cafe sessions. Unlike the catalogue lists above, they come from FrontEntities.
        /// </summary>
        IReadOnlyList<ICafeSession> IOperationServiceInternal.GetCafeSessions()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var requestId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (traceEnabled)
            {
                Log.Trace("Start method GetCafeSessions from plugin “" + plugin.Name + "” (" + requestId + ")");
            }

            var projector = new Projector();

            // GetAll, not GetAllNotDeleted, is used here, so no deleted-flag filter is applied by
            // this call. Every session that FrontEntities yields is projected.
            var result = ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.ICafeSession>()
                .Select(e =>
                {
                    var res = projector.CreateFrom(e);

                    return res;
                })
                .ToList();

            if (traceEnabled)
            {
                Log.Trace(string.Format("End method GetCafeSessions from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestId));
            }

            return result;
        }
        
        /// <summary>
        /// Returns non-deleted waiter teams from ServerEntities in API form.
        /// </summary>
        IReadOnlyList<IWaiterTeam> IOperationServiceInternal.GetWaiterTeams()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var requestId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (traceEnabled)
            {
                Log.Trace("Start method GetWaiterTeams from plugin “" + plugin.Name + "” (" + requestId + ")");
            }

            var projector = new Projector();

            // Same pattern as the other server lists. The projector turns each IWaiterTeam entity
            // into the API's IWaiterTeam type.
            var result = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IWaiterTeam>()
                .Select(e =>
                {
                    var res = projector.CreateFrom(e);

                    return res;
                })
                .ToList();

            if (traceEnabled)
            {
                Log.Trace(string.Format("End method GetWaiterTeams from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestId));
            }

            return result;
        }

        /// <summary>
        /// The return type is written with the extern alias because IDocument also exists on the
        /// server side. The alias pins it to the V10Preview1 API contract.
        /// </summary>
        IReadOnlyList<IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.IDocument> IOperationServiceInternal.GetDocuments()
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var requestId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (traceEnabled)
            {
                Log.Trace("Start method GetDocuments from plugin “" + plugin.Name + "” (" + requestId + ")");
            }

            var projector = new Projector();

            // Documents come from FrontEntities via GetAll, with no deleted-flag filter, and are
            // read as IDocumentEntity before projection.
            var result = ServiceFactory.Instance.FrontEntities.GetAll<Brarovo.CashServer.Services.Data.Documents.IDocumentEntity>()
                .Select(e =>
                {
                    var res = projector.CreateFrom(e);

                    return res;
                })
                .ToList();

            if (traceEnabled)
            {
                Log.Trace(string.Format("End method GetDocuments from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestId));
            }

            return result;
        }

        /// <summary>
        /// Maps an API restaurant section back to its server entity and returns the projected
        /// section schema. It returns null when no matching entity is found, and throws when the
        /// argument itself is null.
        /// </summary>
        ISectionSchema IOperationServiceInternal.TryGetSectionSchemaByRestaurantSection(IRestaurantSection restaurantSection)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var requestId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (traceEnabled)
            {
                // The id is read with ?. so that logging a null argument cannot throw
                // NullReferenceException. The proper ArgumentNullException comes from the check
                // below, after the start line is written.
                Log.Trace(string.Format("Start method TryGetSectionSchemaByRestaurantSection from plugin “{0}” with restaurantSection=\"{1}\" ({2})", plugin.Name, restaurantSection?.Id, requestId));
            }
            
            // A null argument is an error here, unlike a section that cannot be found, which
            // yields null below.
            if (restaurantSection == null)
                throw new System.ArgumentNullException(nameof(restaurantSection));
			
            // TryGetRestaurantSectionSource resolves the API object to the server entity, and its
            // null result is the "not found" signal this method passes on.
            var source = TryGetRestaurantSectionSource(restaurantSection);
            
            // On the not-found path the method writes its own end trace with "null" before
            // returning, so every start line still has a matching end line.
            if (source == null)
            {
                if (traceEnabled)
                {
                    Log.Trace("End method TryGetSectionSchemaByRestaurantSection from plugin “" + plugin.Name + "” with null (" + requestId + ")");
                }

                return null;
            }
                
            // A new Projector is created just for this one conversion, since only a single object
            // is projected.
            var result = new Projector().CreateFrom(source.SectionSchema);

            if (traceEnabled)
            {
                // The result is formatted with {1}, so the log shows the result's ToString text
                // rather than an item count.
                Log.Trace(string.Format("End method TryGetSectionSchemaByRestaurantSection from plugin “{0}” with {1} ({2})", plugin.Name, result, requestId));
            }

            return result;
        }

        /// <summary>
        /// Finds the server entity for an API product and returns its parent product group in API
        /// form. It returns null when the product is not resolved, and throws ArgumentNullException
        /// when the product is null.
        /// </summary>
        IProductGroup IOperationServiceInternal.TryGetParentByProduct(IProduct product)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var requestId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetParentByProduct from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, requestId));
            }
            
            if (product == null)
                throw new System.ArgumentNullException(nameof(product));
			
            // The Try resolver is used, so an unknown product gives null instead of going through
            // GetProductSource.
            var source = TryGetProductSource(product);
            
            // Returns null with a matching end trace when the product has no server entity.
            if (source == null)
            {
                if (traceEnabled)
                {
                    Log.Trace("End method TryGetParentByProduct from plugin “" + plugin.Name + "” with null (" + requestId + ")");
                }

                return null;
            }
                
            // Projects source.Parent, the product's parent group on the server entity.
            var result = new Projector().CreateFrom(source.Parent);

            if (traceEnabled)
            {
                Log.Trace(string.Format("End method TryGetParentByProduct from plugin “{0}” with {1} ({2})", plugin.Name, result, requestId));
            }

            return result;
        }

        /// <summary>
        /// Lists the restaurant sections whose menu includes the given product. This version
        /// resolves the product with GetProductSource, and its result is used without a null test.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetIncludedInMenuSectionsByProduct(IProduct product)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var requestId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method GetIncludedInMenuSectionsByProduct from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, requestId));
            }
            
            if (product == null)
                throw new System.ArgumentNullException(nameof(product));
			
            // Any outcome for an unknown product is left to GetProductSource. The Try variant of
            // this method is the one that turns a missing product into a null result.
            var source = GetProductSource(product);
                
            var projector = new Projector();

            // Each section from GetIncludedInMenuSections is projected with the one projector, and
            // ToList fixes the result before the end trace counts it.
            var result = source.GetIncludedInMenuSections()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (traceEnabled)
            {
                Log.Trace(string.Format("End method GetIncludedInMenuSectionsByProduct from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestId));
            }

            return result;
        }

        /// <summary>
        /// Same as GetIncludedInMenuSectionsByProduct, except an unresolved product gives null. A
        /// product that is found but in no menu gives an empty list.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.TryGetIncludedInMenuSectionsByProduct(IProduct product)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var requestId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetIncludedInMenuSectionsByProduct from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, requestId));
            }
            
            if (product == null)
                throw new System.ArgumentNullException(nameof(product));
			
            // TryGetProductSource makes "product not found" a normal null result instead of
            // relying on GetProductSource.
            var source = TryGetProductSource(product);
            
            // Null here means the product itself was not found. It is kept apart from an empty
            // list of sections.
            if (source == null)
            {
                if (traceEnabled)
                {
                    Log.Trace("End method TryGetIncludedInMenuSectionsByProduct from plugin “" + plugin.Name + "” with null (" + requestId + ")");
                }

                // Callers must tell this null apart from an empty list: null means an unknown
                // product, and zero items means the product is known but in no menu.
                return null;
            }
                
            var projector = new Projector();

            // The projection is the same as in the non-Try method, so both return the same items
            // when the product resolves.
            var result = source.GetIncludedInMenuSections()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (traceEnabled)
            {
                Log.Trace(string.Format("End method TryGetIncludedInMenuSectionsByProduct from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestId));
            }

            return result;
        }

        /// <summary>
        /// Lists the sizes disabled for the given product. The product is resolved with
        /// GetProductSource, as in GetIncludedInMenuSectionsByProduct.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.GetDisabledSizesByProduct(IProduct product)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var requestId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method GetDisabledSizesByProduct from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, requestId));
            }
            
            if (product == null)
                throw new System.ArgumentNullException(nameof(product));
			
            // The resolved entity is used directly, so the outcome for an unknown product depends
            // on GetProductSource.
            var source = GetProductSource(product);
                
            var projector = new Projector();

            // GetDisabledSizes supplies the server size entities, and each is projected into the
            // API's IProductSize.
            var result = source.GetDisabledSizes()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (traceEnabled)
            {
                Log.Trace(string.Format("End method GetDisabledSizesByProduct from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestId));
            }

            return result;
        }

        /// <summary>
        /// The Try counterpart of GetDisabledSizesByProduct: it returns null for an unresolved
        /// product, and a possibly empty list otherwise.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.TryGetDisabledSizesByProduct(IProduct product)
        {
            var traceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var requestId = traceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            
            if (traceEnabled)
            {
                Log.Trace(string.Format("Start method TryGetDisabledSizesByProduct from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, requestId));
            }
            
            if (product == null)
                throw new System.ArgumentNullException(nameof(product));
			
            // The Try resolver lets a missing product end the call early with null.
            var source = TryGetProductSource(product);
            
            if (source == null)
            {
                if (traceEnabled)
                {
                    Log.Trace("End method TryGetDisabledSizesByProduct from plugin “" + plugin.Name + "” with null (" + requestId + ")");
                }

                // This null has the same meaning as in the other Try lookups: the product was not
                // found. It never means that no sizes are disabled.
                return null;
            }
                
            var projector = new Projector();

            // Built the same way as the non-Try method. A product with two disabled sizes yields a
            // two-item list, logged as "with 2 items".
            var result = source.GetDisabledSizes()
                .Select(e => projector.CreateFrom(e))
                .ToList();

            if (traceEnabled)
            {
                Log.Trace(string.Format("End method TryGetDisabledSizesByProduct from plugin “{0}” with {1} items ({2})", plugin.Name, result.Count, requestId));
            }

            // The List is returned through the IReadOnlyList interface, so callers work with it
            // through a read-only contract.
            return result;
        }
    }
}
