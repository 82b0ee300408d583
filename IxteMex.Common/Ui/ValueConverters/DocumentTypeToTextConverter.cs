/*
 * Turns a DocumentType into its localized name through a static helper. It gives names for six
 * document kinds and throws for the rest.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Brarovo.CashServer.Services.Data.Documents;
using IxteMex.Localization.Resources;

namespace IxteMex.Common.Ui.ValueConverters {
	[ValueConversion(typeof(DocumentType), typeof(string))]
	internal sealed class DocumentTypeToTextConverter : IValueConverter {
		#region IValueConverter members

		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// The unboxing cast throws on null before GetName runs.
			return GetName((DocumentType)value);
		}

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotSupportedException();
		}

		#endregion

		private static string GetName(DocumentType documentType) {
			switch (documentType) {
				case DocumentType.IncomingInventory:
					return DocumentsCirculationLocalResources.IncomingInventoryDocumentTypeName;
				case DocumentType.InternalTransfer:
					return DocumentsCirculationLocalResources.InternalTransferDocumentTypeName;
				case DocumentType.OutgoingInvoice:
					return DocumentsCirculationLocalResources.OutgoingInvoiceDocumentTypeName;
				case DocumentType.Production:
					return DocumentsCirculationLocalResources.ProductionDocumentTypeName;
				case DocumentType.Writeoff:
					return DocumentsCirculationLocalResources.WriteoffDocumentTypeName;
				case DocumentType.Transformation:
					return DocumentsCirculationLocalResources.TransformationDocumentTypeName;
				case DocumentType.Sale:
				case DocumentType.Unknown:
					// Sale and Unknown are named enum members but have no display name. They throw
					// NotSupportedException, which keeps them distinct from the range error for
					// unnamed values below.
					throw new NotSupportedException($"Document of type {documentType} is not supported");
				default:
					// Values outside the enum's named members report the parameter name and the
					// offending value in the exception.
					throw new ArgumentOutOfRangeException(nameof(documentType), documentType, "Document type is out of range.");
			}
		}
	}
}
