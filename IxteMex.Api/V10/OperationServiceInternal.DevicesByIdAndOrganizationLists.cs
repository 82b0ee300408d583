using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using Brarovo.CashServer.Services.Data;
using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Api.V10.Data;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V10
{
	using IxteMex.Api.Data.Assortment;
	using IxteMex.Api.Data.Device;
	using IxteMex.Api.Data.Documents;
	using IxteMex.Api.Data.Orders;
	using IxteMex.Api.Data.Organization;
	using IxteMex.Api.Data.Organization.Sections;
	using IxteMex.Api.Data.Security;
	using IxteMex.Api.Data.Taxes;
	using IxteMex.Api.Exceptions;
	using IxteMex.Api.Extensions;

	/// <summary>
	/// Each lookup exists in pairs: TryGet… returns null when the id is unknown, Get… throws
	/// EntityNotFoundException instead. Every list method projects server entities into the plug-in
	/// API types with a fresh Projector per call and returns a materialized list.
	/// </summary>
	internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
	    #region Taxes

	    public ITaxCategory TryGetTaxCategoryById(Guid id)
	    {
		    Log.Trace($"Start method TryGetTaxCategoryById with {id}");

		    // The value logged at the end may be null when TryGet finds nothing, so the trace
		    // reads "with" followed by an empty value in that case.
		    ITaxCategory value = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(id));

		    Log.Trace($"End method TryGetTaxCategoryById with {value}");

		    return value;
		}

	    /// <summary>
	    /// Throws EntityNotFoundException carrying the id and the API interface type when the tax
	    /// category is absent; never returns null.
	    /// </summary>
	    public ITaxCategory GetTaxCategoryById(Guid id)
	    {
		    ITaxCategory value = TryGetTaxCategoryById(id);
		    // Only a null result counts as missing, so whatever the projection returns for an
		    // existing entity is passed through unchanged.
		    if (value == null)
		    {
			    throw new EntityNotFoundException(id, typeof(ITaxCategory));
		    }

		    return value;
		}

	    #endregion

	    #region Devices

	    public ICashRegisterInfo TryGetCashRegisterInfoById(Guid id)
	    {
		    Log.Trace($"Start method TryGetCashRegisterInfoById with {id}");

		    ICashRegisterInfo value = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(id));

		    Log.Trace($"End method TryGetCashRegisterInfoById with {value}");

		    return value;
		}

	    /// <summary>
	    /// Same contract as GetTaxCategoryById: throws with the id and ICashRegisterInfo when
	    /// TryGetCashRegisterInfoById returns null.
	    /// </summary>
	    public ICashRegisterInfo GetCashRegisterInfoById(Guid id)
	    {
		    ICashRegisterInfo value = TryGetCashRegisterInfoById(id);
		    if (value == null)
		    {
			    throw new EntityNotFoundException(id, typeof(ICashRegisterInfo));
		    }

		    return value;
		}

	    public IPrintingDeviceInfo TryGetPrintingDeviceInfoById(Guid id)
	    {
		    Log.Trace($"Start method TryGetPrintingDeviceInfoById with {id}");

		    IPrintingDeviceInfo value = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(id));

		    Log.Trace($"End method TryGetPrintingDeviceInfoById with {value}");

		    return value;
		}

	    /// <summary>
	    /// Throws with the id and IPrintingDeviceInfo when no printing device is found.
	    /// </summary>
	    public IPrintingDeviceInfo GetPrintingDeviceInfoById(Guid id)
	    {
		    IPrintingDeviceInfo value = TryGetPrintingDeviceInfoById(id);
		    if (value == null)
		    {
			    throw new EntityNotFoundException(id, typeof(IPrintingDeviceInfo));
		    }

		    return value;
		}

	    public ICafeSession TryGetCafeSessionById(Guid id)
	    {
		    Log.Trace($"Start method TryGetCafeSessionById with {id}");

		    // Cafe sessions come from FrontEntities, not ServerEntities like taxes, devices and
		    // waiter teams; moving this lookup to the other store would change which sessions are
		    // found.
		    ICafeSession value = new Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(id));

		    Log.Trace($"End method TryGetCafeSessionById with {value}");

		    return value;
		}

	    /// <summary>
	    /// Throws with the id and ICafeSession when the session lookup in FrontEntities returns
	    /// null.
	    /// </summary>
	    public ICafeSession GetCafeSessionById(Guid id)
	    {
		    ICafeSession value = TryGetCafeSessionById(id);
		    if (value == null)
		    {
			    throw new EntityNotFoundException(id, typeof(ICafeSession));
		    }

		    return value;
		}

	    public IWaiterTeam TryGetWaiterTeamById(Guid id)
	    {
		    Log.Trace($"Start method TryGetWaiterTeamById with {id}");

		    IWaiterTeam value = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(id));

		    Log.Trace($"End method TryGetWaiterTeamById with {value}");

		    return value;
		}

	    /// <summary>
	    /// Throws with the id and IWaiterTeam when no waiter team matches.
	    /// </summary>
	    public IWaiterTeam GetWaiterTeamById(Guid id)
	    {
		    IWaiterTeam value = TryGetWaiterTeamById(id);
		    if (value == null)
		    {
			    throw new EntityNotFoundException(id, typeof(IWaiterTeam));
		    }

		    return value;
		}

	    #endregion

	    #region Documents

	    public IDocument TryGetDocumentById(Guid id)
	    {
		    Log.Trace($"Start method TryGetDocumentById with {id}");

		    // Documents are also read from FrontEntities, as IDocumentEntity, and projected to the
		    // API IDocument type.
		    IDocument value = new Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<IDocumentEntity>(id));

		    Log.Trace($"End method TryGetDocumentById with {value}");

		    return value;
		}

	    /// <summary>
	    /// Throws with the id and IDocument when no document entity matches.
	    /// </summary>
	    public IDocument GetDocumentById(Guid id)
	    {
		    IDocument value = TryGetDocumentById(id);
		    if (value == null)
		    {
			    throw new EntityNotFoundException(id, typeof(IDocument));
		    }

		    return value;
		}

	    #endregion

	    #region Operations: Security

	    /// <summary>
	    /// Explicit interface implementations like this one are reachable only through
	    /// IOperationServiceInternal, not through a reference typed as the class; only non-deleted
	    /// roles are listed.
	    /// </summary>
	    IReadOnlyList<IRole> IOperationServiceInternal.GetRoles()
	    {
		    Log.Trace("Start method GetRoles");
		    Projector projector = new Projector();
		    // ToList runs the projection eagerly, so the caller receives a finished list rather
		    // than a deferred query over server entities; an empty store yields an empty list, not
		    // null.
		    IReadOnlyList<IRole> value = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRole>().Select(e => projector.CreateFrom(e)).ToList();
		    // The list is interpolated into the trace message as is, so the log line shows the
		    // list object's ToString, not its items.
		    Log.Trace($"End method GetRoles with {value}");
		    return value;
		}

	    #endregion

	    #region Operations: Organization

	    /// <summary>
	    /// Lists only restaurant sections that are not marked deleted.
	    /// </summary>
	    IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetRestaurantSections()
	    {
		    Log.Trace("Start method GetRestaurantSections");
		    Projector projector = new Projector();
		    IReadOnlyList<IRestaurantSection> value = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IRestaurantSection>().Select(e => projector.CreateFrom(e)).ToList();
		    Log.Trace($"End method GetRestaurantSections with {value}");
		    return value;
		}

	    IReadOnlyList<ITerminalsGroup> IOperationServiceInternal.GetTerminalsGroups()
	    {
		    Log.Trace("Start method GetTerminalsGroups");
		    Projector projector = new Projector();
		    // Terminal groups are stored as IGroup entities and projected to ITerminalsGroup, so
		    // the stored type name differs from the API name.
		    IReadOnlyList<ITerminalsGroup> value = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<IGroup>().Select(e => projector.CreateFrom(e)).ToList();
		    Log.Trace($"End method GetTerminalsGroups with {value}");
		    return value;
	    }
	    #endregion

	    #region Operations: Order Types

	    // A repeat of GetDeletedOrderTypes, GetOrderTypes: the copy in OperationServiceInternal.AssortmentAndOrderLists.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_ASSORTMENT_AND_ORDER_LISTS
	    /// <summary>
	    /// Lists only order types that are not deleted; see GetDeletedOrderTypes for the rest.
	    /// </summary>
	    IReadOnlyList<IOrderType> IOperationServiceInternal.GetOrderTypes()
	    {
		    Log.Trace("Start method GetOrderTypes");
		    Projector projector = new Projector();
		    IReadOnlyList<IOrderType> value = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IOrderType>().Select(e => projector.CreateFrom(e)).ToList();
		    Log.Trace($"End method GetOrderTypes with {value}");
		    return value;
		}

	    IReadOnlyList<IOrderType> IOperationServiceInternal.GetDeletedOrderTypes()
	    {
		    Log.Trace("Start method GetDeletedOrderTypes");
		    Projector projector = new Projector();
		    // Unlike the other list methods, this reads every order type and keeps only those
		    // flagged Deleted, so it is the complement of GetOrderTypes; together the two cover
		    // all stored order types.
		    IReadOnlyList<IOrderType> value = ServiceFactory.Instance.ServerEntities.GetAll<Brarovo.CashServer.Services.Data.IOrderType>().Where(e => e.Deleted).Select(e => projector.CreateFrom(e)).ToList();
		    Log.Trace($"End method GetDeletedOrderTypes with {value}");
		    return value;
		}
