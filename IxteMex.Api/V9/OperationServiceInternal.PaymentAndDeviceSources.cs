/*
 * Maps objects received through the aliased V9 plugin API back to the server-side entities they
 * stand for, with a Get and a TryGet method for each of several entity kinds and a single Get
 * method for cafe sessions. Each method checks the Trace level once, writes a start line, rejects
 * a null argument, looks the argument's Id up in an entity store reached through
 * ServiceFactory.Instance, and writes an end line before returning. Get methods turn a missing
 * entity into an EntityNotFoundException that names the API type, while TryGet methods return the
 * null lookup result to the caller. The extern alias keeps the V9 API parameter types, written
 * with the IxteMexApiV9:: prefix, apart from the unqualified server interfaces that the methods
 * return.
 */
extern alias IxteMexApiV9;
using IxteMexApiV9::IxteMex.Api.V9;
namespace IxteMex.Api.V9
{
    using System;

    using log4net;

    using Brarovo.CashServer.Services;
    using Brarovo.CashServer.Services.Data;
    using Brarovo.CashServer.Services.Data.Survey;
    using Brarovo.Framework.Common.Log;

    using IxteMexApiV9::IxteMex.Api.Data.Common;
    using IxteMexApiV9::IxteMex.Api.Exceptions;
    using IxteMex.Api.Extensions;
    using ILog = log4net.ILog;
    internal sealed partial class OperationServiceInternal : DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Gets entity by the data entity.
        /// </summary>
        /// <param name="marketingSource">Data entity.</param>
        /// <returns>Entity.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        /// <exception cref="EntityNotFoundException">Entity not found.</exception>
        internal IMarketingSource GetMarketingSourceSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IMarketingSource marketingSource) {
            // The Trace level is read once and cached, so the start line and the end line follow
            // the same decision. When Trace is off, neither the GUID nor any formatted message is
            // built.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A fresh GUID tags this call's start and end lines, so they can be paired even when
            // concurrent calls interleave in the log. The empty string is a placeholder and is
            // never written.
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                // This line is written before the null check, so a null argument still leaves a
                // start line. The ?. operator yields a null Id, which string.Format renders as an
                // empty value inside the quotes.
                Log.Trace(
                    string.Format(
                        "Start method GetMarketingSourceSource from plugin “{0}” with marketingSource=\"{1}\" ({2})",
                        plugin.Name, marketingSource?.Id, id));
            }
            
            // A null argument throws after the start line, so no end line is written for this
            // call.
            if (marketingSource == null)
            {
                throw new ArgumentNullException("marketingSource");
            }
            // The lookup uses only the Id of the API object. A null from ServerEntities.TryGet
            // becomes an EntityNotFoundException that carries that Id and the API-side interface
            // type rather than the server type. For example, an Id with no server entity throws
            // here and skips the end line.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>(marketingSource.Id) ?? throw new EntityNotFoundException(marketingSource.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.IMarketingSource));
            if (isTrace) {
                // Logs the found entity through its ToString. The same GUID as the start line lets
                // the two lines be matched.
                Log.Trace(
                    string.Format(
                        "End method GetMarketingSourceSource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // This is never null, because the throw expression above stops the method whenever the
            // entity is missing.
            return result;
        }
        /// <summary>
        /// Tries to get entity by Data entity.
        /// </summary>
        /// <param name="marketingSource">Data entity.</param>
        /// <returns>Entity or <c>null</c> if entity not exist.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        internal IMarketingSource TryGetMarketingSourceSource(IxteMexApiV9::IxteMex.Api.Data.Brd.IMarketingSource marketingSource) {
            // Uses the same trace pattern as GetMarketingSourceSource: one level check, and a GUID
            // only when tracing.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "Start method TryGetMarketingSourceSource from plugin “{0}” with marketingSource=\"{1}\" ({2})",
                        plugin.Name, marketingSource?.Id, id));
            }
            
            // A null argument still throws in this variant. Only a missing entity is tolerated.
            if (marketingSource == null)
            {
                throw new ArgumentNullException("marketingSource");
            }
            // There is no fallback here. An unknown Id leaves result null, and that null is logged
            // and returned unchanged.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IMarketingSource>(marketingSource.Id);
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "End method TryGetMarketingSourceSource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // The result may be null, so callers must check it before use.
            return result;
        }
        /// <summary>
        /// Gets entity by the data entity.
        /// </summary>
        /// <param name="surveyItem">Data entity.</param>
        /// <returns>Entity.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        /// <exception cref="EntityNotFoundException">Entity not found.</exception>
        internal ISurveyItem GetSurveyItemSource(IxteMexApiV9::IxteMex.Api.Data.Brd.ISurveyItem surveyItem) {
            // Caches the Trace decision, and the per-call GUID is built only when tracing is on.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                // Because ?. is used, this start line is safe to write even when surveyItem is
                // null, which is checked just below.
                Log.Trace(
                    string.Format(
                        "Start method GetSurveyItemSource from plugin “{0}” with surveyItem=\"{1}\" ({2})",
                        plugin.Name, surveyItem?.Id, id));
            }
            
            // Throws before any store lookup, and no end line is logged for a null argument.
            if (surveyItem == null)
            {
                throw new ArgumentNullException("surveyItem");
            }
            // Resolves the survey item by Id in ServerEntities. When the entity is missing, the
            // exception reports the Brd ISurveyItem API type together with the Id that failed.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ISurveyItem>(surveyItem.Id) ?? throw new EntityNotFoundException(surveyItem.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Brd.ISurveyItem));
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "End method GetSurveyItemSource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // The throw expression guarantees that a non-null entity is returned.
            return result;
        }
        /// <summary>
        /// Tries to get entity by Data entity.
        /// </summary>
        /// <param name="surveyItem">Data entity.</param>
        /// <returns>Entity or <c>null</c> if entity not exist.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        internal ISurveyItem TryGetSurveyItemSource(IxteMexApiV9::IxteMex.Api.Data.Brd.ISurveyItem surveyItem) {
            // The same cached Trace check and per-call GUID pattern as GetSurveyItemSource.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "Start method TryGetSurveyItemSource from plugin “{0}” with surveyItem=\"{1}\" ({2})",
                        plugin.Name, surveyItem?.Id, id));
            }
            
            // The argument must be non-null even though the lookup itself may fail quietly.
            if (surveyItem == null)
            {
                throw new ArgumentNullException("surveyItem");
            }
            // A missing survey item gives null, and that null is returned rather than raised as an
            // exception.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ISurveyItem>(surveyItem.Id);
            if (isTrace) {
                // When nothing was found, the end line records an empty result, which shows a miss
                // in the trace.
                Log.Trace(
                    string.Format(
                        "End method TryGetSurveyItemSource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // Returns null when the Id is unknown, so callers must check it.
            return result;
        }
        /// <summary>
        /// Gets entity by the data entity.
        /// </summary>
        /// <param name="paymentType">Data entity.</param>
        /// <returns>Entity.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        /// <exception cref="EntityNotFoundException">Entity not found.</exception>
        internal IPaymentType GetPaymentTypeSource(IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType paymentType) {
            // Reads the Trace level once. The GUID and the messages exist only when tracing is
            // enabled.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                // The start line runs before the null check, and paymentType?.Id keeps it from
                // throwing on a null argument.
                Log.Trace(
                    string.Format(
                        "Start method GetPaymentTypeSource from plugin “{0}” with paymentType=\"{1}\" ({2})",
                        plugin.Name, paymentType?.Id, id));
            }
            
            // A null argument throws, so neither the lookup nor the end line happens.
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            // Looks up the server IPaymentType by the Id of the API object. A miss throws an
            // EntityNotFoundException that names the Payments IPaymentType API interface, so the
            // end line is skipped.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IPaymentType>(paymentType.Id) ?? throw new EntityNotFoundException(paymentType.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType));
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "End method GetPaymentTypeSource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // The entity returned is never null.
            return result;
        }
        /// <summary>
        /// Tries to get entity by Data entity.
        /// </summary>
        /// <param name="paymentType">Data entity.</param>
        /// <returns>Entity or <c>null</c> if entity not exist.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        internal IPaymentType TryGetPaymentTypeSource(IxteMexApiV9::IxteMex.Api.Data.Payments.IPaymentType paymentType) {
            // The same trace setup as the Get variant. The GUID links this call's start and end
            // lines.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "Start method TryGetPaymentTypeSource from plugin “{0}” with paymentType=\"{1}\" ({2})",
                        plugin.Name, paymentType?.Id, id));
            }
            
            // Null input is still an error here, and only a lookup miss is allowed.
            if (paymentType == null)
            {
                throw new ArgumentNullException("paymentType");
            }
            // The raw TryGet result is kept, so an unknown Id gives null with no exception.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IPaymentType>(paymentType.Id);
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "End method TryGetPaymentTypeSource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // May be null, and the caller decides how to handle a missing payment type.
            return result;
        }
        /// <summary>
        /// Gets entity by the data entity.
        /// </summary>
        /// <param name="donationType">Data entity.</param>
        /// <returns>Entity.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        /// <exception cref="EntityNotFoundException">Entity not found.</exception>
        internal IDonationType GetDonationTypeSource(IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType donationType) {
            // The Trace check is done once, so the start and end lines stay consistent within the
            // call.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                // Logs the donation type Id, or an empty value when the argument is null, before
                // validation.
                Log.Trace(
                    string.Format(
                        "Start method GetDonationTypeSource from plugin “{0}” with donationType=\"{1}\" ({2})",
                        plugin.Name, donationType?.Id, id));
            }
            
            // Throwing here means a null argument never reaches the entity store.
            if (donationType == null)
            {
                throw new ArgumentNullException("donationType");
            }
            // Resolves the server IDonationType by Id in ServerEntities. A miss throws with the
            // Payments IDonationType API type, so the caller sees the type it passed in.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IDonationType>(donationType.Id) ?? throw new EntityNotFoundException(donationType.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType));
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "End method GetDonationTypeSource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // This is non-null on every path that reaches it.
            return result;
        }
        /// <summary>
        /// Tries to get entity by Data entity.
        /// </summary>
        /// <param name="donationType">Data entity.</param>
        /// <returns>Entity or <c>null</c> if entity not exist.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        internal IDonationType TryGetDonationTypeSource(IxteMexApiV9::IxteMex.Api.Data.Payments.IDonationType donationType) {
            // The trace setup is the same as in the other methods, and no GUID is created when
            // Trace is off.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "Start method TryGetDonationTypeSource from plugin “{0}” with donationType=\"{1}\" ({2})",
                        plugin.Name, donationType?.Id, id));
            }
            
            // Only the argument itself must be non-null, and a missing entity does not throw.
            if (donationType == null)
            {
                throw new ArgumentNullException("donationType");
            }
            // Keeps a null lookup result as the answer instead of raising EntityNotFoundException.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IDonationType>(donationType.Id);
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "End method TryGetDonationTypeSource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // Returns null when no additional currency has this Id.
            return result;
        }
        /// <summary>
        /// Gets entity by the data entity.
        /// </summary>
        /// <param name="additionalCurrency">Data entity.</param>
        /// <returns>Entity.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        /// <exception cref="EntityNotFoundException">Entity not found.</exception>
        internal IAdditionalCurrency GetAdditionalCurrencySource(IxteMexApiV9::IxteMex.Api.Data.Payments.IAdditionalCurrency additionalCurrency) {
            // Caches whether Trace is on, so that the GUID and the strings are built only when
            // they will be written.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                // The start line comes before validation and tolerates a null argument through ?.
                // on the Id.
                Log.Trace(
                    string.Format(
                        "Start method GetAdditionalCurrencySource from plugin “{0}” with additionalCurrency=\"{1}\" ({2})",
                        plugin.Name, additionalCurrency?.Id, id));
            }
            
            // A null argument throws before the lookup, and no end line follows.
            if (additionalCurrency == null)
            {
                throw new ArgumentNullException("additionalCurrency");
            }
            // Looks up IAdditionalCurrency in ServerEntities by the Id of the API object. A miss
            // raises an EntityNotFoundException naming the Payments IAdditionalCurrency API type.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IAdditionalCurrency>(additionalCurrency.Id) ?? throw new EntityNotFoundException(additionalCurrency.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Payments.IAdditionalCurrency));
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "End method GetAdditionalCurrencySource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // The throw expression means this value is always a found entity.
            return result;
        }
        /// <summary>
        /// Tries to get entity by Data entity.
        /// </summary>
        /// <param name="additionalCurrency">Data entity.</param>
        /// <returns>Entity or <c>null</c> if entity not exist.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        internal IAdditionalCurrency TryGetAdditionalCurrencySource(IxteMexApiV9::IxteMex.Api.Data.Payments.IAdditionalCurrency additionalCurrency) {
            // The same single Trace check and per-call GUID as GetAdditionalCurrencySource.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "Start method TryGetAdditionalCurrencySource from plugin “{0}” with additionalCurrency=\"{1}\" ({2})",
                        plugin.Name, additionalCurrency?.Id, id));
            }
            
            // Null input is still rejected, and only an unknown Id is tolerated.
            if (additionalCurrency == null)
            {
                throw new ArgumentNullException("additionalCurrency");
            }
            // No exception is raised on a miss, and result is simply null.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IAdditionalCurrency>(additionalCurrency.Id);
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "End method TryGetAdditionalCurrencySource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // The caller must handle a null result.
            return result;
        }
        /// <summary>
        /// Gets entity by the data entity.
        /// </summary>
        /// <param name="taxCategory">Data entity.</param>
        /// <returns>Entity.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        /// <exception cref="EntityNotFoundException">Entity not found.</exception>
        internal ITaxCategory GetTaxCategorySource(IxteMexApiV9::IxteMex.Api.Data.Taxes.ITaxCategory taxCategory) {
            // The Trace decision is read once and reused for the end line.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                // Logs the tax category Id before the null check, so a null argument shows as an
                // empty Id in this line.
                Log.Trace(
                    string.Format(
                        "Start method GetTaxCategorySource from plugin “{0}” with taxCategory=\"{1}\" ({2})",
                        plugin.Name, taxCategory?.Id, id));
            }
            
            // Rejects a null argument, which leaves the start line without a matching end line.
            if (taxCategory == null)
            {
                throw new ArgumentNullException("taxCategory");
            }
            // Resolves the server ITaxCategory by Id. A miss throws an EntityNotFoundException
            // that names the Taxes ITaxCategory API interface along with the Id that failed.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ITaxCategory>(taxCategory.Id) ?? throw new EntityNotFoundException(taxCategory.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Taxes.ITaxCategory));
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "End method GetTaxCategorySource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // A tax category is always returned here, never null.
            return result;
        }
        /// <summary>
        /// Tries to get entity by Data entity.
        /// </summary>
        /// <param name="taxCategory">Data entity.</param>
        /// <returns>Entity or <c>null</c> if entity not exist.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        internal ITaxCategory TryGetTaxCategorySource(IxteMexApiV9::IxteMex.Api.Data.Taxes.ITaxCategory taxCategory) {
            // The trace pattern is the same as in GetTaxCategorySource.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "Start method TryGetTaxCategorySource from plugin “{0}” with taxCategory=\"{1}\" ({2})",
                        plugin.Name, taxCategory?.Id, id));
            }
            
            // A null argument throws in this variant as well.
            if (taxCategory == null)
            {
                throw new ArgumentNullException("taxCategory");
            }
            // A missing tax category comes back as null instead of an exception.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ITaxCategory>(taxCategory.Id);
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "End method TryGetTaxCategorySource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // May be null, so callers must test it before use.
            return result;
        }
        /// <summary>
        /// Gets entity by the data entity.
        /// </summary>
        /// <param name="cashRegisterInfo">Data entity.</param>
        /// <returns>Entity.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        /// <exception cref="EntityNotFoundException">Entity not found.</exception>
        internal ICashRegister GetCashRegisterInfoSource(IxteMexApiV9::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo) {
            // Reads the Trace level once and creates a GUID only when the start and end lines will
            // be written.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                // The Id comes from the API-side cash register info object, and ?. keeps a null
                // argument from failing here.
                Log.Trace(
                    string.Format(
                        "Start method GetCashRegisterInfoSource from plugin “{0}” with cashRegisterInfo=\"{1}\" ({2})",
                        plugin.Name, cashRegisterInfo?.Id, id));
            }
            
            // Throws before the lookup, so no end line is written for a null argument.
            if (cashRegisterInfo == null)
            {
                throw new ArgumentNullException("cashRegisterInfo");
            }
            // The parameter type and the result type differ here. The lookup asks ServerEntities
            // for ICashRegister using the Id of the ICashRegisterInfo, while the not-found
            // exception names ICashRegisterInfo, which is the type the caller passed.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ICashRegister>(cashRegisterInfo.Id) ?? throw new EntityNotFoundException(cashRegisterInfo.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Device.ICashRegisterInfo));
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "End method GetCashRegisterInfoSource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // A cash register is always returned here, because a miss has already thrown.
            return result;
        }
        /// <summary>
        /// Tries to get entity by Data entity.
        /// </summary>
        /// <param name="cashRegisterInfo">Data entity.</param>
        /// <returns>Entity or <c>null</c> if entity not exist.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        internal ICashRegister TryGetCashRegisterInfoSource(IxteMexApiV9::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo) {
            // The same trace setup as GetCashRegisterInfoSource.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "Start method TryGetCashRegisterInfoSource from plugin “{0}” with cashRegisterInfo=\"{1}\" ({2})",
                        plugin.Name, cashRegisterInfo?.Id, id));
            }
            
            // Null input is rejected even though a lookup miss is tolerated.
            if (cashRegisterInfo == null)
            {
                throw new ArgumentNullException("cashRegisterInfo");
            }
            // Looks up ICashRegister by the Id of the info object, and a miss simply leaves result
            // null.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<ICashRegister>(cashRegisterInfo.Id);
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "End method TryGetCashRegisterInfoSource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // Returns null when no cash register matches the Id.
            return result;
        }
        /// <summary>
        /// Gets entity by the data entity.
        /// </summary>
        /// <param name="printingDeviceInfo">Data entity.</param>
        /// <returns>Entity.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        /// <exception cref="EntityNotFoundException">Entity not found.</exception>
        internal IPrintingDevice GetPrintingDeviceInfoSource(IxteMexApiV9::IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo) {
            // Caches the Trace decision, and the GUID is created only when tracing.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                // Logs the printing device info Id before validation, which works even for a null
                // argument.
                Log.Trace(
                    string.Format(
                        "Start method GetPrintingDeviceInfoSource from plugin “{0}” with printingDeviceInfo=\"{1}\" ({2})",
                        plugin.Name, printingDeviceInfo?.Id, id));
            }
            
            // A null argument ends the call here, with no lookup and no end line.
            if (printingDeviceInfo == null)
            {
                throw new ArgumentNullException("printingDeviceInfo");
            }
            // Resolves an IPrintingDevice from ServerEntities using the Id of the
            // IPrintingDeviceInfo. The exception on a miss names the Device IPrintingDeviceInfo
            // API type rather than IPrintingDevice.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IPrintingDevice>(printingDeviceInfo.Id) ?? throw new EntityNotFoundException(printingDeviceInfo.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Device.IPrintingDeviceInfo));
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "End method GetPrintingDeviceInfoSource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // This is non-null, because the throw expression covers the missing case.
            return result;
        }
        /// <summary>
        /// Tries to get entity by Data entity.
        /// </summary>
        /// <param name="printingDeviceInfo">Data entity.</param>
        /// <returns>Entity or <c>null</c> if entity not exist.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        internal IPrintingDevice TryGetPrintingDeviceInfoSource(IxteMexApiV9::IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo) {
            // The trace pattern is the same as in GetPrintingDeviceInfoSource.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "Start method TryGetPrintingDeviceInfoSource from plugin “{0}” with printingDeviceInfo=\"{1}\" ({2})",
                        plugin.Name, printingDeviceInfo?.Id, id));
            }
            
            // A null argument still throws in this tolerant variant.
            if (printingDeviceInfo == null)
            {
                throw new ArgumentNullException("printingDeviceInfo");
            }
            // A lookup miss gives null rather than an EntityNotFoundException.
            var result = ServiceFactory.Instance.ServerEntities.TryGet<IPrintingDevice>(printingDeviceInfo.Id);
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "End method TryGetPrintingDeviceInfoSource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // May be null, and callers must check for it.
            return result;
        }
        /// <summary>
        /// Gets entity by the data entity.
        /// </summary>
        /// <param name="cafeSession">Data entity.</param>
        /// <returns>Entity.</returns>
        /// <exception cref="ArgumentNullException">Entity parameter is null.</exception>
        /// <exception cref="EntityNotFoundException">Entity not found.</exception>
        internal ICafeSession GetCafeSessionSource(IxteMexApiV9::IxteMex.Api.Data.Device.ICafeSession cafeSession) {
            // Reads the Trace level once, as every method here does, and builds the GUID only when
            // it is needed.
            bool isTrace = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            string id = isTrace ? Guid.NewGuid().ToString() : string.Empty;
            if (isTrace) {
                // The start line records the cafe session Id, or an empty value when the argument
                // is null.
                Log.Trace(
                    string.Format(
                        "Start method GetCafeSessionSource from plugin “{0}” with cafeSession=\"{1}\" ({2})",
                        plugin.Name, cafeSession?.Id, id));
            }
            
            // A null cafe session throws before the lookup, so no end line is logged.
            if (cafeSession == null)
            {
                throw new ArgumentNullException("cafeSession");
            }
            // This is the one lookup here that goes to FrontEntities instead of ServerEntities, so
            // cafe session Ids are resolved against that store. A miss still throws with the Id
            // and the Device ICafeSession API type.
            var result = ServiceFactory.Instance.FrontEntities.TryGet<ICafeSession>(cafeSession.Id) ?? throw new EntityNotFoundException(cafeSession.Id, typeof(IxteMexApiV9::IxteMex.Api.Data.Device.ICafeSession));
            if (isTrace) {
                Log.Trace(
                    string.Format(
                        "End method GetCafeSessionSource from plugin “{0}” with {1} ({2})",
                        plugin.Name, result, id));
            }
            // The throw expression above ensures that a found session is returned.
            return result;
        }
    }
}
