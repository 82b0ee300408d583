extern alias IxteMexApiV10Preview1;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using AdvancedRpcLib.Contracts;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Contracts;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Deliveries;
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.CashServer.Services.Data.Kitchen;
using Brarovo.CashServer.Services.Data.Orders;
using Brarovo.CashServer.Services.Data.PreliminaryOrders;
using Brarovo.CashServer.Services.Data.ProductStocks;
using Brarovo.CashServer.Services.Data.Survey;
using Brarovo.CashServer.Services.Exceptions;
using Brarovo.CashServer.Services.Extensions;
using Brarovo.Data;
using Brarovo.Framework.Attributes.OperationContracts;
using Brarovo.Framework.Common;
using Brarovo.Framework.Common.LinqExtensions;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Brd;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Common;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Device;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Orders;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Payments;
using IxteMexApiV10Preview1::IxteMex.Api.Data.ProductStocks;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Security;
using IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes;
using IxteMexApiV10Preview1::IxteMex.Api.Data.View;
using IxteMexApiV10Preview1::IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using ICity = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ICity;
using IDeliveryCancelCause = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IDeliveryCancelCause;
using IMarketingSource = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IMarketingSource;
using IMeasuringUnit = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IMeasuringUnit;
using IProductCategory = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductCategory;
using IProductGroup = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductGroup;
using IProductItemCategory = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductItemCategory;
using IProductScale = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductScale;
using IProductSize = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductSize;
using IProductTag = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTag;
using IProductTagGroup = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProductTagGroup;
using IRegion = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IRegion;
using ITaxCategory = IxteMexApiV10Preview1::IxteMex.Api.Data.Taxes.ITaxCategory;
using IWaiterTeam = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.IWaiterTeam;
using ICookingPlaceType = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.ICookingPlaceType;
using ICafeSession = IxteMexApiV10Preview1::IxteMex.Api.Data.Device.ICafeSession;
using IStreet = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IStreet;
using IRestaurantSection = IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.Sections.IRestaurantSection;
using ITerminal = IxteMexApiV10Preview1::IxteMex.Api.Data.Organization.ITerminal;
using ISurveyItem = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.ISurveyItem;
using IDocument = IxteMexApiV10Preview1::IxteMex.Api.Data.Documents.IDocument;
using IProduct = IxteMexApiV10Preview1::IxteMex.Api.Data.Assortment.IProduct;
using IDiscountCard = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDiscountCard;
using IPaymentType = IxteMexApiV10Preview1::IxteMex.Api.Data.Payments.IPaymentType;
using IDeliveryOrder = IxteMexApiV10Preview1::IxteMex.Api.Data.Orders.IDeliveryOrder;
using IReserve = IxteMexApiV10Preview1::IxteMex.Api.Data.Brd.IReserve;

// ReSharper disable MemberHidesStaticFromOuterClass
// ReSharper disable RedundantNameQualifier
// ReSharper disable RedundantTypeArgumentsOfMethod
// ReSharper disable UnusedMember.Global
// ReSharper disable ParameterTypeCanBeEnumerable.Local

namespace IxteMex.Api.V10Preview1 {
	using IxteMexApiV10Preview1::IxteMex.Api;
	using IxteMexApiV10Preview1::IxteMex.Api.V10Preview1;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
#if LATER_API_MEMBERS // members of a later IOperationServiceInternal: not in the preview's contract, called by nothing; their types (ServerTime, RemoteProcessId, ChangedItems<>, StreetCriteria, ...) and server calls no folder holds
		public ServerTime GetServerTime()
		{
            return PerformOperation(o => o.GetServerTime());
		}

        #region Remote Processes

        private readonly RemoteProcessId.Generator remoteProcessIdGenerator = new RemoteProcessId.Generator();

        /// <summary>
        /// Every access to this map locks on the dictionary instance, because Dictionary is not
        /// thread-safe under concurrent callers.
        /// </summary>
        private readonly Dictionary<RemoteProcessId, RemoteProcessDescriptor> remoteProcessDescriptorByIdMap =
            new Dictionary<RemoteProcessId, RemoteProcessDescriptor>();

        /// <summary>
        /// A fresh id is generated for every call, so registering the same app twice yields two
        /// independent entries. The map is guarded by locking on the dictionary itself.
        /// Generator.Next is called outside that lock.
        /// </summary>
        public RemoteProcessId RegisterRemoteProcess(int ttlSeconds, IRemoteAppInfo remoteAppInfo)
        {
            var processId = remoteProcessIdGenerator.Next();
            lock (remoteProcessDescriptorByIdMap) {
                remoteProcessDescriptorByIdMap[processId] = new RemoteProcessDescriptor(ttlSeconds, remoteAppInfo);
            }

            return processId;
        }