#endif

	    #endregion

	    #region Operations: Product Groups

	    // A repeat of GetProductGroups: the copy in OperationServiceInternal.AssortmentAndOrderLists.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_ASSORTMENT_AND_ORDER_LISTS
	    IReadOnlyList<IProductGroup> IOperationServiceInternal.GetProductGroups()
	    {
		    Log.Trace("Start method GetProductGroups");
		    Projector projector = new Projector();
		    IReadOnlyList<IProductGroup> value = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductGroup>().Select(e => projector.CreateFrom(e)).ToList();
		    Log.Trace($"End method GetProductGroups with {value}");
		    return value;
	    }
#endif

	    #endregion

	    #region Operations: Product Categories

	    // A repeat of GetProductCategories: the copy in OperationServiceInternal.AssortmentAndOrderLists.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_ASSORTMENT_AND_ORDER_LISTS
	    IReadOnlyList<IProductCategory> IOperationServiceInternal.GetProductCategories()
	    {
		    Log.Trace("Start method GetProductCategories");
		    Projector projector = new Projector();
		    IReadOnlyList<IProductCategory> value = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductCategory>().Select(e => projector.CreateFrom(e)).ToList();
		    Log.Trace($"End method GetProductCategories with {value}");
		    return value;
	    }
#endif

	    #endregion

	    #region Operations: Product Item Categories

	    // A repeat of GetProductItemCategories: the copy in OperationServiceInternal.AssortmentAndOrderLists.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_ASSORTMENT_AND_ORDER_LISTS
	    IReadOnlyList<IProductItemCategory> IOperationServiceInternal.GetProductItemCategories()
	    {
		    Log.Trace("Start method GetProductItemCategories");
		    Projector projector = new Projector();
		    IReadOnlyList<IProductItemCategory> value = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductItemCategory>().Select(e => projector.CreateFrom(e)).ToList();
		    Log.Trace($"End method GetProductItemCategories with {value}");
		    return value;
	    }
