using System;
using log4net.Core;
using Brarovo.CashServer.Services;
using Brarovo.Framework.Common.Log;
using IxteMex.Api.Data.Organization;
using IxteMex.Api.Data.Organization.Sections;
using IxteMex.Api.Data.Security;
using IxteMex.Api.Exceptions;
using IxteMex.Api.Extensions;
using IxteMex.Api.Data.Device;
using IxteMex.Api.Data.Documents;
using IxteMex.Api.Data.Taxes;
using TaxCategorySource = Brarovo.CashServer.Services.Data.ITaxCategory;
using CashRegisterInfoSource = Brarovo.CashServer.Services.Data.ICashRegister;
using PrintingDeviceInfoSource = Brarovo.CashServer.Services.Data.IPrintingDevice;
using CafeSessionSource = Brarovo.CashServer.Services.Data.ICafeSession;
using OuterEconomicActivityNomenclatureCodeSource = Brarovo.CashServer.Services.Data.IOuterEconomicActivityNomenclatureCode;
using WaiterTeamInfoSource = Brarovo.CashServer.Services.Data.IWaiterTeam;
using DocumentSource = Brarovo.CashServer.Services.Data.Documents.IDocumentEntity;

namespace IxteMex.Api.V10
{
    /// <summary>
    /// Внутренний сервис операций для плагинов
    /// </summary>
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Преобразует данные о категории налоговой ставки к внутреннему представлению
        /// </summary>
        /// <param name="taxCategory">Информация о категории налоговой ставки</param>
        /// <returns>Внутреннее представление категории налоговой ставки</returns>
        /// <exception cref="ArgumentNullException">
        /// taxCategory = null
        /// </exception> 
        internal TaxCategorySource TryGetTaxCategorySource(ITaxCategory taxCategory)
        {
            // The level check is done once per call so that the Guid, the interpolated strings and
            // the plugin name lookup are skipped entirely when tracing is off; with tracing off
            // the call tag stays empty and is never written.
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            // The call tag pairs the Start and End trace lines of one call, since several plugins
            // can call in at once and their lines interleave in the log.
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(TryGetTaxCategorySource)} from plugin “{plugin.Name}” with {nameof(taxCategory)}" +
                          $"=\"{taxCategory?.Id}\" ({callTag})");

            // A null argument throws rather than returning null, so a null result from this method
            // always means the id was not found, never that no input was given.
            if (taxCategory == null)
                throw new ArgumentNullException(nameof(taxCategory));

            // Returns null when the server has no tax category with this id; there is no throwing
            // counterpart for tax categories in this file.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<TaxCategorySource>(taxCategory.Id);

            // No End line is written when the method throws, so a Start line without a matching
            // End line for the same tag marks a failed call.
            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(TryGetTaxCategorySource)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Преобразует данные о стороне кассы к внутреннему представлению
        /// </summary>
        /// <param name="cashRegisterInfo">Информация о стороне кассы</param>
        /// <returns>Внутреннее представление стороны кассы</returns>
        /// <exception cref="ArgumentNullException">
        /// cashRegisterInfo = null
        /// </exception>
        /// <exception cref="EntityNotFoundException">
        /// Выбрасывается, если в базе нет данных о заданном экземпляре <see cref="ICashRegisterInfo"/>.
        /// </exception>
        internal CashRegisterInfoSource GetCashRegisterInfoSource(ICashRegisterInfo cashRegisterInfo)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(GetCashRegisterInfoSource)} from plugin “{plugin.Name}” with {nameof(cashRegisterInfo)}" +
                          $"=\"{cashRegisterInfo?.Id}\" ({callTag})");

            if (cashRegisterInfo == null)
                throw new ArgumentNullException(nameof(cashRegisterInfo));

            // The throwing variant differs from the Try variant only in this coalescing throw;
            // both look up the same id in the server entity store.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<CashRegisterInfoSource>(cashRegisterInfo.Id)
                ?? throw new EntityNotFoundException(cashRegisterInfo.Id, typeof(ICashRegisterInfo));

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(GetCashRegisterInfoSource)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Преобразует данные о стороне кассы к внутреннему представлению
        /// </summary>
        /// <param name="cashRegisterInfo">Информация о стороне кассы</param>
        /// <returns>Внутреннее представление стороны кассы</returns>
        /// <exception cref="ArgumentNullException">
        /// cashRegisterInfo = null
        /// </exception>
        internal CashRegisterInfoSource TryGetCashRegisterInfoSource(ICashRegisterInfo cashRegisterInfo)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(TryGetCashRegisterInfoSource)} from plugin “{plugin.Name}” with {nameof(cashRegisterInfo)}" +
                          $"=\"{cashRegisterInfo?.Id}\" ({callTag})");

            if (cashRegisterInfo == null)
                throw new ArgumentNullException(nameof(cashRegisterInfo));

            // Null here means only that the id is unknown to the server; the caller decides
            // whether that is an error.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<CashRegisterInfoSource>(cashRegisterInfo.Id);

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(TryGetCashRegisterInfoSource)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Преобразует данные о стороне печати к внутреннему представлению
        /// </summary>
        /// <param name="printingDeviceInfo">Информация о стороне печати</param>
        /// <returns>Внутреннее представление стороны печати</returns>
        /// <exception cref="ArgumentNullException">
        /// printingDeviceInfo = null
        /// </exception>
        /// <exception cref="EntityNotFoundException">
        /// Выбрасывается, если в базе нет данных о заданном экземпляре <see cref="IPrintingDeviceInfo"/>.
        /// </exception>
        internal PrintingDeviceInfoSource GetPrintingDeviceInfoSource(IPrintingDeviceInfo printingDeviceInfo)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(GetPrintingDeviceInfoSource)} from plugin “{plugin.Name}” with {nameof(printingDeviceInfo)}" +
                          $"=\"{printingDeviceInfo?.Id}\" ({callTag})");

            if (printingDeviceInfo == null)
                throw new ArgumentNullException(nameof(printingDeviceInfo));

            // Printing devices come from the server entity store, like cash registers and tax
            // categories.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<PrintingDeviceInfoSource>(printingDeviceInfo.Id)
                ?? throw new EntityNotFoundException(printingDeviceInfo.Id, typeof(IPrintingDeviceInfo));

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(GetPrintingDeviceInfoSource)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Преобразует данные о стороне печати к внутреннему представлению
        /// </summary>
        /// <param name="printingDeviceInfo">Информация о стороне печати</param>
        /// <returns>Внутреннее представление стороны печати</returns>
        /// <exception cref="ArgumentNullException">
        /// printingDeviceInfo = null
        /// </exception>
        internal PrintingDeviceInfoSource TryGetPrintingDeviceInfoSource(IPrintingDeviceInfo printingDeviceInfo)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(TryGetPrintingDeviceInfoSource)} from plugin “{plugin.Name}” with {nameof(printingDeviceInfo)}" +
                          $"=\"{printingDeviceInfo?.Id}\" ({callTag})");

            if (printingDeviceInfo == null)
                throw new ArgumentNullException(nameof(printingDeviceInfo));

            // Returns null when the server holds no printing device with this id.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<PrintingDeviceInfoSource>(printingDeviceInfo.Id);

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(TryGetPrintingDeviceInfoSource)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Преобразует данные о кафе-сессии к внутреннему представлению
        /// </summary>
        /// <param name="cafeSession">Информация о кафе-сессии</param>
        /// <returns>Внутреннее представление кафе-сессии</returns>
        /// <exception cref="ArgumentNullException">
        /// cafeSession = null
        /// </exception>
        /// <exception cref="EntityNotFoundException">
        /// Выбрасывается, если в базе нет данных о заданном экземпляре <see cref="ICafeSession"/>.
        /// </exception>
        internal CafeSessionSource GetCafeSessionSource(ICafeSession cafeSession)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(GetCafeSessionSource)} from plugin “{plugin.Name}” with {nameof(cafeSession)}" +
                          $"=\"{cafeSession?.Id}\" ({callTag})");

            if (cafeSession == null)
                throw new ArgumentNullException(nameof(cafeSession));

            // Cafe sessions are looked up in the front entity store, not in the server store used
            // for registers and printers, so an id known only to the server is reported as missing
            // here.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<CafeSessionSource>(cafeSession.Id)
                ?? throw new EntityNotFoundException(cafeSession.Id, typeof(ICafeSession));

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(GetCafeSessionSource)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Преобразует данные о кафе-сессии к внутреннему представлению
        /// </summary>
        /// <param name="cafeSession">Информация о кафе-сессии</param>
        /// <returns>Внутреннее представление кафе-сессии</returns>
        /// <exception cref="ArgumentNullException">
        /// cafeSession = null
        /// </exception>
        internal CafeSessionSource TryGetCafeSessionSource(ICafeSession cafeSession)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(TryGetCafeSessionSource)} from plugin “{plugin.Name}” with {nameof(cafeSession)}" +
                          $"=\"{cafeSession?.Id}\" ({callTag})");

            if (cafeSession == null)
                throw new ArgumentNullException(nameof(cafeSession));

            // Uses the front entity store, as the throwing variant does; null means the front has
            // no session with this id.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<CafeSessionSource>(cafeSession.Id);

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(TryGetCafeSessionSource)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Преобразует данные о коде деятельности из внешней системы к внутреннему представлению
        /// </summary>
        /// <param name="outerEconomicActivityNomenclatureCode">Информация о коде деятельности из внешней
        /// системы</param>
        /// <returns>Внутреннее представление кода деятельности из внешней системы</returns>
        /// <exception cref="ArgumentNullException">
        /// outerEconomicActivityNomenclatureCode = null
        /// </exception>
        /// <exception cref="EntityNotFoundException">
        /// Выбрасывается, если в базе нет данных о заданном экземпляре <see cref="IOuterEconomicActivityNomenclatureCode"/>.
        /// </exception>
        internal OuterEconomicActivityNomenclatureCodeSource GetOuterEconomicActivityNomenclatureCodeSource(IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(GetOuterEconomicActivityNomenclatureCodeSource)} from plugin “{plugin.Name}” with {nameof(outerEconomicActivityNomenclatureCode)}" +
                          $"=\"{outerEconomicActivityNomenclatureCode?.Id}\" ({callTag})");

            if (outerEconomicActivityNomenclatureCode == null)
                throw new ArgumentNullException(nameof(outerEconomicActivityNomenclatureCode));

            // The type passed to the exception is the plugin-facing interface, so the error names
            // the record type the plugin used, not the internal one.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<OuterEconomicActivityNomenclatureCodeSource>(
                   outerEconomicActivityNomenclatureCode.Id)
                ?? throw new EntityNotFoundException(outerEconomicActivityNomenclatureCode.Id, typeof(IOuterEconomicActivityNomenclatureCode));

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(GetOuterEconomicActivityNomenclatureCodeSource)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Преобразует данные о коде деятельности из внешней системы к внутреннему представлению
        /// </summary>
        /// <param name="outerEconomicActivityNomenclatureCode">Информация о коде деятельности из внешней
        /// системы</param>
        /// <returns>Внутреннее представление кода деятельности из внешней системы</returns>
        /// <exception cref="ArgumentNullException">
        /// outerEconomicActivityNomenclatureCode = null
        /// </exception>
        internal OuterEconomicActivityNomenclatureCodeSource TryGetOuterEconomicActivityNomenclatureCodeSource(IOuterEconomicActivityNomenclatureCode outerEconomicActivityNomenclatureCode)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(TryGetOuterEconomicActivityNomenclatureCodeSource)} from plugin “{plugin.Name}” with {nameof(outerEconomicActivityNomenclatureCode)}" +
                          $"=\"{outerEconomicActivityNomenclatureCode?.Id}\" ({callTag})");

            if (outerEconomicActivityNomenclatureCode == null)
                throw new ArgumentNullException(nameof(outerEconomicActivityNomenclatureCode));

            // Returns null when the server has no such code.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<OuterEconomicActivityNomenclatureCodeSource>(
                   outerEconomicActivityNomenclatureCode.Id);

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(TryGetOuterEconomicActivityNomenclatureCodeSource)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Преобразует данные о бригаде официантов к внутреннему представлению
        /// </summary>
        /// <param name="waiterTeam">Информация о бригаде официантов</param>
        /// <returns>Внутреннее представление бригады официантов</returns>
        /// <exception cref="ArgumentNullException">
        /// waiterTeam = null
        /// </exception>
        /// <exception cref="EntityNotFoundException">
        /// Выбрасывается, если в базе нет данных о заданном экземпляре <see cref="IWaiterTeam"/>.
        /// </exception>
        internal WaiterTeamInfoSource GetWaiterTeamSource(IWaiterTeam waiterTeam)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(GetWaiterTeamSource)} from plugin “{plugin.Name}” with {nameof(waiterTeam)}" +
                          $"=\"{waiterTeam?.Id}\" ({callTag})");

            if (waiterTeam == null)
                throw new ArgumentNullException(nameof(waiterTeam));

            // Waiter teams come from the server entity store.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<WaiterTeamInfoSource>(waiterTeam.Id)
                ?? throw new EntityNotFoundException(waiterTeam.Id, typeof(IWaiterTeam));

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(GetWaiterTeamSource)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Преобразует данные о бригаде официантов к внутреннему представлению
        /// </summary>
        /// <param name="waiterTeam">Информация о бригаде официантов</param>
        /// <returns>Внутреннее представление бригады официантов</returns>
        /// <exception cref="ArgumentNullException">
        /// waiterTeam = null
        /// </exception>
        internal WaiterTeamInfoSource TryGetWaiterTeamSource(IWaiterTeam waiterTeam)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(TryGetWaiterTeamSource)} from plugin “{plugin.Name}” with {nameof(waiterTeam)}" +
                          $"=\"{waiterTeam?.Id}\" ({callTag})");

            if (waiterTeam == null)
                throw new ArgumentNullException(nameof(waiterTeam));

            // Returns null when the server has no waiter team with this id.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<WaiterTeamInfoSource>(waiterTeam.Id);

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(TryGetWaiterTeamSource)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Преобразует данные о документе к внутреннему представлению
        /// </summary>
        /// <param name="document">Информация о документе</param>
        /// <returns>Внутреннее представление документа</returns>
        /// <exception cref="ArgumentNullException">
        /// document = null
        /// </exception>
        /// <exception cref="EntityNotFoundException">
        /// Выбрасывается, если в базе нет данных о заданном экземпляре <see cref="IDocument"/>.
        /// </exception>
        internal DocumentSource GetDocumentSource(IDocument document)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(GetDocumentSource)} from plugin “{plugin.Name}” with {nameof(document)}" +
                          $"=\"{document?.Id}\" ({callTag})");

            if (document == null)
                throw new ArgumentNullException(nameof(document));

            // Documents are looked up in the front entity store, like cafe sessions.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<DocumentSource>(document.Id)
                ?? throw new EntityNotFoundException(document.Id, typeof(IDocument));

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(GetDocumentSource)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Преобразует данные о документе к внутреннему представлению
        /// </summary>
        /// <param name="document">Информация о документе</param>
        /// <returns>Внутреннее представление документа</returns>
        /// <exception cref="ArgumentNullException">
        /// document = null
        /// </exception>
        internal DocumentSource TryGetDocumentSource(IDocument document)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(TryGetDocumentSource)} from plugin “{plugin.Name}” with {nameof(document)}" +
                          $"=\"{document?.Id}\" ({callTag})");

            if (document == null)
                throw new ArgumentNullException(nameof(document));

            // Returns null when the front has no document with this id.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<DocumentSource>(document.Id);

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(TryGetDocumentSource)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Возвращает пользователя по Id
        /// </summary>
        /// <param name="id"> Id пользователя</param>
        /// <returns>Пользователь или null, если он не существует</returns>
        public IUser TryGetUserById(Guid id)
        {
            // The lookups by id take a value type, so there is no null check; any Guid, including
            // Guid.Empty, goes straight to the store.
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(TryGetUserById)} from plugin “{plugin.Name}” with {nameof(id)}=\"{id}\" ({callTag})");

            // The entity may be null here; the projector is handed it as is, and the result is
            // returned as the Try contract describes.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IUser>(id);

            // A new projector is made on each call to turn the server entity into the
            // plugin-facing record.
            var result = new V10.Data.Projector().CreateFrom(entity);

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(TryGetUserById)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Возвращает пользователя по Id. В случае его отсутствия бросает исключение
        /// </summary>
        /// <param name="id"> Id пользователя</param>
        /// <returns>Пользователь</returns>
        public IUser GetUserById(Guid id)
        {
            // The throwing variant goes through the Try variant, so its trace lines are the Try
            // method's lines and carry that method's name.
            return TryGetUserById(id) ?? throw new EntityNotFoundException(id, typeof(IUser));
        }

        /// <summary>
        /// Возвращает роль по Id.
        /// </summary>
        /// <param name="id"> Id роли</param>
        /// <returns>Роль или null, если роль не существует</returns>
        public IRole TryGetRoleById(Guid id)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(TryGetRoleById)} from plugin “{plugin.Name}” with {nameof(id)}=\"{id}\" ({callTag})");

            // The role may be null here and is passed to the projector unchanged.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRole>(id);

            var result = new V10.Data.Projector().CreateFrom(entity);

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(TryGetRoleById)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Возвращает роль по Id. В случае её отсутствия бросает исключение
        /// </summary>
        /// <param name="id"> Id роли</param>
        /// <returns>Роль</returns>
        public IRole GetRoleById(Guid id)
        {
            // Missing roles are reported with the plugin-facing role type.
            return TryGetRoleById(id) ?? throw new EntityNotFoundException(id, typeof(IRole));
        }

        /// <summary>
        /// Возвращает стол по Id.
        /// </summary>
        /// <param name="id"> Id стола</param>
        /// <returns>Стол или null, если стола не существует</returns>
        public ITable TryGetTableById(Guid id)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(TryGetTableById)} from plugin “{plugin.Name}” with {nameof(id)}=\"{id}\" ({callTag})");

            // Tables come from the server entity store.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITable>(id);

            var result = new V10.Data.Projector().CreateFrom(entity);

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(TryGetTableById)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Возвращает стол по Id. В случае его отсутствия бросает исключение
        /// </summary>
        /// <param name="id"> Id стола</param>
        /// <returns>Стол</returns>
        public ITable GetTableById(Guid id)
        {
            // Missing tables are reported with the plugin-facing table type.
            return TryGetTableById(id) ?? throw new EntityNotFoundException(id, typeof(ITable));
        }

        /// <summary>
        /// Возвращает зал/террасу по Id.
        /// </summary>
        /// <param name="id"> Id зала/террасы</param>
        /// <returns>Зал/терраса или null, если зала/террасы не существует</returns>
        public IRestaurantSection TryGetRestaurantSectionById(Guid id)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(TryGetRestaurantSectionById)} from plugin “{plugin.Name}” with {nameof(id)}=\"{id}\" ({callTag})");

            // Halls and terraces are read from the server entity store as restaurant sections.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRestaurantSection>(id);

            var result = new V10.Data.Projector().CreateFrom(entity);

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(TryGetRestaurantSectionById)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Возвращает зал/террасу по Id. В случае его отсутствия бросает исключение
        /// </summary>
        /// <param name="id"> Id зала/террасы</param>
        /// <returns>Зал/терраса</returns>
        public IRestaurantSection GetRestaurantSectionById(Guid id)
        {
            // Missing sections are reported with the plugin-facing section type.
            return TryGetRestaurantSectionById(id) ?? throw new EntityNotFoundException(id, typeof(IRestaurantSection));
        }

        /// <summary>
        /// Возвращает группу терминалов по Id.
        /// </summary>
        /// <param name="id"> Id группы терминалов</param>
        /// <returns>Группа терминалов или null, если группа не существует</returns>
        public ITerminalsGroup TryGetTerminalsGroupById(Guid id)
        {
            var isDebugLogEnabled = Log.Logger.IsEnabledFor(Level.Trace);
            var callTag = isDebugLogEnabled ? Guid.NewGuid().ToString() : string.Empty;

            if (isDebugLogEnabled)
                Log.Trace($"Start method {nameof(TryGetTerminalsGroupById)} from plugin “{plugin.Name}” with {nameof(id)}=\"{id}\" ({callTag})");

            // Terminal groups are read from the server as the IGroup type, then projected to the
            // plugin-facing group.
            var entity = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IGroup>(id);

            var result = new V10.Data.Projector().CreateFrom(entity);

            if (isDebugLogEnabled)
                Log.Trace($"End method {nameof(TryGetTerminalsGroupById)} from plugin “{plugin.Name}” with {result} ({callTag})");
            return result;
        }

        /// <summary>
        /// Возвращает группу терминалов по Id. В случае её отсутствия бросает исключение
        /// </summary>
        /// <param name="id"> Id группы терминалов</param>
        /// <returns>Группа терминалов</returns>
        public ITerminalsGroup GetTerminalsGroupById(Guid id)
        {
            // Missing groups are reported with the plugin-facing group type, not the server type.
            return TryGetTerminalsGroupById(id) ?? throw new EntityNotFoundException(id, typeof(ITerminalsGroup));
        }

    }
}
