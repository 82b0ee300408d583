extern alias IxteMexApiV8;
using IxteMex.Api.Data;
using System;
using log4net;
using Brarovo.Framework.Common.Log;
using Brarovo.CashServer.Services;
using IxteMexApiV8::IxteMex.Api.Exceptions;
using Brd = IxteMex.Api.Data.Brd;
using Payments = IxteMex.Api.Data.Payments;
using Taxes = IxteMex.Api.Data.Taxes;
using Device = IxteMex.Api.Data.Device;

namespace IxteMex.Api.V8
{
    using IxteMexApiV8::IxteMex.Api;
    internal sealed partial class OperationServiceInternal : IxteMex.Api.Extensions.DisconnectableMarshalByRefObject, IOperationServiceInternal
    {
        /// <summary>
        /// Returns the server region record for a public region. It throws ArgumentNullException
        /// for a null region and EntityNotFoundException when no record has its Id.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRegion GetRegionSource(Brd.IRegion region)
        {
            // The id is read through a null check inside the trace so that a null argument is
            // still logged as "with " followed by nothing, instead of failing with a
            // NullReferenceException before the ArgumentNullException below can be thrown. Keep
            // this start trace ahead of the argument check so that rejected calls still show up in
            // the log.
            Log.Trace("Start method GetRegion with " + (region == null ? (Guid?) null : region.Id));

            if (region == null)
                throw new ArgumentNullException(nameof(region));

            // The lookup is keyed only by the public entity's Id, so any object with a matching Id
            // resolves to the same server record.
            var regionSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id);

            // Only a missing record reaches this point, because the argument was already checked
            // for null. The exception carries both the requested id and the public interface type.
            if (regionSource == null)
                throw new EntityNotFoundException(region.Id, typeof (Brd.IRegion));

            Log.Trace("End method GetRegion with " + regionSource);
            return regionSource;
        }

        /// <summary>
        /// The Try variant differs from GetRegionSource only in how a missing record is handled: it
        /// returns null instead of throwing. A null argument is still rejected with
        /// ArgumentNullException, so callers must always pass an entity and check only the result
        /// for null.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IRegion TryGetRegionSource(Brd.IRegion region)
        {
            Log.Trace("Start method TryGetRegion with " + (region == null ? (Guid?) null : region.Id));

            if (region == null)
                throw new ArgumentNullException(nameof(region));

            var regionSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IRegion>(region.Id);

            // When no record matches, regionSource is null and string concatenation turns it into
            // an empty string. The trace then ends in "with " and nothing more, rather than
            // throwing.
            Log.Trace("End method TryGetRegion with " + regionSource);
            return regionSource;
        }

        /// <summary>
        /// Returns the server city record for a public city. It throws ArgumentNullException for a
        /// null argument and EntityNotFoundException when the record is missing.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICity GetCitySource(Brd.ICity city)
        {
            Log.Trace("Start method GetCity with " + (city == null ? (Guid?) null : city.Id));

            if (city == null)
                throw new ArgumentNullException(nameof(city));

            var citySource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id);

            if (citySource == null)
                throw new EntityNotFoundException(city.Id, typeof (Brd.ICity));

