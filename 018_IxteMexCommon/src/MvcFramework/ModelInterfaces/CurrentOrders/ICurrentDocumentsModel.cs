/*
 * Adds to the shared current-orders contract a read-only observable document list, a
 * document-creation flag and a settable delete mode.
 */
using IxteMex.Common.Core.Collections;
using IxteMex.Common.MVCFramework.ModelInterfaces.DocumentsCirculation;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.CurrentOrders {
    public interface ICurrentDocumentsModel : IBaseCurrentOrdersModel {
        IReadOnlyObservableCollection<IDocumentInfoModel> FilteredDocuments { get; }

        bool CanCreateDocuments { get; }
        bool DeleteMode { get; set; }
    }
}
