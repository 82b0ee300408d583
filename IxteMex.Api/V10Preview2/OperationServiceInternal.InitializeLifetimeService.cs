extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.EntityBuilders.Orders;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework;
using Brarovo.Framework.Common;
using Brarovo.Framework.Data;
using Brarovo.Framework.Patterns.Entity;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Brd;
using IxteMexApiV10::IxteMex.Api.Data.Combo;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMex.Api.Data.Fiscal;
using IxteMexApiV10::IxteMex.Api.Data.Kitchen;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Data.View;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMexApiV10::IxteMex.Api.UI;
using IxteMex.Common.MvcFramework;
using IOrder = IxteMexApiV10::IxteMex.Api.Data.Orders.IOrder;
using IOrderHistoryItem = IxteMexApiV10::IxteMex.Api.Data.Orders.IOrderHistoryItem;
using IPaymentType = IxteMexApiV10::IxteMex.Api.Data.Payments.IPaymentType;
using IPresetCell = IxteMexApiV10::IxteMex.Api.Data.Assortment.IPresetCell;
using IRemovalType = IxteMexApiV10::IxteMex.Api.Data.Orders.IRemovalType;
using IRole = IxteMexApiV10::IxteMex.Api.Data.Security.IRole;
using ISimpleModifier = IxteMexApiV10::IxteMex.Api.Data.Assortment.ISimpleModifier;
using IGroupModifier = IxteMexApiV10::IxteMex.Api.Data.Assortment.IGroupModifier;
using IProduct = IxteMexApiV10::IxteMex.Api.Data.Assortment.IProduct;
using IProductSize = IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductSize;
using IQuickMenuPage = IxteMexApiV10::IxteMex.Api.Data.Assortment.IQuickMenuPage;
using IAssemblyChart = IxteMexApiV10::IxteMex.Api.Data.Assortment.IAssemblyChart;
using IPointOfSale = IxteMexApiV10::IxteMex.Api.Data.Organization.IPointOfSale;
using ITerminal = IxteMexApiV10::IxteMex.Api.Data.Organization.ITerminal;
using IRestaurantSection = IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using ITable = IxteMexApiV10::IxteMex.Api.Data.Organization.Sections.ITable;
using IDeliveryOrder = IxteMexApiV10::IxteMex.Api.Data.Orders.IDeliveryOrder;
using IAllergenGroup = IxteMexApiV10::IxteMex.Api.Data.Orders.IAllergenGroup;
using PastOrder = IxteMexApiV10::IxteMex.Api.Data.Orders.PastOrder;
using PastOrderItem = IxteMexApiV10::IxteMex.Api.Data.Orders.PastOrderItem;
using IDonationType = IxteMexApiV10::IxteMex.Api.Data.Payments.IDonationType;
using IStreet = IxteMexApiV10::IxteMex.Api.Data.Brd.IStreet;
using IClient = IxteMexApiV10::IxteMex.Api.Data.Brd.IClient;
using IReserve = IxteMexApiV10::IxteMex.Api.Data.Brd.IReserve;
using IKitchenOrder = IxteMexApiV10::IxteMex.Api.Data.Kitchen.IKitchenOrder;
using IComboDefinition = IxteMexApiV10::IxteMex.Api.Data.Combo.IComboDefinition;
using IPreliminaryOrder = IxteMexApiV10::IxteMex.Api.Data.PreliminaryOrders.IPreliminaryOrder;
using ModelFactory = IxteMex.Common.MvcFramework.ModelFactoryForApi;
using DeliveryStatus = Brarovo.Data.DeliveryStatus;
using IProductGroup = IxteMexApiV10::IxteMex.Api.Data.Assortment.IProductGroup;
using KitchenProductCookingStatus = Brarovo.CashServer.Services.KitchenProductCookingStatus;

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        // Built from OperationServiceInternal.EgaisAssemblyChartsAndCombos (Log): this copy stays out of the build.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_EGAIS_ASSEMBLY_CHARTS_AND_COMBOS
        private static readonly ILog Log = LogManager.GetLogger(typeof(OperationServiceInternal));
#endif

        public override object InitializeLifetimeService()
        {
            // A null lease means the remoting object never expires while the AppDomain lives.
            return null;
        }