        /// <summary>
        /// Refreshes the liveness time of a registered process. An unknown id throws
        /// FrontApiException instead of registering it implicitly, so a process must call
        /// RegisterRemoteProcess first.
        /// </summary>
        public void NotifyRemoteProcessExists(RemoteProcessId processId) {
            lock (remoteProcessDescriptorByIdMap) {
                RemoteProcessDescriptor processDescriptor;
                if (remoteProcessDescriptorByIdMap.TryGetValue(processId, out processDescriptor)) {
                    processDescriptor.UpdateLastNotificationDateTimeToNow();
                }
                else {
                    throw new FrontApiException("Remote process with such id is not registered");
                }
            }
        }

        #endregion

        #region Balances

        private DateTime? frontBalancesTimestamp1;
        private DateTime? frontBalancesTimestamp2;
        private DateTime? latestReceivedFrontBalancesTimestamp;
        // ReSharper disable once InconsistentNaming
        private bool initFrontBalances_firstTime = true;

        private readonly object initFrontBalancesSyncObject = new object();

        public ChangedItems<ProductAndSize> GetFrontStopListItems(DateTime? revisionFrom, DateTime? revisionTo)
        {
            // The first call in the process runs InitFrontBalances exactly once, under a lock
            // shared with GetFrontBalanceItems. Whichever method is called first initialises, and
            // the flag is cleared only after InitFrontBalances returns. If it throws, the next
            // call retries.
            lock (initFrontBalancesSyncObject) {
                if (initFrontBalances_firstTime) {
                    InitFrontBalances();
                    initFrontBalances_firstTime = false;
                }
            }

            return PerformOperation(o =>
            {
                var frontBalances = o.GetFrontBalances(revisionFrom, revisionTo);
                // These timestamp fields are written inside the operation without taking
                // initFrontBalancesSyncObject. Concurrent calls race on them; the last writer
                // wins.
                latestReceivedFrontBalancesTimestamp = frontBalances.Timestamp ?? DateTime.UtcNow;
                if (!frontBalancesTimestamp1.HasValue) {
                    // Records the wall-clock time of the first successful fetch only. Later calls
                    // leave frontBalancesTimestamp1 untouched while it has a value.
                    frontBalancesTimestamp1 = DateTime.UtcNow;  // записать только первый раз
                }

                // A null stop list in either the changed or deleted part stays null in the result
                // rather than becoming empty. A missing product size maps to a null size in
                // ProductAndSize.
                return new ChangedItems<ProductAndSize>
                {
                    Items = frontBalances.ForAllTerminals.StopList == null ? null : frontBalances.ForAllTerminals.StopList.Select(x =>
                    new ProductAndSize(projector.CreateFrom(x.Key.Product), x.Key.ProductSize == null ? null : projector.CreateFrom(x.Key.ProductSize))),
                    DeletedItems = frontBalances.DeletedForAllTerminals.StopList == null ? null : frontBalances.DeletedForAllTerminals.StopList.Select(x =>
                    new ProductAndSize(projector.CreateFrom(x.Key.Product), x.Key.ProductSize == null ? null : projector.CreateFrom(x.Key.ProductSize))),
                    LastRevision = frontBalances.Timestamp ?? DateTime.UtcNow
                };
            });
        }

        public ChangedItems<ProductAndSize> GetFrontBalanceItems(DateTime? revisionFrom, DateTime? revisionTo)
        {
            // Shares the one-time initialisation guard with GetFrontStopListItems, so
            // InitFrontBalances runs at most once across both entry points.
            lock (initFrontBalancesSyncObject) {
                if (initFrontBalances_firstTime) {
                    InitFrontBalances();
                    initFrontBalances_firstTime = false;
                }
            }

            return PerformOperation(operations =>
            {
                var frontBalances = operations.GetFrontBalances(revisionFrom, revisionTo);
                latestReceivedFrontBalancesTimestamp = frontBalances.Timestamp ?? DateTime.UtcNow;
                if (!frontBalancesTimestamp1.HasValue) {
                    frontBalancesTimestamp1 = DateTime.UtcNow;  // записать только первый раз
                }

                return new ChangedItems<ProductAndSize>
                {
                    Items = frontBalances.ForAllTerminals.Balance == null ? null : frontBalances.ForAllTerminals.Balance.Select(o =>
                    new ProductAndSize(projector.CreateFrom(o.Key.Product), projector.CreateFrom(o.Key.ProductSize))),
                    DeletedItems = frontBalances.DeletedForAllTerminals.Balance == null ? null : frontBalances.DeletedForAllTerminals.Balance.Select(o =>
                    new ProductAndSize(projector.CreateFrom(o.Key.Product), projector.CreateFrom(o.Key.ProductSize))),
                    LastRevision = frontBalances.Timestamp ?? DateTime.UtcNow
                };
            });
        }
        #endregion