            Log.Trace("End method GetCity with " + citySource);
            return citySource;
        }

        internal Brarovo.CashServer.Services.Data.ICity TryGetCitySource(Brd.ICity city)
        {
            Log.Trace("Start method TryGetCity with " + (city == null ? (Guid?) null : city.Id));

            if (city == null)
                throw new ArgumentNullException(nameof(city));

            var citySource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICity>(city.Id);

            Log.Trace("End method TryGetCity with " + citySource);
            return citySource;
        }

        /// <summary>
        /// Returns the server street record for a public street. It throws on a null argument or
        /// when the record is missing.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IStreetEntity GetStreetSource(Brd.IStreet street)
        {
            Log.Trace("Start method GetStreet with " + (street == null ? (Guid?) null : street.Id));

            if (street == null)
                throw new ArgumentNullException(nameof(street));

            // Streets are resolved from CommonEntities, not ServerEntities as regions and cities
            // are. Switching this collection would make every street lookup come back empty.
            var streetSource = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(street.Id);

            if (streetSource == null)
                throw new EntityNotFoundException(street.Id, typeof (Brd.IStreet));

            Log.Trace("End method GetStreet with " + streetSource);
            return streetSource;
        }

        internal Brarovo.CashServer.Services.Data.IStreetEntity TryGetStreetSource(Brd.IStreet street)
        {
            Log.Trace("Start method TryGetStreet with " + (street == null ? (Guid?) null : street.Id));

            if (street == null)
                throw new ArgumentNullException(nameof(street));

            var streetSource = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.IStreetEntity>(street.Id);

            Log.Trace("End method TryGetStreet with " + streetSource);
            return streetSource;
        }

        /// <summary>
        /// Returns the server customer record for a public client. It throws on a null argument or
        /// when the record is missing.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.ICustomerEntity GetClientSource(Brd.IClient client)
        {
            Log.Trace("Start method GetClient with " + (client == null ? (Guid?) null : client.Id));

            if (client == null)
                throw new ArgumentNullException(nameof(client));

            // Customers are also stored in CommonEntities. The public type is IClient, but the
            // server type is ICustomerEntity, so the two names do not match across the boundary.
            var clientSource = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(client.Id);

            // The exception names the public Brd.IClient type, not the server type. This way the
            // error refers to the entity the extension passed in.
            if (clientSource == null)
                throw new EntityNotFoundException(client.Id, typeof (Brd.IClient));

            Log.Trace("End method GetClient with " + clientSource);
            return clientSource;
        }

        internal Brarovo.CashServer.Services.Data.ICustomerEntity TryGetClientSource(Brd.IClient client)
        {
            Log.Trace("Start method TryGetClient with " + (client == null ? (Guid?) null : client.Id));

            if (client == null)
                throw new ArgumentNullException(nameof(client));

            var clientSource = ServiceFactory.Instance.CommonEntities.TryGet<Brarovo.CashServer.Services.Data.ICustomerEntity>(client.Id);

            Log.Trace("End method TryGetClient with " + clientSource);
            return clientSource;
        }

        internal Brarovo.CashServer.Services.Data.IMarketingSource GetMarketingSourceSource(Brd.IMarketingSource marketingSource)
        {
            Log.Trace("Start method GetMarketingSource with " + (marketingSource == null ? (Guid?) null : marketingSource.Id));

            if (marketingSource == null)
                throw new ArgumentNullException(nameof(marketingSource));

            // The marketing source is resolved from ServerEntities by Id. It keeps the same
            // pattern as the other lookups: check for null, look up, then throw if nothing is
            // found.
            var surveyItemSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(marketingSource.Id);

            if (surveyItemSource == null)
                throw new EntityNotFoundException(marketingSource.Id, typeof (Brd.IMarketingSource));

            Log.Trace("End method GetMarketingSource with " + surveyItemSource);
            return surveyItemSource;
        }

        internal Brarovo.CashServer.Services.Data.IMarketingSource TryGetMarketingSourceSource(Brd.IMarketingSource marketingSource)
        {
            Log.Trace("Start method TryGetMarketingSource with " + (marketingSource == null ? (Guid?) null : marketingSource.Id));

            if (marketingSource == null)
                throw new ArgumentNullException(nameof(marketingSource));

            var surveyItemSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IMarketingSource>(marketingSource.Id);

            Log.Trace("End method TryGetMarketingSource with " + surveyItemSource);
            return surveyItemSource;
        }

        internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem GetSurveyItemSource(Brd.ISurveyItem surveyItem)
        {
            Log.Trace("Start method GetSurveyItem with " + (surveyItem == null ? (Guid?) null : surveyItem.Id));

            if (surveyItem == null)
                throw new ArgumentNullException(nameof(surveyItem));

            // Survey items come from the Survey sub-namespace of the server data. They are still
            // stored in ServerEntities.
            var surveyItemSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id);

            if (surveyItemSource == null)
                throw new EntityNotFoundException(surveyItem.Id, typeof (Brd.ISurveyItem));

            Log.Trace("End method GetSurveyItem with " + surveyItemSource);
            return surveyItemSource;
        }

        internal Brarovo.CashServer.Services.Data.Survey.ISurveyItem TryGetSurveyItemSource(Brd.ISurveyItem surveyItem)
        {
            Log.Trace("Start method TryGetSurveyItem with " + (surveyItem == null ? (Guid?) null : surveyItem.Id));

            if (surveyItem == null)
                throw new ArgumentNullException(nameof(surveyItem));

            var surveyItemSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.Survey.ISurveyItem>(surveyItem.Id);

            Log.Trace("End method TryGetSurveyItem with " + surveyItemSource);
            return surveyItemSource;
        }

        /// <summary>
        /// Returns the server payment type for a public payment type. It throws on a null argument
        /// or when the record is missing.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IPaymentType GetPaymentTypeSource(Payments.IPaymentType paymentType)
        {
            Log.Trace("Start method GetPaymentType with " + (paymentType == null ? (Guid?) null : paymentType.Id));

            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            // Payment types and donation types below both belong to the Payments namespace on the
            // public side. Each is mapped to its own server type.
            var paymentTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id);

            if (paymentTypeSource == null)
                throw new EntityNotFoundException(paymentType.Id, typeof (Payments.IPaymentType));

            Log.Trace("End method GetPaymentType with " + paymentTypeSource);
            return paymentTypeSource;
        }

        internal Brarovo.CashServer.Services.Data.IPaymentType TryGetPaymentTypeSource(Payments.IPaymentType paymentType)
        {
            Log.Trace("Start method TryGetPaymentType with " + (paymentType == null ? (Guid?) null : paymentType.Id));

            if (paymentType == null)
                throw new ArgumentNullException(nameof(paymentType));

            var paymentTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPaymentType>(paymentType.Id);

            Log.Trace("End method TryGetPaymentType with " + paymentTypeSource);
            return paymentTypeSource;
        }

        /// <summary>
        /// Returns the server donation type for a public donation type. It throws on a null
        /// argument or when the record is missing.
        /// </summary>
        internal Brarovo.CashServer.Services.Data.IDonationType GetDonationTypeSource(Payments.IDonationType donationType)
        {
            Log.Trace("Start method GetDonationType with " + (donationType == null ? (Guid?)null : donationType.Id));

            if (donationType == null)
                throw new ArgumentNullException(nameof(donationType));

            var donationTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDonationType>(donationType.Id);

            if (donationTypeSource == null)
                throw new EntityNotFoundException(donationType.Id, typeof(Payments.IDonationType));

            Log.Trace("End method GetDonationType with " + donationTypeSource);
            return donationTypeSource;
        }

        internal Brarovo.CashServer.Services.Data.IDonationType TryGetDonationTypeSource(Payments.IDonationType donationType)
        {
            Log.Trace("Start method TryGetDonationType with " + (donationType == null ? (Guid?)null : donationType.Id));

            if (donationType == null)
                throw new ArgumentNullException(nameof(donationType));

            var donationTypeSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IDonationType>(donationType.Id);

            Log.Trace("End method TryGetDonationType with " + donationTypeSource);
            return donationTypeSource;
        }

        internal Brarovo.CashServer.Services.Data.ITaxCategory GetTaxCategorySource(Taxes.ITaxCategory taxCategory)
        {
            Log.Trace("Start method GetTaxCategory with " + (taxCategory == null ? (Guid?)null : taxCategory.Id));

            if (taxCategory == null)
                throw new ArgumentNullException(nameof(taxCategory));

            // A tax category that is unknown to the server makes this method throw, while
            // TryGetTaxCategorySource returns null for the same input.
            var taxCategorySource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(taxCategory.Id);

            if (taxCategorySource == null)
                throw new EntityNotFoundException(taxCategory.Id, typeof(Taxes.ITaxCategory));

            Log.Trace("End method GetTaxCategory with " + taxCategorySource);
            return taxCategorySource;
        }

        internal Brarovo.CashServer.Services.Data.ITaxCategory TryGetTaxCategorySource(Taxes.ITaxCategory taxCategory)
        {
            Log.Trace("Start method TryGetTaxCategory with " + (taxCategory == null ? (Guid?)null : taxCategory.Id));

            if (taxCategory == null)
                throw new ArgumentNullException(nameof(taxCategory));

            var taxCategorySource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ITaxCategory>(taxCategory.Id);

            Log.Trace("End method TryGetTaxCategory with " + taxCategorySource);
            return taxCategorySource;
        }

