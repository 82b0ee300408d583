/*
 * Resolves entities by Id for the Front-server API in two directions. The internal methods ending
 * in Source take an API-side object and fetch the matching cash-server entity by its Id, from
 * ServiceFactory.Instance.ServerEntities or FrontEntities depending on the kind. The public ById
 * methods take a Guid, fetch the server entity and turn it into an API interface through a new
 * Data.Projector. Each Get variant throws EntityNotFoundException where its TryGet counterpart
 * would give null. Trace entries bracket each lookup, and the only shared state is the
 * ServiceFactory singleton.
 */
extern alias IxteMexApiV10;
extern alias IxteMexApiV10Preview2;
#region using

using System;

using log4net;

using Brarovo.CashServer.Services;
using IxteMexApiV10::IxteMex.Api.Data.Assortment;
using IxteMexApiV10::IxteMex.Api.Data.Common;
using IxteMexApiV10::IxteMex.Api.Data.Device;
using IxteMexApiV10::IxteMex.Api.Data.Documents;
using IxteMexApiV10::IxteMex.Api.Data.Organization;
using IxteMexApiV10::IxteMex.Api.Data.Security;
using IxteMexApiV10::IxteMex.Api.Data.Organization.Sections;
using IxteMexApiV10::IxteMex.Api.Exceptions;
using Brarovo.Framework.Common.Log;

#endregion

namespace IxteMex.Api.V10Preview2
{
    using IxteMexApiV10::IxteMex.Api;
    using IxteMexApiV10Preview2::IxteMex.Api.V10Preview2;

    /// <summary>
    /// Реализация внутренного API для работы с Front-сервером.
    /// </summary>
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Maps an API printing-device description back to the server's IPrintingDevice with the
        /// same Id, returning null when the server store has none; a null argument throws
        /// ArgumentNullException.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPrintingDevice TryGetPrintingDeviceInfoSource(IxteMexApiV10::IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo)
        {
            // The argument is logged with ?. before the null check, so a null argument writes a
            // trace line with an empty Id and then reaches the ArgumentNullException below,
            // instead of failing with NullReferenceException. The trace text says
            // TryGetPrintingDeviceInfo without the Source suffix, so log searches must use that
            // text.
            Log.Trace("Start method TryGetPrintingDeviceInfo with " + printingDeviceInfo?.Id);

            if (printingDeviceInfo == null)
            {
                throw new ArgumentNullException(nameof(printingDeviceInfo));
            }

            // Printing devices are looked up in ServerEntities, unlike cafe sessions and
            // documents, which come from FrontEntities. Only the Id of the argument is used; none
            // of its other data is read.
            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(printingDeviceInfo.Id);
            // A null result is concatenated as an empty string, so a miss shows up in the log as
            // the end message with nothing after "with".
            Log.Trace("End method TryGetPrintingDeviceInfo with " + res);

            return res;
        }

        /// <summary>
        /// Strict counterpart of TryGetCafeSessionSource: same lookup, but a missing session is an
        /// error rather than null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICafeSession GetCafeSessionSource(IxteMexApiV10::IxteMex.Api.Data.Device.ICafeSession cafeSession)
        {
            Log.Trace("Start method GetCafeSession with " + cafeSession?.Id);

            if (cafeSession == null)
            {
                throw new ArgumentNullException(nameof(cafeSession));
            }

            // Cafe sessions are kept in FrontEntities, not ServerEntities, so this store must not
            // be swapped for the one the device lookups use. The throw expression runs only when
            // TryGet returns null, and the exception names the API interface type, not the service
            // type, so callers see the type they passed in.
            var res = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(cafeSession.Id)
                ?? throw new EntityNotFoundException(cafeSession.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Device.ICafeSession));
            // Reached only on success, so a thrown EntityNotFoundException leaves a start trace
            // with no matching end trace.
            Log.Trace("End method GetCafeSession with " + res);