        #region Agents

        private DateTime? agentsTimestamp1;
        private DateTime? agentsTimestamp2;
        private DateTime? latestReceivedAgentsTimestamp;
        // ReSharper disable once InconsistentNaming
        private bool InitAgents_firstTime = true;
        private readonly object initAgentsSyncObject = new object();

		public ChangedItems<Guid> GetAgentIds(DateTime? revisionFrom, DateTime? revisionTo)
		{
		    // InitAgents runs once per instance, guarded by a lock shared with GetAgentTerminals.
		    // The flag clears only after InitAgents completes without throwing.
		    lock (initAgentsSyncObject)
		    {
		        if (InitAgents_firstTime)
		        {
		            InitAgents();
		            InitAgents_firstTime = false;
		        }
		    }

		    return PerformOperation(o =>
			{
				var agentIds = o.GetAgentIds(revisionFrom, revisionTo);
                latestReceivedAgentsTimestamp = agentIds.Timestamp ?? DateTime.UtcNow;
                if (!agentsTimestamp1.HasValue) {
                    // Only the first fetch sets agentsTimestamp1; latestReceivedAgentsTimestamp is
                    // overwritten on every call.
                    agentsTimestamp1 = DateTime.UtcNow; // записать только первый раз
                }

				return new ChangedItems<Guid>
				{
					Items = agentIds.ForAllTerminals.Agents,
                    DeletedItems = agentIds.DeletedForAllTerminals.Agents,
                    LastRevision = agentIds.Timestamp ?? DateTime.UtcNow
				};
			});
		}

		public ChangedItemsWithDeleted<ITerminal> GetAgentTerminals(DateTime? revisionFrom, DateTime? revisionTo)
		{
		    lock (initAgentsSyncObject)
		    {
		        if (InitAgents_firstTime)
		        {
		            InitAgents();
		            InitAgents_firstTime = false;
		        }
		    }

			return PerformOperation(o =>
			{
				var agentIds = o.GetAgentIds(revisionFrom, revisionTo);
                latestReceivedAgentsTimestamp = agentIds.Timestamp ?? DateTime.UtcNow;
                if (!agentsTimestamp1.HasValue)
                {
                    agentsTimestamp1 = DateTime.UtcNow; // записать только первый раз
                }

                // When the changed-agent list is null, both sides come back empty. Deleted agents
                // are not reported in that case, even if DeletedForAllTerminals holds ids.
                if (agentIds.ForAllTerminals.Agents == null)
				    return new ChangedItemsWithDeleted<ITerminal>(new ITerminal[0], new ITerminal[0]);
                // An empty role filter is passed here, and the result is then narrowed to the
                // changed agent ids by the HashSet below. The set gives constant-time lookup per
                // terminal.
                var agents = o.GetTerminalAgentsEx(new TerminalAgentType[0]);
                var agentIdMap = new HashSet<Guid>(agentIds.ForAllTerminals.Agents);
                // The cast assumes every terminal returned by GetTerminalAgentsEx implements
                // IAgentDevice. Any other terminal type would throw InvalidCastException when the
                // sequence is enumerated.
                var agentsToReturn = agents.Where(i => agentIdMap.Contains(((IAgentDevice)i).AgentId));
                var deletedAgents = agentIds.DeletedForAllTerminals.Agents != null ? agents.Where(i => agentIds.DeletedForAllTerminals.Agents.Contains(((IAgentDevice)i).AgentId)) : null;
                return new ChangedItemsWithDeleted<ITerminal>(agentsToReturn, deletedAgents);

            });
		}

        #endregion
#endif

#if LATER_API_MEMBERS // revision-range getters and assortment/street queries that no other version's contract or file has, called by nothing (taken out of the preview's contract): the operations object that PerformOperation/PerformOperationOverOperationalAssortment hand out, its server calls (GetProductGroups(revisionFrom, revisionTo), GetOrdersSet, GetModifiersAssortment, ...) and TerminalRole no folder holds, the server keeps no change dates (a server entity has only Deleted, a front entity an int LocalRevision), and the preview's ChangedEntities is (entities, revision) as .3 builds it, not { Items }
        #region Product Groups

        public ChangedEntities<IProductGroup> GetProductGroups(DateTime? revisionFrom, DateTime? revisionTo)
		{
			return PerformOperation(o =>
			{
				var productGroupsContainer = o.GetProductGroups(revisionFrom, revisionTo);
				return new ChangedEntities<IProductGroup>                
				{
                    Items = productGroupsContainer.Groups.Select(e => projector.CreateFrom(e))
                };
			});
		}

		#endregion

		#region Product Categories

