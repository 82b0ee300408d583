/*
 * Extends a payment type with document behaviour: the base payment type it builds on, a document
 * type, source and destination selection settings, a conception, and how many document copies to
 * make.
 */
using Brarovo.CashServer.Services.Data.Documents;
using Brarovo.Framework.Common.XmlSerialization.SerializationContexts;

namespace Brarovo.CashServer.Services.Data
{
    public interface IConfigurablePaymentType : IServerEntity, IPaymentType
    {
        IPaymentType BasePaymentType { get; }
        DocumentType DocumentType { get; }
        IConception Conception { get; }
        IStoreSelectionSettings SourceStoreSelectionSettings { get; }
        IStoreSelectionSettings DestinationStoreSelectionSettings { get; }
        ICustomerSelectionSettings DestinationCustomerSelectionSettings { get; }
        IDocumentTypeSettings DocumentTypeSettings { get; }
        int DocCopiesCount { get; }
    }
}
