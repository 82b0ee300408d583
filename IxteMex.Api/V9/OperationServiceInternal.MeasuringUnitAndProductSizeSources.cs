extern alias IxteMexApiV9;
using System;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using Assortment = IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IPointOfSale = Brarovo.CashServer.Services.Data.IPointOfSale;
using Organization = IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.V9;

namespace IxteMex.Api.V9 {
	internal sealed partial class OperationServiceInternal  :  IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal 
	{
        #region Internal methods

#if REPEAT_OF_OperationServiceInternal_TryGetPointOfSaleSource // a repeat: OperationServiceInternal.TryGetPointOfSaleSource is built in OperationServiceInternal.ProductSources.cs
        /// <summary>
        /// Maps a plugin point of sale to the server record with the same Id, or returns null when
        /// the server has none. A null argument always throws, even in this Try form. The return
        /// type is the server IPointOfSale from the alias above, while the parameter is the
        /// plugin-side Organization.IPointOfSale.
        /// </summary>
        internal IPointOfSale TryGetPointOfSaleSource(Organization.IPointOfSale pointOfSale)
        {
            var logger = Log.Logger;
            // The id is a fresh Guid only when trace logging is on, and otherwise an empty string
            // that is never written. It ties each Start line to its End line when several plugin
            // calls interleave in the log.
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                // This is logged before the null check, so the id is read with ?. and a null
                // argument still leaves a Start line with an empty id before the throw.
                Log.Trace(string.Format("Start method TryGetPointOfSaleSource from plugin “{0}” with pointOfSale=\"{1}\" ({2})", plugin.Name, pointOfSale?.Id, callId));
            }

            if (pointOfSale == null)
            {
                // The parameter name given here must match the method's argument. Renaming the
                // argument without this string leaves the exception naming a parameter that no
                // longer exists.
                throw new ArgumentNullException("pointOfSale");
            }

            // The lookup uses only the Id of the plugin's object, and no other field of it is
            // compared. A null result is passed back to the caller as is.
            IPointOfSale result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<IPointOfSale>(pointOfSale.Id);

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                // The End line formats the result with its ToString, or as empty when it is null.
                // It is written only when the method returns normally.
                Log.Trace(string.Format("End method TryGetPointOfSaleSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetOrderTypeSource // a repeat: OperationServiceInternal.GetOrderTypeSource is built in OperationServiceInternal.PastOrdersAndExternalOperations.cs
        /// <summary>
        /// Maps a plugin order type to the server record with the same Id. It never returns null: a
        /// null argument throws ArgumentNullException and an unknown Id throws
        /// EntityNotFoundException.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IOrderType GetOrderTypeSource(Organization.IOrderType orderType)
        {
            var logger = Log.Logger;
            // IsEnabledFor is checked before every string.Format, so the messages are not built
            // and no Guid is made when trace is off.
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method GetOrderTypeSource from plugin “{0}” with orderType=\"{1}\" ({2})", plugin.Name, orderType?.Id, callId));
            }

            if (orderType == null)
            {
                throw new ArgumentNullException("orderType");
            }
            // When no server record has this Id, the ?? throw raises EntityNotFoundException
            // naming the plugin-side interface type, not the server type, so the message is in
            // terms the plugin knows. Because it throws here, no End line is logged, and a Start
            // line with no matching End marks a failed call.
            Brarovo.CashServer.Services.Data.IOrderType result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(orderType.Id) ??
                        throw new EntityNotFoundException(orderType.Id, typeof(Organization.IOrderType));

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method GetOrderTypeSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetOrderTypeSource // a repeat: OperationServiceInternal.TryGetOrderTypeSource is built in OperationServiceInternal.ProductSources.cs
        /// <summary>
        /// Same lookup as GetOrderTypeSource, but an unknown Id returns null instead of throwing. A
        /// null argument still throws. The End line then shows the null result.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IOrderType TryGetOrderTypeSource(Organization.IOrderType orderType)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method TryGetOrderTypeSource from plugin “{0}” with orderType=\"{1}\" ({2})", plugin.Name, orderType?.Id, callId));
            }