        public ChangedEntities<IProductCategory> GetProductCategories(DateTime? revisionFrom, DateTime? revisionTo)
		{
			return PerformOperation(o =>
			{
                var productCategoriesContainer = o.GetProductCategories(revisionFrom, revisionTo);
                return new ChangedEntities<IProductCategory>
                {
                    Items = productCategoriesContainer.Categories.Select(e => projector.CreateFrom(e))
                };
			});
		}

        public ChangedEntities<IProductItemCategory> GetProductItemCategories(DateTime? revisionFrom, DateTime? revisionTo)
		{
			return PerformOperation(o =>
			{
                var productItemCategoriesContainer = o.GetProductItemCategories(revisionFrom, revisionTo);
				return new ChangedEntities<IProductItemCategory>
				{
                    Items = productItemCategoriesContainer.ItemCategories.Select(e => projector.CreateFrom(e))
                };
			});
		}		

        #endregion

        #region Product Scales

        public ChangedEntities<IProductScale> GetProductScales(DateTime? revisionFrom, DateTime? revisionTo)
		{
			return PerformOperation(o =>
			{
				var productScalesContainer = o.GetProductScales(revisionFrom, revisionTo);
				return new ChangedEntities<IProductScale>
				{
                    Items = productScalesContainer.ProductScales.Select(e => projector.CreateFrom(e))
                };
			});
        }

		#endregion

		#region Measure Units

        public ChangedEntities<IMeasuringUnit> GetMeasureUnits(DateTime? revisionFrom, DateTime? revisionTo)
		{
			return PerformOperation(o =>
			{
				var measuringUnitsContainer = o.GetMeasuringUnits(revisionFrom, revisionTo);
				return new ChangedEntities<IMeasuringUnit>
				{
                    Items = measuringUnitsContainer.MeasuringUnits.Select(e => projector.CreateFrom(e))
                };
			});
		}

		#endregion

        #region Product Sizes

        public ChangedEntities<IProductSize> GetProductSizes(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var productSizesList = o.GetProductSizes(revisionFrom, revisionTo);
                return new ChangedEntities<IProductSize>
                {
                    Items = productSizesList.ProductSizes.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Product Tags

        public ChangedEntities<IProductTag> GetProductTags(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var productTagsContainer = o.GetProductTags(revisionFrom, revisionTo);
                return new ChangedEntities<IProductTag>
                {
                    Items = productTagsContainer.Tags.Select(e => projector.CreateFrom(e))
                };
            });
        }

