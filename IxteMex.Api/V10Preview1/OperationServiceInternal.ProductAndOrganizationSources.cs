/*
 * Maps plugin-facing API objects for organization and assortment data back to the server's own
 * entity objects by Id. Every method follows the same path: an optional trace line, a null check
 * on the argument, a lookup through ServiceFactory.Instance.ServerEntities.TryGet with the
 * server-side interface type, another optional trace line, then the return. The Get forms turn a
 * null lookup result into EntityNotFoundException, so their result is never null. The TryGet forms
 * hand the lookup result to the caller unchanged, null included. None of these methods keeps state
 * of its own; the plugin field is read only to name the caller in log text.
 */
extern alias IxteMexApiV10Preview1;
using System;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal :
        IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Resolves an API terminal to the server ITerminal with the same Id. A null argument
        /// throws ArgumentNullException. A failed lookup is passed back as null, so callers must
        /// check the result.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ITerminal TryGetTerminalSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminal terminal)
        {
            // Checked once up front so that the Guid and the interpolated log strings are built
            // only when Trace level is on. With tracing off, the method costs just the null check
            // and the lookup.
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // The Guid tags the Start and End lines of one call, so that overlapping calls can be
            // paired in the log. For example, two concurrent lookups write two Start lines with
            // different ids, and each End line repeats its own id.
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            // Written before the null check, which is why the Id is read with ?. here. A null
            // terminal logs terminal="" and then throws, instead of failing inside the log
            // statement.
            if (trace)
                Log.Trace($"Start method TryGetTerminalSource from plugin “{plugin.Name}” with terminal=\"{terminal?.Id}\" ({id})");

            // The argument is checked only after the Start trace, so a null still leaves a Start
            // line behind, but never an End line.
            if (terminal == null)
                throw new ArgumentNullException(nameof(terminal));
            
            // The lookup uses the Id alone. The API object serves only as the carrier of the key,
            // and none of its other members are read.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(terminal.Id);

            // Reached only on a normal return. Interpolating a null result yields an empty text,
            // so a failed Try lookup logs "with  (id)".
            if (trace)
                Log.Trace($"End method TryGetTerminalSource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Strict counterpart of TryGetConceptionSource. The lookup is the same, but a missing
        /// entity raises EntityNotFoundException, so callers never receive null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IConception GetConceptionSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IConception conception)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method GetConceptionSource from plugin “{plugin.Name}” with conception=\"{conception?.Id}\" ({id})");

            if (conception == null)
                throw new ArgumentNullException(nameof(conception));

            // The throw expression runs only when TryGet yields null. The exception is built from
            // the Id and the API-side IConception type, not the server-side type.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(conception.Id)
                         ?? throw new Exceptions.EntityNotFoundException(conception.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IConception));

            // Skipped whenever either exception is thrown. In the log, a Start line with no
            // matching End line marks a null argument or a missing entity.
            if (trace)
                Log.Trace($"End method GetConceptionSource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Same steps as GetConceptionSource without the throw on a missing entity. Use this form
        /// where absence is an expected case, and handle a null result in the caller.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IConception TryGetConceptionSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IConception conception)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method TryGetConceptionSource from plugin “{plugin.Name}” with conception=\"{conception?.Id}\" ({id})");

            if (conception == null)
                throw new ArgumentNullException(nameof(conception));
            
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(conception.Id);

            if (trace)
                Log.Trace($"End method TryGetConceptionSource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Point-of-sale lookup that never returns null. A null argument throws
        /// ArgumentNullException, and an unknown Id throws EntityNotFoundException.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPointOfSale GetPointOfSaleSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method GetPointOfSaleSource from plugin “{plugin.Name}” with pointOfSale=\"{pointOfSale?.Id}\" ({id})");

            if (pointOfSale == null)
                throw new ArgumentNullException(nameof(pointOfSale));

            // Example: if no server IPointOfSale carries pointOfSale.Id, this throws
            // EntityNotFoundException(pointOfSale.Id, typeof(API IPointOfSale)). The same input
            // passed to TryGetPointOfSaleSource returns null instead.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(pointOfSale.Id)
                         ?? throw new Exceptions.EntityNotFoundException(pointOfSale.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IPointOfSale));

            if (trace)
                Log.Trace($"End method GetPointOfSaleSource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Lenient point-of-sale lookup: the TryGet result is returned as is, so null means no
        /// server entity has that Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPointOfSale TryGetPointOfSaleSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IPointOfSale pointOfSale)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method TryGetPointOfSaleSource from plugin “{plugin.Name}” with pointOfSale=\"{pointOfSale?.Id}\" ({id})");

            if (pointOfSale == null)
                throw new ArgumentNullException(nameof(pointOfSale));
            
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(pointOfSale.Id);

            if (trace)
                Log.Trace($"End method TryGetPointOfSaleSource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Order-type lookup in the strict form. The result is non-null or an exception is thrown,
        /// and the end trace is written only on success.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IOrderType GetOrderTypeSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IOrderType orderType)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method GetOrderTypeSource from plugin “{plugin.Name}” with orderType=\"{orderType?.Id}\" ({id})");

            if (orderType == null)
                throw new ArgumentNullException(nameof(orderType));

            // The generic argument names the server-side IOrderType, while the exception names the
            // API-side one. The two interfaces share a name but come from different assemblies.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(orderType.Id)
                         ?? throw new Exceptions.EntityNotFoundException(orderType.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IOrderType));

            if (trace)
                Log.Trace($"End method GetOrderTypeSource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Lenient order-type lookup. Only a null argument throws; an unknown Id gives null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IOrderType TryGetOrderTypeSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.IOrderType orderType)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method TryGetOrderTypeSource from plugin “{plugin.Name}” with orderType=\"{orderType?.Id}\" ({id})");

            if (orderType == null)
                throw new ArgumentNullException(nameof(orderType));
            
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(orderType.Id);

            if (trace)
                Log.Trace($"End method TryGetOrderTypeSource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Product lookup in the strict form. It has the same contract as the other Get methods: a
        /// non-null server IProduct or an exception.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProduct GetProductSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct product)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method GetProductSource from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({id})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));

            // Example: for a product whose Id is absent from the server entities, this line throws
            // EntityNotFoundException(product.Id, typeof(Assortment.IProduct)).
            // TryGetProductSource with the same argument returns null.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.Id)
                         ?? throw new Exceptions.EntityNotFoundException(product.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct));

            if (trace)
                Log.Trace($"End method GetProductSource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Lenient product lookup. Callers that go on to dereference the result need their own null
        /// check.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProduct TryGetProductSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct product)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method TryGetProductSource from plugin “{plugin.Name}” with product=\"{product?.Id}\" ({id})");

            if (product == null)
                throw new ArgumentNullException(nameof(product));
            
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.Id);

            if (trace)
                Log.Trace($"End method TryGetProductSource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Strict product-group lookup. It keys on productGroup.Id and throws
        /// EntityNotFoundException when nothing matches.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductGroup GetProductGroupSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method GetProductGroupSource from plugin “{plugin.Name}” with productGroup=\"{productGroup?.Id}\" ({id})");

            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));

            // The exception type argument is the Assortment IProductGroup from the aliased API
            // assembly, not the server's data interface.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(productGroup.Id)
                         ?? throw new Exceptions.EntityNotFoundException(productGroup.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup));

            if (trace)
                Log.Trace($"End method GetProductGroupSource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Lenient product-group lookup that passes a null lookup result straight through.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductGroup TryGetProductGroupSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup productGroup)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method TryGetProductGroupSource from plugin “{plugin.Name}” with productGroup=\"{productGroup?.Id}\" ({id})");

            if (productGroup == null)
                throw new ArgumentNullException(nameof(productGroup));
            
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(productGroup.Id);

            if (trace)
                Log.Trace($"End method TryGetProductGroupSource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Strict product-category lookup. A null argument and a missing entity both end the call
        /// with an exception before the end trace.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductCategory GetProductCategorySource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductCategory productCategory)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method GetProductCategorySource from plugin “{plugin.Name}” with productCategory=\"{productCategory?.Id}\" ({id})");

            if (productCategory == null)
                throw new ArgumentNullException(nameof(productCategory));

            // The ?? operator evaluates the throw only for a null lookup result. Any non-null
            // server object is returned unchanged.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(productCategory.Id)
                         ?? throw new Exceptions.EntityNotFoundException(productCategory.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductCategory));

            if (trace)
                Log.Trace($"End method GetProductCategorySource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Lenient product-category lookup. Null means the Id is unknown to the server entities.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductCategory TryGetProductCategorySource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductCategory productCategory)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method TryGetProductCategorySource from plugin “{plugin.Name}” with productCategory=\"{productCategory?.Id}\" ({id})");

            if (productCategory == null)
                throw new ArgumentNullException(nameof(productCategory));
            
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(productCategory.Id);

            if (trace)
                Log.Trace($"End method TryGetProductCategorySource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Strict product-item-category lookup. It follows the same pattern as the other Get
        /// methods, with the server IProductItemCategory as the lookup type.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductItemCategory GetProductItemCategorySource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductItemCategory productItemCategory)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method GetProductItemCategorySource from plugin “{plugin.Name}” with productItemCategory=\"{productItemCategory?.Id}\" ({id})");

            if (productItemCategory == null)
                throw new ArgumentNullException(nameof(productItemCategory));

            // The exception records the requested Id and the API-side IProductItemCategory type,
            // so a caller can tell which kind of entity was missing.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(productItemCategory.Id)
                         ?? throw new Exceptions.EntityNotFoundException(productItemCategory.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductItemCategory));

            if (trace)
                Log.Trace($"End method GetProductItemCategorySource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Lenient product-item-category lookup. Only a null argument throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductItemCategory TryGetProductItemCategorySource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductItemCategory productItemCategory)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method TryGetProductItemCategorySource from plugin “{plugin.Name}” with productItemCategory=\"{productItemCategory?.Id}\" ({id})");

            if (productItemCategory == null)
                throw new ArgumentNullException(nameof(productItemCategory));
            
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(productItemCategory.Id);

            if (trace)
                Log.Trace($"End method TryGetProductItemCategorySource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Strict product-scale lookup that yields a non-null server IProductScale or throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductScale GetProductScaleSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductScale productScale)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method GetProductScaleSource from plugin “{plugin.Name}” with productScale=\"{productScale?.Id}\" ({id})");

            if (productScale == null)
                throw new ArgumentNullException(nameof(productScale));

            // An unknown productScale.Id reaches the throw expression. A found entity skips it and
            // flows to the end trace.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(productScale.Id)
                         ?? throw new Exceptions.EntityNotFoundException(productScale.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductScale));

            if (trace)
                Log.Trace($"End method GetProductScaleSource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Lenient product-scale lookup that returns null when no server entity has the Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductScale TryGetProductScaleSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductScale productScale)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method TryGetProductScaleSource from plugin “{plugin.Name}” with productScale=\"{productScale?.Id}\" ({id})");

            if (productScale == null)
                throw new ArgumentNullException(nameof(productScale));
            
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(productScale.Id);

            if (trace)
                Log.Trace($"End method TryGetProductScaleSource from plugin “{plugin.Name}” with {result} ({id})");

            return result;
        }

        /// <summary>
        /// Strict measuring-unit lookup. A null argument throws ArgumentNullException, and an
        /// unknown Id throws EntityNotFoundException typed with the API IMeasuringUnit.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IMeasuringUnit GetMeasuringUnitSource(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IMeasuringUnit measuringUnit)
        {
            var trace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = trace ? Guid.NewGuid().ToString() : string.Empty;

            if (trace)
                Log.Trace($"Start method GetMeasuringUnitSource from plugin “{plugin.Name}” with measuringUnit=\"{measuringUnit?.Id}\" ({id})");

            if (measuringUnit == null)
                throw new ArgumentNullException(nameof(measuringUnit));

            // As in the other Get methods, the lookup and the not-found check form a single
            // expression, so result is never null past this line.
            var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>(measuringUnit.Id)
                         ?? throw new Exceptions.EntityNotFoundException(measuringUnit.Id, typeof(IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IMeasuringUnit));

            // Logged only after a successful lookup, with the same id as the Start line.
            if (trace)
                Log.Trace($"End method GetMeasuringUnitSource from plugin “{plugin.Name}” with {result} ({id})");

            // Always non-null here, because every path that would yield null has already thrown.
            return result;
        }
    }
}
