extern alias IxteMexApiV9;
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Brarovo.CashServer.Services;
using IxteMexApiV9::IxteMex.Api.Data.Organization;
using IxteMexApiV9::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV9::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common.Log;
using IxteMexApiV9::IxteMex.Api.Data.Assortment;
using IxteMexApiV9::IxteMex.Api.Data.Brd;
using IxteMexApiV9::IxteMex.Api.Data.Device;
using IxteMexApiV9::IxteMex.Api.Data.Documents;
using IxteMexApiV9::IxteMex.Api.Data.Payments;
using IxteMexApiV9::IxteMex.Api.Data.Security;
using IxteMexApiV9::IxteMex.Api.Data.Taxes;
using IxteMex.Api.Extensions;
using IxteMex.Api.V9.Data;
using CashServerData = Brarovo.CashServer.Services.Data;

namespace IxteMex.Api.V9
{
    #region internal part

    /// <internal>
    /// Этот класс предназначен только для внутреннего использования.<br/>
    /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
    /// плагины, использующие данный класс, могут после обновлений перестать работать.
    /// </internal>
    [UserClass]
    internal sealed class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IReserve TryGetReserveById(Guid id)
        {
            // Each TryGet method looks up a reservation entity by id and projects it into its
            // plugin-facing interface. A fresh Projector is created on every call, so no
            // projection state is shared between calls. The entity is taken from FrontEntities,
            // while regions, cities and most other reference data come from ServerEntities and
            // streets and customers from CommonEntities. The store an entity comes from must stay
            // matched to its type, because looking in the wrong store finds nothing for a valid
            // id.
            Log.Trace($"Start method {nameof(TryGetReserveById)} with {id}");
                // When TryGet finds no entity, the value handed to CreateFrom is what decides
                // whether this method returns null. The Get counterpart relies on a null result to
                // raise EntityNotFoundException.
                var returnValue = new Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<CashServerData.IReserveEntity>(id));
                // The end trace writes the projected object through string interpolation, so its
                // ToString output appears in the log. When nothing is found, the interpolation of
                // null leaves that spot empty.
                Log.Trace($"End method {nameof(TryGetReserveById)} with {returnValue}");
                return returnValue;
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IReserve GetReserveById(Guid id)
        {
            // This turns the nullable Try result into a hard requirement. A missing reservation
            // raises EntityNotFoundException carrying the id and the plugin-facing type IReserve,
            // not the entity type, so callers see the API type in the error. The lookup and its
            // logging happen once, inside TryGetReserveById.
            return TryGetReserveById(id) ?? throw new EntityNotFoundException(id, typeof (IReserve));
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IRegion TryGetRegionById(Guid id)
        {
            Log.Trace($"Start method {nameof(TryGetRegionById)} with {id}");
                // Regions are read from ServerEntities, the same store used for cities, marketing
                // sources, survey items, payment types, tax categories, cash registers, printers
                // and waiter teams.
                var returnValue = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IRegion>(id));
                Log.Trace($"End method {nameof(TryGetRegionById)} with {returnValue}");
                return returnValue;
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IRegion GetRegionById(Guid id)
        {
            // The exception names IRegion, the interface the plugin asked for, so the error
            // matches the return type of this method.
            return TryGetRegionById(id) ?? throw new EntityNotFoundException(id, typeof (IRegion));
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public ICity TryGetCityById(Guid id)
        {
            Log.Trace($"Start method {nameof(TryGetCityById)} with {id}");
                // Cities come from ServerEntities, the same store as regions, although streets
                // come from CommonEntities.
                var returnValue = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.ICity>(id));
                Log.Trace($"End method {nameof(TryGetCityById)} with {returnValue}");
                return returnValue;
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public ICity GetCityById(Guid id)
        {
            // A missing city raises EntityNotFoundException with typeof(ICity) and the requested
            // id.
            return TryGetCityById(id) ?? throw new EntityNotFoundException(id, typeof (ICity));
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IStreet TryGetStreetById(Guid id)
        {
            Log.Trace($"Start method {nameof(TryGetStreetById)} with {id}");
                // Streets are looked up in CommonEntities as IStreetEntity, unlike regions and
                // cities, which are looked up in ServerEntities.
                var returnValue = new Projector().CreateFrom(ServiceFactory.Instance.CommonEntities.TryGet<CashServerData.IStreetEntity>(id));
                Log.Trace($"End method {nameof(TryGetStreetById)} with {returnValue}");
                return returnValue;
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IStreet GetStreetById(Guid id)
        {
            // A missing street raises EntityNotFoundException with typeof(IStreet).
            return TryGetStreetById(id) ?? throw new EntityNotFoundException(id, typeof (IStreet));
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IClient TryGetClientById(Guid id)
        {
            Log.Trace($"Start method {nameof(TryGetClientById)} with {id}");
                // The public name says Client while the stored entity is ICustomerEntity from
                // CommonEntities. The projector is what maps one onto the other.
                var returnValue = new Projector().CreateFrom(ServiceFactory.Instance.CommonEntities.TryGet<CashServerData.ICustomerEntity>(id));
                Log.Trace($"End method {nameof(TryGetClientById)} with {returnValue}");
                return returnValue;
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IClient GetClientById(Guid id)
        {
            // The exception reports IClient, the API name, rather than the customer entity type.
            return TryGetClientById(id) ?? throw new EntityNotFoundException(id, typeof (IClient));
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IMarketingSource TryGetMarketingSourceById(Guid id)
        {
            Log.Trace($"Start method {nameof(TryGetMarketingSourceById)} with {id}");
                // Marketing sources are read from ServerEntities and projected to
                // IMarketingSource.
                var returnValue = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IMarketingSource>(id));
                Log.Trace($"End method {nameof(TryGetMarketingSourceById)} with {returnValue}");
                return returnValue;
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IMarketingSource GetMarketingSourceById(Guid id)
        {
            // A missing marketing source raises EntityNotFoundException with
            // typeof(IMarketingSource).
            return TryGetMarketingSourceById(id) ?? throw new EntityNotFoundException(id, typeof (IMarketingSource));
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public ISurveyItem TryGetSurveyItemById(Guid id)
        {
            Log.Trace($"Start method {nameof(TryGetSurveyItemById)} with {id}");
                // The survey entity type lives in the Survey sub-namespace of the cash server
                // data, and it shares the short name ISurveyItem with the API interface this
                // method returns. The alias prefix is what keeps the two apart.
                var returnValue = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.Survey.ISurveyItem>(id));
                Log.Trace($"End method {nameof(TryGetSurveyItemById)} with {returnValue}");
                return returnValue;
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public ISurveyItem GetSurveyItemById(Guid id)
        {
            // A missing survey item raises EntityNotFoundException with the API ISurveyItem type,
            // not the entity type of the same short name.
            return TryGetSurveyItemById(id) ?? throw new EntityNotFoundException(id, typeof (ISurveyItem));
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IPaymentType TryGetPaymentTypeById(Guid id)
        {
            Log.Trace($"Start method {nameof(TryGetPaymentTypeById)} with {id}");
                // Payment types are read from ServerEntities and projected to IPaymentType.
                var returnValue = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IPaymentType>(id));
                Log.Trace($"End method {nameof(TryGetPaymentTypeById)} with {returnValue}");
                return returnValue;
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IPaymentType GetPaymentTypeById(Guid id)
        {
            // A missing payment type raises EntityNotFoundException with typeof(IPaymentType).
            return TryGetPaymentTypeById(id) ?? throw new EntityNotFoundException(id, typeof (IPaymentType));
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public ITaxCategory TryGetTaxCategoryById(Guid id)
        {
            Log.Trace($"Start method {nameof(TryGetTaxCategoryById)} with {id}");
                // Tax categories are read from ServerEntities and projected to ITaxCategory.
                var returnValue = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.ITaxCategory>(id));
                Log.Trace($"End method {nameof(TryGetTaxCategoryById)} with {returnValue}");
                return returnValue;
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public ITaxCategory GetTaxCategoryById(Guid id)
        {
            // A missing tax category raises EntityNotFoundException with typeof(ITaxCategory).
            return TryGetTaxCategoryById(id) ?? throw new EntityNotFoundException(id, typeof (ITaxCategory));
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public ICashRegisterInfo TryGetCashRegisterInfoById(Guid id)
        {
            Log.Trace($"Start method {nameof(TryGetCashRegisterInfoById)} with {id}");
                // The stored ICashRegister entity is exposed as ICashRegisterInfo, and the name
                // suffix differs between the two.
                var returnValue = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.ICashRegister>(id));
                Log.Trace($"End method {nameof(TryGetCashRegisterInfoById)} with {returnValue}");
                return returnValue;
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public ICashRegisterInfo GetCashRegisterInfoById(Guid id)
        {
            // A missing cash register raises EntityNotFoundException with
            // typeof(ICashRegisterInfo).
            return TryGetCashRegisterInfoById(id) ?? throw new EntityNotFoundException(id, typeof (ICashRegisterInfo));
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IPrintingDeviceInfo TryGetPrintingDeviceInfoById(Guid id)
        {
            Log.Trace($"Start method {nameof(TryGetPrintingDeviceInfoById)} with {id}");
                // The stored IPrintingDevice entity is exposed as IPrintingDeviceInfo.
                var returnValue = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IPrintingDevice>(id));
                Log.Trace($"End method {nameof(TryGetPrintingDeviceInfoById)} with {returnValue}");
                return returnValue;
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IPrintingDeviceInfo GetPrintingDeviceInfoById(Guid id)
        {
            // A missing printing device raises EntityNotFoundException with
            // typeof(IPrintingDeviceInfo).
            return TryGetPrintingDeviceInfoById(id) ?? throw new EntityNotFoundException(id, typeof (IPrintingDeviceInfo));
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public ICafeSession TryGetCafeSessionById(Guid id)
        {
            Log.Trace($"Start method {nameof(TryGetCafeSessionById)} with {id}");
                // Cafe sessions, like reservations and documents, come from FrontEntities rather
                // than ServerEntities.
                var returnValue = new Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<CashServerData.ICafeSession>(id));
                Log.Trace($"End method {nameof(TryGetCafeSessionById)} with {returnValue}");
                return returnValue;
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public ICafeSession GetCafeSessionById(Guid id)
        {
            // A missing cafe session raises EntityNotFoundException with typeof(ICafeSession).
            return TryGetCafeSessionById(id) ?? throw new EntityNotFoundException(id, typeof (ICafeSession));
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IWaiterTeam TryGetWaiterTeamById(Guid id)
        {
            Log.Trace($"Start method {nameof(TryGetWaiterTeamById)} with {id}");
                // Waiter teams are read from ServerEntities and projected to IWaiterTeam.
                var returnValue = new Projector().CreateFrom(ServiceFactory.Instance.ServerEntities.TryGet<CashServerData.IWaiterTeam>(id));
                Log.Trace($"End method {nameof(TryGetWaiterTeamById)} with {returnValue}");
                return returnValue;
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IWaiterTeam GetWaiterTeamById(Guid id)
        {
            // A missing waiter team raises EntityNotFoundException with typeof(IWaiterTeam).
            return TryGetWaiterTeamById(id) ?? throw new EntityNotFoundException(id, typeof (IWaiterTeam));
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IDocument TryGetDocumentById(Guid id)
        {
            Log.Trace($"Start method {nameof(TryGetDocumentById)} with {id}");
                // Documents are read from FrontEntities using the entity type in the Documents
                // sub-namespace.
                var returnValue = new Projector().CreateFrom(ServiceFactory.Instance.FrontEntities.TryGet<CashServerData.Documents.IDocumentEntity>(id));
                Log.Trace($"End method {nameof(TryGetDocumentById)} with {returnValue}");
                return returnValue;
        }

        /// <internal>
        /// Этот метод предназначен только для внутреннего использования.<br/>
        /// Методы данного класса могут быть изменены или удалены при очередных обновлениях системы. Это значит, что
        /// плагины, использующие данный класс, могут после обновлений перестать работать.
        /// </internal>
        [UserMethod]
        public IDocument GetDocumentById(Guid id)
        {
            // A missing document raises EntityNotFoundException with typeof(IDocument).
            return TryGetDocumentById(id) ?? throw new EntityNotFoundException(id, typeof (IDocument));
        }

        /// <summary>
        /// The list methods are explicit interface implementations, so they are reachable only
        /// through IOperationServiceInternal and not through a reference to the class itself.
        /// </summary>
        IReadOnlyList<IRole> IOperationServiceInternal.GetRoles()
        {
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetRoles)}");
                // One Projector is shared by every element of the list, unlike the single-item
                // lookups, which each create their own.
                var projector = new Projector();
                // GetAllNotDeleted leaves out soft-deleted roles. ToList materializes the
                // projection before the end trace and the return, so the caller gets a fixed list
                // rather than a deferred query over the entity store. If there are no roles, the
                // result is an empty list, not null. The end trace logs the list object itself,
                // not its items.
                var returnValue = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IRole>().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetRoles)} with {returnValue}");
                return returnValue;
        }

        IReadOnlyList<IRestaurantSection> IOperationServiceInternal.GetRestaurantSections()
        {
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetRestaurantSections)}");
                var projector = new Projector();
                // Only restaurant sections that are not deleted are returned, projected with the
                // shared projector.
                var returnValue = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IRestaurantSection>().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetRestaurantSections)} with {returnValue}");
                return returnValue;
        }

        IReadOnlyList<ITerminalsGroup> IOperationServiceInternal.GetTerminalsGroups()
        {
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetTerminalsGroups)}");
                var projector = new Projector();
                // The stored entity is IGroup, and it is exposed as ITerminalsGroup.
                var returnValue = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IGroup>().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetTerminalsGroups)} with {returnValue}");
                return returnValue;
        }

        IReadOnlyList<IOrderType> IOperationServiceInternal.GetOrderTypes()
        {
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetOrderTypes)}");
                var projector = new Projector();
                // This returns order types that are not deleted. GetDeletedOrderTypes returns the
                // complementary set.
                var returnValue = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IOrderType>().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetOrderTypes)} with {returnValue}");
                return returnValue;
        }

