extern alias IxteMexApiV8;
using System;
using System.Collections.Generic;
using System.Linq;
using IxteMexApiV8::IxteMex.Api.Data.Assortment;
using IxteMexApiV8::IxteMex.Api.Data.Brd;
using IxteMexApiV8::IxteMex.Api.Data.Common;
using IxteMexApiV8::IxteMex.Api.Data.Kitchen;
using IxteMexApiV8::IxteMex.Api.Data.Orders;
using IxteMexApiV8::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV8::IxteMex.Api.Data.Security;
using IxteMexApiV8::IxteMex.Api.Data.Users;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV8::IxteMex.Api.Extensions;
using IxteMex.Api.V8.Data;
using Brarovo.Telemetry;

// ReSharper disable once CheckNamespace
namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if REPEAT_OF_OperationServiceInternal_GetIncludedInMenuSectionsByProduct // a repeat: OperationServiceInternal.GetIncludedInMenuSectionsByProduct is built in OperationServiceInternal.ProductRelations.cs
        /// <summary>
        /// Returns the menu sections that include the product, each projected to the plugin-facing
        /// type. Any failure to resolve the product comes from GetProductSource; there is no null
        /// result here, unlike the Try variant.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetIncludedInMenuSectionsByProduct(IProduct product)
        {
            if (product == null) throw new ArgumentNullException("product");
            // The argument check comes first so that a null product raises ArgumentNullException
            // before any lookup is attempted.
            var productSource = GetProductSource(product);
            // One projector is shared across the whole result list for this call; a new one is
            // created on every call.
            var projector = new Projector();
            return productSource.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetIncludedInMenuSectionsByProduct // a repeat: OperationServiceInternal.TryGetIncludedInMenuSectionsByProduct is built in OperationServiceInternal.ProductRelations.cs
        /// <summary>
        /// Try variant: returns null rather than an empty list when the product cannot be resolved,
        /// so callers can tell an unknown product from one included in no sections.
        /// </summary>
        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.TryGetIncludedInMenuSectionsByProduct(IProduct product)
        {
            if (product == null) throw new ArgumentNullException("product");
            var productSource = TryGetProductSource(product);
            if (productSource == null)
            {
                return null;
            }
            var projector = new Projector();
            return productSource.GetIncludedInMenuSections().Select(e => projector.CreateFrom(e)).ToList();
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetDisabledSizesByProduct // a repeat: OperationServiceInternal.GetDisabledSizesByProduct is built in OperationServiceInternal.ProductRelations.cs
        /// <summary>
        /// Returns the sizes disabled for the product; an empty list means no sizes are disabled
        /// for a product that was found.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.GetDisabledSizesByProduct(IProduct product)
        {
            if (product == null) throw new ArgumentNullException("product");
            var productSource = GetProductSource(product);
            var projector = new Projector();
            return productSource.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetDisabledSizesByProduct // a repeat: OperationServiceInternal.TryGetDisabledSizesByProduct is built in OperationServiceInternal.ProductRelations.cs
        /// <summary>
        /// Null here means the product was not found, not that it has no disabled sizes.
        /// </summary>
        IReadOnlyList<IProductSize> IOperationServiceInternal.TryGetDisabledSizesByProduct(IProduct product)
        {
            if (product == null) throw new ArgumentNullException("product");
            var productSource = TryGetProductSource(product);
            if (productSource == null)
            {
                return null;
            }
            var projector = new Projector();
            return productSource.GetDisabledSizes().Select(e => projector.CreateFrom(e)).ToList();
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetTemplatedModifiersParamsByProduct // a repeat: OperationServiceInternal.GetTemplatedModifiersParamsByProduct is built in OperationServiceInternal.ProductRelations.cs
        /// <summary>
        /// Projects the product's ModifierSchemaAdditions into templated modifier parameters, one
        /// entry per addition, in source order.
        /// </summary>
        IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.GetTemplatedModifiersParamsByProduct(IProduct product)
        {
            if (product == null) throw new ArgumentNullException("product");
            var productSource = GetProductSource(product);
            var projector = new Projector();
            return productSource.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetTemplatedModifiersParamsByProduct // a repeat: OperationServiceInternal.TryGetTemplatedModifiersParamsByProduct is built in OperationServiceInternal.ProductRelations.cs
        /// <summary>
        /// Returns null when the product cannot be resolved; otherwise the same list as the non-Try
        /// variant.
        /// </summary>
        IReadOnlyList<ITemplatedModifierParams> IOperationServiceInternal.TryGetTemplatedModifiersParamsByProduct(IProduct product)
        {
            if (product == null) throw new ArgumentNullException("product");
            var productSource = TryGetProductSource(product);
            if (productSource == null)
            {
                return null;
            }
            var projector = new Projector();
            return productSource.ModifierSchemaAdditions.Select(e => projector.CreateFrom(e)).ToList();
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetParentByProductGroup // a repeat: OperationServiceInternal.TryGetParentByProductGroup is built in OperationServiceInternal.ProductRelations.cs
        /// <summary>
        /// Only a Try form exists for the parent lookup. Null is returned when the group cannot be
        /// resolved; when it resolves, the result is whatever the projector makes of its Parent.
        /// </summary>
        IProductGroup IOperationServiceInternal.TryGetParentByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null) throw new ArgumentNullException("productGroup");
            var productGroupSource = TryGetProductGroupSource(productGroup);
            if (productGroupSource == null)
            {
                return null;
            }
            var projector = new Projector();
            return projector.CreateFrom(productGroupSource.Parent);
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetChildProductsByProductGroup // a repeat: OperationServiceInternal.GetChildProductsByProductGroup is built in OperationServiceInternal.ProductRelations.cs
        /// <summary>
        /// Deleted products are filtered out, then the rest are sorted by Position with Name
        /// breaking ties. Example: positions 2, 1, 1 with names "B", "C", "A" come back as A, C, B.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.GetChildProductsByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null) throw new ArgumentNullException("productGroup");
            var productGroupSource = GetProductGroupSource(productGroup);
            var projector = new Projector();
            return Services.Products.GetChildProducts(productGroupSource).Where(product => !product.Deleted).OrderBy(product => product.Position).ThenBy(product => product.Name).Select(e => projector.CreateFrom(e)).ToList();
        }
#endif

        /// <summary>
        /// Same filtering and ordering as GetChildProductsByProductGroup, but returns null when the
        /// group cannot be resolved.
        /// </summary>
        IReadOnlyList<IProduct> IOperationServiceInternal.TryGetChildProductsByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null) throw new ArgumentNullException("productGroup");
            var productGroupSource = TryGetProductGroupSource(productGroup);
            if (productGroupSource == null)
            {
                return null;
            }
            var projector = new Projector();
            return Services.Products.GetChildProducts(productGroupSource).Where(product => !product.Deleted).OrderBy(product => product.Position).ThenBy(product => product.Name).Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Child groups are found by scanning every non-deleted server group and keeping those
        /// whose Parent is this group's source, compared by reference. The cost grows with the
        /// total number of groups, not with the number of children.
        /// </summary>
        IReadOnlyList<IProductGroup> IOperationServiceInternal.GetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null) throw new ArgumentNullException("productGroup");
            var productGroupSource = GetProductGroupSource(productGroup);
            var projector = new Projector();
            // The sort is Position first, then Name, matching the order used for child products.
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>().Where(subGroup => subGroup.Parent == productGroupSource).OrderBy(subGroup => subGroup.Position).ThenBy(subGroup => subGroup.Name).Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// Returns null for an unresolved group; otherwise the same scan and ordering as
        /// GetChildGroupsByProductGroup.
        /// </summary>
        IReadOnlyList<IProductGroup> IOperationServiceInternal.TryGetChildGroupsByProductGroup(IProductGroup productGroup)
        {
            if (productGroup == null) throw new ArgumentNullException("productGroup");
            var productGroupSource = TryGetProductGroupSource(productGroup);
            if (productGroupSource == null)
            {
                return null;
            }
            var projector = new Projector();
            return Services.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>().Where(subGroup => subGroup.Parent == productGroupSource).OrderBy(subGroup => subGroup.Position).ThenBy(subGroup => subGroup.Name).Select(e => projector.CreateFrom(e)).ToList();
        }

        /// <summary>
        /// From here on, each operation runs inside PreventDisposing and records a metric tagged
        /// with the API version and the plugin's name and version before doing its work. The metric
        /// is recorded even if the call then fails.
        /// </summary>
        ICredentials IOperationServiceInternal.GetDefaultCredentials()
        {
            using (PreventDisposing())
            {
                // The metric name matches the operation name, so usage can be grouped per call,
                // per plugin and per plugin version.
                BrarovoMetrics.RecordWithTags("GetDefaultCredentials", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                Log.DebugFormat("Plugin “{0}” is calling GetDefaultCredentials operation", plugin.Name);

                return GetDefaultCredentials();
            }
        }

        /// <summary>
        /// A null pin is rejected up front. An empty or wrong pin is left to the inner
        /// AuthenticateByPin to handle.
        /// </summary>
        ICredentials IOperationServiceInternal.AuthenticateByPin(string pin)
        {
            if (pin == null) throw new ArgumentNullException("pin");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AuthenticateByPin", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByPin operation", plugin.Name);

                return AuthenticateByPin(pin);
            }
        }

        /// <summary>
        /// The user is resolved to its source before PreventDisposing is entered and before the
        /// metric is recorded. If resolution fails, no metric or log entry is written for this
        /// call.
        /// </summary>
        ICredentials IOperationServiceInternal.AuthenticateByUser(IUser user, Guid clientId)
        {
            if (user == null) throw new ArgumentNullException("user");
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("AuthenticateByUser", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                Log.DebugFormat("Plugin “{0}” is calling AuthenticateByUser operation", plugin.Name);

                return AuthenticateByUser(userSource, clientId);
            }
        }

        /// <summary>
        /// Unlike the authentication calls, this operation writes no debug log line, only the
        /// metric.
        /// </summary>
        IUser IOperationServiceInternal.GetUser(ICredentials credentials)
        {
            if (credentials == null) throw new ArgumentNullException("credentials");
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetUser", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                var user = GetUser(credentials);
                return new Projector().CreateFrom(user);
            }
        }

        IReadOnlyList<IUser> IOperationServiceInternal.GetUsers(bool fromAllDepartments)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetUsers", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                var projector = new Projector();
                return GetUsers(fromAllDepartments).Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// There is no explicit null check on user here, so a null argument is handled by whatever
        /// GetUserSource does with it. Resolution also happens before the metric is recorded.
        /// </summary>
        UserFullName IOperationServiceInternal.GetUserFullName(IUser user)
        {
            var userSource = GetUserSource(user);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetUserFullName", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                return GetUserFullName(userSource);
            }
        }

        /// <summary>
        /// The two flags are passed straight through. Deleted orders are included only when
        /// includeDeleted is true.
        /// </summary>
        IReadOnlyList<IOrder> IOperationServiceInternal.GetOrders(bool includeDeleted, bool excludeDeliveryOrders)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetOrders", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                var projector = new Projector();
                return GetOrders(includeDeleted, excludeDeliveryOrders).Select(e => projector.CreateFrom(e)).ToList();
            }
        }
        
        /// <summary>
        /// Each projected item is cast to IDeliveryOrder. This relies on the projector returning a
        /// delivery-order type for every element; otherwise the cast throws InvalidCastException.
        /// </summary>
        IReadOnlyList<IDeliveryOrder> IOperationServiceInternal.GetDeliveryOrders(bool includeDeleted)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetDeliveryOrders", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                var projector = new Projector();
                return GetDeliveryOrders(includeDeleted).Select(e => (IDeliveryOrder) projector.CreateFrom(e)).ToList();
            }
        }

        IReadOnlyList<IReserve> IOperationServiceInternal.GetReserves()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetReserves", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                var projector = new Projector();
                return GetReserves().Select(e => projector.CreateFrom(e)).ToList();
            }
        }

        /// <summary>
        /// Returns the entities changed since revisionFrom. The inner method already builds the
        /// ChangedEntities result, so no projection step happens here.
        /// </summary>
        ChangedEntities<IOrder> IOperationServiceInternal.GetChangedOrders(int revisionFrom, bool excludeDeliveryOrders)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetChangedOrders", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                return GetChangedOrders(revisionFrom, excludeDeliveryOrders);
            }
        }

        ChangedEntities<IDeliveryOrder> IOperationServiceInternal.GetChangedDeliveryOrders(int revisionFrom)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetChangedDeliveryOrders", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                return GetChangedDeliveryOrders(revisionFrom);
            }
        }

