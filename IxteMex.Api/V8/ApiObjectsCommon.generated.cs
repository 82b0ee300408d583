/*
 * Turns plugin-facing V8 API objects into the cash server's own entities by looking up each
 * object's Id in one of the ServiceFactory.Instance entity stores (CommonEntities, ServerEntities
 * or FrontEntities). Each entity kind comes in a Get form, which throws EntityNotFoundException
 * when the lookup finds nothing, and a TryGet form, which returns the null unchanged. Every method
 * rejects a null argument with ArgumentNullException. When trace logging is on, each call writes a
 * Start line and an End line that share a fresh Guid, so that overlapping calls from the same
 * plugin can be paired in the log. The extern alias lets the V8 API types be named with the
 * IxteMexApiV8:: prefix.
 */
extern alias IxteMexApiV8;
#pragma warning disable 1591

using System;
using Brarovo.Framework.Common.Log;

namespace IxteMex.Api.V8 {
    using IxteMexApiV8::IxteMex.Api;

    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal {
        /// <summary>
        /// Looks up the customer entity whose Id equals client.Id in CommonEntities, the only store
        /// this method family reads for clients, and returns null when none matches rather than
        /// throwing.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICustomerEntity TryGetClientSource(IxteMexApiV8::IxteMex.Api.Data.Brd.IClient client)
        {
            // The trace level is read once and kept, so the Start and End lines of one call are
            // written together or not at all, even if the logging level changes mid-call.
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            // A new Guid is made only when tracing is on, so calls without tracing pay nothing for
            // it. The same value closes both trace lines of this call.
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                // The Start line is written before the null check, which is why it uses
                // client?.Id. A null client still gets a Start line with an empty id, followed by
                // the exception.
                Log.Trace($"Start method TryGetClientSource from plugin “{plugin.Name}” with client=\"{client?.Id}\" ({id})");
            }
            {
                // This check comes after the Start trace, so a call with a null argument leaves a
                // Start line with no matching End line.
                if (client == null) {
                    throw new ArgumentNullException(nameof(client));
                }
                // Whatever TryGet returns, including null, is passed straight back to the caller.
                // No EntityNotFoundException is raised here.
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(client.Id);
                if (isTraceEnabled) {
                    // Only reached on success. If the lookup throws, no End line is logged, so a
                    // Start line without a partner in the log marks a call that failed.
                    Log.Trace($"End method TryGetClientSource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// Resolves an API marketing source to the server's IMarketingSource through ServerEntities
        /// and never returns null: a missing entity becomes EntityNotFoundException.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IMarketingSource GetMarketingSourceSource(IxteMexApiV8::IxteMex.Api.Data.Brd.IMarketingSource marketingSource)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetMarketingSourceSource from plugin “{plugin.Name}” with marketingSource=\"{marketingSource?.Id}\" ({id})");
            }
            {
                if (marketingSource == null) {
                    throw new ArgumentNullException(nameof(marketingSource));
                }
                // The lookup is the same one TryGetMarketingSourceSource uses. The two methods
                // differ only in what happens on null.
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(marketingSource.Id);
                // Example: with tracing on, if marketingSource.Id matches no server entity, the
                // Start line is written, TryGet returns null, and this throws
                // EntityNotFoundException(Id, IMarketingSource). The End line is skipped.
                if (result == null) {
                    // The exception names the API interface the plugin passed in, not the server
                    // type that was searched, so the error reads in the plugin's own terms.
                    throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(marketingSource.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Brd.IMarketingSource));
                }
                if (isTraceEnabled) {
                    Log.Trace($"End method GetMarketingSourceSource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// Same lookup as GetMarketingSourceSource, but for callers that handle absence themselves.
        /// A null result is returned as is, and the End trace shows it as an empty value in the
        /// interpolated text.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IMarketingSource TryGetMarketingSourceSource(IxteMexApiV8::IxteMex.Api.Data.Brd.IMarketingSource marketingSource)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetMarketingSourceSource from plugin “{plugin.Name}” with marketingSource=\"{marketingSource?.Id}\" ({id})");
            }
            {
                if (marketingSource == null) {
                    throw new ArgumentNullException(nameof(marketingSource));
                }
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(marketingSource.Id);
                if (isTraceEnabled) {
                    Log.Trace($"End method TryGetMarketingSourceSource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// Maps an API survey item to the server's ISurveyItem from ServerEntities. It throws
        /// EntityNotFoundException when the Id is unknown, so callers may use the result without a
        /// null check.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem GetSurveyItemSource(IxteMexApiV8::IxteMex.Api.Data.Brd.ISurveyItem surveyItem)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetSurveyItemSource from plugin “{plugin.Name}” with surveyItem=\"{surveyItem?.Id}\" ({id})");
            }
            {
                if (surveyItem == null) {
                    throw new ArgumentNullException(nameof(surveyItem));
                }
                // The server type here comes from the Survey data namespace, while the API
                // argument comes from Brd. Only the Id links the two.
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id);
                // A null result is turned into EntityNotFoundException before the End trace, so
                // the End line always carries a found entity.
                if (result == null) {
                    throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(surveyItem.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Brd.ISurveyItem));
                }
                if (isTraceEnabled) {
                    Log.Trace($"End method GetSurveyItemSource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// Null-returning form of GetSurveyItemSource. Apart from the missing not-found check, the
        /// steps match: Start trace, null argument check, ServerEntities lookup, End trace.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem TryGetSurveyItemSource(IxteMexApiV8::IxteMex.Api.Data.Brd.ISurveyItem surveyItem)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetSurveyItemSource from plugin “{plugin.Name}” with surveyItem=\"{surveyItem?.Id}\" ({id})");
            }
            {
                if (surveyItem == null) {
                    throw new ArgumentNullException(nameof(surveyItem));
                }
                // A null here means no survey item has this Id, and it goes back to the caller
                // unchanged.
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id);
                if (isTraceEnabled) {
                    Log.Trace($"End method TryGetSurveyItemSource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// Resolves an API payment type, given from the Payments namespace, to the server's
        /// IPaymentType in ServerEntities. It throws on null input and when no entity has the Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPaymentType GetPaymentTypeSource(IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType paymentType)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetPaymentTypeSource from plugin “{plugin.Name}” with paymentType=\"{paymentType?.Id}\" ({id})");
            }
            {
                if (paymentType == null) {
                    throw new ArgumentNullException(nameof(paymentType));
                }
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id);
                // The type reported in EntityNotFoundException is the API IPaymentType, not the
                // server's type of the same short name. The full names keep the two apart.
                if (result == null) {
                    throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(paymentType.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType));
                }
                if (isTraceEnabled) {
                    Log.Trace($"End method GetPaymentTypeSource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// Null-tolerant form of GetPaymentTypeSource. Callers must check the result, because an
        /// unknown Id returns null and does not throw.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPaymentType TryGetPaymentTypeSource(IxteMexApiV8::IxteMex.Api.Data.Payments.IPaymentType paymentType)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetPaymentTypeSource from plugin “{plugin.Name}” with paymentType=\"{paymentType?.Id}\" ({id})");
            }
            {
                if (paymentType == null) {
                    throw new ArgumentNullException(nameof(paymentType));
                }
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id);
                if (isTraceEnabled) {
                    Log.Trace($"End method TryGetPaymentTypeSource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// Maps an API donation type to the server's IDonationType through ServerEntities. The
        /// argument check and the not-found exception follow the same order as the other Get
        /// methods.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDonationType GetDonationTypeSource(IxteMexApiV8::IxteMex.Api.Data.Payments.IDonationType donationType)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetDonationTypeSource from plugin “{plugin.Name}” with donationType=\"{donationType?.Id}\" ({id})");
            }
            {
                if (donationType == null) {
                    throw new ArgumentNullException(nameof(donationType));
                }
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDonationType>(donationType.Id);
                // The exception is thrown before the End trace, so a failed lookup is logged only
                // by its Start line.
                if (result == null) {
                    throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(donationType.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Payments.IDonationType));
                }
                if (isTraceEnabled) {
                    Log.Trace($"End method GetDonationTypeSource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the matching server donation type, or null when the Id is unknown. A null
        /// argument still throws, because the Id cannot be read from it.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDonationType TryGetDonationTypeSource(IxteMexApiV8::IxteMex.Api.Data.Payments.IDonationType donationType)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetDonationTypeSource from plugin “{plugin.Name}” with donationType=\"{donationType?.Id}\" ({id})");
            }
            {
                if (donationType == null) {
                    throw new ArgumentNullException(nameof(donationType));
                }
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDonationType>(donationType.Id);
                if (isTraceEnabled) {
                    Log.Trace($"End method TryGetDonationTypeSource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// Resolves an API tax category from the Taxes namespace to the server's ITaxCategory and
        /// guarantees a non-null result by throwing EntityNotFoundException.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ITaxCategory GetTaxCategorySource(IxteMexApiV8::IxteMex.Api.Data.Taxes.ITaxCategory taxCategory)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetTaxCategorySource from plugin “{plugin.Name}” with taxCategory=\"{taxCategory?.Id}\" ({id})");
            }
            {
                if (taxCategory == null) {
                    throw new ArgumentNullException(nameof(taxCategory));
                }
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(taxCategory.Id);
                // Both the Id and the API interface type go into the exception, so the caller can
                // tell which kind of entity was missing.
                if (result == null) {
                    throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(taxCategory.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Taxes.ITaxCategory));
                }
                if (isTraceEnabled) {
                    Log.Trace($"End method GetTaxCategorySource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// Same ServerEntities lookup as GetTaxCategorySource, but a missing category comes back as
        /// null, and the End line logs that null as an empty value.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ITaxCategory TryGetTaxCategorySource(IxteMexApiV8::IxteMex.Api.Data.Taxes.ITaxCategory taxCategory)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetTaxCategorySource from plugin “{plugin.Name}” with taxCategory=\"{taxCategory?.Id}\" ({id})");
            }
            {
                if (taxCategory == null) {
                    throw new ArgumentNullException(nameof(taxCategory));
                }
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(taxCategory.Id);
                if (isTraceEnabled) {
                    Log.Trace($"End method TryGetTaxCategorySource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// The API type and server type differ in name here: an ICashRegisterInfo from the plugin
        /// is resolved to the server's ICashRegister by Id, read from ServerEntities.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICashRegister GetCashRegisterInfoSource(IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetCashRegisterInfoSource from plugin “{plugin.Name}” with cashRegisterInfo=\"{cashRegisterInfo?.Id}\" ({id})");
            }
            {
                if (cashRegisterInfo == null) {
                    throw new ArgumentNullException(nameof(cashRegisterInfo));
                }
                // The generic argument is the server type ICashRegister. The API info object
                // supplies only its Id.
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(cashRegisterInfo.Id);
                if (result == null) {
                    // The exception reports ICashRegisterInfo, the API type the plugin knows, not
                    // ICashRegister.
                    throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(cashRegisterInfo.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo));
                }
                if (isTraceEnabled) {
                    Log.Trace($"End method GetCashRegisterInfoSource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// Null-returning form of the cash register lookup. An unknown Id gives null instead of
        /// EntityNotFoundException.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICashRegister TryGetCashRegisterInfoSource(IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetCashRegisterInfoSource from plugin “{plugin.Name}” with cashRegisterInfo=\"{cashRegisterInfo?.Id}\" ({id})");
            }
            {
                if (cashRegisterInfo == null) {
                    throw new ArgumentNullException(nameof(cashRegisterInfo));
                }
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(cashRegisterInfo.Id);
                if (isTraceEnabled) {
                    Log.Trace($"End method TryGetCashRegisterInfoSource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// Maps an API IPrintingDeviceInfo to the server's IPrintingDevice by Id through
        /// ServerEntities, and throws when either the argument or the entity is absent.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPrintingDevice GetPrintingDeviceInfoSource(IxteMexApiV8::IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetPrintingDeviceInfoSource from plugin “{plugin.Name}” with printingDeviceInfo=\"{printingDeviceInfo?.Id}\" ({id})");
            }
            {
                if (printingDeviceInfo == null) {
                    throw new ArgumentNullException(nameof(printingDeviceInfo));
                }
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(printingDeviceInfo.Id);
                if (result == null) {
                    // As with cash registers, the exception names the API info interface rather
                    // than the server device type.
                    throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(printingDeviceInfo.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Device.IPrintingDeviceInfo));
                }
                if (isTraceEnabled) {
                    Log.Trace($"End method GetPrintingDeviceInfoSource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// Returns the server printing device for this Id, or null when none is found. Only a null
        /// argument raises an exception.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPrintingDevice TryGetPrintingDeviceInfoSource(IxteMexApiV8::IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetPrintingDeviceInfoSource from plugin “{plugin.Name}” with printingDeviceInfo=\"{printingDeviceInfo?.Id}\" ({id})");
            }
            {
                if (printingDeviceInfo == null) {
                    throw new ArgumentNullException(nameof(printingDeviceInfo));
                }
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(printingDeviceInfo.Id);
                if (isTraceEnabled) {
                    Log.Trace($"End method TryGetPrintingDeviceInfoSource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// Unlike the methods above, the cafe session is looked up in FrontEntities, not
        /// ServerEntities. A missing session still ends in EntityNotFoundException.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICafeSession GetCafeSessionSource(IxteMexApiV8::IxteMex.Api.Data.Device.ICafeSession cafeSession)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method GetCafeSessionSource from plugin “{plugin.Name}” with cafeSession=\"{cafeSession?.Id}\" ({id})");
            }
            {
                if (cafeSession == null) {
                    throw new ArgumentNullException(nameof(cafeSession));
                }
                // Here the API type and server type share the short name ICafeSession. The
                // namespaces tell them apart: Device in the API, Data on the server.
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(cafeSession.Id);
                // Reached only when FrontEntities has no session with this Id. The thrown
                // exception stops the method before the End trace.
                if (result == null) {
                    throw new IxteMexApiV8::IxteMex.Api.Exceptions.EntityNotFoundException(cafeSession.Id, typeof(IxteMexApiV8::IxteMex.Api.Data.Device.ICafeSession));
                }
                if (isTraceEnabled) {
                    Log.Trace($"End method GetCafeSessionSource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
        /// <summary>
        /// Null-returning form of GetCafeSessionSource, reading the same FrontEntities store.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICafeSession TryGetCafeSessionSource(IxteMexApiV8::IxteMex.Api.Data.Device.ICafeSession cafeSession)
        {
            var isTraceEnabled = Log.Logger.IsEnabledFor(log4net.Core.Level.Trace);
            var id = isTraceEnabled ? Guid.NewGuid().ToString() : string.Empty;
            if (isTraceEnabled)
            {
                Log.Trace($"Start method TryGetCafeSessionSource from plugin “{plugin.Name}” with cafeSession=\"{cafeSession?.Id}\" ({id})");
            }
            {
                if (cafeSession == null) {
                    throw new ArgumentNullException(nameof(cafeSession));
                }
                // The result of the FrontEntities lookup, including null, is returned unchanged
                // after the End trace.
                var result = Brarovo.CashServer.Services.ServiceFactory.Instance.FrontEntities.TryGet<Brarovo.CashServer.Services.Data.ICafeSession>(cafeSession.Id);
                if (isTraceEnabled) {
                    Log.Trace($"End method TryGetCafeSessionSource from plugin “{plugin.Name}” with {result} ({id})");
                }
                return result;
            }
        }
    }
}
#pragma warning restore 1591
