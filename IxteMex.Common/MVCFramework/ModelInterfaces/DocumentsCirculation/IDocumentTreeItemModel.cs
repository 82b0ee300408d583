/*
 * Declares a node of the document item tree that reports whether one unit can be added or removed.
 */
using IxteMex.Common.Core.Collections;

namespace IxteMex.Common.MVCFramework.ModelInterfaces.DocumentsCirculation
{
	public interface IDocumentTreeItemModel : ITreeItem<IDocumentTreeItemModel>
	{
		bool CanAddOne { get; }

		bool CanRemoveOne { get; }
	}
}