            return res;
        }

        /// <summary>
        /// Lenient variant: an unknown Id returns null, but a null argument still throws, so
        /// callers must pass an object even when they accept a miss.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICafeSession TryGetCafeSessionSource(IxteMexApiV10::IxteMex.Api.Data.Device.ICafeSession cafeSession)
        {
            Log.Trace("Start method TryGetCafeSession with " + cafeSession?.Id);

            if (cafeSession == null)
            {
                throw new ArgumentNullException(nameof(cafeSession));
            }

            var res = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(cafeSession.Id);
            Log.Trace("End method TryGetCafeSession with " + res);

            return res;
        }

        /// <summary>
        /// Strict lookup of the server's nomenclature code record matching the API object's Id,
        /// read from ServerEntities.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode GetOuterEconomicActivityNomenclatureCodeSource(
            IxteMexApiV10::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode)
        {
            Log.Trace("Start method GetOuterEconomicActivityNomenclatureCode with " + outerEconomicActivityNomenclatureCode?.Id);

            if (outerEconomicActivityNomenclatureCode == null)
            {
                throw new ArgumentNullException(nameof(outerEconomicActivityNomenclatureCode));
            }

            // On a miss the thrown exception carries the Id and the API-side
            // IOuterEconomicActivityNomenclatureCode type.
            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id)
                ?? throw new EntityNotFoundException(outerEconomicActivityNomenclatureCode.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode));
            Log.Trace("End method GetOuterEconomicActivityNomenclatureCode with " + res);

            return res;
        }

        /// <summary>
        /// Same ServerEntities lookup as the strict version, returning null instead of throwing
        /// when the Id is unknown.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode TryGetOuterEconomicActivityNomenclatureCodeSource(IxteMexApiV10::IxteMex.Api.Data.Device.IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode)
        {
            Log.Trace("Start method TryGetOuterEconomicActivityNomenclatureCode with " + outerEconomicActivityNomenclatureCode?.Id);

            if (outerEconomicActivityNomenclatureCode == null)
            {
                throw new ArgumentNullException(nameof(outerEconomicActivityNomenclatureCode));
            }

            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode>(outerEconomicActivityNomenclatureCode.Id);
            Log.Trace("End method TryGetOuterEconomicActivityNomenclatureCode with " + res);

            return res;
        }

        /// <summary>
        /// Strict lookup of the server waiter team for an API waiter team, read from
        /// ServerEntities.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IWaiterTeam GetWaiterTeamSource(IxteMexApiV10::IxteMex.Api.Data.Device.IWaiterTeam waiterTeam)
        {
            Log.Trace("Start method GetWaiterTeam with " + waiterTeam?.Id);

            if (waiterTeam == null)
            {
                throw new ArgumentNullException(nameof(waiterTeam));
            }

            // The store lookup and the not-found throw sit in one expression, so res is never null
            // past this line.
            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(waiterTeam.Id) ?? throw new EntityNotFoundException(waiterTeam.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Device.IWaiterTeam));
            Log.Trace("End method GetWaiterTeam with " + res);

            return res;
        }

        /// <summary>
        /// Lenient waiter-team lookup: null result on an unknown Id, ArgumentNullException on a
        /// null argument.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IWaiterTeam TryGetWaiterTeamSource(IxteMexApiV10::IxteMex.Api.Data.Device.IWaiterTeam waiterTeam)
        {
            Log.Trace("Start method TryGetWaiterTeam with " + waiterTeam?.Id);

            if (waiterTeam == null)
            {
                throw new ArgumentNullException(nameof(waiterTeam));
            }

            var res = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IWaiterTeam>(waiterTeam.Id);
            Log.Trace("End method TryGetWaiterTeam with " + res);

            return res;
        }

        /// <summary>
        /// Resolves an API document to the server's IDocumentEntity; IDocument here is the
        /// IxteMexApiV10 documents interface brought in by the using directives.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Documents.IDocumentEntity GetDocumentSource(IDocument document)
        {
            Log.Trace("Start method GetDocument with " + document?.Id);

            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            // Documents, like cafe sessions, come from FrontEntities, and the lookup asks for
            // IDocumentEntity rather than a type named like the API interface. A miss throws
            // EntityNotFoundException naming IDocument.
            var res = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Documents.IDocumentEntity>(document.Id) ?? throw new EntityNotFoundException(document.Id, typeof(IxteMexApiV10::IxteMex.Api.Data.Documents.IDocument));
            Log.Trace("End method GetDocument with " + res);

            return res;
        }

        /// <summary>
        /// Lenient document lookup from FrontEntities; only the argument itself is required to be
        /// non-null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Documents.IDocumentEntity TryGetDocumentSource(IDocument document)
        {
            Log.Trace("Start method TryGetDocument with " + document?.Id);

            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            var res = ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.Documents.IDocumentEntity>(document.Id);
            Log.Trace("End method TryGetDocument with " + res);

            return res;
        }

        /// <inheritdoc />
        public IxteMexApiV10::IxteMex.Api.Data.Security.IUser TryGetUserById(Guid id)
        {
            // Unlike the Source methods, the ById methods take a bare Guid, so there is no null
            // argument to check.
            Log.Trace("Start method TryGetUserById with " + id);
            var sourceResult = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(id);
            // A new Projector is created for every call, so no projection state carries over
            // between calls. The source entity, found or not, goes straight into CreateFrom, and
            // whatever it returns is the result of this method.
            IxteMexApiV10::IxteMex.Api.Data.Security.IUser res = new Data.Projector().CreateFrom(sourceResult);
            Log.Trace("End method TryGetUserById with " + res);

            return res;
        }

        /// <inheritdoc />
        public IxteMexApiV10::IxteMex.Api.Data.Security.IUser GetUserById(Guid id)
        {
            // The strict variant delegates to TryGetUserById, so logging happens once, inside it.
            // The exception is thrown after the end trace has been written, and only when the
            // projected result is null.
            return TryGetUserById(id)
                ?? throw new EntityNotFoundException(
                    id,
                    typeof(IxteMexApiV10::IxteMex.Api.Data.Security.IUser));
        }

        /// <inheritdoc />
        public IxteMexApiV10::IxteMex.Api.Data.Security.IRole TryGetRoleById(Guid id)
        {
            Log.Trace("Start method TryGetRoleById with " + id);
            // Roles are read from ServerEntities with the same Guid that the caller passed, with
            // no change to the key.
            var sourceResult = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(id);
            IxteMexApiV10::IxteMex.Api.Data.Security.IRole res = new Data.Projector().CreateFrom(sourceResult);
            Log.Trace("End method TryGetRoleById with " + res);

            return res;
        }

        /// <inheritdoc />
        public IxteMexApiV10::IxteMex.Api.Data.Security.IRole GetRoleById(Guid id)
        {
            // Same pattern as GetUserById: a null from TryGetRoleById becomes
            // EntityNotFoundException with the Id and the API IRole type.
            return TryGetRoleById(id)
                ?? throw new EntityNotFoundException(
                    id,
                    typeof(IxteMexApiV10::IxteMex.Api.Data.Security.IRole));
        }

        /// <inheritdoc />
        public ITable TryGetTableById(Guid id)
        {
            Log.Trace("Start method TryGetTableById with " + id);
            // Tables come from ServerEntities; the result is the API ITable made by the projector,
            // not the service-side table.
            var sourceResult = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(id);
            ITable res = new Data.Projector().CreateFrom(sourceResult);
            Log.Trace("End method TryGetTableById with " + res);

            return res;
        }

        /// <inheritdoc />
        public ITable GetTableById(Guid id)
        {
            // Throws only when TryGetTableById yields null; the exception names the API ITable
            // type.
            return TryGetTableById(id)
                ?? throw new EntityNotFoundException(
                    id,
                    typeof(ITable));
        }

        /// <inheritdoc />
        public IRestaurantSection TryGetRestaurantSectionById(Guid id)
        {
            Log.Trace("Start method TryGetRestaurantSectionById with " + id);
            // Restaurant sections are read from ServerEntities and projected through a new
            // Projector, as in the other ById methods.
            var sourceResult = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(id);
            IRestaurantSection res = new Data.Projector().CreateFrom(sourceResult);
            Log.Trace("End method TryGetRestaurantSectionById with " + res);

            return res;
        }

        /// <inheritdoc />
        public IRestaurantSection GetRestaurantSectionById(Guid id)
        {
            // A null section from the lenient lookup turns into EntityNotFoundException naming
            // IRestaurantSection.
            return TryGetRestaurantSectionById(id)
                ?? throw new EntityNotFoundException(
                    id,
                    typeof(IRestaurantSection));
        }

        /// <inheritdoc />
        public ITerminalsGroup TryGetTerminalsGroupById(Guid id)
        {
            Log.Trace("Start method TryGetTerminalsGroupById with " + id);
            // The service-side type asked for is IGroup, so the entity behind an API
            // ITerminalsGroup is stored as an IGroup, and the projector's CreateFrom overload for
            // it yields an ITerminalsGroup.
            var sourceResult = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(id);
            ITerminalsGroup res = new Data.Projector().CreateFrom(sourceResult);
            Log.Trace("End method TryGetTerminalsGroupById with " + res);

            return res;
        }

        /// <inheritdoc />
        public ITerminalsGroup GetTerminalsGroupById(Guid id)
        {
            // Strict form of TryGetTerminalsGroupById; the exception names ITerminalsGroup even
            // though the store holds IGroup.
            return TryGetTerminalsGroupById(id)
                ?? throw new EntityNotFoundException(
                    id,
                    typeof(ITerminalsGroup));
        }

        /// <inheritdoc />
        public ITerminal TryGetTerminalById(Guid id)
        {
            Log.Trace("Start method TryGetTerminalById with " + id);
            // Terminals are read from ServerEntities by Guid and projected into the API ITerminal.
            var sourceResult = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITerminal>(id);
            ITerminal res = new Data.Projector().CreateFrom(sourceResult);
            Log.Trace("End method TryGetTerminalById with " + res);

            return res;
        }

        /// <inheritdoc />
        public ITerminal GetTerminalById(Guid id)
        {
            // Throws EntityNotFoundException naming ITerminal when the lenient lookup gives null.
            return TryGetTerminalById(id)
                ?? throw new EntityNotFoundException(
                    id,
                    typeof(ITerminal));
        }

        /// <inheritdoc />
        public IConception TryGetConceptionById(Guid id)
        {
            Log.Trace("Start method TryGetConceptionById with " + id);
            // Conceptions come from ServerEntities; the projected IConception is what is logged
            // and returned.
            var sourceResult = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IConception>(id);
            IConception res = new Data.Projector().CreateFrom(sourceResult);
            Log.Trace("End method TryGetConceptionById with " + res);

            return res;
        }

        /// <inheritdoc />
        public IConception GetConceptionById(Guid id)
        {
            // Null from TryGetConceptionById becomes EntityNotFoundException with the Id and
            // IConception.
            return TryGetConceptionById(id)
                ?? throw new EntityNotFoundException(
                    id,
                    typeof(IConception));
        }

        /// <inheritdoc />
        public IPointOfSale TryGetPointOfSaleById(Guid id)
        {
            Log.Trace("Start method TryGetPointOfSaleById with " + id);
            // Points of sale are read from ServerEntities by Guid and projected into the API
            // IPointOfSale.
            var sourceResult = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPointOfSale>(id);
            IPointOfSale res = new Data.Projector().CreateFrom(sourceResult);
            Log.Trace("End method TryGetPointOfSaleById with " + res);

            return res;
        }

        /// <inheritdoc />
        public IPointOfSale GetPointOfSaleById(Guid id)
        {
            // Strict point-of-sale lookup; the not-found exception carries the API IPointOfSale
            // type.
            return TryGetPointOfSaleById(id)
                ?? throw new EntityNotFoundException(
                    id,
                    typeof(IPointOfSale));
        }

        /// <inheritdoc />
        public IOrderType TryGetOrderTypeById(Guid id)
        {
            Log.Trace("Start method TryGetOrderTypeById with " + id);
            // Order types follow the same ServerEntities lookup and fresh-projector projection as
            // the other ById methods.
            var sourceResult = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IOrderType>(id);
            IOrderType res = new Data.Projector().CreateFrom(sourceResult);
            Log.Trace("End method TryGetOrderTypeById with " + res);

            return res;
        }

        /// <inheritdoc />
        public IOrderType GetOrderTypeById(Guid id)
        {
            // Throws when TryGetOrderTypeById yields null, naming IOrderType in the exception.
            return TryGetOrderTypeById(id)
                ?? throw new EntityNotFoundException(
                    id,
                    typeof(IOrderType));
        }

        /// <inheritdoc />
        public IProduct TryGetProductById(Guid id)
        {
            Log.Trace("Start method TryGetProductById with " + id);
            // Products are read from ServerEntities, not FrontEntities, and projected into the API
            // IProduct.
            var sourceResult = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProduct>(id);
            IProduct res = new Data.Projector().CreateFrom(sourceResult);
            Log.Trace("End method TryGetProductById with " + res);

            return res;
        }

        /// <inheritdoc />
        public IProduct GetProductById(Guid id)
        {
            // The strict product lookup adds nothing beyond turning a null result into
            // EntityNotFoundException naming IProduct.
            return TryGetProductById(id)
                ?? throw new EntityNotFoundException(
                    id,
                    typeof(IProduct));
        }

        /// <inheritdoc />
        public IProductGroup TryGetProductGroupById(Guid id)
        {
            Log.Trace("Start method TryGetProductGroupById with " + id);
            // Product groups come from ServerEntities and are projected into the API
            // IProductGroup.
            var sourceResult = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductGroup>(id);
            IProductGroup res = new Data.Projector().CreateFrom(sourceResult);
            Log.Trace("End method TryGetProductGroupById with " + res);

            return res;
        }

        /// <inheritdoc />
        public IProductGroup GetProductGroupById(Guid id)
        {
            // A null group from the lenient lookup becomes EntityNotFoundException naming
            // IProductGroup.
            return TryGetProductGroupById(id)
                ?? throw new EntityNotFoundException(
                    id,
                    typeof(IProductGroup));
        }

        /// <inheritdoc />
        public IProductCategory TryGetProductCategoryById(Guid id)
        {
            Log.Trace("Start method TryGetProductCategoryById with " + id);
            // Product categories come from ServerEntities and are projected into the API
            // IProductCategory.
            var sourceResult = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductCategory>(id);
            IProductCategory res = new Data.Projector().CreateFrom(sourceResult);
            Log.Trace("End method TryGetProductCategoryById with " + res);

            return res;
        }

        /// <inheritdoc />
        public IProductCategory GetProductCategoryById(Guid id)
        {
            // Throws EntityNotFoundException with the Id and IProductCategory when the lenient
            // lookup gives null.
            return TryGetProductCategoryById(id)
                ?? throw new EntityNotFoundException(
                    id,
                    typeof(IProductCategory));
        }

        /// <inheritdoc />
        public IProductItemCategory TryGetProductItemCategoryById(Guid id)
        {
            Log.Trace("Start method TryGetProductItemCategoryById with " + id);
            // Product item categories, kept separate from product categories, are read from
            // ServerEntities with their own service type and projected into IProductItemCategory.
            var sourceResult = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IProductItemCategory>(id);
            IProductItemCategory res = new Data.Projector().CreateFrom(sourceResult);
            Log.Trace("End method TryGetProductItemCategoryById with " + res);

            return res;
        }

        /// <inheritdoc />
        public IProductItemCategory GetProductItemCategoryById(Guid id)
        {
            // Strict form of TryGetProductItemCategoryById; its exception names
            // IProductItemCategory, not IProductCategory.
            return TryGetProductItemCategoryById(id)
                ?? throw new EntityNotFoundException(
                    id,
                    typeof(IProductItemCategory));
        }
    }
}