#if OTHER_API_MEMBERS // another version of the preview's getters (IEnumerable results, revision-based, by organization): in no IOperationServiceInternal of V10's shape (GetRestaurantSections/GetRoles/GetPaymentTypes/GetProductSizes/GetQuickMenu/GetTables are built as the contract names them in other pieces), called by nothing; their data sources (PointsOfSale, Deliveries, Products, ModernServices, GetOnlyChanged, UserSettingsModern, IMenuGroupService, OperationService.GetProducts, ...) no folder holds

        public IEnumerable<IPointOfSale> GetPointsOfSale()
        {
            return PointsOfSale.All.Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<IRestaurantSection> GetRestaurantSections()
        {
            return RestaurantSections.All.Select(e => projector.CreateFrom(e));
        }

        // Built from OperationServiceInternal.CashRegistersAndHostTerminal (GetTerminals): this copy stays out of the build.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_CASH_REGISTERS_AND_HOST_TERMINAL
        public IEnumerable<ITerminal> GetTerminals()
        {
            return Terminals.All.Select(e => projector.CreateFrom(e));
        }
#endif

        public IEnumerable<IDeliveryOrder> GetDeliveries()
        {
            // Deleted deliveries are kept either by the sanitizer flag or by the user preference.
            // Either one set is enough to return every delivery.
            bool includeDeleted = this.guestSanitizer.IsDeliveriesDeletedFromJournal || _userPreferencesService.IncludeDeletedOrders();

            // Without the include flag, an order that is DELETED is still returned when its
            // delivery is also DELETED. So only an order deleted on its own is hidden.
            return from order in Deliveries.GetDeliveryOrders()
                   where includeDeleted
                         || order.Status != OrderStatus.DELETED || order.Delivery.Status == DeliveryStatus.DELETED
                   select projector.CreateFrom(order, default(Maybe<ICustomerEntity>));
        }

        public IEnumerable<IRemovalType> GetRemovalTypes()
        {
            return RemovalTypes.All.Select(
                e => projector.CreateFrom(e));
        }

        public IEnumerable<IDonationType> GetDonationTypes()
        {
            return DonationTypes.All.Select(
                e => projector.CreateFrom(e));
        }

        public IEnumerable<IProduct> GetProducts()
        {
            return OperationService.GetProducts().Select(
                e => projector.CreateFrom(e));
        }

        public IEnumerable<IProduct> GetProductsByOrganization(Guid organizationId)
        {
            return OperationService.GetProductsByOrganization(organizationId).Select(
                e => projector.CreateFrom(e));
        }
        
        public IEnumerable<ISimpleModifier> GetAvailableSimpleModifiers()
        {
            return Services.Products.GetSimpleChoices().Where(
                m => Services.Products.IsValid(m, null, priceCategory, null, false)).Select(
                    e => projector.CreateFrom(e));
        }

        public IEnumerable<IGroupModifier> GetAvailableGroupModifiers()
        {
            return Services.Products.GetGroupChoices().Where(
                m => Services.Products.IsValid(m, null, priceCategory, null, false)).Select(
                    e => projector.CreateFrom(e, priceCategoryFront));
        }

        public IEnumerable<ISimpleModifier> GetAvailableSimpleModifiersForCategory(Guid groupId)
        {
            Maybe<IMenuGroup> menuGroup = ModernServices.PriceList.GetMenuGroup(groupId);
            if (menuGroup.HasValue)
            {
                // A menu group that resolves to no tree node counts as deleted, and asking about
                // it is an error rather than an empty result.
                if (((IMenuGroupService)menuGroup.Value.Context).ResolveGroup(menuGroup.Value).Node == null)
                {
                    throw new ArgumentException(string.Format("{0} with id={1} is already deleted", groupId, menuGroup.Value.GetType().Name));
                }
                // Only choices bound to this group are kept. The HashSet makes each membership
                // test constant time while all simple choices are scanned.
                var objectsOnGroup = menuGroup.Value.SimpleBindingsOnGroup.Select(e => e.ChoiceBindingId).ToHashSet();

                return Services.Products.GetSimpleChoices().Where(
                    m => objectsOnGroup.Contains(m.Id) && Services.Products.IsValid(m, null, priceCategory, null, false)).Select(
                        e => projector.CreateFrom(e));
            }

            // Fallback when the id is not a menu group: it is treated as a product group. Roots
            // with MaxQuantity 0 are skipped, and a root is kept when its node sits in that group.
            var result = new List<ISimpleModifier>();

            foreach (var tree in Products.AllRoots<ISimpleChoiceBinding>().Where(m => m.MaxQuantity > 0).Select(t => t.Id))
            {
                var node = ModernServices.NodeTree.GetNode(tree);
                if (node.Group.Id == groupId)
                {
                    // Single() throws if the product's tree holds no simple choice binding or more
                    // than one.
                    result.Add(projector.CreateFrom(node.Product.TreeItems.OfType<ISimpleChoiceBinding>().Single()));
                }
            }

            // This fallback filters with the short IsValid overload, not with the price category
            // used in the menu group branch.
            return result.Where(m => Services.Products.IsValid(m));
        }

        public IEnumerable<IGroupModifier> GetAvailableGroupModifiersForCategory(Guid groupId)
        {
            Maybe<IMenuGroup> menuGroup = ModernServices.PriceList.GetMenuGroup(groupId);
            if (menuGroup.HasValue)
            {
                // Same deleted-group check as for simple modifiers: an unresolved node throws.
                if (((IMenuGroupService)menuGroup.Value.Context).ResolveGroup(menuGroup.Value).Node == null)
                {
                    throw new ArgumentException(string.Format("{0} with id={1} is already deleted", groupId, menuGroup.Value.GetType().Name));
                }
                var objectsOnGroup = menuGroup.Value.GroupBindingsOnGroup.Select(e => e.ChoiceBindingId).ToHashSet();

                return Services.Products.GetGroupChoices().Where(
                    m => objectsOnGroup.Contains(m.Id) && Services.Products.IsValid(m, null, priceCategory, null, false)).Select(
                        e => projector.CreateFrom(e, priceCategoryFront));
            }
            
            var result = new List<IGroupModifier>();

            foreach (var tree in Products.AllRoots<IGroupChoiceBinding>().Where(m => m.MaxQuantity > 0).Select(t => t.Id))
            {
                var node = ModernServices.NodeTree.GetNode(tree);
                if (node.Group.Id == groupId)
                {
                    // Single() throws unless the product has exactly one group choice binding.
                    result.Add(projector.CreateFrom(node.Product.TreeItems.OfType<IGroupChoiceBinding>().Single(), priceCategoryFront));
                }
            }

            return result.Where(m => Services.Products.IsValid(m));
        }

        public IEnumerable<ISimpleModifier> GetAvailableSimpleModifiersForProduct(Guid productId)
        {
            var productTreeItem = Services.Products.FindProductTreeItem(productId);
            // A null tree item is taken to mean the product is deleted, so an unknown id throws as
            // well.
            if (productTreeItem == null)
            {
                throw new ArgumentException(string.Format("{0} with id={1} already deleted", productId, typeof(IProduct).Name));
            }

            return Services.Products.GetSimpleChoices(productTreeItem).Where(
                m => Services.Products.IsValid(m, null, priceCategory, null, false)).Select(
                    e => projector.CreateFrom(e));
        }

        public IEnumerable<IGroupModifier> GetAvailableGroupModifiersForProduct(Guid productId)
        {
            var productTreeItem = Services.Products.FindProductTreeItem(productId);
            if (productTreeItem == null)
            {
                throw new ArgumentException(string.Format("{0} with id={1} already deleted", productId, typeof(IProduct).Name));
            }

            return Services.Products.GetGroupChoices(productTreeItem).Where(
                m => Services.Products.IsValid(m, null, priceCategory, null, false)).Select(
                    e => projector.CreateFrom(e, priceCategoryFront));
        }

        public IEnumerable<IStreet> GetStreets()
        {
            return DeliveryStreets.All.Select(
                e => projector.CreateFrom(e));
        }

        public IEnumerable<IStreet> GetStreetsByOrganization(Guid organizationId)
        {
            return DeliveryStreets.GetStreetsByOrganization(organizationId).Select(
                e => projector.CreateFrom(e));
        }

        public IEnumerable<IOrder> GetOrdersAddedSince(int revisionFrom)
        {
            // ToList makes the query run now, so the caller gets a fixed snapshot and not a query
            // that runs again on each enumeration. Only orders strictly newer than revisionFrom
            // are returned.
            return (from order in Orders.GetOrders()
                    where order.LocalRevision > revisionFrom && order.IsOrderStatusValid(true)
                    select projector.CreateFrom(order)).ToList();
        }

        public bool TryGetOrderHistoryForDeletion(IOrder order, out IOrderHistoryItem historyItem)
        {
            return OperationService.TryGetOrderHistoryForDeletion(order, out historyItem);
        }

#if LATER_API_MEMBERS
        public TryResult<IOrder?> TryGetOrderByIdWithDeleted(Guid orderId)
        {
            var order = Orders.GetOrderByIdWithDeleted(orderId);
            // The order is marked found whenever Maybe holds a value. A missing order gives false
            // with a null value.
            return new TryResult<IOrder?>(order.HasValue, order.Value.NullOr(o => o.CreateFrom()));
        }
#endif

        public IEnumerable<ChangedEntity<IOrder>> GetOrdersModifiedSince(int revisionFrom, out IEnumerable<Guid> deletedOrders)
        {
            // GetOnlyChanged also reports deleted order ids through the out parameter. Changed
            // entities carry LocalRevision, so the caller can use it as the next revisionFrom.
            return GetOnlyChanged(Orders.GetOrders, o => (o.LocalRevision > revisionFrom && o.IsOrderStatusValid(true)), out deletedOrders, 
                o => new ChangedEntity<IOrder>(o.Id, projector.CreateFrom(o), o.LocalRevision));
        }

        public IEnumerable<IStreet> GetStreetDownTo(Guid regionId)
        {
            return DeliveryService.GetStreetDownTo(regionId).Select(
                e => projector.CreateFrom(e));
        }

        public IEnumerable<IStreet> GetStreetUpTo(Guid streetId)
        {
            return DeliveryService.GetStreetUpTo(streetId).Select(
                e => projector.CreateFrom(e));
        }

        public IEnumerable<IClient> GetClients()
        {
            return Customers.All.Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<IProductSize> GetProductSizes()
        {
            return Products.All<IProductSize>().Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<IProductSize> GetProductSizesByOrganization(Guid organizationId)
        {
            return Products.GetByOrganization<IProductSize>(organizationId).Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<IDeliveryOrder> GetDeliveriesAddedSince(int revisionFrom)
        {
            return (from order in Deliveries.GetDeliveryOrders()
                    where order.LocalRevision > revisionFrom && order.IsOrderStatusValid(true)
                    select projector.CreateFrom(order, default(Maybe<ICustomerEntity>))).ToList();
        }


        public IEnumerable<ChangedEntity<IDeliveryOrder>> GetDeliveriesModifiedSince(int revisionFrom, out IEnumerable<Guid> deletedOrders)
        {
            return GetOnlyChanged(Deliveries.GetDeliveryOrders, o => (o.LocalRevision > revisionFrom && o.IsOrderStatusValid(true)), out deletedOrders, 
                o => new ChangedEntity<IDeliveryOrder>(o.Id, projector.CreateFrom(o, default(Maybe<ICustomerEntity>)), o.LocalRevision));
        }

        public IEnumerable<ChangedEntity<IKitchenOrder>> GetKitchenOrdersModifiedSince(int revisionFrom, out IEnumerable<Guid> deletedOrders)
        {
            return GetOnlyChanged(Kitchen.GetKitchenOrders, o => o.LocalRevision > revisionFrom, out deletedOrders, 
                o => new ChangedEntity<IKitchenOrder>(o.Id, projector.CreateFrom(o), o.LocalRevision));
        }

        public IEnumerable<IOrder> GetPaymentsAddedSince(DateTime timestamp)
        {
            var result = new List<IOrder>();
            var lastEventFrom = timestamp;

            // The ref argument may be advanced by the callee. That advanced value is held only in
            // a local and is not returned.
            var orders = OperationService.GetPaymentsAddedSince(ref lastEventFrom);
            foreach (var order in orders)
            {
                result.Add(order.CreateFrom());
            }

            return result;
        }

        public IEnumerable<ChangedEntity<IReserve>> GetReservesModifiedSince(int revisionFrom, out IEnumerable<Guid> deletedReserves)
        {
            return GetOnlyChanged(Reserves.GetReserves, r => (r.LocalRevision > revisionFrom), out deletedReserves, 
                o => new ChangedEntity<IReserve>(o.Id, projector.CreateFrom(o), o.LocalRevision));
        }

        public IEnumerable<IPreliminaryOrder> GetPreliminaryOrdersAddedSince(int localRevision)
        {
            return ModernServices.PreliminaryOrders.
                GetPreliminaryOrders(null, true).
                Where(order => order.LocalRevision > localRevision && order.IsOrderStatusValid()).
                Select(order => projector.CreateFrom(order));
        }

        public IEnumerable<IOrder> GetDeliveryPaymentsAddedSince(DateTime timestamp)
        {
            var result = new List<IOrder>();
            var lastEventFrom = timestamp;

            var orders = OperationService.GetDeliveryPaymentsAddedSince(ref lastEventFrom);
            foreach (var order in orders)
            {
                result.Add(order.CreateFrom());
            }

            return result;
        }

        public IEnumerable<IPaymentType> GetPaymentTypes()
        {
            return PaymentTypes.All.Select(
                e => projector.CreateFrom(e));
        }

        public IEnumerable<IOrder> GetClosedOrdersAddedSince(DateTime lastClose)
        {
            var result = new List<IOrder>();

            // lastClose is passed by ref, but it is this method's own parameter, so any update
            // made by the callee stays here.
            var orders = OperationService.GetClosedOrdersAddedSince(ref lastClose);
            foreach (var order in orders)
            {
                result.Add(order.CreateFrom());
            }

            return result;
        }
        
        public IEnumerable<IProductGroup> GetSimpleBindingsOnGroup(Guid groupId)
        {
            Maybe<IMenuGroup> menuGroup = ModernServices.PriceList.GetMenuGroup(groupId);

            // Unlike the modifier lookups above, there is no product-group fallback here: an
            // unknown id throws.
            if (menuGroup.IsEmpty)
            {
                throw new ArgumentException(string.Format("Group modifier with Id='{0}' not found", groupId), "groupId");
            }

            if (((IMenuGroupService) menuGroup.Value.Context).ResolveGroup(menuGroup.Value).Node == null)
            {
                throw new ArgumentException(string.Format("{0} with id={1} is already deleted", groupId, menuGroup.Value.GetType().Name));
            }

            var objectsOnGroup = menuGroup.Value.SimpleBindingsOnGroup.
                                    Select(e => e.ChoiceBindingId).
                                    ToHashSet();

            // Each bound choice is mapped to the last product group of its product. Products with
            // no such group are dropped, and the rest are sorted by node name.
            return Products.AllRoots<ISimpleChoiceBinding>().
                Where(t => objectsOnGroup.Contains(t.Id) && t.MaxQuantity > 0).
                Select(t => t.Id).
                Select(treeItemId => ModernServices.NodeTree.GetNode(treeItemId)).
                Select(node => Products.GetLastOrNull<IProductGroup>(node.Product.Id)).
                Where(group => group != null).
                OrderBy(group => group.Node.Name).
                Select(group => projector.CreateFrom(group));
        }

        public IEnumerable<IProductGroup> GetGroupBindingsOnGroup(Guid groupId)
        {
            Maybe<IMenuGroup> menuGroup = ModernServices.PriceList.GetMenuGroup(groupId);

            if (menuGroup.IsEmpty)
            {
                throw new ArgumentException(string.Format("Group modifier with Id='{0}' not found", groupId), "groupId");
            }

            if (((IMenuGroupService) menuGroup.Value.Context).ResolveGroup(menuGroup.Value).Node == null)
            {
                throw new ArgumentException(string.Format("{0} with id={1} is already deleted", groupId, menuGroup.Value.GetType().Name));
            }

            var objectsOnGroup = menuGroup.Value.GroupBindingsOnGroup.
                                    Select(e => e.ChoiceBindingId).
                                    ToHashSet();

            // Same mapping for group bindings: missing groups are dropped and the rest are sorted
            // by node name.
            return Products.AllRoots<IGroupChoiceBinding>().
                Where(t => objectsOnGroup.Contains(t.Id) && t.MaxQuantity > 0).
                Select(t => t.Id).
                Select(treeItemId => ModernServices.NodeTree.GetNode(treeItemId)).
                Select(node => Products.GetLastOrNull<IProductGroup>(node.Product.Id)).
                Where(group => group != null).
                OrderBy(group => group.Node.Name).
                Select(group => projector.CreateFrom(group));
        }

        public IEnumerable<IPaymentType> GetPaymentTypesAddedSince(int revisionFrom)
        {
            return PaymentTypes.GetPaymentTypesAddedSince(revisionFrom).
                                Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<IProduct> GetProductsAddedSince(int revisionFrom)
        {
            return Products.GetProductsAddedSince(revisionFrom).
                                Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<ISimpleModifier> GetSimpleModifiersAddedSince(int revisionFrom)
        {
            return Products.GetSimpleChoicesAddedSince(revisionFrom).
                Where( m => Services.Products.IsValid(m, null, priceCategory, null, false)).
                Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<IGroupModifier> GetGroupModifiersAddedSince(int revisionFrom)
        {
            return Products.GetGroupChoicesAddedSince(revisionFrom).
                Where(m => Services.Products.IsValid(m, null, priceCategory, null, false)).
                Select(e => projector.CreateFrom(e, priceCategoryFront));
        }

        public IEnumerable<IRemovalType> GetRemovalTypesAddedSince(int revisionFrom)
        {
            return RemovalTypes.GetAllAddedSince(revisionFrom).Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<IProductGroup> GetProductGroupsAddedSince(int revisionFrom)
        {
            return Products.All<IProductGroup>().Where(e => e.LocalRevision > revisionFrom)
                                .Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<ISimpleModifier> GetSplittableSimpleModifiersAddedSince(int revisionFrom)
        {
            // Despite the method name, the filter keeps choices whose IsSplittable is false. The
            // Possible* methods below keep the true ones.
            return Products.GetSimpleChoicesAddedSince(revisionFrom).
                Where(m => !m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false)).
                Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<IGroupModifier> GetSplittableGroupModifiersAddedSince(int revisionFrom)
        {
            return Products.GetGroupChoicesAddedSince(revisionFrom).
                Where(m => !m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false)).
                Select(e => projector.CreateFrom(e, priceCategoryFront));
        }

        public IEnumerable<IRole> GetRoles()
        {
            return Roles.All.Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<IAllergenGroup> GetAllAllergenGroups()
        {
            return AllergenGroups.All.Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<IAllergenGroup> GetAllergenGroupsAddedSince(int revisionFrom)
        {
            return AllergenGroups.GetAllergenGroupsAddedSince(revisionFrom).
                                Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<IGroupModifier> GetSplittableGroupModifiers()
        {
            return Services.Products.GetGroupChoices().
                Where(m => !m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false)).
                Select(e => projector.CreateFrom(e, priceCategoryFront));
        }

        public IEnumerable<ISimpleModifier> GetPossibleSplittableSimpleModifiers()
        {
            return Services.Products.GetSimpleChoices().
                Where(m => m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false)).
                Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<IGroupModifier> GetPossibleSplittableGroupModifiers()
        {
            return Services.Products.GetGroupChoices().
                Where(m => m.IsSplittable && Services.Products.IsValid(m, null, priceCategory, null, false)).
                Select(e => projector.CreateFrom(e, priceCategoryFront));
        }

        public IEnumerable<IQuickMenuPage> GetQuickMenu()
        {
            // With no user session, or no section in it, Guid.Empty is passed as the section.
            Guid? sectionId = ApiContext.Current.UserSessionContext.Option(ctx => ctx.Section.Id);

            // Each quick menu is crossed with every day label to make one candidate page. Pages
            // the factory returns as null are dropped, and ToList fixes the result.
            return Products.GetQuickmenu(section: sectionId ?? Guid.Empty).
                SelectMany((quickmenu, quickmenuIndex) => dayLabels.Select(
                    (pageName, pageNameIndex) => CreateQuickMenuPage(pageName, pageNameIndex, quickmenu, quickmenuIndex, sectionId.ToList()))).
                Where(page => page != null).
                ToList();
        }

        public IEnumerable<IRestaurantSection> GetRestaurantSectionsAddedSince(int revisionFrom)
        {
            return RestaurantSections.GetAllAddedSince(revisionFrom).
                                             Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<ITable> GetTables()
        {
            return Tables.All.Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<ITable> GetTablesAddedSince(int revisionFrom)
        {
            return Tables.GetAllAddedSince(revisionFrom).
                Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<IAssemblyChart> GetAssemblyCharts()
        {
            return AssemblyCharts.All.Select(e => projector.CreateFrom(e));
        }

        public IEnumerable<IComboDefinition> GetComboDefinitionsAddedSince(int revisionFrom)
        {
            return ComboService.GetAllAddedSince(revisionFrom).Select(e => projector.CreateFrom(e));
        }

#if LATER_API_MEMBERS
        public IEnumerable<IDeviceConfigurationRoot> GetDeviceConfigurationRoots()
        {
            return DeviceConfigurations.All.Select(e => projector.CreateFrom(e));
        }
#endif

#if LATER_API_MEMBERS
        public ICafeSession FindCafeSession(Guid cafeSessionId)
        {
            return projector.CreateFrom(this.ModernServices.Cafe.FindById(cafeSessionId));
        }
#endif

#if LATER_API_MEMBERS
        public IFiscalDocument CloseOrderWithFiscalization(IOrder order, IServiceCalculationResult<IOrder?> serviceCalculationResult)
        {
            // The order is checked for null first, so an order that is null fails before the
            // calculation result is looked at.
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }
            if (serviceCalculationResult == null)
            {
                throw new ArgumentNullException("serviceCalculationResult");
            }

            DataRequestContext requestContext = GetCurrentDataRequestContext();
            // The route is resolved with the same request context that is then used for closing,
            // so both steps share one context.
            var route = OperationService.GetRoute(order.Id, requestContext);

            var calculationResult = OperationService.CloseOrderWithFiscalization(route, serviceCalculationResult, requestContext);

            return projector.CreateFrom(calculationResult.FiscalDocument);
        }
#endif

#if LATER_API_MEMBERS
        public IOrderDeliveryStatus GetOrderDeliveryStatus(IDeliveryOrder order)
        {
            if (order == null)
            {
                throw new ArgumentNullException("order");
            }

            OrderDeliveryStatus orderDeliveryStatus = OperationService.GetOrderDeliveryStatus(order.Id);
            return projector.CreateFrom(orderDeliveryStatus);
        }
#endif

        public IEnumerable<IProduct> GetPossibleDeliveryServiceProducts()
        {
            var result = new List<IProduct>();
            
            // Products of both kinds are returned in one list, the false-flag set first and then
            // the true-flag set. A product found in both sets appears twice.
            var oldDeliveryServiceProducts = OperationService.GetDeliveryServiceProducts(false);
            var newDeliveryServiceProducts = OperationService.GetDeliveryServiceProducts(true);

            result.AddRange(oldDeliveryServiceProducts.Select(p => projector.CreateFrom(p)));
            result.AddRange(newDeliveryServiceProducts.Select(p => projector.CreateFrom(p)));

            return result;
        }

        public IRestaurant GetCurrentRestaurant()
        {
            return UserSettingsModern.Context.Restaurant;
        }

        public bool IsNewIntegrationProduct(IProduct product)
        {
            if (product == null)
            {
                throw new ArgumentNullException("product");
            }

            return OperationService.IsNewIntegrationProduct(product.Id);
        }

#if LATER_API_MEMBERS
        public IEnumerable<ICafeSession> GetCafeSessionsByCashRegister(Guid cashRegisterId)
        {
            return this.ModernServices.Cafe.FindByCashRegister(cashRegisterId).Select(s => projector.CreateFrom(s));
        }
#endif

#if LATER_API_MEMBERS
        public IEnumerable<IPrintChequeItems> GetChequesPrintItems(Guid orderId, ChequeType[] chequeTypeExceptions)
        {
            return OperationService.GetChequesPrintItems(orderId, chequeTypeExceptions);
        }
#endif

#if LATER_API_MEMBERS
        public IModifierItemsChangeContextInternal CreateModifierItemsChangeContext()
        {
            return new ModifierItemsChangeContextInternal();
        }
#endif

        public byte[] GetSerializedLicense(Guid licenseId)
        {
            return OperationService.GetSerializedLicense(licenseId);
        }

        public int GetProductBalance(Guid productId)
        {
            return OperationService.GetProductBalance(productId);
        }

        public void FastMoveOrderHeaders(IEnumerable<Guid> ordersId)
        {
            OperationService.FastMoveOrderHeaders(ordersId);
        }

        /// <summary>
        /// Обновляет порядковые номера блюд в заказе, сортируя их в том порядке, в котором они идут в <see cref="IOrder.Items"/>
        /// </summary>
        /// <param name="order">Заказ для обновления порядка</param>
        /// <param name="startOrderNum">Номер, с которого начнется нумерация</param>
        public void UpdateOrderNums(IOrder order, int startOrderNum)
        {
            // A null order throws NullReferenceException here, not ArgumentNullException as the
            // other methods do.
            OperationService.UpdateOrderNums(order.Id, startOrderNum);
        }

#if LATER_API_MEMBERS
        public void ReloadPrinterSettings(IPrinterService printerService, string settings, int messageFilterId)
        {
            bool isNewSettingFormat;
            // The format flag comes from parsing settings and is passed on together with the
            // parsed dictionary.
            Dictionary<string, JsonPrinterSetting> jsonPrinterSettings = OperationService.GetJsonPrinterSettings(settings, out isNewSettingFormat);

            printerService.LoadPrinterSettings(isNewSettingFormat, messageFilterId,
                (sourceTable, targetTable) => sourceTable.TransformToTarget(targetTable),
                table => table.ToldString(), jsonPrinterSettings);
        }
#endif

        /// <summary>
        /// Возвращает версию сервера в формате Major.Minor
        /// </summary>
        public string GetServerVersion()
        {
            return OperationService.GetServerVersion();
        }

        /* Не используем для повторного начисления а для получения строк по коллекции.
         * Если используем для повторного начисления, то стоит привести к виду ReturnProduct
         */
#if LATER_API_MEMBERS
        public IEnumerable<ReturnProductData> ConvertPastOrderItems(
            IList<PastOrderItem> items, PastOrder pastOrder, 
            IRestaurantSection section, ICashRegister cashRegister, 
            IPaymentType paymentType, bool withWriteoff, OrderType? orderType,
            RestaurantTaxationSystem taxationSystem)
        {
            // This method is an iterator, so these checks run on the first MoveNext, not at the
            // call. An empty list throws ArgumentOutOfRangeException, and a first item that is not
            // a main dish throws ConstraintViolationException.
            PastOrderItem mainDish = items.FirstOrDefault();
            if (mainDish == null)
            {
                throw new ArgumentOutOfRangeException("items", "Collection of past order items cannot be empty.");
            }
            if (!mainDish.IsMainDish)
            {
                throw new ConstraintViolationException("First of past order items must be marked as a main dish.");
            }
            // The first main dish has no parent, so null is passed for it. Every later item is
            // converted against the current parent unless it is itself a main dish.
            ReturnProductData parent = ConvertPastOrderItem(mainDish, pastOrder, null, section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
            // A parent is yielded before its children are added to it. A caller that copies or
            // serializes a line as soon as it arrives will see that line without its children.
            yield return parent;

            foreach (PastOrderItem currentItem in items.Skip(1))
            {
                ReturnProductData currentChild = ConvertPastOrderItem(currentItem, pastOrder, currentItem.IsMainDish ? null : parent,
                    section, cashRegister, paymentType, withWriteoff, orderType, taxationSystem);
                if (currentItem.IsMainDish)
                {
                    // From here on, non-main items attach to this new main dish. A dish that has
                    // already been yielded gets no more children after this point.
                    parent = currentChild;
                    yield return parent;
                }
                else
                {
                    parent.Children.Add(currentChild);
                }
            }
        }
#endif

#if LATER_API_MEMBERS
        public OrderWithRevision GetOrder(Guid orderId)
        {
            return OperationService.GetOrder(orderId);
        }
#endif

#if LATER_API_MEMBERS
        public OrderHeaderWithRevision GetOrderHeader(Guid orderId)
        {
            return OperationService.GetOrderHeader(orderId);
        }
#endif

#if LATER_API_MEMBERS
        public IEnumerable<KitchenProductCookingStatus> PrepareKitchenProductCookingStatuses(IFrontOperationBuilder builder, IList<IRestaurantSection> sectionList)
        {
            // The request context is set before the status preparation runs and is reset once it
            // has finished, so the preparation below sees this context. Keep this order in mind
            // before moving either call.
            DataRequestContext requestContext = new DataRequestContext(
                ExecutionContext.RestaurantBrarovo,
                ApiContext.Current.DataSequenceFactory);

            DataRequestContext.SetContext(requestContext);
            try
            {
                return this.PrepareKitchenProductCookingStatus(builder, sectionList).ToList();
            }
            finally
            {
                DataRequestContext.ResetContext();
            }
        }
#endif
#endif
    }
}