#if REPEAT_OF_OperationServiceInternal_GetCashRegisterInfoSource // a repeat: OperationServiceInternal.GetCashRegisterInfoSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.ICashRegister GetCashRegisterInfoSource(IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo)
        {
            Log.Trace("Start method GetCashRegisterInfo with " + (cashRegisterInfo == null ? (Guid?) null : cashRegisterInfo.Id));

            if (cashRegisterInfo == null)
                throw new ArgumentNullException(nameof(cashRegisterInfo));

            // The public ICashRegisterInfo maps to the server's ICashRegister. The trace and
            // exception texts keep the public "CashRegisterInfo" name.
            var cashRegisterInfoSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(cashRegisterInfo.Id);

            if (cashRegisterInfoSource == null)
                throw new EntityNotFoundException(cashRegisterInfo.Id, typeof (Device.ICashRegisterInfo));

            Log.Trace("End method GetCashRegisterInfo with " + cashRegisterInfoSource);
            return cashRegisterInfoSource;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetCashRegisterInfoSource // a repeat: OperationServiceInternal.TryGetCashRegisterInfoSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.ICashRegister TryGetCashRegisterInfoSource(IxteMexApiV8::IxteMex.Api.Data.Device.ICashRegisterInfo cashRegisterInfo)
        {
            Log.Trace("Start method TryGetCashRegisterInfo with " + (cashRegisterInfo == null ? (Guid?) null : cashRegisterInfo.Id));

            if (cashRegisterInfo == null)
                throw new ArgumentNullException(nameof(cashRegisterInfo));

            // Null is returned when no cash register has this Id. Only a null argument throws
            // here.
            var cashRegisterInfoSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.ICashRegister>(cashRegisterInfo.Id);

            Log.Trace("End method TryGetCashRegisterInfo with " + cashRegisterInfoSource);
            return cashRegisterInfoSource;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_GetPrintingDeviceInfoSource // a repeat: OperationServiceInternal.GetPrintingDeviceInfoSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.IPrintingDevice GetPrintingDeviceInfoSource(IxteMexApiV8::IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo)
        {
            Log.Trace("Start method GetPrintingDeviceInfo with " + (printingDeviceInfo == null ? (Guid?)null : printingDeviceInfo.Id));

            if (printingDeviceInfo == null)
                throw new ArgumentNullException(nameof(printingDeviceInfo));

            // The public IPrintingDeviceInfo maps to the server's IPrintingDevice, again resolved
            // by Id from ServerEntities.
            var printingDeviceInfoSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(printingDeviceInfo.Id);

            if (printingDeviceInfoSource == null)
                throw new EntityNotFoundException(printingDeviceInfo.Id, typeof(Device.IPrintingDeviceInfo));

            Log.Trace("End method GetPrintingDeviceInfo with " + printingDeviceInfoSource);
            return printingDeviceInfoSource;
        }
#endif

#if REPEAT_OF_OperationServiceInternal_TryGetPrintingDeviceInfoSource // a repeat: OperationServiceInternal.TryGetPrintingDeviceInfoSource is built in ApiObjectsCommon.generated.cs
        internal Brarovo.CashServer.Services.Data.IPrintingDevice TryGetPrintingDeviceInfoSource(IxteMexApiV8::IxteMex.Api.Data.Device.IPrintingDeviceInfo printingDeviceInfo)
        {
            Log.Trace("Start method TryGetPrintingDeviceInfo with " + (printingDeviceInfo == null ? (Guid?)null : printingDeviceInfo.Id));

            if (printingDeviceInfo == null)
                throw new ArgumentNullException(nameof(printingDeviceInfo));

            // Null is returned when no printing device has this Id. Callers have to handle that
            // case themselves.
            var printingDeviceInfoSource = ServiceFactory.Instance.ServerEntities.TryGet<Brarovo.CashServer.Services.Data.IPrintingDevice>(printingDeviceInfo.Id);

            Log.Trace("End method TryGetPrintingDeviceInfo with " + printingDeviceInfoSource);
            return printingDeviceInfoSource;
        }
#endif
    }
}