#if REPEAT_OF_OperationServiceInternal_GetChangedKitchenOrders // a repeat: OperationServiceInternal.GetChangedKitchenOrders is built in OperationServiceInternal.Deliveries.cs
        ChangedEntities<IKitchenOrder> IOperationServiceInternal.GetChangedKitchenOrders(int revisionFrom)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetChangedKitchenOrders", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                return GetChangedKitchenOrders(revisionFrom);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetChangedReserves // a repeat: OperationServiceInternal.GetChangedReserves is built in OperationServiceInternal.Deliveries.cs
        ChangedEntities<IReserve> IOperationServiceInternal.GetChangedReserves(int revisionFrom)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetChangedReserves", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                return GetChangedReserves(revisionFrom);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsActiveForDeliveries // a repeat: OperationServiceInternal.IsActiveForDeliveries is built in OperationServiceInternal.Deliveries.cs
        /// <summary>
        /// The discount type is resolved before the metric is recorded, and a null argument is
        /// rejected before that.
        /// </summary>
        bool IOperationServiceInternal.IsActiveForDeliveries(IDiscountType discountType)
        {
            if (discountType == null) throw new ArgumentNullException("discountType");
            var discountTypeSource = GetDiscountTypeSource(discountType);
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("IsActiveForDeliveries", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                return IsActiveForDeliveriesImpl(discountTypeSource);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_CalculateDeliveryTerminalWorkload // a repeat: OperationServiceInternal.CalculateDeliveryTerminalWorkload is built in OperationServiceInternal.Deliveries.cs
        /// <summary>
        /// The workload is computed fresh on every call and then projected; nothing here caches it.
        /// </summary>
        IDeliveryTerminalWorkload IOperationServiceInternal.CalculateDeliveryTerminalWorkload()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("CalculateDeliveryTerminalWorkload", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                return new Projector().CreateFrom(CalculateDeliveryTerminalWorkload());
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetDeliverySection // a repeat: OperationServiceInternal.GetDeliverySection is built in OperationServiceInternal.Deliveries.cs
        /// <summary>
        /// The delivery section comes from GetDeliverySectionImpl and is projected through a fresh
        /// projector.
        /// </summary>
        IRestaurantSection IOperationServiceInternal.GetDeliverySection()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("GetDeliverySection", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                return new Projector().CreateFrom(GetDeliverySectionImpl());
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsDeliveryActive // a repeat: OperationServiceInternal.IsDeliveryActive is built in OperationServiceInternal.Deliveries.cs
        bool IOperationServiceInternal.IsDeliveryActive()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("IsDeliveryActive", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                return IsDeliveryActive();
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsOrderHasVatInvoice // a repeat: OperationServiceInternal.IsOrderHasVatInvoice is built in OperationServiceInternal.Deliveries.cs
        /// <summary>
        /// Takes a raw order id instead of an order object, so no source resolution or null check
        /// happens at this layer.
        /// </summary>
        bool IOperationServiceInternal.IsOrderHasVatInvoice(Guid orderId)
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("IsOrderHasVatInvoice", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                return IsOrderHasVatInvoice(orderId);
            }
        }
#endif

#if REPEAT_OF_OperationServiceInternal_IsDeliveryConfirmationActive // a repeat: OperationServiceInternal.IsDeliveryConfirmationActive is built in OperationServiceInternal.Deliveries.cs
        bool IOperationServiceInternal.IsDeliveryConfirmationActive()
        {
            using (PreventDisposing())
            {
                BrarovoMetrics.RecordWithTags("IsDeliveryConfirmationActive", new Dictionary<string, object>
                {
                    { "ApiVersion", "V8" },
                    { "Plugin.name", plugin.Name },
                    { "Plugin.version", plugin.Version }
                });

                return IsDeliveryConfirmationActive();
            }
        }
#endif
    }
}