        public ChangedEntities<IProductTagGroup> GetProductTagGroups(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var productTagGroupsContainer = o.GetProductTagGroups(revisionFrom, revisionTo);
                return new ChangedEntities<IProductTagGroup>
                {
                    Items = productTagGroupsContainer.Groups.Select(e => projector.CreateFrom(e))
                };
            });
        }		

		#endregion

        #region Compound Item Templates

        public ChangedEntities<ICompoundItemTemplate> GetCompoundItemTemplates(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var compoundItemTemplatesList = o.GetModifierSchemas(revisionFrom, revisionTo);
                return new ChangedEntities<ICompoundItemTemplate>
                {
                    Items = compoundItemTemplatesList.ModifierSchemas.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Cooking Place Types

        public ChangedEntities<ICookingPlaceType> GetCookingPlaceTypes(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var cookingPlaceTypesSet = o.GetCookingPlaceTypes(revisionFrom, revisionTo);
                return new ChangedEntities<ICookingPlaceType>
                {
                    Items = cookingPlaceTypesSet.CookingPlaceTypes.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Price Categories

        public ChangedEntities<IPriceCategory> GetPriceCategories(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var priceCategoriesContainer = o.GetClientPriceCategories(revisionFrom, revisionTo);
                return new ChangedEntities<IPriceCategory>
                {
                    Items = priceCategoriesContainer.Categories.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Discount Types

        public ChangedEntities<IDiscountType> GetDiscountTypes(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var discountTypesContainer = o.GetDiscountTypes(revisionFrom, revisionTo);
                return new ChangedEntities<IDiscountType>
                {
                    Items = discountTypesContainer.DiscountTypes.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Discount Cards

        public ChangedEntities<IDiscountCard> GetDiscountCards(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var discountCardsContainer = o.GetDiscountCards(revisionFrom, revisionTo);
                return new ChangedEntities<IDiscountCard>
                {
                    Items = discountCardsContainer.DiscountCards.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Sections

        public ChangedEntities<IRestaurantSection> GetSections(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var restaurantSectionsContainer = o.GetSections(revisionFrom, revisionTo);
                return new ChangedEntities<IRestaurantSection>
                {
                    Items = restaurantSectionsContainer.Sections.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Product Stocks

        public ChangedEntities<IProductStocksList> GetProductStockLists(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var productStockListsContainer = o.GetProductStockLists(revisionFrom, revisionTo);
                return new ChangedEntities<IProductStocksList>
                {
                    Items = productStockListsContainer.ProductStockLists.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Delivery Cancel Causes

        public ChangedEntities<IDeliveryCancelCause> GetDeliveryCancelCauses(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var deliveryCancelCausesContainer = o.GetDeliveryCancelCauses(revisionFrom, revisionTo);
                return new ChangedEntities<IDeliveryCancelCause>
                {
                    Items = deliveryCancelCausesContainer.DeliveryCancelCauses.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Regions

        public ChangedEntities<IRegion> GetRegions(DateTime? revisionFrom, DateTime? revisionTo)
		{
			return PerformOperation(o =>
			{
				var regionsContainer = o.GetRegions(revisionFrom, revisionTo);
				return new ChangedEntities<IRegion>
				{
                    Items = regionsContainer.Regions.Select(e => projector.CreateFrom(e))
                };
			});
		}

		#endregion

        #region Cities

        public ChangedEntities<ICity> GetCities(DateTime? revisionFrom, DateTime? revisionTo)
		{
			return PerformOperation(o =>
			{
				var citiesContainer = o.GetCities(revisionFrom, revisionTo);
				return new ChangedEntities<ICity>
				{
                    Items = citiesContainer.Cities.Select(e => projector.CreateFrom(e))
                };
			});
		}

		#endregion

        #region Marketing Sources

		public ChangedEntities<IMarketingSource> GetMarketingSources(DateTime? revisionFrom, DateTime? revisionTo)
		{
			return PerformOperation(o =>
			{
				var marketingSourcesContainer = o.GetMarketingSources(revisionFrom, revisionTo);
				return new ChangedEntities<IMarketingSource>
				{
                    Items = marketingSourcesContainer.Sources.Select(e => projector.CreateFrom(e))
                };
			});
		}
		#endregion

        #region Surveys
		public ChangedEntities<ISurveyItem> GetSurveys(DateTime? revisionFrom, DateTime? revisionTo)
		{
			return PerformOperation(o =>
			{
				var surveysContainer = o.GetSurveys(revisionFrom, revisionTo);
				return new ChangedEntities<ISurveyItem>
				{
                    Items = surveysContainer.Surveys.Select(e => projector.CreateFrom(e))
                };
			});
		}
        #endregion

        #region Payment Types

        public ChangedEntities<IPaymentType> GetPaymentTypes(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var paymentTypesContainer = o.GetPaymentTypes(revisionFrom, revisionTo);
                return new ChangedEntities<IPaymentType>
                {
                    Items = paymentTypesContainer.PaymentTypes.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Tax Categories

        public ChangedEntities<ITaxCategory> GetTaxCategories(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var taxCategoriesContainer = o.GetTaxCategories(revisionFrom, revisionTo);
                return new ChangedEntities<ITaxCategory>
                {
                    Items = taxCategoriesContainer.TaxCategories.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Cash Registers
        public ChangedEntities<ICashRegisterInfo> GetCashRegisters(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var cashRegistersContainer = o.GetCashRegisters(revisionFrom, revisionTo);
                return new ChangedEntities<ICashRegisterInfo>
                {
                    Items = cashRegistersContainer.CashRegisters.Select(e => projector.CreateFrom(e))
                };
            });
        }
        #endregion

        #region Printers

        public ChangedEntities<IPrintingDeviceInfo> GetPrinters(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var printingDevicesContainer = o.GetPrinters(revisionFrom, revisionTo);
                return new ChangedEntities<IPrintingDeviceInfo>
                {
                    Items = printingDevicesContainer.PrintingDevices.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Cafe sessions
        public ChangedEntities<ICafeSession> GetCafeSessions(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var cafeSessionsContainer = o.GetCafeSessions(revisionFrom, revisionTo);
                return new ChangedEntities<ICafeSession>
                {
                    Items = cafeSessionsContainer.CafeSessions.Select(e => projector.CreateFrom(e))
                };
            });
        }
        #endregion
        #region Waiter teams
        public ChangedEntities<IWaiterTeam> GetWaiterTeams(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var waiterTeamsContainer = o.GetWaiterTeams(revisionFrom, revisionTo);
                return new ChangedEntities<IWaiterTeam>
                {
                    Items = waiterTeamsContainer.WaiterTeams.Select(e => projector.CreateFrom(e))
                };
            });
        }
        #endregion

        #region Documents

        public ChangedEntities<IDocument> GetDocuments(DateTime? revisionFrom, DateTime? revisionTo, bool includeOutgoing = false, bool includeInternal = false)
        {
            return PerformOperation(o =>
            {
                var documentsContainer = o.GetDocuments(revisionFrom, revisionTo, includeOutgoing, includeInternal);
                return new ChangedEntities<IDocument>
                {
                    Items = documentsContainer.Documents.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Restaurant Sections

        public ChangedEntities<IRestaurantSection> GetRestaurantSections(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var restaurantSectionsContainer = o.GetRestaurantSections(revisionFrom, revisionTo);
                return new ChangedEntities<IRestaurantSection>
                {
                    Items = restaurantSectionsContainer.Sections.Select(e => projector.CreateFrom(e))
                };
            });
        }

        public ChangedEntities<IRestaurantSection> GetRestaurantSectionsByControllingGroupIds(DateTime? revisionFrom, DateTime? revisionTo, IEnumerable<Guid> groupIds)
        {
            return PerformOperation(o =>
            {
                // The group ids are materialised once into an array. A null groupIds throws
                // ArgumentNullException from ToArray inside the operation.
                var restaurantSectionsContainer = o.GetRestaurantSectionsByControllingGroupIds(revisionFrom, revisionTo, groupIds.ToArray());
                return new ChangedEntities<IRestaurantSection>()
                {
                    Items = restaurantSectionsContainer.Sections.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Product Sizes By Schedule

        public ChangedEntities<IProductSize> GetProductSizesBySchedule(DateTime? revisionFrom, DateTime? revisionTo, Guid scheduleId)
        {
            // Runs over the operational assortment, not the plain operation scope used by the
            // other reference-data getters.
            return PerformOperationOverOperationalAssortment(o =>
            {
                return projector.CreateFrom(o.GetProductSizesBySchedule(scheduleId, revisionFrom, revisionTo));
            });
        }

        #endregion

        #region Orders Set

        public ChangedEntities<IOrder> GetOrders(DateTime? revisionFrom, DateTime? revisionTo, bool includeDeleted = false,
            bool excludeDeliveryOrders = false, IEnumerable<Guid> statusFilter = null)
        {
            return PerformOperation(o =>
            {
                // Orders are sorted by ServiceDate after filtering. The filter and sort stay
                // deferred until toList runs below.
                var orderedItems = o.GetOrdersSet(revisionFrom, revisionTo, statusFilter).Where(order =>
                {
                    if (includeDeleted)
                    {
                        // With includeDeleted set, no status check is made at all. The result is
                        // every order (deleted or not), narrowed to common orders only when
                        // excludeDeliveryOrders is also set.
                        return
                            // return all deleted orders
                            excludeDeliveryOrders ? order is ICommonOrderEntity : true;
                    }
                    else
                    {
                        if (excludeDeliveryOrders)
                        {
                            // return only non-deleted and non-delivery orders
                            return (order.Status != OrderStatus.Deleted) && (order is ICommonOrderEntity);
                        }
                        else
                        {
                            // With both flags off, a deleted order survives only as a delivery
                            // order whose delivery is also deleted. Deleted common orders and
                            // deleted delivery orders with a live delivery are filtered out. Any
                            // change here shifts which deletions a plugin can observe.
                            if (order.Status == OrderStatus.Deleted)
                            {
                                // return only deleted delivery orders with deleted delivery
                                var deliveryOrder = order as IDeliveryOrderEntity;
                                return (deliveryOrder != null) && (deliveryOrder.Delivery.Status == DeliveryStatus.Deleted);
                            }
                            else
                            {
                                // return all non-deleted orders
                                return true;
                            }
                        }
                    }

                }).OrderBy(order => order.ServiceDate);

                // Projecting through ToList forces the whole filtered and sorted query to run
                // inside PerformOperation. The caller gets a materialised list, not a deferred
                // query that would run after the operation scope ends.
                Func<IEnumerable<IOrder>> toList = () => orderedItems.Select(projector.CreateFrom).ToList();
                return new ChangedEntities<IOrder>
                {
                    Items = toList()
                };
            });
        }
        #endregion

        #region Delivery Orders Set

        public ChangedEntities<IDeliveryOrder> GetDeliveryOrders(DateTime? revisionFrom, DateTime? revisionTo, bool includeDeleted = false, 
            IEnumerable<Guid> statusFilter = null, IEnumerable<Guid> deliveryStatusFilter = null)
        {
            return PerformOperation(o =>
            {
                // Unless includeDeleted is set, an order passes if it is not deleted or its
                // delivery is deleted. So a deleted order whose delivery is still alive is
                // dropped. Note the operator precedence: the ternary's false branch is the whole
                // OR expression, not only its first operand.
                var orderedItems = o.GetDeliveryOrdersSet(revisionFrom, revisionTo, statusFilter, deliveryStatusFilter).Where(order => includeDeleted ? true : (order.Status != OrderStatus.Deleted) || (order.Delivery.Status == DeliveryStatus.Deleted)).OrderBy(order => order.ServiceDate);
                return new ChangedEntities<IDeliveryOrder>
                {
                    Items = orderedItems.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Reserves

        public ChangedEntities<IReserve> GetReserves(DateTime? revisionFrom, DateTime? revisionTo, bool includeDeleted = false, IEnumerable<Guid> statusFilter = null, IEnumerable<Guid> mobileOrderStatusFilter = null)
        {
            return PerformOperation(operations =>
            {
                // Deleted reserves are dropped unless includeDeleted is set. Status filters are
                // applied by GetReserves before this step.
                var reserves = operations.GetReserves(revisionFrom, revisionTo, statusFilter, mobileOrderStatusFilter).Where(o => includeDeleted || o.Status != ReserveEntityStatus.Deleted);
                return new ChangedEntities<IReserve>
                {
                    Items = reserves.Select(e => projector.CreateFrom(e))
                };
            });
        }

        #endregion

        #region Terminals

        public ChangedEntities<ITerminal> GetTerminals(DateTime? revisionFrom, DateTime? revisionTo)
        {
            // Every role flag listed here is OR-ed into one mask, so terminals of all these roles
            // are requested in a single call.
            var terminalRoles = TerminalRole.Cashier | TerminalRole.HallAmateur | TerminalRole.HallProfessional | 
                TerminalRole.Kitchen | TerminalRole.Other | TerminalRole.Courier | TerminalRole.Printer | TerminalRole.LoyaltyTerminal;

            return PerformOperation(o =>
            {
                var terminalsSet = o.GetTerminals(revisionFrom, revisionTo, terminalRoles);
                return new ChangedEntities<ITerminal>
                {
                    Items = terminalsSet.Terminals.Select(e => projector.CreateFrom(e))
                };
            });
        }
        #endregion

        #region Streets

        public ChangedEntities<IStreet> GetStreets(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var streetsSet = o.GetStreets(revisionFrom, revisionTo);
                return new ChangedEntities<IStreet>
                {
                    Items = streetsSet.Streets.Select(e => projector.CreateFrom(e))
                };
            });
        }

        public IEnumerable<IStreet> GetStreetsByCriteria(string part, bool searchInSynonyms)
        {
            return PerformOperation(o =>
            {
                var streetsSet = o.GetStreetsByCriteria(part, searchInSynonyms);
                // The projection is returned deferred, so it runs when the caller enumerates the
                // result.
                return streetsSet.Streets.Select(e => projector.CreateFrom(e));
            });
        }

#if LATER_API_MEMBERS // members of a later IOperationServiceInternal: not in the preview's contract, called by nothing; their types (ServerTime, RemoteProcessId, ChangedItems<>, StreetCriteria, ...) and server calls no folder holds
        public IEnumerable<IStreet> GetStreetsByCriteria(StreetCriteria criteria) {
            return PerformOperation(o => {
                var streets = o.GetStreetsByCriteria(criteria.Part, criteria.SearchInSynonyms, criteria.NameWordsOrder, criteria.NamePhraseDistanceLimit, criteria.SynonymWordsOrder, criteria.SynonymPhraseDistanceLimit);
                return streets.Streets.Select(e => projector.CreateFrom(e));
            });
        }
#endif

        #endregion

        #region Clients

        public ChangedEntities<IClient> GetClients(DateTime? revisionFrom, DateTime? revisionTo)
        {
            return PerformOperation(o =>
            {
                var clientsSet = o.GetCustomers(revisionFrom, revisionTo);
                return new ChangedEntities<IClient>
                {
                    Items = clientsSet.Customers.Select(e => projector.CreateFrom(e))
                };
            });
        }

        public ChangedEntities<IClient> GetFavoriteClients(DateTime? revisionFrom, DateTime? revisionTo, DateTime nowServer)
        {
            return PerformOperation(o =>
            {
                var clientsSet = o.GetFavoriteCustomers(revisionFrom, revisionTo, nowServer);
                return new ChangedEntities<IClient>
                {
                    Items = clientsSet.Customers.Select(e => projector.CreateFrom(e))
                };
            });
        }

#if LATER_API_MEMBERS // members of a later IOperationServiceInternal: not in the preview's contract, called by nothing; their types (ServerTime, RemoteProcessId, ChangedItems<>, StreetCriteria, ...) and server calls no folder holds
        /// <summary>
        /// Each customer is wrapped with its price category and roles, and the list is built inside
        /// the operation so it does not outlive it.
        /// </summary>
        public ClientsWithMobileNumbersWithRoles GetClientsByMobileNumbersWithRoles(IEnumerable<string> phones) {
            return PerformOperation(o =>
            {
                var set = o.GetCustomersWithRolesByPhones(phones);
                return new ClientsWithMobileNumbersWithRoles
                {
                    Items =
                        set.Customers.Select<Brarovo.CashServer.Services.Api.Customers.ICustomerWithRolesDetailed,
                            IClientWithRoles>(e => new ClientWithRoles(this, e.Customer, e.PriceCategory, e.Roles))
                            .ToList()
                };
            });
        }
#endif

        #endregion
#endif

#if LATER_API_MEMBERS // members of a later IOperationServiceInternal: not in the preview's contract, called by nothing; their types (ServerTime, RemoteProcessId, ChangedItems<>, StreetCriteria, ...) and server calls no folder holds
        #region Product Sizes

        public ProductsToSaleSizes GetProductSizesMatrix()
        {
            return PerformOperation
            (operations =>
                {
                    var assortment = operations.GetProductSizesAssortment();
                    // Each product maps to a lazily projected size sequence. The size projection
                    // therefore runs when the caller enumerates it, not inside PerformOperation.
                    return new ProductsToSaleSizes(assortment.Products.ToDictionary(k => projector.CreateFrom(k.Key),
                        v => v.Value.Select(e => projector.CreateFrom(e)) as IEnumerable<IProductSize>));
                }
            );
        }

        public ProductsToSaleSizes GetProductSizesMatrixByServiceType(Guid serviceType)
        {
            return PerformOperation
            (operations =>
                {
                    var assortment = operations.GetOperationalAssortment(serviceType);
                    // Products whose size list is null are skipped; otherwise the projection would
                    // throw on Select. Duplicate projected keys would make ToDictionary throw
                    // ArgumentException.
                    return new ProductsToSaleSizes(assortment.Products.Where(_ => _.Value != null).ToDictionary(k => projector.CreateFrom(k.Key),
                        v => v.Value.Select(e => projector.CreateFrom(e)) as IEnumerable<IProductSize>));
                }
            );
        }
        #endregion
#endif

        #region Modifiers
#if LATER_API_MEMBERS // revision-range getters and assortment/street queries that no other version's contract or file has, called by nothing (taken out of the preview's contract): the operations object that PerformOperation/PerformOperationOverOperationalAssortment hand out, its server calls (GetProductGroups(revisionFrom, revisionTo), GetOrdersSet, GetModifiersAssortment, ...) and TerminalRole no folder holds, the server keeps no change dates (a server entity has only Deleted, a front entity an int LocalRevision), and the preview's ChangedEntities is (entities, revision) as .3 builds it, not { Items }
        public IEnumerable<ITemplatedModifierParams> GetOperationalAssortmentModifiersScheme(Guid serviceType) {
            // The third argument is a predicate over the operational assortment. The shown code
            // passes a condition that at least one product size assortment exists.
            return PerformOperationOverOperationalAssortment(operations =>
                    operations.GetModifiersAssortment(serviceType).Select<IModifierSchemaAddition, ITemplatedModifierParams>(e => projector.CreateFrom(e)),
                serviceType,
                _ => _.ProductSizeAssortments.Any());
        }

        public IEnumerable<ITemplatedModifierParams> GetAssortmentModifiersScheme() {
            return PerformOperation(o => {
                var modifierSchemaAdditions = o.GetModifiersAssortment();
                // This builds TemplatedModifierParams directly from the schema id and amount
                // limits, rather than through the projector as the service-type overload does.
                return modifierSchemaAdditions.Select<IModifierSchemaAddition, ITemplatedModifierParams>(
                    additionEntity => new TemplatedModifierParams(this, additionEntity.ModifierSchema.Id,
                        additionEntity.AvailableIfSoldSeparately, additionEntity.MinAmount, additionEntity.DefaultAmount, additionEntity.MaxAmount));
            });
        }

        public IEnumerable<Guid> GetModifierSchemaIds() {
            return PerformOperation(o => o.GetModifierSchemaIds());
        }
#endif

        /// <summary>
        /// Always returns an empty list whatever serviceType is passed.
        /// </summary>
        public IEnumerable<IProduct> GetOperationalAssortment(Guid serviceType)
        {
            return new List<IProduct>();
        }
        #endregion

#if LATER_API_MEMBERS // members of a later IOperationServiceInternal: not in the preview's contract, called by nothing; their types (ServerTime, RemoteProcessId, ChangedItems<>, StreetCriteria, ...) and server calls no folder holds
        #region HighPriorityUsedStreets

        /// <summary>
        /// The provider is created on first access to Value. Lazy's default mode is thread-safe, so
        /// concurrent first readers still get a single instance.
        /// </summary>
        private readonly Lazy<IHighPriorityUsedStreetsProvider> highPriorityUsedStreetsProviderLazy =
            new Lazy<IHighPriorityUsedStreetsProvider>(() => new HighPriorityUsedStreetsProvider());

        #endregion
#endif
    }
}