            if (orderType == null)
            {
                throw new ArgumentNullException("orderType");
            }
            Brarovo.CashServer.Services.Data.IOrderType result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(orderType.Id);

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method TryGetOrderTypeSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetProductSource // a repeat: OperationServiceInternal.GetProductSource is built in OperationServiceInternal.StornoPastOrderItemsAndKitchenStatus.cs
        /// <summary>
        /// Maps a plugin product to the server product with the same Id. A null argument or an
        /// unknown Id throws, so callers can use the result without a null check.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProduct GetProductSource(Assortment.IProduct product)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method GetProductSource from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, callId));
            }

            if (product == null)
            {
                throw new ArgumentNullException("product");
            }
            // The exception carries the plugin Id and Assortment.IProduct, so the failing id can
            // be read from it without trace logging.
            Brarovo.CashServer.Services.Data.IProduct result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.Id) ??
                        throw new EntityNotFoundException(product.Id, typeof(Assortment.IProduct));

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method GetProductSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetProductSource // a repeat: OperationServiceInternal.TryGetProductSource is built in OperationServiceInternal.ProductSources.cs
        /// <summary>
        /// Returns the server product for the plugin product's Id, or null when there is none. Only
        /// a null argument throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProduct TryGetProductSource(Assortment.IProduct product)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method TryGetProductSource from plugin “{0}” with product=\"{1}\" ({2})", plugin.Name, product?.Id, callId));
            }

            if (product == null)
            {
                throw new ArgumentNullException("product");
            }
            Brarovo.CashServer.Services.Data.IProduct result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(product.Id);

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method TryGetProductSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetProductGroupSource // a repeat: OperationServiceInternal.GetProductGroupSource is built in OperationServiceInternal.MenuAndModifiers.cs
        /// <summary>
        /// Maps a plugin product group to the server group with the same Id. It throws for a null
        /// argument or an unknown Id and never returns null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductGroup GetProductGroupSource(Assortment.IProductGroup productGroup)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method GetProductGroupSource from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, callId));
            }

            if (productGroup == null)
            {
                throw new ArgumentNullException("productGroup");
            }
            Brarovo.CashServer.Services.Data.IProductGroup result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(productGroup.Id) ??
                        throw new EntityNotFoundException(productGroup.Id, typeof(Assortment.IProductGroup));

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method GetProductGroupSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetProductGroupSource // a repeat: OperationServiceInternal.TryGetProductGroupSource is built in OperationServiceInternal.CredentialsUsersAndOrders.cs
        /// <summary>
        /// Returns the server group for this Id, or null when the server has none. Only a null
        /// argument throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductGroup TryGetProductGroupSource(Assortment.IProductGroup productGroup)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method TryGetProductGroupSource from plugin “{0}” with productGroup=\"{1}\" ({2})", plugin.Name, productGroup?.Id, callId));
            }

            if (productGroup == null)
            {
                throw new ArgumentNullException("productGroup");
            }
            Brarovo.CashServer.Services.Data.IProductGroup result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(productGroup.Id);

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method TryGetProductGroupSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetProductCategorySource // a repeat: OperationServiceInternal.GetProductCategorySource is built in OperationServiceInternal.ProductSources.cs
        /// <summary>
        /// Maps a plugin product category to the server category with the same Id. It throws for a
        /// null argument or an unknown Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductCategory GetProductCategorySource(Assortment.IProductCategory productCategory)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method GetProductCategorySource from plugin “{0}” with productCategory=\"{1}\" ({2})", plugin.Name, productCategory?.Id, callId));
            }

            if (productCategory == null)
            {
                throw new ArgumentNullException("productCategory");
            }
            Brarovo.CashServer.Services.Data.IProductCategory result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(productCategory.Id) ??
                        throw new EntityNotFoundException(productCategory.Id, typeof(Assortment.IProductCategory));

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method GetProductCategorySource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetProductCategorySource // a repeat: OperationServiceInternal.TryGetProductCategorySource is built in OperationServiceInternal.ProductSources.cs
        /// <summary>
        /// Returns the server category for this Id, or null. Only a null argument throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductCategory TryGetProductCategorySource(Assortment.IProductCategory productCategory)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method TryGetProductCategorySource from plugin “{0}” with productCategory=\"{1}\" ({2})", plugin.Name, productCategory?.Id, callId));
            }

            if (productCategory == null)
            {
                throw new ArgumentNullException("productCategory");
            }
            Brarovo.CashServer.Services.Data.IProductCategory result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(productCategory.Id);

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method TryGetProductCategorySource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetProductItemCategorySource // a repeat: OperationServiceInternal.GetProductItemCategorySource is built in OperationServiceInternal.ProductSources.cs
        /// <summary>
        /// Maps a plugin product item category to the server record with the same Id. It throws for
        /// a null argument or an unknown Id. This is a separate server type from IProductCategory,
        /// and each is looked up under its own generic TryGet.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductItemCategory GetProductItemCategorySource(Assortment.IProductItemCategory productItemCategory)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method GetProductItemCategorySource from plugin “{0}” with productItemCategory=\"{1}\" ({2})", plugin.Name, productItemCategory?.Id, callId));
            }

            if (productItemCategory == null)
            {
                throw new ArgumentNullException("productItemCategory");
            }
            Brarovo.CashServer.Services.Data.IProductItemCategory result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(productItemCategory.Id) ??
                        throw new EntityNotFoundException(productItemCategory.Id, typeof(Assortment.IProductItemCategory));

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method GetProductItemCategorySource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetProductItemCategorySource // a repeat: OperationServiceInternal.TryGetProductItemCategorySource is built in OperationServiceInternal.ProductSources.cs
        /// <summary>
        /// Returns the server item category for this Id, or null. Only a null argument throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductItemCategory TryGetProductItemCategorySource(Assortment.IProductItemCategory productItemCategory)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method TryGetProductItemCategorySource from plugin “{0}” with productItemCategory=\"{1}\" ({2})", plugin.Name, productItemCategory?.Id, callId));
            }

            if (productItemCategory == null)
            {
                throw new ArgumentNullException("productItemCategory");
            }
            Brarovo.CashServer.Services.Data.IProductItemCategory result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(productItemCategory.Id);

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method TryGetProductItemCategorySource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetProductScaleSource // a repeat: OperationServiceInternal.GetProductScaleSource is built in OperationServiceInternal.StopListStreetsAndClients.cs
        /// <summary>
        /// Maps a plugin product scale to the server scale with the same Id. It throws for a null
        /// argument or an unknown Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductScale GetProductScaleSource(Assortment.IProductScale productScale)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method GetProductScaleSource from plugin “{0}” with productScale=\"{1}\" ({2})", plugin.Name, productScale?.Id, callId));
            }

            if (productScale == null)
            {
                throw new ArgumentNullException("productScale");
            }
            Brarovo.CashServer.Services.Data.IProductScale result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(productScale.Id) ??
                        throw new EntityNotFoundException(productScale.Id, typeof(Assortment.IProductScale));

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method GetProductScaleSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetProductScaleSource // a repeat: OperationServiceInternal.TryGetProductScaleSource is built in OperationServiceInternal.ProductSources.cs
        /// <summary>
        /// Returns the server scale for this Id, or null. Only a null argument throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductScale TryGetProductScaleSource(Assortment.IProductScale productScale)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method TryGetProductScaleSource from plugin “{0}” with productScale=\"{1}\" ({2})", plugin.Name, productScale?.Id, callId));
            }

            if (productScale == null)
            {
                throw new ArgumentNullException("productScale");
            }
            Brarovo.CashServer.Services.Data.IProductScale result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductScale>(productScale.Id);

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method TryGetProductScaleSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
#endif

        /// <summary>
        /// Maps a plugin measuring unit to the server unit with the same Id. It throws for a null
        /// argument or an unknown Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IMeasuringUnit GetMeasuringUnitSource(Assortment.IMeasuringUnit measuringUnit)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method GetMeasuringUnitSource from plugin “{0}” with measuringUnit=\"{1}\" ({2})", plugin.Name, measuringUnit?.Id, callId));
            }

            if (measuringUnit == null)
            {
                throw new ArgumentNullException("measuringUnit");
            }
            Brarovo.CashServer.Services.Data.IMeasuringUnit result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>(measuringUnit.Id) ??
                        throw new EntityNotFoundException(measuringUnit.Id, typeof(Assortment.IMeasuringUnit));

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method GetMeasuringUnitSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Returns the server unit for this Id, or null. Only a null argument throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IMeasuringUnit TryGetMeasuringUnitSource(Assortment.IMeasuringUnit measuringUnit)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method TryGetMeasuringUnitSource from plugin “{0}” with measuringUnit=\"{1}\" ({2})", plugin.Name, measuringUnit?.Id, callId));
            }

            if (measuringUnit == null)
            {
                throw new ArgumentNullException("measuringUnit");
            }
            Brarovo.CashServer.Services.Data.IMeasuringUnit result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMeasuringUnit>(measuringUnit.Id);

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method TryGetMeasuringUnitSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Maps a plugin product size to the server size with the same Id. It throws for a null
        /// argument or an unknown Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductSize GetProductSizeSource(Assortment.IProductSize productSize)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method GetProductSizeSource from plugin “{0}” with productSize=\"{1}\" ({2})", plugin.Name, productSize?.Id, callId));
            }

            if (productSize == null)
            {
                throw new ArgumentNullException("productSize");
            }
            Brarovo.CashServer.Services.Data.IProductSize result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id) ??
                        throw new EntityNotFoundException(productSize.Id, typeof(Assortment.IProductSize));

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method GetProductSizeSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Returns the server size for this Id, or null. Only a null argument throws.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductSize TryGetProductSizeSource(Assortment.IProductSize productSize)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method TryGetProductSizeSource from plugin “{0}” with productSize=\"{1}\" ({2})", plugin.Name, productSize?.Id, callId));
            }

            if (productSize == null)
            {
                throw new ArgumentNullException("productSize");
            }
            Brarovo.CashServer.Services.Data.IProductSize result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductSize>(productSize.Id);

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method TryGetProductSizeSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }

        /// <summary>
        /// Maps a plugin product tag to the server tag with the same Id. It throws for a null
        /// argument or an unknown Id. No Try form for tags is among these methods.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IProductTag GetProductTagSource(Assortment.IProductTag productTag)
        {
            var logger = Log.Logger;
            var callId = logger.IsEnabledFor(log4net.Core.Level.Trace) ? Guid.NewGuid().ToString() : string.Empty;
            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("Start method GetProductTagSource from plugin “{0}” with productTag=\"{1}\" ({2})", plugin.Name, productTag?.Id, callId));
            }

            if (productTag == null)
            {
                throw new ArgumentNullException("productTag");
            }
            // The exception names Assortment.IProductTag, the type the plugin passed, so the
            // plugin can see which of its own entities was missing.
            Brarovo.CashServer.Services.Data.IProductTag result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductTag>(productTag.Id) ??
                        throw new EntityNotFoundException(productTag.Id, typeof(Assortment.IProductTag));

            if (logger.IsEnabledFor(log4net.Core.Level.Trace))
            {
                Log.Trace(string.Format("End method GetProductTagSource from plugin “{0}” with {1} ({2})", plugin.Name, result, callId));
            }

            return result;
        }
        #endregion
    }
}
