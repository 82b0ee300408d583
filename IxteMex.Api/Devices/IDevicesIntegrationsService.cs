using System;
using System.Xml.Linq;
using Brarovo.CashServer.Services.Data;
using IxteMex.Api.Common.Devices;
using IxteMex.Api.Devices.ChequeTaskProcessor;

namespace IxteMex.Api.Devices
{
    /// <summary>
    /// What the plug-in API versions register with the devices service: device factories, cheque
    /// task processors, identifier code handlers and print document handlers. Disposing a result
    /// takes the registration back.
    /// </summary>
    internal interface IDevicesIntegrationsService
    {
        IDisposable RegisterChequeTaskProcessor(IChequeTaskProcessorWrapper chequeTaskProcessorWrapper);

        /// <summary>
        /// <paramref name="failCallback"/> gives the exception to throw when the factory code is taken.
        /// </summary>
        IDisposable RegisterDeviceFactory(string factoryCode, string description, IDeviceFactoryWrapper deviceFactoryWrapper, Func<string, Exception> failCallback);

        IDisposable RegisterIdentifierCodeHandler(IIdentifierCodeHandlerWrapper identifierCodeHandlerWrapper);

        IDisposable RegisterBeforePrintDocumentHandler(Func<Guid, XElement, TextDocumentExtensions> handler);

        IDisposable RegisterBeforeFormatDocumentHandler(Func<Guid, XElement, XElement> handler);

        IDisposable RegisterAfterFormatDocumentHandler(Func<Guid, XElement, XElement> handler);
    }
}
