/*
 * Documents tab of the current-orders screen: a filtered document list, a flag for creating
 * documents and a settable delete mode.
 */
using IxteMex.Common.Ui.Core.Collections;
using IxteMex.Common.Ui.MvcFramework.ModelInterfaces.DocumentsCirculation;

namespace IxteMex.Common.Ui.MvcFramework.ModelInterfaces.CurrentOrders
{
	public interface ICurrentDocumentsModel : IBaseCurrentOrdersModel
	{
		IReadOnlyObservableCollection<IDocumentInfoModel> FilteredDocuments { get; }
		bool CanCreateDocuments { get; }
		bool DeleteMode { get; set; }
	}
}