#endif

	    #endregion

		#region Operations: Product Values

	    // A repeat of GetMeasuringUnits, GetProductScales, GetProductSizes: the copy in OperationServiceInternal.AssortmentAndOrderLists.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_ASSORTMENT_AND_ORDER_LISTS
	    /// <summary>
	    /// Product scales, measuring units and sizes below all follow the same rule: deleted
	    /// entries are left out.
	    /// </summary>
	    IReadOnlyList<IProductScale> IOperationServiceInternal.GetProductScales()
	    {
		    Log.Trace("Start method GetProductScales");
		    Projector projector = new Projector();
		    IReadOnlyList<IProductScale> value = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductScale>().Select(e => projector.CreateFrom(e)).ToList();
		    Log.Trace($"End method GetProductScales with {value}");
		    return value;
		}

	    IReadOnlyList<IMeasuringUnit> IOperationServiceInternal.GetMeasuringUnits()
	    {
		    Log.Trace("Start method GetMeasuringUnits");
		    Projector projector = new Projector();
		    IReadOnlyList<IMeasuringUnit> value = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IMeasuringUnit>().Select(e => projector.CreateFrom(e)).ToList();
		    Log.Trace($"End method GetMeasuringUnits with {value}");
		    return value;
		}

	    IReadOnlyList<IProductSize> IOperationServiceInternal.GetProductSizes()
	    {
		    Log.Trace("Start method GetProductSizes");
		    Projector projector = new Projector();
		    IReadOnlyList<IProductSize> value = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductSize>().Select(e => projector.CreateFrom(e)).ToList();
		    Log.Trace($"End method GetProductSizes with {value}");
		    return value;
		}