        IReadOnlyList<IOrderType> IOperationServiceInternal.GetDeletedOrderTypes()
        {
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetDeletedOrderTypes)}");
                var projector = new Projector();
                // GetAll is filtered by Deleted so that only soft-deleted order types are
                // returned. This makes it the exact complement of GetOrderTypes over the same
                // store. The filter runs before projection, so the flag is read from the entity,
                // not from the projected object.
                var returnValue = ServiceFactory.Instance.ServerEntities.GetAll<CashServerData.IOrderType>().Where(e => e.Deleted).Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetDeletedOrderTypes)} with {returnValue}");
                return returnValue;
        }

        IReadOnlyList<IProductGroup> IOperationServiceInternal.GetProductGroups()
        {
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetProductGroups)}");
                var projector = new Projector();
                // Only product groups that are not deleted are returned.
                var returnValue = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IProductGroup>().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetProductGroups)} with {returnValue}");
                return returnValue;
        }

        IReadOnlyList<IProductCategory> IOperationServiceInternal.GetProductCategories()
        {
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetProductCategories)}");
                var projector = new Projector();
                // Only product categories that are not deleted are returned.
                var returnValue = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IProductCategory>().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetProductCategories)} with {returnValue}");
                return returnValue;
        }

        IReadOnlyList<IProductItemCategory> IOperationServiceInternal.GetProductItemCategories()
        {
            Log.Trace($"Start method {nameof(IOperationServiceInternal.GetProductItemCategories)}");
                var projector = new Projector();
                // Only product item categories that are not deleted are returned. This is a
                // separate entity type from the product categories returned by
                // GetProductCategories.
                var returnValue = ServiceFactory.Instance.ServerEntities.GetAllNotDeleted<CashServerData.IProductItemCategory>().Select(e => projector.CreateFrom(e)).ToList();
                Log.Trace($"End method {nameof(IOperationServiceInternal.GetProductItemCategories)} with {returnValue}");
                return returnValue;
        }
    }

    #endregion
}
