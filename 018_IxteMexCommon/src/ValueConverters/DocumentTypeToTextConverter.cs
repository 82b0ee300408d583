/*
 * Gives each documents-circulation document type its localized name. Convert unboxes the bound
 * value and hands it to GetName, which owns the whole mapping. Six types have a resource string
 * and two are rejected with NotSupportedException. Any other value throws
 * ArgumentOutOfRangeException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.ValueConverters
{
    /// <summary>
    /// Provides conversion from documents circulation <see cref="DocumentType"/> to text presentation
    /// </summary>
    [ValueConversion(typeof (DocumentType), typeof (String))]
    internal sealed class DocumentTypeToTextConverter : IValueConverter
    {
        /// <summary>
        /// The cast throws on null, so the bound property must hold a DocumentType.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GetName((DocumentType) value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns the resource string for a document type. The two exception kinds let a caller
        /// tell a known but unsupported type apart from an out-of-range value.
        /// </summary>
        private static string GetName(DocumentType documentType)
        {
            switch (documentType)
            {
                case DocumentType.IncomingInvoice:
                    return DocumentsCirculationLocalResources.IncomingInventoryDocumentTypeName;
                case DocumentType.InternalTransfer:
                    return DocumentsCirculationLocalResources.InternalTransferDocumentTypeName;
                case DocumentType.OutgoingInvoice:
                    return DocumentsCirculationLocalResources.OutgoingInvoiceDocumentTypeName;
                case DocumentType.Production:
                    return DocumentsCirculationLocalResources.ProductionDocumentTypeName;
                case DocumentType.Writeoff:
                    return DocumentsCirculationLocalResources.WriteoffDocumentTypeName;
                case DocumentType.TransformationOfProducts:
                    return DocumentsCirculationLocalResources.TransformationDocumentTypeName;
                // Inventory and RevisionInvoice have no display name here. The message names the
                // type, e.g. "Document of type Inventory is not supported".
                case DocumentType.Inventory:
                case DocumentType.RevisionInvoice:
                    throw new NotSupportedException(string.Format("Document of type {0} is not supported", documentType));
                // Carries the parameter name and the offending value, so an integer cast to
                // DocumentType that matches no member shows up in the exception.
                default:
                    throw new ArgumentOutOfRangeException("documentType", documentType, "Document type is out of range.");
            }
        }
    }
}