#endif

	    #endregion

		#region Operations: Product Tags

	    // A repeat of GetProductTagGroups, GetProductTags: the copy in OperationServiceInternal.AssortmentAndOrderLists.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_ASSORTMENT_AND_ORDER_LISTS
	    IReadOnlyList<IProductTag> IOperationServiceInternal.GetProductTags()
	    {
		    Log.Trace("Start method GetProductTags");
		    Projector projector = new Projector();
		    IReadOnlyList<IProductTag> value = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTag>().Select(e => projector.CreateFrom(e)).ToList();
		    Log.Trace($"End method GetProductTags with {value}");
		    return value;
		}

	    IReadOnlyList<IProductTagGroup> IOperationServiceInternal.GetProductTagGroups()
	    {
		    Log.Trace("Start method GetProductTagGroups");
		    Projector projector = new Projector();
		    IReadOnlyList<IProductTagGroup> value = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IProductTagGroup>().Select(e => projector.CreateFrom(e)).ToList();
		    Log.Trace($"End method GetProductTagGroups with {value}");
		    return value;
	    }
#endif

	    #endregion

	    #region Operations: Compound Products

	    // A repeat of GetCompoundItemTemplates: the copy in OperationServiceInternal.AssortmentAndOrderLists.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_ASSORTMENT_AND_ORDER_LISTS
	    IReadOnlyList<ICompoundItemTemplate> IOperationServiceInternal.GetCompoundItemTemplates()
	    {
		    Log.Trace("Start method GetCompoundItemTemplates");
		    Projector projector = new Projector();
		    // Compound item templates are built from IModifierSchema entities; the API name and
		    // the stored type differ here as well.
		    IReadOnlyList<ICompoundItemTemplate> value = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.IModifierSchema>().Select(e => projector.CreateFrom(e)).ToList();
		    Log.Trace($"End method GetCompoundItemTemplates with {value}");
		    return value;
	    }
#endif

	    #endregion

		#region Operations: Cooking Places

	    // A repeat of GetCookingPlaceTypes: the copy in OperationServiceInternal.AssortmentAndOrderLists.cs is built.
#if REPEAT_OF_OPERATIONSERVICEINTERNAL_ASSORTMENT_AND_ORDER_LISTS
	    IReadOnlyList<ICookingPlaceType> IOperationServiceInternal.GetCookingPlaceTypes()
	    {
		    Log.Trace("Start method GetCookingPlaceTypes");
		    Projector projector = new Projector();
		    IReadOnlyList<ICookingPlaceType> value = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<Brarovo.CashServer.Services.Data.ICookingPlaceType>().Select(e => projector.CreateFrom(e)).ToList();
		    Log.Trace($"End method GetCookingPlaceTypes with {value}");
		    return value;
		}
#endif

	    #endregion
	}
}
